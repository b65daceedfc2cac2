/*
 * Builds a NumericLeaveFunctionImpl from XML. SetDocument must be called before Parse, because
 * Parse hands doc to ParserUtil and xmlRootPath is copied from doc. Each Parse call creates a new
 * function object and then lets base.Parse dispatch "limit" elements to ParseLimit, which sets the
 * input length limit. GetParseSynsesisObject returns the object built by the latest Parse.
 */
using System;
using System.Xml;

using System.Windows.Forms;

using MEXE02CommonLib;


namespace VT1Lib
{
	/// <summary>
	/// NumericLeaveFunctionImplの組み立てを行うクラス
	/// </summary>
	public class NumericLeaveFunctionParserImpl : ParserImpl, IDocumentSetter
	{

		#region メンバー

		protected NumericLeaveFunctionImpl numericLeaveFunc = null;

		protected IDocument doc		= null;				// ドキュメントクラス

		#endregion メンバー

		#region 初期化

		public NumericLeaveFunctionParserImpl()
		{
			parseElementTable.Add("limit", new ParseElement(ParseLimit));
		}

		#endregion 初期化

		#region インターフェース

		public void SetDocument(IDocument doc)
		{
			this.doc = doc;
			// The document's root path is copied so that relative paths resolve against it during
			// parsing.
			this.xmlRootPath = doc.XmlRootPath;
		}

		/// <summary>
		/// NumericLeaveFunctionImpl クラスのパース
		/// </summary>
		/// <param name="element">要素</param>
		/// <returns>読み込み成功の場合はtrueを返します</returns>
		public override bool Parse(XmlElement element)
		{
			// Only errors from this parse are reported, because the field is reset first.
			lastError = 0;

			// NumericLeaveFunctionImpl クラスを作る
			numericLeaveFunc = new NumericLeaveFunctionImpl();

            util = new ParserUtil(doc);

			return base.Parse(element);
		}

		public override object GetParseSynsesisObject()
		{
			return numericLeaveFunc;
		}
		
		#endregion インターフェース

		#region XMLパース関連

		/// <summary>
		/// Xmlの解析を行う、
		/// 入力可能な長さを設定する。
		/// </summary>
		/// <param name="element">Xmlの要素</param>
		/// <returns>読み込み成功の場合はtrueを返します</returns>
		protected virtual bool ParseLimit(XmlElement element)
		{
			// 長さ
			string length	= element.GetAttribute("length");

			if (length.Equals(""))			
			{
				SetLastError(290);
				return false;
			}

			try
			{
				// int.Parse throws on text such as "abc" or "99999999999". That is caught below
				// and reported as 2562, which becomes 0x18DA0A02.
				numericLeaveFunc.SetLimitLength(int.Parse(length));
				return true;
			}
			catch
			{
				SetLastError(2562);
				return false;
			}
		}

		#endregion XMLパース関連

		#region エラー番号

		private int GetLastError(int errorCode)
		{
			// For example, the missing-attribute code 290 becomes 0x18DA0122.
			return errorCode + 0x18000000 + 0x00DA0000;
		}
		private void SetLastError(int errorCode)
		{
			lastError = GetLastError(errorCode);
		}

		#endregion エラー番号
	}
}
