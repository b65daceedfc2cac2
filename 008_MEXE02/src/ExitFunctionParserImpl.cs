/*
 * Parses an 'exitfunc' element into an ExitFunctionImpl registered with the application, not a
 * document, under its keyname. SetApplication must be called first, since it supplies both the
 * application and the XML root path.
 */
using System;
using System.Xml;

using MEXE02CommonLib;

namespace MEXE02
{
	public class ExitFunctionParserImpl : ParserImpl , IApplicationSetter
	{
		protected IApplication app;
		protected ExitFunctionImpl exitFunc;

		public ExitFunctionParserImpl(){}

		public void SetApplication(IApplication appMan)
		{
			app = appMan;
			xmlRootPath = app.XmlRootPath;
		}

		public override bool Parse(XmlElement element)
		{
			if( element.Name != "exitfunc" ){
				SetLastError((int)TMEXE02ClientGUIErrorCode.ELEMENTNAME);
				return false;
			}
			string keyName = element.GetAttribute("keyname");
	
			if( keyName.Equals( "" ) ){
				SetLastError((int)TMEXE02ClientGUIErrorCode.NOTECKNIZE);
				return false;
			}

			exitFunc = new ExitFunctionImpl(app);
			
			if(!app.AddFunction(keyName,exitFunc)){
				// On refusal this reports its own FUNCADD code instead of the application's error
				// code.
				SetLastError((int)TMEXE02ClientGUIErrorCode.FUNCADD);
				return false;
			}
			util = new ParserUtil(app);
			bool ret = base.Parse(element);
			
			return ret;
		}

		private int GetLastError(int errorCode)
		{
			return	errorCode + (int)TMachineFunctionErrorCode.MEXE02ClientGUI 
				+ 0x00320000;
		}

		private void SetLastError(int errorCode)
		{
			lastError = GetLastError(errorCode);
		}
	}
}
