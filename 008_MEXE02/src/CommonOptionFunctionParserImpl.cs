/*
 * Builds a CommonOptionFunctionImpl from an element's keyname attribute, registers it with the
 * application, then lets the Parser2Impl base parse the element. SetApplication must run first.
 * The root element name is not checked.
 */
using System;
using System.Xml;
using MEXE02CommonLib;

namespace MEXE02
{
	/// <summary>
	/// IFunctionインターフェイスを実装する、共通ダイアログを表示する機能を解析するクラス
	/// </summary>
	public class CommonOptionFunctionParserImpl :Parser2Impl,IApplicationSetter
	{
		protected IApplication app;

		/// <summary>
		///  コンストラクタ
		/// </summary>
		public CommonOptionFunctionParserImpl()
		{
		}
		/// <summary>
		///  アプリケーションマネージャをセットするメソッド
		/// </summary>
		/// <param name="appMan">セットするアプリケーションマネージャ</param>
		public void SetApplication(IApplication appMan)
		{
			this.app=appMan;
			xmlRootPath=app.XmlRootPath;
		}
		/// <summary>
		/// 解析関数
		/// </summary>
		/// <param name="element">解析対象のXMLRootElement</param>
		public override bool Parse(XmlElement element)
		{
			lastError=0;
			string keyName=element.GetAttribute("keyname");
			if(keyName.Equals(""))
			{
				SetLastError((int)PARSER_ERROR.FILE_VALUE);
				return false;
			}
			synthesisObject=new CommonOptionFunctionImpl(app);
			if(!app.AddFunction(keyName,(IFunction)synthesisObject))
			{
				// When registration is refused, the error code comes from the application's
				// ILastError, not from this parser's own codes.
				lastError=((ILastError)app).LastError;
				return false;
			}
			util=new ParserUtil(app);
			return base.Parse(element);
		}
		private int GetLastError(int errorCode)
		{
			return (errorCode + (int)PARSER_LEVEL.FORM+(int)MODULE_ID.COMMON_OPTION_FUNCTION_PARSER);
		}
		private void SetLastError(int errorCode)
		{
			lastError=GetLastError(errorCode);
		}
	}
}
