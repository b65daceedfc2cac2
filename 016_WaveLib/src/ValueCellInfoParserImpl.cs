using System;
using System.Xml;
using MEXE02CommonLib;

namespace WaveLib
{
	/// <summary>
	/// ValueCellInfoをＸＭＬから作成するクラスの実装
	/// </summary>
	public class ValueCellInfoParserImpl : CellInfoParserBaseImpl
	{
		/// <summary>
		/// ValueCellInfoの作成
		/// </summary>
		protected ValueCellInfo valueCellInfo;

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public ValueCellInfoParserImpl()
		{

		}

		/// <summary>
		/// 解析処理
		/// </summary>
		/// <param name="element">解析対象要素</param>
		/// <returns>成功:true 失敗:false</returns>
		public override bool Parse(XmlElement element)
		{
			lastError = 0;
			// ValueCellInfoの作成
			valueCellInfo = new ValueCellInfo(viewManagerName, editDataMan, rowCon);
			// The cell's place, value id, default, range and decimals are its element's attributes.
			try
			{
				valueCellInfo.Col = Convert.ToInt32(element.GetAttribute("col"));
				valueCellInfo.Row = Convert.ToInt32(element.GetAttribute("row"));
				valueCellInfo.Id = Convert.ToInt32(element.GetAttribute("id"));
				valueCellInfo.Defdata = Convert.ToInt32(element.GetAttribute("default"));
				valueCellInfo.Min = Convert.ToInt32(element.GetAttribute("min"));
				valueCellInfo.Max = Convert.ToInt32(element.GetAttribute("max"));
				valueCellInfo.DecimalPlaces = Convert.ToInt32(element.GetAttribute("decimalplaces"));
			}
			catch (FormatException)
			{
				SetLastError(0x122);
				return false;
			}

			// ユーティリティの初期化
			util = new ParserUtil(doc);

			// The base parse fills in the attributes of valueCellInfo created above, so that
			// object must exist before this call.
			return base.Parse(element);
		}

		/// <summary>
		/// 該当要素に対応するオブジェクトを返す
		/// </summary>
		/// <returns>該当要素に対応するオブジェクト　CellInfoクラス</returns>
		public override object GetParseSynsesisObject()
		{
			return valueCellInfo;
		}

		/// <summary>
		/// エラーコードの作成
		/// </summary>
		private int GetLastError(int errorCode)
		{
			// Offset for this parser's error codes, so they stay apart from codes set by other
			// classes.
			return errorCode + 268435456 + 8454144;
		}

		/// <summary>
		/// 最新エラーコードの保持
		/// </summary>
		private void SetLastError(int errorCode)
		{
			lastError = GetLastError(errorCode);
		}
	}
}
