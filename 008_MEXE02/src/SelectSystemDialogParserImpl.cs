/*
 * Parses a "selectsystemdialog" element into a plain SelectSystemDialog and registers it with the
 * function named by funcname under keyname. It then hands the element to the base parser. Unlike
 * the SelectSystemDialog4 parser, it adds no element handlers of its own and runs no final logic
 * check. SetApplication must run first.
 */
using System;
using System.Xml;
using MEXE02CommonLib;

namespace MEXE02
{
	/// <summary>
	/// SelectSystemDialogParserImpl の概要の説明です。
	/// </summary>
	public class SelectSystemDialogParserImpl : Parser2Impl, IApplicationSetter
	{
		protected IApplication app;

		/// <summary>
		/// SelectSystemDialogParserImpl のインスタンスを初期化します。
		/// </summary>
		public SelectSystemDialogParserImpl()
		{
		}

		public void SetApplication(IApplication app)
		{
			this.app = app;
			xmlRootPath = app.XmlRootPath;
		}

		public override bool Parse(XmlElement element)
		{
			lastError = 0;
			if(element.Name != "selectsystemdialog")
			{
				SetLastError(289);
				return(false);
			}
        
			string funcName = element.GetAttribute("funcname");
			string keyName = element.GetAttribute("keyname");

			if(funcName.Equals("") || keyName.Equals(""))
			{
				SetLastError(289);
				return(false);
			}

			synthesisObject = new SelectSystemDialog();

			IFunction func = app.GetFunction(funcName);
			if(!func.AddLogic(keyName, synthesisObject))
			{
				lastError = func.LastError;
				return false;
			}

			util = new ParserUtil(app);

			return(base.Parse(element));
		}

		private int GetLastError(int errorCode)
		{
			// Uses the same packing as the other parsers, with class byte 0x19, so 289 becomes
			// 0x04190121.
			return(errorCode + (0x04 * 0x1000000) + (0x19 * 0x10000));
		}

		private void SetLastError(int errorCode)
		{
			lastError = GetLastError(errorCode);
		}
	}
}
