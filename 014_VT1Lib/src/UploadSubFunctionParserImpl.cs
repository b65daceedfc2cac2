/*
 * Builds an UploadSubFunctionImpl from an XML element. It first looks up a data manager and a
 * protocol manager on the document, then lets the base parser process the element's contents, and
 * finally asks the built object whether its required logic was supplied. SetDocument must run
 * before Parse, because Parse reads both managers from the stored document.
 */
using System;
using System.Xml;
using VTCommonLib;
using MEXE02CommonLib;

namespace VT1Lib
{
	public class UploadSubFunctionParserImpl : Parser2Impl , IDocumentSetter
	{

		protected IDocument	doc = null;
		public UploadSubFunctionParserImpl()
		{
		}
		public override object GetParseSynsesisObject()
		{
			return this.synthesisObject;
		}
		public void SetDocument(IDocument doc)
		{
			this.doc = doc;
			xmlRootPath = doc.XmlRootPath;
		}
		public override bool Parse(XmlElement element)
		{
			string dataManKey = element.GetAttribute("dataman");
			// An absent or empty "dataman" attribute falls back to the document property
			// "DataManager"; "protocol" falls back to "ProtocolManager" in the same way.
			string dataKey = ( dataManKey.Equals("") ? "DataManager" : dataManKey);
			IDataManager dataMan = doc.GetProperty(dataKey) as IDataManager;

			string protocolKey = element.GetAttribute("protocol");
			string protKey1 =  (protocolKey.Equals("") ? "ProtocolManager" : protocolKey);
			IProtocolManager protocolMan =doc.GetProperty( protKey1 ) as IProtocolManager;

			if( dataMan == null || protocolMan == null )
			{
				// 393 is stored in composed form, which here is 461963657.
				SetLastError(393);
				return false;
			}

			// The object is created before base.Parse because the child element handlers fill it
			// in.
			synthesisObject = new UploadSubFunctionImpl(doc , dataMan , protocolMan);
			util = new ParserUtil(doc);
			if(! base.Parse(element) )
			{
				return false;
			}

			//矛盾チェック
			bool result = true;
			// This consistency check runs only after the whole element has been parsed, so every
			// child has had its chance to supply logic.
			if(!((UploadSubFunctionImpl)synthesisObject).CheckSetLogic())
			{
				lastError = ((ILastError)synthesisObject).LastError;
				result = false;
			}
			return result;
		}
		private void SetLastError( int errorCode )
		{
			lastError = GetLastError(errorCode);
		}
		private int GetLastError( int errorCode )
		{
			// The raw code is added to fixed offsets rather than OR-ed, for example 393 +
			// 402653184 + 59310080 = 461963657.
			return errorCode + ( 24 << 24 ) + ( 905 << 16 );
		}
	}
}
