using System.Windows.Forms;

using MEXE02CommonLib;

namespace VT1Lib
{
	/// <summary>
	/// フェースプレート表示更新機能を提供する実装クラス
	/// </summary>
	public class ViewUpdateUsingGridRowFunctionImpl :
		IFunctionPrm
	{
		/// <summary>
		/// 最終エラー値
		/// </summary>
		protected int lastError = 0;

		/// <summary>
		/// データ管理マネージャ
		/// </summary>
		protected CmdDataManager2WithSelectableBufferImpl dataMan;

		/// <summary>
		/// 画面系Data Manager名
		/// </summary>
		protected string vdataManName;

		/// <summary>
		/// 画面系Data Manager
		/// </summary>
		protected IViewDataManager vdataMan;

		/// <summary>
		/// ドキュメント
		/// </summary>
		protected IDocument doc;

		
		/// <summary>
		/// GridName
		/// </summary>
		protected string gridName;

		/// <summary>
		/// AxMSFlexGrid
		/// </summary>
		protected AxMSFlexGridLib.AxMSFlexGrid axMSFlexGrid;

		/// <summary>
		/// Created once per instance and used to find the grid control by its name.
		/// </summary>
		protected ControlOperationUtil util = new ControlOperationUtil();

		public ViewUpdateUsingGridRowFunctionImpl(
			IDocument doc, CmdDataManager2WithSelectableBufferImpl dataMan, string vdataManName)
		{
			this.dataMan = dataMan;
			this.vdataManName = vdataManName;
			this.doc = doc;
		}

		#region IFunction メンバ

		/// <summary>
		/// 表示更新を行うメソッド
		/// </summary>
		/// <param name="ctl">コントロール</param>
		/// <returns>表示更新に成功したときはTrue、失敗したときはFalseを返す</returns>
		public virtual bool DoFunction(Control ctl)
		{
			// Resolved on first use, not in the constructor, because the view manager may not
			// exist yet when parsing finishes.
			CmdViewDataManager cvdataMan = null;

			//画面系DM取得
			if (vdataMan == null)
			{
				// The manager is cached even when its type is wrong, so later calls skip the check
				// and fail at the cast on the next line.
				vdataMan = (IViewDataManager)doc.GetProperty(vdataManName);
				if (!(vdataMan is CmdViewDataManager))
				{
					SetLastError(ErrorCodes.MissingObject);		//パラメータに必要なデータ類が存在しません。
					return false;
				}
			}
			cvdataMan = (CmdViewDataManager)vdataMan;
			//Gridの列情報取得
			if (axMSFlexGrid == null)
			{
				// The grid is found by name starting from the calling control and cached after the
				// first success; gridName must already be set.
				Control parentControl = util.SearchControlParent(ctl, gridName);
				if (!(parentControl is AxMSFlexGridLib.AxMSFlexGrid))
				{
					SetLastError(ErrorCodes.NotGridTypeControl);	//Gridタイプのコントロールでない
					return false;
				}
				axMSFlexGrid = (AxMSFlexGridLib.AxMSFlexGrid)parentControl;
			}

			// The selected grid row is used directly as the buffer index, so rows and buffers must
			// line up one to one.
			var currentIndex = axMSFlexGrid.Row;

			//Index更新
			if (!dataMan.SetCurrentBuffer(currentIndex))
			{
				lastError = dataMan.LastError;
				return false;
			}

			// 画面に表示中の内容を更新する
			if (!cvdataMan.UpdateView())
			{
				lastError = cvdataMan.LastError;
				return false;
			}

			// This second refresh is not checked, so it cannot make the method fail.
			dataMan.ViewManager.UpdateView();

			return true;

		}

		#endregion

		#region IFunctionPrm メンバ

		/// <summary>
		/// 編集の中断
		/// 使用しない
		/// </summary>
		public virtual bool BreakOperation { get; set; }

		/// <summary>
		/// フェースプレート表示更新機能
		/// 使用しない
		/// </summary>
		/// <returns>False</returns>
		public virtual bool DoFunction()
		{
			return false;
		}

		/// <summary>
		/// GridName
		/// </summary>
		/// <param name="name">GridName</param>
		/// <returns>Gridの名前設定に成功したときはTrue、失敗したときはFalseを返す</returns>
		public virtual bool SetGridName(string name)
		{
			// The grid name can be set only once; a repeated gridname element is rejected with
			// HasSetValue.
			if (gridName != null)
			{
				SetLastError(ErrorCodes.HasSetValue);	// 既に値が設定されています。
				return false;
			}
			gridName = name;
			return true;
		}

		/// <summary>
		/// ロジックを追加する
		/// 使用しない
		/// </summary>
		/// <param name="key">キー</param>
		/// <param name="o">追加ロジック</param>
		/// <returns>False</returns>
		public virtual bool AddLogic(string key, object o)
		{
			return false;
		}

		/// <summary>
		/// 各ロジックが扱う複数対象にロジックの設定漏れがないかチェックする。
		/// 使用しない
		/// </summary>
		/// <returns>False</returns>
		public virtual bool CheckSetLogic()
		{
			return false;
		}

		#endregion

		#region ILastError メンバ

		public int LastError
		{
			get
			{
				return lastError;
			}
		}
		#endregion

		/// <summary>
		/// エラーコードからViewUpdateUsingGridRowFunctionImpl用エラーコードに変換する
		/// </summary>
		/// <param name="errorCode">変換前のエラーコード</param>
		/// <returns>変換後のエラーコード</returns>
		private int GetLastError(int errorCode)
		{
			// Class-specific offset; for example 1 becomes 0x1B330001.
			return errorCode + 0x18000000 + 0x3330000;
		}

		/// <summary>
		/// エラーコードを変換して最終エラー値にセットする
		/// </summary>
		/// <param name="errorCode">変換前のエラーコード</param>
		private void SetLastError(int errorCode)
		{
			lastError = GetLastError(errorCode);
		}
	}
}
