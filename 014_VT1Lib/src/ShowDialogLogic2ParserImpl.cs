/*
 * Builds a ShowDialogLogic2Impl from attributes, resolving the client window manager by name in
 * the document, then passes the children to the base parser; SetDocument must come first.
 */
using System;
using MEXE02CommonLib;
using VTCommonLib;
using System.Xml;
using System.Windows.Forms;

namespace VT1Lib
{
	public class ShowDialogLogic2ParserImpl : Parser2Impl, IDocumentSetter
	{
		protected IDocument doc;

		public ShowDialogLogic2ParserImpl()
		{
		}		

		public void SetDocument(IDocument doc)
		{
			this.doc = doc;
			xmlRootPath = doc.XmlRootPath;
		}

		public override bool Parse(XmlElement element)
		{
			lastError = 0;
			string topViewManName = element.GetAttribute("topviewmanname");
			string viewManName = element.GetAttribute("viewmanname");
			string name = element.GetAttribute("clientwinmanname" );
			string topResName = element.GetAttribute("topresmanname");
				
			// Only topviewmanname and clientwinmanname are required; viewmanname may be empty.
			if (topViewManName.Equals("") || name.Equals("")){
				SetLastError(290);
				return false;
			}
			
			// A missing property gives null and code 290, while a property of another type makes
			// this direct cast throw.
			ClientWindowManager2 clientWinMan = (ClientWindowManager2)doc.GetProperty(name);

			if( clientWinMan == null )
			{
				SetLastError(290);
				return false;
			}
			
			synthesisObject = new ShowDialogLogic2Impl(topViewManName, clientWinMan ,viewManName);
			
			util = new ParserUtil(doc);

			return base.Parse(element);
		}

		public override object GetParseSynsesisObject()
		{
			return synthesisObject;
		}

		private int GetLastError(int errorCode)
		{
			return (errorCode + 
				0x18000000 + 
				0x1E0000);
		}

		private void SetLastError(int errorCode)
		{
			lastError = this.GetLastError(errorCode);
		}
	}
}
