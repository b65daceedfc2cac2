/*
 * Builds an InitializeFunction3Impl from an initializefunc element and registers it with the
 * document under its keyname attribute before the children are parsed. Child elements are
 * dispatched through the element table: rangeinfo simply recurses into its own children, and each
 * range element records the edit managers for one range number. After parsing, the function's own
 * CheckSetLogic decides the result.
 */
using System;
using System.Xml;
using MEXE02CommonLib;

namespace VT1Lib
{
	public class InitializeFunction3ParserImpl : Parser2Impl, IDocumentSetter
	{
		public InitializeFunction3ParserImpl() : base()
		{
			// 要素名と実行メソッド（関数）を登録
			this.parseElementTable.Add("rangeinfo", new ParseElement(this.ParseRangeInfo));
			this.parseElementTable.Add("range", new ParseElement(this.ParseRangeInfoParts));
		}

		#region 実装メソッド
		// DocumentSetterインターフェイス

		public void SetDocument(IDocument doc)
		{
			// SetDocument must run before Parse, which uses doc both to create and to register the
			// function.
			this.doc = doc;
			this.xmlRootPath = doc.XmlRootPath;
		}

		#endregion

		#region 実装メソッド
		// Parserインターフェイス

		// Function要素の解析
		public override bool Parse(XmlElement element)
		{
			this.lastError = 0;

			if (element.Name != "initializefunc")
			{
				SetLastError(289);
				return false;
			}

			// パラメータの取得と代入設定
			string key = element.GetAttribute("keyname");
			if (key.Equals(""))
			{
				SetLastError(290);
				return false;
			}

			// パラメータ更新機能インスタンスの生成
			synthesisObject = new InitializeFunction3Impl(doc);

			// Documentに対象機能を登録
			bool result = doc.AddFunction(key, (IFunction)synthesisObject);
			if (!result)
			{
				this.lastError = ((ILastError)this.doc).LastError;
				return false;
			}

			// util has to exist before base.Parse, because range elements read their editmans list
			// through it.
			util = new ParserUtil(doc);

			// 子要素の解析
			result = base.Parse(element);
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

		protected virtual bool ParseRangeInfo(XmlElement element)
		{
			return base.Parse(element);
		}

		protected virtual bool ParseRangeInfoParts(XmlElement element)
		{
			// パラメータの取得と代入設定
			string key = element.GetAttribute("no");
			// The no attribute is the range key; an empty one fails with 290 before any edit
			// managers are read.
			if (key.Equals(""))
			{
				SetLastError(290);
				return false;
			}

			// 編集マネージャーの取得
			string[] editmans = util.MakeSeparatorArryAsString(element, "editmans");
			if (util.LastError != 0)
			{
				lastError = util.LastError;
				return false;
			}

			// 編集マネージャーの設定
			bool result = ((DataCommunicationFunctionImpl)(IFunction)synthesisObject).AddEditManTable(key, editmans);
			if (!result)
			{
				lastError = ((DataCommunicationFunctionImpl)(IFunction)synthesisObject).LastError;
			}

			return result;
		}

		private int GetLastError(int errorCode)
		{
			// With this offset, code 290 becomes 0x19C40122.
			return (errorCode + 0x18000000 + 0x1C40000);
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
