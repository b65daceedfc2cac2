using System;
using System.Xml;
using MEXE02CommonLib;
using VT1Lib;

namespace ARLib
{
	/// <summary>
	/// ReturnDriveFunctionParserImpl の概要の説明です。
	/// </summary>
	public class ReturnDriveFunctionParserImpl : Parser2Impl, IDocumentSetter
	{
		/// <summary>
		/// ドキュメント
		/// </summary>
		protected IDocument doc = null;

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public ReturnDriveFunctionParserImpl()
		{
		}

		/// <summary>
		/// ドキュメント登録
		/// </summary>
		/// <param name="doc">ドキュメント</param>
		public void SetDocument(IDocument doc)
		{
			this.doc = doc;
			// Takes the root path from the document, so this must be called before Parse.
			xmlRootPath = doc.XmlRootPath;
		}

		/// <summary>
		/// DEF要素解 析処 理
		/// </summary>
		/// <param name="element">DEF要素</param>
		/// <returns>true：成功、false：失敗</returns>
		public override bool Parse(XmlElement element)
		{
			lastError = 0;

			// 内容パラメータの取得
			string keyname		= element.GetAttribute("keyname");
			string dataMan		= element.GetAttribute("dataman");

			// 属性が無い
			if( keyname.Equals("") || dataMan.Equals("") )
			{
				SetLastError(290);
				return false;
			}

			// 実体作成
			CmdDataManagerImpl cmdDataMan = (CmdDataManagerImpl)doc.GetProperty(dataMan);
			synthesisObject = new ReturnDriveFunctionImpl( cmdDataMan );

			// パーサユーティリティ作成
			util = new ParserUtil(doc);

			// 親の解析処理を実行
			bool ret = base.Parse(element);

			// パラメータ未設定チェック
			if( ret )
			{
				// 親クラスの解析に成功している場合
				ret = ((IAddLogic)synthesisObject).CheckSetLogic();
    			if( !ret )
				{
					lastError = ((ILastError)synthesisObject).LastError;
				}
			}
			return ret;
		}


		/// <summary>
		/// 解析合成データを取得する
		/// </summary>
		/// <returns>解析合成データ</returns>
		public override object GetParseSynsesisObject()
		{
			return synthesisObject;
		}

		/// <summary>
		/// 最終エラーコード作成
		/// </summary>
		/// <param name="errorCode">エラーコード</param>
		/// <returns>最終エラーコード</returns>
		private int GetLastError(int errorCode)
		{
			//ReturnDriveFunctionParserImplのlastError
			return errorCode+536870912+589824;
		}

		/// <summary>
		/// 最終エラー通知
		/// </summary>
		/// <param name="errorCode">エラーコード</param>
		private void SetLastError(int errorCode)
		{
			lastError = GetLastError(errorCode);
		}
    }
}
