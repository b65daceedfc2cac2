/*
 * Parses an 'editinitializepartsfunc' element. After the name and keyname checks it creates an
 * EditInitializePartsFunctionImpl and registers it in the document under that key. It then runs
 * the inherited Parse with a ParserUtil for the document. The function's constructor reads the
 * document's client window manager, so that property must be set before this parser runs.
 */
using System;
using System.Xml;

using MEXE02CommonLib;

namespace  MEXE02
{
	/// <summary>
	/// Summary description for EditInitializePartsFunctionParserImpl.
	/// </summary>
	public class EditInitializePartsFunctionParserImpl : ParserImpl,IDocumentSetter
	{
		protected IDocument doc;
		protected EditInitializePartsFunctionImpl editInitPartsFunc;

		public EditInitializePartsFunctionParserImpl()
		{
		}

		public void SetDocument(IDocument doc)
		{
			this.doc = doc;
			this.xmlRootPath = doc.XmlRootPath;
		}

		public override bool Parse(XmlElement element)
		{
			lastError =0;
			if(element.Name != "editinitializepartsfunc" ){
				SetLastError((int)TMEXE02ClientGUIErrorCode.ELEMENTNAME);
				return false;
			}
			string keyName = element.GetAttribute("keyname");
	
			if(keyName.Equals("")){
				SetLastError((int)TMEXE02ClientGUIErrorCode.NOTECKNIZE);
				return false;
			}

			editInitPartsFunc = new EditInitializePartsFunctionImpl(doc);

			if(!doc.AddFunction(keyName,editInitPartsFunc)){
				lastError = ((ILastError)doc).LastError;
				return false;
			}
			util = new ParserUtil(doc);
			return base.Parse(element);
		}

		private int GetLastError(int errorCode)
		{
			return	errorCode + (int)TMachineFunctionErrorCode.MEXE02ClientGUI 
				+ 0x00340000;
		}

		private void SetLastError(int errorCode)
		{
			lastError = GetLastError(errorCode);
		}
	}
}
