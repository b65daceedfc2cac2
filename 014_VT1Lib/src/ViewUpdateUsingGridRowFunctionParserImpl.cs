/*
 * Builds a ViewUpdateUsingGridRowFunctionImpl from XML. SetDocument must be called before Parse,
 * because Parse reads the named data manager from the document and passes the document to the
 * function object. The gridname child element then sets the grid name through ParseGridName.
 */
using System;
using System.Xml;
using MEXE02CommonLib;

namespace VT1Lib
{
	/// <summary>
	/// フェースプレート表示更新パーサ
	/// </summary>
	public class ViewUpdateUsingGridRowFunctionParserImpl : Parser2Impl,
		IDocumentSetter
	{
		/// <summary>
		/// ドキュメント
		/// </summary>
		protected IDocument doc;

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public ViewUpdateUsingGridRowFunctionParserImpl()
		{
			parseElementTable.Add("gridname", new ParseElement(ParseGridName));
		}

		/// <summary>
		/// ドキュメントを設定する
		/// </summary>
		/// <param name="doc">ドキュメントオブジェクト</param>
		public void SetDocument(IDocument doc)
		{
			this.doc = doc;
			xmlRootPath = doc.XmlRootPath;
		}

		/// <summary>
		/// XMLをパースする
		/// </summary>
		/// <param name="element">XML要素</param>
		/// <returns>パースに成功したときはTrue、失敗したときはFalseを返す</returns>
		public override bool Parse(XmlElement element)
		{
			var dataManName = element.GetAttribute("dataman");
			var vdataManName = element.GetAttribute("vdataman");
			// Both names are required, but only the data manager is resolved now; the view data
			// manager is passed by name and looked up later by the function object.
			if (dataManName.Equals("") || vdataManName.Equals(""))
			{
				SetLastError(ErrorCodes.NotEnoughInformation);	// Xmlの要素が不足しています。
				return false;
			}
			lastError = 0;

			// A direct cast, so a document property of another type throws InvalidCastException
			// here.
			var dataMan = (CmdDataManager2WithSelectableBufferImpl)doc.GetProperty(dataManName);
			synthesisObject = new ViewUpdateUsingGridRowFunctionImpl(doc,dataMan, vdataManName);
			util = new ParserUtil(doc);
			return base.Parse(element);
		}

		/// <summary>
		/// gridname
		/// </summary>
		/// <param name="element">要素</param>
		/// <returns>パースに成功した場合にはTrue、失敗した場合にはFalse</returns>
		public virtual bool ParseGridName(XmlElement element)
		{
			var name = element.GetAttribute("name");
			if (name.Equals(""))
			{
				SetLastError(ErrorCodes.NotEnoughInformation);	// Xmlの要素が不足しています。
				return false;
			}

			// SetGridName accepts one name only, so a second gridname element fails. Its error
			// code, already offset by the function object, is copied unchanged.
			var ret = ((ViewUpdateUsingGridRowFunctionImpl)synthesisObject).SetGridName(name);
			if (!ret)
			{
				lastError = ((ViewUpdateUsingGridRowFunctionImpl)synthesisObject).LastError;
			}

			return ret;
		}


		/// <returns cref="IFunctionPrm">ViewUpdateUsingGridRowFunctionImpl のインスタンス</returns>
		public override object GetParseSynsesisObject()
		{
			return synthesisObject;
		}

		/// <summary>
		/// エラーコードからViewUpdateUsingGridRowFunctionParserImpl用エラーコードに変換する
		/// </summary>
		/// <param name="errorCode">変換前のエラーコード</param>
		/// <returns>変換後のエラーコード</returns>
		private int GetLastError(int errorCode)
		{
			// Adds 0x1B320000 in total, for example 3 becomes 0x1B320003.
			return errorCode + 0x18000000 + 0x3320000;
		}

		/// <summary>
		/// XMLファイル読み込み失敗時のエラーコードを変換して最終エラー値にセットする
		/// </summary>
		/// <param name="errorCode">変換前のエラーコード</param>
		private void SetLastError(int errorCode)
		{
			lastError = GetLastError(errorCode);
		}
	}
}
