/*
 * Builds a local-data save function from an XML element and registers it with the document. Parse
 * reads the function key and the name of a data-manager property, and requires that property to be
 * an IEditDataManager. It then creates the function, adds it to the document, lets the base parser
 * handle child elements such as filterindex, and finally asks the function to check its settings.
 * SetDocument must run before Parse, because Parse uses the stored document. Each failure leaves a
 * code in lastError, built from a library part, a class part and a local part.
 */
using System;
using System.Xml;
using System.Windows.Forms;
using MEXE02CommonLib;

namespace FileLib
{
	/// <summary>
	/// Class codes step by 0x10000, which leaves the low 16 bits free for a local error code to be
	/// added.
	/// </summary>
	enum ClassCode
	{
		CSVFILELOGICIMPL     			= 0x00000000,
		FILEMANAGERIMPL      			= 0x00010000,
		WAVEBMPFILELOGICIMPL 			= 0x00020000,
		CSVFILELOGICPARSERIMPL			= 0x00030000,
		FILEMANAGERPARSERIMPL			= 0x00040000,
		WAVEBMPFILELOGICPARSERIMPL		= 0x00050000,
		FILEOPENFUNCTIONIMPL 			= 0x00060000,
		FILEOPENFUNCTIONPARSERIMPL		= 0x00070000,
		FILESAVEASFUNCTIONIMPL 			= 0x00080000,
		FILESAVEASFUNCTIONPARSERIMPL	= 0x00090000,
		FILESAVEFUNCTIONIMPL 			= 0x000A0000,
		FILESAVEFUNCTIONPARSERIMPL		= 0x000B0000,
		EXPORTFUNCTIONIMPL 				= 0x000C0000,
		EXPORTFUNCTIONPARSERIMPL 		= 0x000D0000,
		CONVERTFILEERRORCODELOGIC		= 0x000E0000,
		WAVECSVFILELOGICPARSERIMPL		= 0x000F0000,
		WAVECSVFILELOGICIMPL			= 0x00100000,
		FILEOPENFUNCTION2IMPL			= 0x00110000,
		FILEOPENFUNCTION2PARSERIMPL		= 0x00120000,
		LOCALDATASAVEFUNCTIONIMPL		= 0x00130000,
		LOCALDATASAVEFUNCTIONPARSERIMPL	= 0x00140000,
		LOCALDATAOPENFUNCTIONIMPL		= 0x00150000,
		LOCALDATAOPENFUNCTIONPARSERIMPL	= 0x00160000,
		FILEOPENWITHFILENAMEFUNCTION2IMPL		= 0x00170000,
		FILEOPENWITHFILENAMEFUNCTION2PARSERIMPL	= 0x00180000,
		HISTORYCSVFILELOGICIMPL			= 0x00190000,
		HISTORYCSVFILELOGICPARSERIMPL	= 0x001a0000,
		EXPORTFUNCTION2PARSERIMPL	= 0x001B0000,
	}

	/// <summary>
	/// The library code sits in the top byte, above every class code.
	/// </summary>
	enum LibraryCode
	{
		FILELIB_DLL   = 0x28000000,
	}

	public enum FILE_ERROR
	{
		FILE_SAVECANCEL					= 0x00001A40,
		FILENAME_OPENED					= 0x00001A70,
		FILENAME_USED					= 0x00001A71,
		FILENAME_SAVEOPENED				= 0x00001A72,
		FILE_SAVEFAIL_READONLY			= 0x00001A73,
		FILE_SAVEASFAIL_READONLY		= 0x00001A74,
		FILE_CANNOTACSESS				= 0x00001A75,
		FILE_OLD_FORM					= 0x00001A76,
		FILENAME_BAD					= 0x00001AA0,
		FILE_READONLY					= 0x00001AA1,
		FILE_LESSSAVEAREA				= 0x00001AA2,
		FILE_WRITEFAIL					= 0x00001AA3,
		FILE_GETHEADERFAIL				= 0x00001AA4,
		FILE_EXTENSIONFAIL				= 0x00001AA5,
		FILE_SEARCHSYSTEMFAIL			= 0x00001AA6,
		FILE_STREAMMAKEFAIL				= 0x00001AA7,
		FILE_GETDATAFAIL				= 0x00001AA8,
		FILE_LOADDATAFAIL				= 0x00001AA9,
		FILE_OPENFAIL					= 0x00001AAA,
		FILE_SAVEASFAIL					= 0x00001AAB,
		FILE_SAVEFAIL					= 0x00001AAC,
		FILE_FILELOGICNOTFOUND			= 0x00001AAD,
		FILE_SEEKOFFSETFAIL				= 0x00001AAE,
		FILE_EXPORTFAIL					= 0x00001AAF,
		FILE_WAVEEXPORTFAIL				= 0x00001AB0,
		FILE_HISTORYEXPORTFAIL			= 0x00001AB1,
		FILE_OPEN_EXTENSIONFAIL			= 0x00001AB2,
	}

