/*
 * Parses an 'editallselectfunc' element. It checks the element name and keyname, creates an
 * EditAllSelectFunctionImpl for the document and registers it under that key, then hands the
 * element to the inherited Parse. SetDocument must come first, since both the function and the
 * ParserUtil are built from doc.
 */
using System;
using System.Xml;

using MEXE02CommonLib;

namespace  MEXE02
{
	/// <summary>
	/// Summary description for EditAllSelectFunctionParserImpl.
	/// </summary>
	public class EditAllSelectFunctionParserImpl : ParserImpl,IDocumentSetter
	{
		protected IDocument doc;
		protected EditAllSelectFunctionImpl editAllSelectFunc;

		public EditAllSelectFunctionParserImpl()
		{
		}

		public void SetDocument(IDocument doc)
		{
			this.doc = doc;
			this.xmlRootPath = doc.XmlRootPath;
		}

		public override bool Parse(XmlElement element)
		{

			if(element.Name != "editallselectfunc" ){
				SetLastError((int)TMEXE02ClientGUIErrorCode.ELEMENTNAME);
				return false;
			}
			string keyName = element.GetAttribute("keyname");
	
			if(keyName.Equals("")){
				SetLastError((int)TMEXE02ClientGUIErrorCode.NOTECKNIZE);
				return false;
			}

			editAllSelectFunc = new EditAllSelectFunctionImpl(doc);

			// The function is registered before the inherited Parse runs, so it stays registered
			// even if that later step fails.
			if(!doc.AddFunction(keyName,editAllSelectFunc)){
				lastError = ((ILastError)doc).LastError;
				return false;
			}
			util = new ParserUtil(doc);
			return base.Parse(element);
		}

		private int GetLastError(int errorCode)
		{
			return	errorCode + (int)TMachineFunctionErrorCode.MEXE02ClientGUI 
				+ 0x000C0000;
		}

		private void SetLastError(int errorCode)
		{
			lastError = GetLastError(errorCode);
		}


	}
}
