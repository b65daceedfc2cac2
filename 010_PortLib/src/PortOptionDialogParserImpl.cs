/*
 * Parses the port option dialog XML. It creates a PortOptionDialog and attaches it under keyname
 * to the existing application function named by funcname. The base parser then fills the dialog
 * from the element, and finally the dialog is asked to confirm its required resources.
 * SetApplication must be called first, because Parse uses app.
 */
using System;
using System.Xml;
using MEXE02CommonLib;

namespace PortLib
{
	/// <summary>
	/// ポート専用XMLパーサークラス
	/// </summary>
	public class PortOptionDialogParserImpl : Parser2Impl, IApplicationSetter
	{
		// アプリケーション
		protected IApplication app;

		/// <summary>
		/// PortOptionDialogParserImplクラスの新しいインスタンスへ
		/// 初期化する.
		/// </summary>
		public PortOptionDialogParserImpl()
		{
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
		/// <param name="element">ポートオプションダイアログXMLファイルの情報</param>
		/// <returns>
		/// true　：成功
		/// false　：失敗
		/// </returns>
		public override bool Parse(XmlElement element)
		{
			lastError = 0;
			if(element.Name != "portoptiondialog"){
				SetLastError(289);
				return false;
			}

			string funcname = element.GetAttribute("funcname");
			string keyname = element.GetAttribute("keyname");
			if(funcname.Equals("") || keyname.Equals("")){
				SetLastError(290);
				return false;
			}

			// 応用機能を生成する。
			synthesisObject = new PortOptionDialog();
			
			// 機能情報を取得する。
			IFunction af = app.GetFunction(funcname);
			// 394 means no function is registered under funcname, so the dialog is never attached.
			if(af == null){
				SetLastError(394);
				return false;
			}

			// 機能へ登録する。
			bool bres = ((IAddLogic)af).AddLogic( keyname, synthesisObject);
			// The dialog is attached before its content is parsed, so the function holds the same
			// object that base.Parse then fills.
			if(bres == false){
				SetLastError(289);
				return false;
			}

			util = new ParserUtil(app);
			
			// 基本機能にて解析する。
			bres = base.Parse(element);
			if(bres == false){
				return false;
			}

			// リソースのチェックを行う。
			bres = ((PortOptionDialog)synthesisObject).CheckRequiredResource();
			if(bres == false){
				// The dialog's own error code is passed through unchanged, without this class's
				// offset.
				lastError = ((PortOptionDialog)synthesisObject).LastError;
				return false;
			}
			return bres;
		}
		/// <summary>
		/// XMLファイルより解析した、構成情報を返す。
		/// </summary>
		/// <returns>
		/// XMLファイルより解析した、構成情報
		/// </returns>
		public override object GetParseSynsesisObject()
		{
			return synthesisObject;
		}

		private int GetLastError( int errorCode )
		{
			// Example: 289 becomes 289 + 201326592 + 196608 = 201523489.
			return errorCode + 201326592 + 196608;
		}
		private void SetLastError( int errorCode )
		{
			lastError = GetLastError(errorCode);
		}
	}
}
