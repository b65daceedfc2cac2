/*
 * Builds a CmdWriteWithUpdateDataFunctionImpl from an XML element, using the element's data
 * manager and edit view manager names. It lets the base parser handle the element, then checks
 * that the required read logic was set. SetDocument must run before Parse. The result is returned
 * by GetParseSynsesisObject and is not registered here.
 */
using System;
using System.Xml;
using MEXE02CommonLib;

namespace VT1Lib
{
	/// <summary>
	/// CmdWriteWithUpdateDataFunctionParserImpl の概要の説明です。
	/// </summary>
	public class CmdWriteWithUpdateDataFunctionParserImpl : Parser2Impl, IDocumentSetter
	{
		protected IDocument doc;

		public CmdWriteWithUpdateDataFunctionParserImpl()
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

		public override bool Parse(XmlElement element) 
		{
			// パラメータをチェック
			string dataman = element.GetAttribute("dataman");
			string editviewman = element.GetAttribute("editviewman");
			// Either name missing gives 290 with this parser's prefix, 0x1A310122.
			if ( dataman.Equals("") || editviewman.Equals("") )
			{
				SetLastError(290);  // attribute of XML file does not set
				return false;
			}
			lastError = 0;

			// オブジェクトの生成
			synthesisObject = new CmdWriteWithUpdateDataFunctionImpl(doc, dataman, editviewman);
			util = new ParserUtil(doc);

			// 親クラスのパース処理
			bool ret = base.Parse(element);

			// The logic check runs only after a successful base parse, and its error is copied
			// into this parser's lastError.
			if ( ret )
			{
				// ロジック設定チェック
				ret = ((IAddLogic)((IFunction)synthesisObject)).CheckSetLogic();
				if ( !ret )
				{
					lastError = ((ILastError)((IFunction)synthesisObject)).LastError;
				}
			}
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
			int MINOR_ERR_FUNC_BASE = 0x02310000;
			return errorCode + MAJOR_ERR_MOBILE_MANAGER_MEMBER + MINOR_ERR_FUNC_BASE;
		}

		private	void	SetLastError( int errorCode )
		{
			lastError = GetLastError(errorCode);
		}
	}
}
