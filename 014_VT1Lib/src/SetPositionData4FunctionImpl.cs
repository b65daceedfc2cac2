/*
 * Writes target-position IDs into one row of a grid edit view, choosing them by the selection or
 * number held in a named source control. The parser first registers a source control name and, for
 * each target text box, a list of IDs. DoFunction later finds these controls under a parent
 * control, takes each target's ID at the selected index, and pastes every target's text into that
 * row in one call. The view manager is either passed to the constructor or looked up in the
 * document by name on the first run.
 */
namespace VT1Lib
{
	using System.Collections.Generic;
	using System.Linq;
	using MEXE02CommonLib;
	using System.Windows.Forms;

	/// <summary>
	/// 位置決め制御の親のControl配下にある目標位置制御のControlにデータを設定する
	/// 目標位置制御のデータ行は1行固定
	/// </summary>
	public class SetPositionData4FunctionImpl : SetPositionDataFunctionImpl
	{
		/// <summary>
		/// 元になるコンボボックスの名前
		/// </summary>
		private string sourceControlName;

		/// <summary>
		/// コントロールの操作ユーティティクラス
		/// </summary>
		private ControlOperationUtil util = new ControlOperationUtil();

		/// <summary>
		/// 目標位置を設定するテキストボックスの情報
		/// キー    テキストボックスの名前
		/// 内容     新しい目標位置を設定するIDのリスト
		/// </summary>
		private Dictionary<string, int[]> targetControlTable = new Dictionary<string, int[]>();

		/// <summary>
		/// ドキュメントとビューマネージャ名（ビューは実行時に取得する）
		/// </summary>
		private IDocument doc;
		/// <summary>
		/// Used only when no view manager was passed in; the document lookup happens in DoFunction
		/// on its first call.
		/// </summary>
		private string viewManName;

		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="viewMan">GridViewManager</param>
		public SetPositionData4FunctionImpl(IViewManager viewMan) : base(viewMan)
		{
		}

		/// <summary>
		/// コンストラクタ（ビューマネージャは実行時にドキュメントから取得する）
		/// </summary>
		public SetPositionData4FunctionImpl(IDocument doc, string viewManName) : base(null)
		{
			this.doc = doc;
			this.viewManName = viewManName;
		}

		/// <summary>
		/// コンボボックスの選択された要素に基づいて目標位置Control にIDを記述する
		/// </summary>
		/// <param name="ctl">すべてのControlの親</param>
		/// <returns>成功：true、失敗：false</returns>
		public override bool DoFunction(Control ctl)
		{
			int tblCount = this.targetControlTable.Keys.Count;
			string[] values = new string[tblCount];
			int row;
			uint[] cols = new uint[tblCount];
			uint[] rows = new uint[tblCount];
			uint[] ids = new uint[tblCount];

			// Resolved once and kept, so later calls reuse the first view manager found under
			// viewManName.
			if (this.viewMan == null)
			{
				this.viewMan = (IViewManager)this.doc.GetProperty(this.viewManName);
			}
			// The edit data and edit view managers are taken from the view manager once; if either
			// is still missing, error 393 is set and nothing is pasted.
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
				return false;
			}

			int selIdx;
			// A ComboBox gives its SelectedIndex, which is -1 when nothing is selected. Any other
			// control must hold an integer in its text, and that number is used directly as the
			// index.
			if (con is ComboBox)
			{
				selIdx = ((ComboBox)con).SelectedIndex;
			}
			else
			{
				if (!int.TryParse(con.Text, out selIdx))
				{
					return false;
				}
			}

			if (selIdx < 0)
			{
				return false;
			}

			int tblCnt = 0;
			// Each target's ID list must be longer than selIdx. For example, IDs [100, 102, 104]
			// with selIdx 1 give ID 102, whose cell supplies the column and row, while the target
			// control's current text becomes the value to paste.
			foreach (string key in this.targetControlTable.Keys)
			{
				Control targetCtl = this.util.SearchControlParent(ctl, key);
				ICellInfo ci = this.editViewMan.GetCellInfo(this.targetControlTable[key][selIdx]);
				uint col = (uint)ci.Col;
				uint r = (uint)ci.Row;

				values[tblCnt] = targetCtl.Text;
				rows[tblCnt] = r;
				cols[tblCnt] = col;
				ids[tblCnt] = (uint)this.targetControlTable[key][selIdx];
				tblCnt++;
			}

			// 行の固定
			if (rows.Max() != rows.Min())
			{
				// Cells in different rows cannot be pasted as one row, so the whole step is
				// refused. At least one target must be registered, because Max and Min need a
				// non-empty array.
				return false;
			}

			// Paste receives parallel arrays: values[i], cols[i] and ids[i] all belong to the i-th
			// target, in dictionary enumeration order.
			row = (int)rows[0];
			return ((IGridEditViewMan)this.editViewMan).Paste(values, row, cols, ids);
		}

		/// <summary>
		/// 複数のコントロールに対してアクションを行う場合、元となるコントロールを指定
		/// </summary>
		/// <param name="sourceControl">指定するリストコントロール</param>
		public virtual void SetSourceControlName(string sourceControl)
		{
			this.sourceControlName = sourceControl;
		}

		/// <summary>
		/// 複数のコントロールに対してアクションを行う場合、コントロールの指定を行う
		/// </summary>
		/// <param name="targetControl">指定するコントロール</param>
		/// <param name="ids">目標位置を設定するIDのリスト</param>
		public virtual void SetTargetControlName(string targetControl, int[] ids)
		{
			this.targetControlTable.Add(targetControl, ids);
		}

		/// <summary>
		/// エラーコード取得インターフェース
		/// </summary>
		/// <param name="errorCode">サブシステムのエラーコード</param>
		/// <returns>共通ライブラリのエラーコード</returns>
		private int GetLastError(int errorCode)
		{
			// Example: error 393 becomes 0x18000000 + 0x3410000 + 393 = 0x1B410189.
			return errorCode + 0x18000000 + 0x3410000;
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
