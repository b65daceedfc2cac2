/*
 * Builds a DataClearLogicImpl from an XML element. Parse checks and converts the element's
 * attributes, creates the logic object, and then lets the base parser walk the child elements,
 * where an outctl child supplies the name of the output text box. The logic must exist before
 * base.Parse runs, because ParseOutCtrl writes into synthesisObject.
 */
using System;
using System.Xml;

using MEXE02CommonLib;

namespace VT1Lib
{
	/// <summary>
	/// DataClearLogicParserImpl の概要の説明です。
	/// </summary>
	public class DataClearLogicParserImpl : VT1ParserImpl
	{
		/// <summary>
		/// コンストラクタ
		/// </summary>
		public DataClearLogicParserImpl () : base ()
		{
			// 追加・上書き
			parseElementTable.Add ("outctl", new ParseElement (ParseOutCtrl));
		}

		/// <summary>
		/// XMLパーサの解析メソッド
		/// </summary>
		/// <param name="element">解析すべき要素</param>
		/// <returns>
		/// true : 成功
		/// false : 失敗
		/// </returns>
		public override bool Parse(XmlElement element)
		{
			// Cleared first so that a failure from this run is not confused with an earlier one.
			lastError = 0;

			string logicName = element.GetAttribute ("keyname");
			string editViewMan = element.GetAttribute ("editviewman");
			string dataMan = element.GetAttribute ("dataman");
			string gid = element.GetAttribute ("gid");
			string decimalPlaces = element.GetAttribute ("decimalplaces");

			// All five attributes are required, and an empty one ends parsing with raw code 290
			// before any object is made.
			if (logicName.Equals ("") || editViewMan.Equals ("") || dataMan.Equals ("") || gid.Equals ("") || decimalPlaces.Equals (""))
			{
				SetLastError (290);
				return false;
			}

			IEditDataManager2 idataManager = (IEditDataManager2) gm.GetProperty (dataMan);
			// int.Parse throws on text that is not a whole number, and nothing in Parse catches
			// it.
			int intGid = int.Parse (gid);
			int intdecimalPlaces = int.Parse (decimalPlaces);

			synthesisObject = new DataClearLogicImpl (editViewMan, idataManager, intGid, intdecimalPlaces);
			util = new VT1ParserUtil (gm);

			bool result = base.Parse (element);
			if (result)
			{
				result = ((DataClearLogicImpl) synthesisObject).CheckSetLogic ();
				if (!result)
				{
					lastError = ((DataClearLogicImpl) synthesisObject).LastError;
				}
			}

			return result;
		}

		public override object GetParseSynsesisObject()
		{
			return synthesisObject;
		}

		/// <summary>
		/// アウトコントロール設定タグの解析処理
		/// </summary>
		/// <param name="element">解析する要素。</param>
		/// <returns>
		/// true : 成功
		/// false : 失敗
		/// </returns>
		protected virtual bool ParseOutCtrl (XmlElement element)
		{
			// The control name is read from the outctl attribute of the outctl element itself.
			string controlName = element.GetAttribute ("outctl");
			if (controlName.Equals (""))
			{
				SetLastError (290);
				return false;
			}
			(synthesisObject as DataClearLogicImpl).SetOutControlName (controlName);
			return true;
		}

		/// <summary>
		/// lastError に記録する値を算出する
		/// </summary>
		/// <param name="errorCode">加工前エラーコード値</param>
		/// <returns>lastError に記録する値</returns>
		private int GetLastError (int errorCode)
		{
			// Example: raw code 290 is stored as 290 + 402653184 + 37617664 = 440271138.
			return errorCode + 402653184 + 37617664;
		}

		/// <summary>
		/// 指定したエラーコードを lastError に記録させる
		/// </summary>
		/// <param name="errorCode">加工前エラーコード値</param>
		private void SetLastError (int errorCode)
		{
			lastError = GetLastError (errorCode);
		}
	}
}
