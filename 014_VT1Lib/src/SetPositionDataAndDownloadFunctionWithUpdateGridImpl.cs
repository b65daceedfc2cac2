namespace VT1Lib
{
	using System.Collections.Generic;
	using System.Linq;
	using System.Windows.Forms;
	using MEXE02CommonLib;

	/// <summary>
	/// Pastes the entered target values into one grid row, downloads, then refreshes the ID and
	/// command grids.
	/// </summary>
	public class SetPositionDataAndDownloadFunctionWithUpdateGridImpl : ExDownloadFunctionImpl, IFunctionPrm, IFunction, IAddLogic, ILastError
	{
		/// <summary>
		/// ドキュメント
		/// </summary>
		protected IDocument doc = null;

		/// <summary>
		/// テキストボックスの名前
		/// </summary>
		protected string targetControl;

		/// <summary>
		/// 元になるコンボボックスの名前
		/// </summary>
		protected string sourceControlName;

		/// <summary>
		/// Get側からId値計算処理を行うクラス
		/// </summary>
		protected GetIdDataLogicBaseImpl idlgc = null;

		/// <summary>
		/// Get側からコマンド計算処理を行うクラス
		/// </summary>
		protected GetIdDataLogicBaseImpl cmdlgc = null;

		/// <summary>
		/// 親View画面
		/// </summary>
		protected IEditViewManager editViewMan = null;

		/// <summary>
		/// Hash表
		/// </summary>
		protected IEditDataManager editDataMan = null;

		/// <summary>
		/// コントロールの操作ユーティティクラス
		/// </summary>
		private ControlOperationUtil util = new ControlOperationUtil();

		/// <summary>
		/// viewManager設定用オブジェクト
		/// </summary>
		protected IViewManager viewMan = null;

		/// <summary>
		/// viewManager設定用
		/// </summary>
		protected string viewManName = null;

		/// <summary>
		/// 目標位置を設定するテキストボックスの情報
		/// キー    テキストボックスの名前
		/// 内容     新しい目標位置を設定するIDのリスト
		/// </summary>
		protected Dictionary<string, int[]> targetControlTable = new Dictionary<string, int[]>();

		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="doc">ドキュメントクラス</param>
		/// <param name="viewManName">viewman属性値</param>
		public SetPositionDataAndDownloadFunctionWithUpdateGridImpl(IDocument doc, string viewManName) : base(doc)
		{
			this.doc = doc;
			this.viewManName = viewManName;
			// Both logic keys are registered so that CheckSetLogic can require them from the setup
			// file.
			this.LgcTbl.Add("GetIdDataLogic", new SetLogic(this.SetGetIdDataLgc));
			this.LgcTbl.Add("GetCmdDataLogic", new SetLogic(this.SetGetCmdDataLgc));
		}

		/// <summary>
		/// Get側のId値計算クラスを設定する
		/// </summary>
		/// <param name="o">Get側からId値計算処理を行うロジックのオブジェクト</param>
		protected virtual void SetGetIdDataLgc(object o)
		{
			this.idlgc = (GetIdDataLogicBaseImpl)o;
		}

		/// <summary>
		/// Get側のコマンド計算クラスを設定する
		/// </summary>
		/// <param name="o">Get側からコマンド処理を行うロジックのオブジェクト</param>
		protected virtual void SetGetCmdDataLgc(object o)
		{
			this.cmdlgc = (GetIdDataLogicBaseImpl)o;
		}

		/// <summary>
		/// 複数のコントロールに対してアクションを行う場合、目標位置にセットするコントロール名を指定を行う
		/// </summary>
		/// <param name="targetControl">指定する目標位置のコントロール名</param>
		/// <param name="ids">目標位置にセットするIDのリスト</param>
		/// <returns>成功：true、失敗：false</returns>
		public bool SetTargetControlName(string targetControl, int[] ids)
		{
			// 重複チェック
			if (this.targetControlTable.ContainsKey(targetControl))
			{
				this.SetLastError(865);
				return false;
			}

			this.targetControlTable.Add(targetControl, ids);
			return true;
		}

		/// <summary>
		/// 複数のコントロールに対してアクションを行う場合、元となるコントロールを指定
		/// </summary>
		/// <param name="sourceControlName">指定するリストコントロール</param>
		/// <returns>成功：true、失敗：false</returns>
		public bool SetSourceControlName(string sourceControlName)
		{
			// 重複チェック
			if (this.sourceControlName == null)
			{
				this.sourceControlName = sourceControlName;
				return true;
			}
			else
			{
				this.SetLastError(865);
				return false;
			}
		}

		/// <summary>
		/// コンボボックスの選択された要素に基づいて目標位置Control にIDを記述する
		/// </summary>
		/// <param name="ctl">すべてのControlの親</param>
		/// <returns>成功：true、失敗：false</returns>
		public virtual bool DoFunction(Control ctl)
		{
			// The view manager is fetched by name on every call, but the edit managers cached in
			// SetPosition are not refreshed.
			this.viewMan = (IViewManager)this.doc.GetProperty(this.viewManName);

			// Order matters: values are pasted first, then downloaded, then the grids are
			// refreshed from the ID logic and then the command logic.
			if (!this.SetPosition(ctl))
			{
				return false;
			}

			if (!base.DoFunction())
			{
				return false;
			}

			// idlgc and cmdlgc must have been set through LgcTbl; otherwise these calls throw.
			if (!this.idlgc.Update(ctl))
			{
				this.lastError = this.idlgc.LastError;
				return false;
			}

			if (!this.cmdlgc.Update(ctl))
			{
				this.lastError = this.cmdlgc.LastError;
				return false;
			}

			return true;
		}

		/// <summary>
		/// コンボボックスの選択された要素に基づいて目標位置Control にIDを記述する
		/// </summary>
		/// <param name="ctl">すべてのControlの親</param>
		/// <returns>成功：true、失敗：false</returns>
		protected virtual bool SetPosition(Control ctl)
		{
			int tblCount = this.targetControlTable.Keys.Count;
			string[] values = new string[tblCount];
			int row;
			uint[] cols = new uint[tblCount];
			uint[] rows = new uint[tblCount];
			uint[] ids = new uint[tblCount];

			if (this.editDataMan == null || this.editViewMan == null)
			{
				this.editDataMan = ((IBaseViewManager)this.viewMan).GetEditDataManager();
				this.editViewMan = ((IBaseViewManager)this.viewMan).GetEditViewManager();
				if (this.editDataMan == null || this.editViewMan == null)
				{
					this.SetLastError(393);
					return false;
				}
			}

			Control con = this.util.SearchControlParent(ctl, this.sourceControlName);
			if (con == null)
			{
				this.SetLastError(804);
				return false;
			}

			// The source text must parse as an integer, used directly as an index into each
			// target's ID list; non-numeric text fails the step.
			int selectId;
			if (!int.TryParse(con.Text, out selectId))
			{
				return false;
			}
			int tblCnt = 0;
			foreach (string key in this.targetControlTable.Keys)
			{
				Control targetCtl = this.util.SearchControlParent(ctl, key);
				ICellInfo ci = this.editViewMan.GetCellInfo(this.targetControlTable[key][selectId]);
				uint col = (uint)ci.Col;
				uint r = (uint)ci.Row;

				values[tblCnt] = targetCtl.Text;
				rows[tblCnt] = r;
				cols[tblCnt] = col;
				ids[tblCnt] = (uint)this.targetControlTable[key][selectId];
				tblCnt++;
			}

			// 行の固定
			if (rows.Max() != rows.Min())
			{
				return false;
			}

			row = (int)rows[0];
			return ((IGridEditViewMan)this.editViewMan).Paste(values, row, cols, ids);
		}

		/// <summary>
		/// エラーコードを取得する
		/// </summary>
		/// <param name="errorCode">ErrorCode</param>
		/// <returns>エラーコード</returns>
		private int GetLastError(int errorCode)
		{
			// Error codes are offset into this class's range, e.g. 865 becomes 0x18000000 +
			// 0x32F0000 + 865.
			return errorCode + 0x18000000 + 0x32F0000;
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
