/*
 * Shows one monitored value as text in a fixed grid cell. Update reads the value for cmdKey from
 * the data manager, formats it with the inherited ConvertToViewData and ChangeValueString, and
 * writes it to the cell at row and col. It stops with false if the data manager or the formatting
 * leaves an error code. A control that is not an IGridView gets nothing written, and Update still
 * returns true.
 */
using MEXE02CommonLib;
using System.Diagnostics;

namespace VT1Lib
{
	/// <summary>
	/// 文字列モニターを備えたグリッドのロジック
	/// </summary>
	public class GridMonitorValueStringViewLogicImpl: MonitorViewLogic
	{
		/// <summary>行 位置</summary>
		protected int row;

		/// <summary>列 位置</summary>
		protected int col;


		/// <summary>
		/// グリッドの見た目の情報の格納クラスのコンストラクタ
		/// </summary>
		/// <param name="cmdKey">コマンドキー</param>
		/// <param name="dataMan">データマネージャー</param>
		/// <param name="row">行</param>
		/// <param name="col">列</param>
		/// <param name="maskStr">マスク文字列</param>
		public GridMonitorValueStringViewLogicImpl(string cmdKey, CmdDataManagerImpl dataMan, int row, int col,  string maskStr):base(cmdKey,dataMan)
		{
			this.row	= row;
			this.col	= col;
			// maskStr is an inherited field that the formatting step can use.
			this.maskStr = maskStr;
		}
	
		/// <summary>
		/// テストメソッド
		/// </summary>
		[Conditional("TEST")]
		protected void SetTestInfo(IGridView ctrl)
		{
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
			int get = dataMan.GetValue(cmdKey);
			if (dataMan.LastError != 0)
			{
				// データ取得失敗
				lastError = dataMan.LastError;
				return false;
			}

			string strView = ChangeValueString(ConvertToViewData(get));
			// lastError was cleared at the start of Update, so a nonzero value here can only come
			// from the two formatting calls.
			if(lastError!=0){
				return false;
			}

			bool res = true;

			if (ctrl is IGridView)
			{
				res = ((IGridView)ctrl).SetTextMatrix(row, col, strView);
			}

			return res;
		}

		int GetLastError(int errorCode)
		{
			// The error code is the message ID plus two fixed SystemErrorCode offsets.
			return (errorCode +
				(int)(SystemErrorCode.MCASIF_MODULECOM2) +
				(int)(SystemErrorCode.CM_MODULECOM));
		}

		void SetLastError(int errorCode)
		{
			this.lastError = GetLastError(errorCode);
		}
	}
}
