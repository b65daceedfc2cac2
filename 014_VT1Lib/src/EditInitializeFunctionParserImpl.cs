/*
 * Builds an EditInitializeFunctionImpl, registers it as a document function under keyname, then
 * parses rangeinfo and range children into its range-to-manager table. After the children,
 * CheckSetLogic decides the result and its code is kept on failure. The no attribute is stored as
 * written, so no="2" matches range 2 in DoFunction while no="02" does not. A missing keyname or no
 * gives 0x18490122.
 */
using System;
using System.Xml;
using MEXE02CommonLib;

namespace VT1Lib
{
	public class EditInitializeFunctionParserImpl : Parser2Impl, IDocumentSetter
	{
		protected IDocument doc;

		public EditInitializeFunctionParserImpl()
		{
			this.parseElementTable.Add("rangeinfo", new ParseElement(ParseRangeInfo));
			this.parseElementTable.Add("range", new ParseElement(ParseRangeInfoParts));
		}



		// パーサ実装内で利用
		public void SetDocument(IDocument doc)
		{
			this.doc = doc;
			base.xmlRootPath = doc.XmlRootPath;
		}

		public override bool Parse(XmlElement element)
		{
			lastError = 0;

			// keyname取得
			string keyname = element.GetAttribute("keyname");
			if (keyname.Equals(""))
			{
				SetLastError(0x122);
				return false;
			}

			// 生成
			this.synthesisObject = new EditInitializeFunctionImpl(doc);

			// IDocumentにAdd
			bool ret = doc.AddFunction(keyname, (IFunction)synthesisObject);
			if (!ret)
			{
				lastError = ((ILastError)doc).LastError;
				return false;
			}

			// ParseUtil初期化
			this.util = new ParserUtil(doc);

			// 子の要素のパース
			ret = base.Parse(element);


			// check
			if (ret)
			{
				// チェック関数追加 DrawViewsImplの中にやらせる
				ret = ((EditInitializeFunctionImpl)(IFunction)synthesisObject).CheckSetLogic();
				if (!ret)
				{
					lastError = ((ILastError)synthesisObject).LastError;
				}
			}

			return ret;
		}

		public override object GetParseSynsesisObject()
		{
			return synthesisObject;
		}

		/// <summary>
		/// Reads no attributes of its own and simply runs the base parser over its children.
		/// </summary>
		protected virtual bool ParseRangeInfo(XmlElement element)
		{
			return base.Parse(element);
		}

		protected virtual bool ParseRangeInfoParts(XmlElement element)
		{
			string no = element.GetAttribute("no");
			if (no.Equals(""))
			{
				SetLastError(0x122);
				return false;
			}

			// name list生成
			string[] mans = util.MakeSeparatorArryAsString(element, "editmans");
			// Errors from splitting editmans keep util's code. A repeated no or a null list fails
			// in AddEditManTable with that object's code.
			if (util.LastError != 0)
			{
				lastError = util.LastError;
				return false;
			}

			// テーブル追加処理
			bool err = ((EditInitializeFunctionImpl)synthesisObject).AddEditManTable(no, mans);
			if (!err)
			{
				lastError = ((EditInitializeFunctionImpl)synthesisObject).LastError;
			}
			return err;
		}



		private int GetLastError(int errorCode)
		{
			return errorCode + (int)0x18000000 + 0x490000;
		}


		#region エラー管理
		private void SetLastError(int errorCode)
		{
			this.lastError = GetLastError(errorCode);
		}

		#endregion
	}
}
