/*
 * Shows one byte of a command's data as scaled text in one cell of a grid control. Update reads
 * the byte through the data manager, ConvertToViewData scales it by units/range and places the
 * decimal point by decimalPlaces, and the resulting string goes to SetTextMatrix at the stored row
 * and column. Errors from the data manager or from the conversion are kept in lastError, and
 * Update then returns false without touching the cell.
 */
using System;
using MEXE02CommonLib;

namespace VT1Lib
{
	//------------------------------------------------------------------------
	//		設定値クラスビュー論理クラス(可変スケール値版)
	//------------------------------------------------------------------------
	public class GridByteVariableMonitorViewLogicImpl : ByteMonitorViewLogicImpl
	{
		protected int row;												//	表示する行番号(1,2,...) ※注：0行のフォントは変更できないため除外
		protected int col;												//	表示する列番号(1,2,...) ※注：0列のフォントは変更できないため除外
		/// <summary>
		/// Together with range, gives the scale ratio units/range that is applied to the raw byte
		/// value.
		/// </summary>
		protected int units = 1;										//	表示単位

		protected int range = 1;										//	設定レンジ

		//--------------------------------------------------------------------
		//		コンストラクタ
		//--------------------------------------------------------------------
		public GridByteVariableMonitorViewLogicImpl( string cmdKey, int byteNo, CmdDataManagerImpl dataMan,
													int row, int col, int units, int range)
			: base(cmdKey, byteNo, dataMan)
		{
			this.row = row;
			this.col = col;
			this.units = units;
			this.range = range;
		}

		[System.Diagnostics.Conditional("TEST")]
		protected void SetTestInfo(IGridView ctrl)
		{
		}

		protected override string ConvertToViewData(int val)
		{
			string ret = "";

			try
			{
				// Both operands are cast to double, so a ratio such as 5/2 stays 2.5 and is not
				// cut to 2 by integer division.
				double ratio = (double)units / (double)range;
				double f = (double)(val * ratio);
				double m = Math.Pow(10.0, (double)decimalPlaces);

				// Rounds toward zero: with units=5, range=2, val=7 and decimalPlaces=1, f is 17.5,
				// floors to 17 and is divided by 10 to give 1.7; a negative -17.5 becomes -17, not
				// -18.
				if (val > 0)
				{
					f = (double)(Math.Floor(f)) / m;
				}
				else
				{
					f = (double)(Math.Ceiling(f)) / m;
				}

				// With an empty format, the text has exactly decimalPlaces fraction digits;
				// otherwise the value is cast to byte, which drops the fraction.
				if (format.Equals(""))
				{
					ret = (f).ToString("F" + decimalPlaces.ToString()) + unit;
				}
				else
				{
					ret = ((byte)f).ToString(format) + unit;
				}
			}
			catch
			{
				// Any exception leaves ret empty and records the error, which Update checks after
				// the conversion.
				SetLastError(2562);
			}

			return ret;
		}

		//--------------------------------------------------------------------
		//	機能:	値の更新
		//	入力:	ctrl	: 値を受け取るコントロール。
		//	返値:	true : 成功(コントロールに値を設定しました)
		//			false: 失敗(コントロールに値を設定できませんでした)
		//	補足:	内部でエラーが発生した場合は、LastErrorで詳細を確認できます。
		//--------------------------------------------------------------------
		public override bool Update(object ctrl)
		{
			// Cleared first so the check after the conversion sees only errors from this call.
			lastError = 0;

			int val = dataMan.GetByte(cmdKey, byteNo);

			if (dataMan.LastError != 0)
			{
				this.lastError = dataMan.LastError;
				return false;
			}

			string str = ChangeValueString(ConvertToViewData(val));

			if (lastError != 0)
			{
				return false;
			}

			bool ret = true;
			// For a control that is not an IGridView, nothing is written, yet the method still
			// returns true.
			if (ctrl is IGridView)
			{
				ret = ((IGridView)ctrl).SetTextMatrix(row, col, str);
			}

			return ret;
		}

		//--------------------------------------------------------------------
		//	個別エラーコードに上位ビット(ビュークラス固有・製品情報)を加えた値を返す
		//--------------------------------------------------------------------
		private int GetLastError(int errorCode)
		{
			return errorCode + 402653184 + 41484288;
		}

		//--------------------------------------------------------------------
		//	エラーコードを「lastError」に設定する
		//--------------------------------------------------------------------
		private void SetLastError(int errorCode)
		{
			this.lastError = GetLastError(errorCode);
		}

	}	//	public class GridByteVariableMonitorViewLogicImpl ...
}