	public class LocalDataSaveFunctionParserImpl : Parser2Impl, IDocumentSetter
	{
		protected IDocument doc = null;

		/// <summary>
		/// Registers the handler for filterindex child elements.
		/// </summary>
		public LocalDataSaveFunctionParserImpl() 
		{
			parseElementTable.Add("filterindex", new ParseElement(ParseFilterIndex));
		}

		public void SetDocument(IDocument doc)
		{
			this.doc = doc;
			this.xmlRootPath = doc.XmlRootPath;
		}

		public override bool Parse(XmlElement element)
		{
			lastError = 0;

			string keyName = element.GetAttribute("keyname");
			string dataManager = element.GetAttribute("dataman");
			object o = doc.GetProperty(dataManager);
			// An empty or missing attribute gives local code 290, which combines as 0x28000000 +
			// 0x00140000 + 0x122 = 0x28140122.
			if(keyName.Equals("") || dataManager.Equals("")){
				SetLastError(290);
				return false;
			}

			// A missing property gives null, which fails this type test, so both a null property
			// and a wrong type give 864.
			if (! (o is IEditDataManager)){
				SetLastError(864);
				return false;
			}

			// ロジック作成
			synthesisObject = new LocalDataSaveFunctionImpl(doc,(IEditDataManager)o);

			// 作成したロジックをドキュメントに登録
			bool ret = doc.AddFunction(keyName, (IFunction)synthesisObject);
			// A failed registration passes on the document's own error code unchanged.
			if(!ret){
				lastError = ((ILastError)doc).LastError;
				return false;
			}

			util = new ParserUtil(doc);
			// Child elements are parsed only after the function exists, because ParseFilterIndex
			// casts synthesisObject to that function.
			ret = base.Parse(element);
			if(ret){
				// CheckSetLogic runs only when all children parsed, and its error replaces
				// lastError when it rejects the settings.
				ret = ((IAddLogic)(IFunction)synthesisObject).CheckSetLogic();
				if(!ret){
					lastError = ((ILastError)(IFunction)synthesisObject).LastError;
				}
			}
			return ret;
		}

		public override object GetParseSynsesisObject()
		{
			return synthesisObject;
		}

		protected virtual bool ParseFilterIndex(XmlElement element)
		{
			string indexName = element.GetAttribute("indexname");
			if(indexName.Equals("")){
				SetLastError(290);
				return false;
			}
			// Depends on Parse having created the function before any child elements are handled.
			LocalDataSaveFunctionImpl impl = (LocalDataSaveFunctionImpl)synthesisObject;
			bool ret = impl.SetFilterIndex(indexName);
			if(!ret){
				lastError = impl.LastError;
				return false;
			}
			return ret;
		}

		/// <summary>
		/// Adds the library code and the class code to a local code, and the result stays distinct
		/// only while the local code is below 0x10000.
		/// </summary>
		int GetLastError(int errorCode)
		{
			return errorCode + (int)LibraryCode.FILELIB_DLL + (int)ClassCode.LOCALDATASAVEFUNCTIONPARSERIMPL;
		}

		void SetLastError(int errorCode)
		{
			lastError = GetLastError(errorCode);
		}
	}
}
