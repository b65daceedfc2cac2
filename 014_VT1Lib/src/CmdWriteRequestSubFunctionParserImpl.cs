/*
 * Builds a CmdWriteRequestSubFunctionImpl from an XML element. It resolves the online-mode manager
 * from the document, lets the base parser handle the element, and checks that a logic was set.
 * SetDocument must be called before Parse, since Parse reads doc. The result is not registered
 * here; GetParseSynsesisObject returns it.
 */
using System;
using System.Xml;
using MEXE02CommonLib;

namespace VT1Lib
{
	/// <summary>
	/// CmdWriteRequestSubFunctionParserImpl の概要の説明です。
	/// </summary>
	/// 
	public class CmdWriteRequestSubFunctionParserImpl : Parser2Impl, IDocumentSetter
	{
		protected IDocument doc;

		public CmdWriteRequestSubFunctionParserImpl()
		{
		}

		#region IDocumentSetter メンバ

		public void SetDocument(IDocument doc)
		{
			this.doc = doc;
			xmlRootPath = doc.XmlRootPath;
		}
		#endregion

		#region IParser2 メンバ

		public override object GetParseSynsesisObject()
		{
			return synthesisObject;
		}

		public override bool Parse(XmlElement element) 
		{
			// 機能の作成
			string onlinemodemanname = element.GetAttribute("onlinemodemanname");
			// A missing or empty attribute falls back to the property named "OnlineModeManager".
			string propname = onlinemodemanname.Equals("") ? "OnlineModeManager" : onlinemodemanname;

			// The as cast turns a missing property or one of another type into null. That case is
			// reported as 393 with the prefix, 0x199A0189.
			IOnlineModeManager prop = doc.GetProperty(propname) as IOnlineModeManager;
			if ( prop == null )
			{	// プロパティを取得できませんでした。
				SetLastError(393);
				return false;
			}

			synthesisObject = new CmdWriteRequestSubFunctionImpl(prop);
			util = new ParserUtil(doc);

			// パース開始
			if ( !base.Parse(element) )
			{
				return false;
			}

			// ロジック設定チェック
			if ( !((IAddLogic)synthesisObject).CheckSetLogic() )
			{
				lastError = ((ILastError)synthesisObject).LastError;
				return false;
			}
			return true;
		}
		#endregion

		private	int	GetLastError( int errorCode )
		{
			int MAJOR_ERR_MOBILE_MANAGER_MEMBER = 0x18000000;  // メカ組込み制御ツール
			int MINOR_ERR_FUNC_BASE = 0x019A0000;
			return errorCode + MAJOR_ERR_MOBILE_MANAGER_MEMBER + MINOR_ERR_FUNC_BASE;
		}

		private	void	SetLastError( int errorcCode )
		{
			lastError = GetLastError(errorcCode);
		}

	}
}
