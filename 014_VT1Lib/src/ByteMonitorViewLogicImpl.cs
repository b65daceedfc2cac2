/*
 * Shows one byte of command data as text on a Windows Forms control. Update reads byte byteNo for
 * cmdKey from the data manager, converts it with ConvertToViewData, passes the result through
 * ChangeValueString and writes it to the control's Text. Failures are reported through lastError,
 * not thrown.
 */
using System;
using System.Windows.Forms;
namespace VT1Lib
{
	/// <summary>
	/// ByteMonitorViewLogicクラスです。
	/// </summary>
	public class ByteMonitorViewLogicImpl : MonitorViewLogic
	{
		#region フィールド
		/// <summary>
		/// 監視バイト番号です
		/// </summary>
		protected readonly int byteNo;
		#endregion
		
		#region メソッド //[通常][アドイン][サービス][override]

		///  <summary>
		///  ByteMonitorViewLogicクラスの新しいインスタンスを初期化します。
		///  </summary>
		public ByteMonitorViewLogicImpl(string cmdKey,int byteNo, CmdDataManagerImpl dataMan):base(cmdKey,dataMan)
		{
			this.byteNo = byteNo;
		}
		
		#region ConvertToViewData
		/// <summary>
		/// バイナリデータをビュー表示データへ変換します。
		/// ビュー表示データを返します
		/// </summary>
		protected override string ConvertToViewData(int val)
		{
			string retstr = "";
			string buf = "";
			try {
				if(toBase == 10)
				{	
					if(format.Equals(""))
					{
						// An empty format becomes fixed-point, e.g. decimalPlaces 2 gives "F2",
						// and it is stored back into the field, so later calls reuse it.
						format = "F" + decimalPlaces.ToString();
					}
					// Hex and integer patterns format the raw byte and then insert the separator
					// by hand: "X2" with decimalPlaces 1 and val 171 gives "AB", then "A.B".
					if(format.Contains("x") || format.Contains("X") || format.Contains("d") || format.Contains("D"))
					{
						buf = ((Byte)val).ToString(format);
						if(decimalPlaces != 0)
						{
							if((buf.Length - decimalPlaces) <= 0)
							{
								// Leading zeros make room for the fraction: "5" with decimalPlaces
								// 2 becomes "005", then "0.05".
								buf = buf.PadLeft(decimalPlaces + 1, '0');
							}
							buf = buf.Insert(buf.Length - decimalPlaces, System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator);
						}
					}
					else
					{
						// Other patterns scale the value instead: val 123 with decimalPlaces 2 is
						// formatted as 1.23.
						buf = ((Double)(val / Math.Pow(10, (Double)decimalPlaces))).ToString(format);			// 表示を変更
					}
				}
				else
				{
					// Convert.ToString accepts only bases 2, 8, 10 and 16; any other base throws
					// into the catch below.
					buf = Convert.ToString((Byte)val, toBase).ToUpper();
                    if (maxLength != 0)
                    {
                        buf = Convert.ToString((Byte)val, toBase).PadLeft(maxLength, '0').ToUpper();
                    }
                    if (decimalPlaces != 0)
                    {
                        if ((buf.Length - decimalPlaces) <= 0)
                        {
                            buf = buf.PadLeft(decimalPlaces + 1, '0');
                        }
                        buf = buf.Insert(buf.Length - decimalPlaces, System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator);
                    }
                }
				retstr = buf + unit;	// 表示を変更
			}
			catch
			{
				// エラー発生
				SetLastError(2562);
			}
			return retstr;
		}
		#endregion

		#region Update
		///  <summary>
		///  ビュー表示データから更新します
		///  エラーの場合はLastErrorへおいてfalseを返却します
		/// <param name="ctrl">更新するコントロール</param>
		///  </summary>
		public override bool Update(object ctrl)
		{
			// エラーを初期化しておく
			lastError = 0;

			// データマネージャから監視バイトデータを取得します。
			int byteData = dataMan.GetByte(cmdKey, byteNo);
			if(dataMan.LastError != 0)
			{
				// エラー内容を設定
				lastError = dataMan.LastError;

				// 処理を終える
				return false;
			}
			
			// マージし表示形式に変換
			string retstr = ChangeValueString(ConvertToViewData(byteData));
			// ConvertToViewData signals failure only through lastError, so the control's text is
			// left unchanged when lastError is set.
			if(lastError != 0) return false;

			// コントロールのキャストを取り消します
			Control tmpCtrl = (Control)ctrl;

			// コントロールへセットを行う
			tmpCtrl.Text = retstr;
			return true;
		}
		#endregion

		#region エラーデータ操作メソッド

		/// <summary>
		/// エラー番号をlastErrorにセットされる値に変換し返します。
		/// </summary>
		private int GetLastError(int errorCode)
		{
			return errorCode + 402653184 + 786432;
		}
		
		/// <summary>
		/// エラーコード番号を設定します。
		/// </summary>
		private void SetLastError(int errorCode)
		{
			lastError = GetLastError(errorCode);
		}

		#endregion
		#endregion
	}
}
