using System;
using MEXE02CommonLib;
using System.Diagnostics;

namespace VT1Lib
{
	/// <summary>文字列モニターを備えた可変ワードに対応したグリッドのロジック</summary>
	public class GridVariableWordStringMonitorViewLogicImpl: WordMonitorViewLogicImpl
	{
		/// <summary>行 位置</summary>
		protected int row;

		/// <summary>列 位置</summary>
		protected int col;

		/// <summary>単位</summary>
		protected int units = 1;

		/// <summary>分解能</summary>
		protected int range = 1;


		/// <summary>
		/// グリッドの見た目の情報の格納クラスのコンストラクタ
		/// </summary>
		/// <param name="cmdKey">コマンドキー</param>
		/// <param name="wordNo">ワード位置</param>
		/// <param name="dataMan">データマネージャー</param>
		/// <param name="row">行</param>
		/// <param name ="col">列</param>
		/// <param name ="maskStr">マスク文字列</param>
		/// <param name="units">単位</param>
		/// <param name="range">分解能</param>
		public GridVariableWordStringMonitorViewLogicImpl(string cmdKey, int wordNo, CmdDataManagerImpl dataMan, int row, int col, string maskStr, int units, int range)
			: base(cmdKey, wordNo, dataMan)
		{
			this.row = row;
			this.col = col;
			this.maskStr = maskStr;
			this.units		= units;
			this.range		= range;
		}
	
		/// <summary>
		/// テストメソッド
		/// </summary>
		[Conditional("TEST")]
		protected void SetTestInfo(IGridView ctrl)
		{
		}

		/// <summary>
		/// データを表示用データに変換する
		/// </summary>
		/// <param name="val">変換前データ</param>
		/// <returns>変換後データ</returns>
		protected override string ConvertToViewData(int val)
		{
			string strData = "";

			try
			{
				// Scale is units / range; units 5 and range 2 turn a raw 7 into 17.5.
				double ru = (double)units / range;

				double get = val * ru;

				// The value is truncated toward zero, so negatives round up, and then divided by
				// 10^decimalPlaces; -17.5 with 1 place gives -1.7.
				double magnif = Math.Pow(10.0, decimalPlaces);
				if (val > 0)
				{
					get = Math.Floor(get) / magnif;
				}
				else
				{
					get = Math.Ceiling(get) / magnif;
				}

				if (format.Equals(""))
				{
					// Unlike the word monitor no unit suffix is added.
					strData = get.ToString("F" + decimalPlaces.ToString());
				}
				else
				{
					strData = get.ToString(format);
				}
			}
			catch
			{
				SetLastError((int)SystemMessageID.VM_BADFORMAT);
			}

			return strData;
		}

		/// <summary>
		/// 値の更新
		/// </summary>
		/// <param name="ctrl">グリッドコントローラー</param>
		/// <returns>true：成功|false：失敗</returns>
		public override bool Update(object ctrl)
		{
			lastError = 0;

			// データを取得
			int get = dataMan.GetWord(cmdKey, wordNo);
			if (dataMan.LastError != 0)
			{
				// データ取得失敗
				lastError = dataMan.LastError;
				return false;
			}
			
			// Formatting errors are seen only through lastError, which was cleared at the top of
			// this method.
			string strView = ChangeValueString(ConvertToViewData(get));
			if(lastError!=0){
				return false;
			}

			bool res = true;

			// Controls that are not grids are ignored and count as success.
			if (ctrl is IGridView)
			{
				res = ((IGridView)ctrl).SetTextMatrix(row, col, strView);
			}


			return res;
		}

		int GetLastError(int errorCode)
		{
			return (errorCode +
				(int)(SystemErrorCode.MCASIF_MODULECOM2) +
				43778048);
		}

		void SetLastError(int errorCode)
		{
			this.lastError = GetLastError(errorCode);
		}
	}
}
