/*
 * Builds a SetPositionData4FunctionImpl from a configuration element. The element's viewman
 * attribute names the view manager, a reflectsource child names the control whose selection picks
 * an index, and each reflecttarget child names a target control and its list of IDs. Target IDs
 * come either from an explicit ids attribute or from a topid/step/amount sequence. SetDocument
 * must run before Parse, because the function, the parser utility and the later view lookup all
 * use the document. The finished function is handed out through GetParseSynsesisObject.
 */
namespace VT1Lib
{
	using System;
	using System.Xml;
	using MEXE02CommonLib;

	public class SetPositionData4FunctionParserImpl : ParserImpl, IDocumentSetter
	{
		/// <summary>
		/// ドキュメント
		/// </summary>
		private IDocument doc;

		/// <summary>
		/// データ取得ユーティリティ
		/// </summary>
		private SetPositionData4FunctionImpl getIdDataFunc;

		/// <summary>
		/// コントローラで生成されているdocumentのメソッドを呼び出して使用するためのインスタンス設定
		/// </summary>
		/// <param name="doc">ドキュメント</param>
		public void SetDocument(IDocument doc)
		{
			this.doc = doc;
			// The document also supplies the XML root path for this parser.
			this.xmlRootPath = doc.XmlRootPath;
		}

		public SetPositionData4FunctionParserImpl()
		{
			this.parseElementTable.Add("reflectsource", new ParseElement(this.ParseReflectSource));
			this.parseElementTable.Add("reflecttarget", new ParseElement(this.ParseReflectTarget));
		}

		/// <summary>
		/// getIdDataFunctionを返す
		/// </summary>
		/// <returns>getIdDataFunction</returns>
		public override object GetParseSynsesisObject()
		{
			return this.getIdDataFunc;
		}

		/// <summary>
		/// 位置決め画面で選択されたIDに対応する目標位置を画面に設定するためのセットアップ情報を解析
		/// </summary>
		/// <param name="element">解析する要素</param>
		/// <returns>成功：true、失敗：false</returns>
		public override bool Parse(XmlElement element)
		{
			// Cleared first so that an error from an earlier parse is not reported for this one.
			this.lastError = 0;
			string viewMan = element.GetAttribute("viewman");
			if (viewMan.Equals(string.Empty))
			{
				this.SetLastError(290);
				System.Console.WriteLine("SetPositionData4FunctionImpl生成失敗");
				return false;
			}

			// The view is built after its data manager's functions, so the function takes it from
			// the document when it runs.
			this.getIdDataFunc = new SetPositionData4FunctionImpl(this.doc, viewMan);

			// The child handlers use getIdDataFunc and util, so both exist before base.Parse walks
			// the children.
			this.util = new ParserUtil(this.doc);
			return base.Parse(element);
		}

		/// <summary>
		/// reflectsource要素を解析する
		/// </summary>
		/// <param name="element">解析する要素</param>
		/// <returns>成功：true、失敗：false</returns>
		public virtual bool ParseReflectSource(XmlElement element)
		{
			string control = element.GetAttribute("control");
			string rowfixation = element.GetAttribute("rowfixation");
			// A reflectsource element without a control name fails without setting an error code.
			if (control.Equals(string.Empty))
			{
				return false;
			}

			this.getIdDataFunc.SetSourceControlName(control);
			return true;
		}

		/// <summary>
		/// reflecttarget要素を解析する
		/// </summary>
		/// <param name="element">解析する要素</param>
		/// <returns>成功：true、失敗：false</returns>
		public virtual bool ParseReflectTarget(XmlElement element)
		{
			bool ret = false;
			// When both forms are present, topid wins; an element with neither attribute yields
			// false.
			if (element.HasAttribute("topid"))
			{
				ret = this.ParseReflectTargetCore2(element);
			}
			else if (element.HasAttribute("ids"))
			{
				ret = this.ParseReflectTargetCore1(element);
			}

			return ret;
		}

		/// <summary>
		/// reflecttarget要素を解析する
		/// </summary>
		/// <param name="element">解析する要素</param>
		/// <returns>成功：true、失敗：false</returns>
		private bool ParseReflectTargetCore1(XmlElement element)
		{
			string control = element.GetAttribute("control");

			if (element.GetAttribute("ids").Equals(string.Empty) || control.Equals(string.Empty))
			{
				System.Console.WriteLine("reflecttarget解析失敗");
				return false;
			}

			try
			{
				// MakeArray reads the ids attribute into integers. Any exception raised there or
				// while adding the target is caught and logged here.
				int[] info = this.util.MakeArray(element, "ids");
				this.getIdDataFunc.SetTargetControlName(control, info);
			}
			catch (Exception)
			{
				System.Console.WriteLine("reflecttarget解析失敗");
			}

			return true;
		}


		/// <summary>
		/// reflecttarget要素を解析する
		/// </summary>
		/// <param name="element">解析する要素</param>
		/// <returns>成功：true、失敗：false</returns>
		private bool ParseReflectTargetCore2(XmlElement element)
		{
			string control = element.GetAttribute("control");
			string topid = element.GetAttribute("topid");
			string step = element.GetAttribute("step");
			string amount = element.GetAttribute("amount");
			int topIdInt;
			int stepInt;
			int amountInt;

			// topid, step and amount must all parse as integers, or the element is rejected.
			if (!int.TryParse(topid, out topIdInt) || !int.TryParse(step, out stepInt) || !int.TryParse(amount, out amountInt))
			{
				System.Console.WriteLine("reflecttarget解析失敗");
				return false;
			}

			// Example: topid 100, step 2, amount 3 give IDs [100, 102, 104]; amount 0 gives an
			// empty list.
			int[] ids = new int[amountInt];
			for (int i = 0; i < amountInt; i++)
			{
				ids[i] = topIdInt + (i * stepInt);
			}

			this.getIdDataFunc.SetTargetControlName(control, ids);
			return true;
		}

		/// <summary>
		/// エラーコードを取得する
		/// </summary>
		/// <param name="errorCode">ErrorCode</param>
		/// <returns>エラーコード</returns>
		private int GetLastError(int errorCode)
		{
			// Example: error 290 becomes 0x18000000 + 0x3420000 + 290 = 0x1B420122.
			return errorCode + 0x18000000 + 0x3420000;
		}

		/// <summary>
		/// 最終のエラーコードを設定する
		/// </summary>
		/// <param name="errorCode">エラーコード</param>
		private void SetLastError(int errorCode)
		{
			this.lastError = this.GetLastError(errorCode);
		}
	}
}
