/*
 * Reads the port function XML. The root element creates a serial configuration, registered with
 * the application under its keyname, and a PortManagerImpl, installed as the application's port
 * manager; the base parser then continues with the element's content. A data element loads a
 * separate error message file under the XML root path and parses it the same way, and each
 * messagedef adds a hex error code to the manager's table. SetApplication must run before Parse,
 * because Parse uses app.
 */
using System;
using System.Xml;
using MEXE02CommonLib;

namespace PortLib
{
	/// <summary>
	/// ポート専用XMLパーサークラス
	/// </summary>
	public class PortFunctionParserImpl : ParserImpl, IApplicationSetter
	{
		// アプリケーション
		protected IApplication app;
		
		// ポートマネージャインタフェース
		protected PortManagerImpl pManager;

		/// <summary>
		/// DLLライブラリ専用XMLパーサークラスを初期化する.
		/// </summary>
		public PortFunctionParserImpl()
		{
			// 要素名とデリゲートを登録する。
			parseElementTable.Add("data", new ParseElement(ParseData));
			// Error codes registered through this handler are later matched by
			// PortManagerImpl.CheckPortError.
			parseElementTable.Add("messagedef", new ParseElement(ParseMessageDef));
		}

		#region IApplicationSetter メンバ

		/// <summary>
		/// IApplicationを設定する。
		/// </summary>
		/// <param name="app">IApplication</param>
		public void SetApplication(IApplication app)
		{
			this.app = app;
			xmlRootPath = app.XmlRootPath;
		}
		#endregion

		/// <summary>
		/// XMLファイルより構成情報を解析する。
		/// </summary>
		/// <param name="element">ポート機能XMLファイルの情報</param>
		/// <returns>
		/// true　：成功
		/// false　：失敗
		/// </returns>
		public override bool Parse(XmlElement element)
		{
			try{
				lastError = 0;
				if(element.Name != "portoptionfunc"){
					SetLastError(289);
					return false;
				}

				string keyname = element.GetAttribute("keyname");
				string waitStr = element.GetAttribute("waittimeafteropen");
				// Both attributes are required; an empty string means the attribute is absent or
				// blank.
				if(keyname.Equals("") || waitStr.Equals("")){
					SetLastError(290);
					return false;
				}
				
				// 通信コンフィグレーションを生成し、ポート機能へ登録する。
				Rs232cConfigImpl config = new Rs232cConfigImpl();
				app.AddFunction(keyname, config);
						
				// ポートマネージャを生成し、アプリケーションへ登録する。
				pManager = new PortManagerImpl(config, Convert.ToInt32(waitStr));
				app.PortManager = pManager;

				// util and pManager must exist before base.Parse runs, because ParseMessageDef
				// uses both of them.
				util = new ParserUtil(app);
			
				// 基本クラスの解析を実行する。
				return base.Parse(element);
			}
			catch{
				// This also catches a waittimeafteropen value that Convert.ToInt32 cannot read.
				SetLastError(864);
				return false;
			}
		}

		/// <summary>
		/// ライブラリ専用XMLファイルより構成情報を解析する。
		/// </summary>
		/// <param name="element">DLLライブラリ専用XMLファイルの情報</param>
		/// <returns>
		/// true　：成功
		/// false　：失敗
		/// </returns>
		protected virtual bool ParseData(XmlElement element)
		{
			// 属性値を取得する。
			string file = xmlRootPath + @"\" + element.GetAttribute("file");
			XmlDocument doc = new XmlDocument();
			try{
				doc.Load(file);
			}
			catch{
				SetLastError(288);
				return false;
			}
			if(doc.DocumentElement.Name != "errmessagedata"){
				SetLastError(289);
				return false;
			}

			// 基本クラスの解析を実行する。
			return base.Parse(doc.DocumentElement);
		}

		/// <summary>
		/// ポートエラーコードメッセージ定義情報を解析する。
		/// </summary>
		/// <param name="element">ポートエラーコードメッセージ定義情報</param>
		/// <returns>
		/// true　：成功
		/// false　：失敗
		/// </returns>
		protected virtual bool ParseMessageDef(XmlElement element)
		{
			// データを取得する。
			string code = element.GetAttribute("code");
			if(code.Equals("")){
				SetLastError(290);
				return false;
			}

			// コードデータを登録する。
			int ncode = util.Int32ParseHex(code);
			// Only the key is used later, so null is stored as the value; a code that is already
			// registered makes AddPortErrCode return false.
			bool bret = pManager.AddPortErrCode(ncode, null);
			if(!bret){
				lastError = pManager.LastError;
			}			
			return bret;
		}
		private int GetLastError( int errorCode )
		{
			return errorCode + 201326592;
		}
		private void SetLastError( int errorCode )
		{
			lastError = GetLastError(errorCode);
		}
	}
}
