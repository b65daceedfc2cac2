/*
 * Builds a CmdWriteRequestFunctionImpl from an XML element, lets the base parser handle the
 * element, checks that a write logic was set, and registers the function under keyname.
 */
using System;
using System.Xml;
using MEXE02CommonLib;

namespace VT1Lib
{
	/// <summary>
	/// CmdWriteRequestFunctionParserImpl の概要の説明です。
	/// </summary>
	public class CmdWriteRequestFunctionParserImpl : VT1ParserImpl
	{
		public CmdWriteRequestFunctionParserImpl()
		{
		}

		#region IParser メンバ

		public override bool Parse(XmlElement element)
		{
			// パラメータをチェック
			string keyname = element.GetAttribute("keyname");
			string onlinemodemanname = element.GetAttribute("onlinemodemanname");
			// A missing attribute reads as an empty string and gives 290 with this parser's
			// prefix, 0x199A0122.
			if ( keyname.Equals("") || onlinemodemanname.Equals("") )
			{
				SetLastError(290);  // attribute of XML file does not set
				return false;
			}

			lastError = 0;

			// オブジェクトの生成
			IOnlineModeManager prop = (IOnlineModeManager)gm.GetProperty(onlinemodemanname);
			synthesisObject = new CmdWriteRequestFunctionImpl(gm, prop);
			util = new VT1ParserUtil(gm);
		
			// 親クラスのパース処理
			if ( !base.Parse(element) )
			{
				return false;
			}

			// ロジック設定チェック
			if ( !((IAddLogic)((IFunction)synthesisObject)).CheckSetLogic() )
			{
				// Logic is checked only after base.Parse has run. The function's own code, such as
				// 0x19990320 for missing logic, is passed up.
				lastError = ((ILastError)((IFunction)synthesisObject)).LastError;
				return false;
			}

			// 登録
			bool ret = gm.AddFunction(keyname, (IFunction)synthesisObject);
			if ( !ret )
			{
				lastError = ((ILastError)gm).LastError;
			}
			// When registration fails, lastError comes from the registering object.
			return ret;
		}

		public override object GetParseSynsesisObject()
		{
			return synthesisObject;
		}

		#endregion
		private	int	GetLastError( int errorCode )
		{
			int MAJOR_ERR_MOBILE_MANAGER_MEMBER = 0x18000000;  // メカ組込み制御ツール
			int MINOR_ERR_FUNC_BASE = 0x019A0000;
			return errorCode + MAJOR_ERR_MOBILE_MANAGER_MEMBER + MINOR_ERR_FUNC_BASE;
		}

		private	void	SetLastError( int errorCode )
		{
			lastError = GetLastError(errorCode);
		}
	}
}
