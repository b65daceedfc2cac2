/*
 * Builds a docking-window function from a keyed XML element. Parse checks "keyname", requires the
 * document's "ClientWindowManager" property to be a ClientWindowManager2, and creates
 * DockingWindowFunctionImpl. It registers the function with the document under that key, then runs
 * the base parse and the function's logic check. SetDocument must come first, because Parse reads
 * doc.
 */
using System;

using MEXE02CommonLib;
using VT1Lib;

namespace VT1Lib
{
	/// <summary>
	/// ドッキングパーサクラス
	/// </summary>
	public class DockingWindowFunctionParserImpl : Parser2Impl, IDocumentSetter
	{
		/// <summary>MX2ドキュメント</summary>
		protected IDocument doc;

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public DockingWindowFunctionParserImpl()
		{
		}

		/// <summary>
		/// MX2ドキュメントを格納する
		/// </summary>
		/// <param name="doc">MX2ドキュメント</param>
		public void SetDocument(IDocument doc)
		{
			this.doc = doc;
			xmlRootPath = doc.XmlRootPath;
		}

		/// <summary>
		/// パース処理を行う
		/// </summary>
		/// <param name="element">XMLエレメント</param>
		/// <returns>パースの結果</returns>
		public override bool Parse(System.Xml.XmlElement element)
		{
			lastError = 0;

			string keyName = element.GetAttribute("keyname");
			if (keyName.Equals(""))
			{
				SetLastError(290);
				return false;
			}

			object obj = doc.GetProperty("ClientWindowManager");
			// The is test is false for null as well, so a missing property and a property of
			// another type both give code 290.
			if (!(obj is ClientWindowManager2))
			{
				SetLastError(290);
				return false;
			}

			synthesisObject = new DockingWindowFunctionImpl(doc, (ClientWindowManager2)obj);
			// The function is registered before the child elements are parsed, and it is not
			// removed here if a later step fails.
			bool ret = doc.AddFunction(keyName, (IFunction)synthesisObject);
			if (!ret)
			{
				lastError = doc.LastError;
				return false;
			}

			util = new ParserUtil(doc);
			ret = base.Parse(element);
			if (ret)
			{
				// DockingWindowFunctionImpl.CheckSetLogic always returns true, so in practice the
				// result here follows base.Parse.
				ret = ((IAddLogic)(IFunction)synthesisObject).CheckSetLogic();
				if (!ret)
				{
					lastError = ((ILastError)(IFunction)synthesisObject).LastError;
				}
			}
			return ret;
		}

		/// <summary>
		/// パース処理実行後に、パース内容を実現するオブジェクトを返す
		/// </summary>
		/// <returns></returns>
		public override object GetParseSynsesisObject()
		{
			return this.synthesisObject;
		}

		/// <summary>
		/// エラーコード取得
		/// </summary>
		/// <param name="errorCode">元のエラーコード</param>
		/// <returns>実際のエラーコード</returns>
		private int GetLastError(int errorCode)
		{
			return errorCode + 402653184 + 23986176;
		}
		
		/// <summary>
		/// エラーコード設定
		/// </summary>
		/// <param name="errorCode">元のエラーコード</param>
		private void SetLastError(int errorCode)
		{
			lastError = GetLastError(errorCode);
		}
	}
}
