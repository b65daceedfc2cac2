/*
 * Builds a MonitorHistoryStartFunctionImpl whose data manager is the document property named by
 * the dataman attribute. The attribute is required and fails with 290 when empty. Child elements
 * are then parsed by the base class, and the function's CheckSetLogic decides the result. The
 * built function is returned through GetParseSynsesisObject.
 */
using System;
using System.Xml;

using MEXE02CommonLib;

namespace VT1Lib
{
	/// <summary>
	/// MonitorHistoryStartFunctionParserImpl の概要の説明です。
	/// </summary>
	public class MonitorHistoryStartFunctionParserImpl : Parser2Impl, IDocumentSetter
	{
		public MonitorHistoryStartFunctionParserImpl() : base()
		{
		}

		#region 実装メソッド
		// DocumentSetterインターフェイス

		public void SetDocument(IDocument doc)
		{
			// SetDocument must run before Parse, since doc supplies the data manager and the
			// ParserUtil.
			this.doc = doc;
			this.xmlRootPath = doc.XmlRootPath;
		}

		#endregion

		#region 実装メソッド
		// Parserインターフェイス

		// Function要素の解析
		public override bool Parse(XmlElement element)
		{
			this.lastError = 0;		// エラー番号初期化

			// パラメータの取得と代入設定
			string dataManName = element.GetAttribute("dataman");
			if (dataManName.Equals(""))
			{
				SetLastError(290);
				return false;
			}
			BasicDataManager dataMan = (BasicDataManager)doc.GetProperty(dataManName);

			// モニタ開始機能インスタンスの生成
			synthesisObject = new MonitorHistoryStartFunctionImpl(dataMan);
			util = new ParserUtil(doc);

			// 子要素の解析
			bool result = base.Parse(element);
			if (result)
			{
				//ロジック設定エラーチェック
				result = ((IAddLogic)(IFunction)synthesisObject).CheckSetLogic();
				if (!result)
				{
					this.lastError = ((ILastError)(IFunction)synthesisObject).LastError;
				}
			}

			return result;
		}

		public override object GetParseSynsesisObject()
		{
			return synthesisObject;
		}

		#endregion

		private int GetLastError(int errorCode)
		{
			// Code 290 becomes 0x1A1D0122 with this offset.
			return (errorCode + 0x18000000 + 0x21D0000);
		}
		private void SetLastError(int errorCode)
		{
			lastError = GetLastError(errorCode);
		}

		#region フィールド
		// Documentのplace holder
		protected IDocument				doc;
		#endregion
	}
}
