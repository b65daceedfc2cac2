/*
 * Parses an 'editcopyfunc' element into an EditCopyFunctionImpl registered in the document under
 * its keyname, then lets the inherited Parse handle the rest. A wrong element name or a missing
 * keyname fails before anything is created. SetDocument must be called first, because doc builds
 * both the function and the ParserUtil.
 */
using System;
using System.Xml;

using MEXE02CommonLib;

namespace  MEXE02
{
	/// <summary>
	/// Summary description for EditCopyFunctionParserImpl.
	/// </summary>
	public class EditCopyFunctionParserImpl : ParserImpl,IDocumentSetter
	{
		protected IDocument doc;
		protected EditCopyFunctionImpl editCopyFunc;

		public EditCopyFunctionParserImpl()
		{
		}

		public void SetDocument(IDocument doc)
		{
			this.doc = doc;
			this.xmlRootPath = doc.XmlRootPath;
		}

		public override bool Parse(XmlElement element)
		{

			if(element.Name != "editcopyfunc" ){
				SetLastError((int)TMEXE02ClientGUIErrorCode.ELEMENTNAME);
				return false;
			}
			string keyName = element.GetAttribute("keyname");
	
			if(keyName.Equals("")){
				SetLastError((int)TMEXE02ClientGUIErrorCode.NOTECKNIZE);
				return false;
			}

			editCopyFunc = new EditCopyFunctionImpl(doc);

			if(!doc.AddFunction(keyName,editCopyFunc)){
				// A refused registration, such as a duplicate keyname, passes on the document's
				// own error code.
				lastError = ((ILastError)doc).LastError;
				return false;
			}
			util = new ParserUtil(doc);
			return base.Parse(element);
		}

		private int GetLastError(int errorCode)
		{
			return	errorCode + (int)TMachineFunctionErrorCode.MEXE02ClientGUI 
				+ 0x000E0000;
		}

		private void SetLastError(int errorCode)
		{
			lastError = GetLastError(errorCode);
		}
	}
}
