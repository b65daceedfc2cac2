/*
 * Starts an in-place rename in either the favorites ListView or TreeView. DoFunction(Control)
 * records the current text of the selected item or node as RenameOldTargetName on the shared data
 * manager and puts the control into label edit mode. The after-rename functions later compare the
 * edited text against this stored name. The parameterless DoFunction instead builds the old name
 * from SelectPath and SelectedNodeName.
 */
using System.Windows.Forms;
using MEXE02CommonLib;

namespace WaveLib
{
	/// <summary>
	/// instance をセットして使います。
	/// </summary>
	public class FavoriteDataRenameFunctionImpl: IFunctionEx2 , IAddLogic, ILastError ,IFunctionPrm
	{
		#region メンバ
		protected WaveFavoriteDataManagerImpl dataMan = null;
		protected Control targetControl = null;
		protected ErrorMessageManager errMesManager = ErrorMessageManager.GetErrorMessageManager();
		protected FavoriteManager favMan = FavoriteManager.GetFavoriteManager();

		protected string targetControlName = "";
		protected string setData = "";
		protected int lastError = 0;
		protected bool breakOperation = false;

		#endregion
		#region public
		public FavoriteDataRenameFunctionImpl(WaveFavoriteDataManagerImpl dataMan)
		{
			this.dataMan = dataMan;
		}

		#region IAddLogic メンバ

		public virtual bool AddLogic(string key, object o)
		{
			return true;
		}

		#endregion

		#region IFunctionPrm メンバ

		public virtual string ControlName
		{
			set
			{
				targetControlName = value;
			}
		}

		public virtual string Value
		{
			set
			{
				setData = value;
			}
		}
		#endregion
		#region IFunction メンバ

		/// <summary>
		/// 機能を抑制するフラグ
		/// </summary>
		public virtual bool BreakOperation
		{
			get
			{
				return breakOperation;
			}
			set
			{
				breakOperation = value;
			}
		}

		public virtual bool CheckSetLogic()
		{
			return true;
		}

		/// <summary>
		/// 実行
		/// </summary>
		public virtual bool DoFunction(Control ctl)
		{
			lastError = 0;

			// If the ListView has no selection, nothing is recorded and no error is set.
			if(ctl is ListView)
			{
				if(((ListView)ctl).SelectedItems.Count > 0)
				{
					// Only the first selected item is renamed.
					dataMan.RenameOldTargetName = ((ListView)ctl).SelectedItems[0].Text;
					((ListView)ctl).LabelEdit = true;
					((ListView)ctl).SelectedItems[0].BeginEdit();
				}
			}
			if(ctl is TreeView)
			{
				// A null selected node gets code 4828.
				if(((TreeView)ctl).SelectedNode == null)//たまになる。発生条件は不明。
				{
					SetLastError(4828);
				}
				else if(((TreeView)ctl).SelectedNode.Parent == null)
				{
					//マイグループは抜けている
					SetLastError(4815);
					// The top node has no parent and is refused with 4815. The stored old name is
					// cleared so no earlier name is left behind.
					dataMan.RenameOldTargetName = "";
				}
				else
				{
					// Only the node's own text is kept, not its full path.
					string path = ((TreeView)ctl).SelectedNode.Text;
					dataMan.RenameOldTargetName = path;
					((TreeView)ctl).LabelEdit = true;
					((TreeView)ctl).SelectedNode.BeginEdit();
                }

			}
			// Errors are shown with wrapped 4813, which is 0x10B712CD, but the method still
			// returns true.
			if(lastError != 0)
			{
                ErrorMessageManager.GetErrorMessageManager().SetError(GetLastError(4813) ,lastError ,MessageBoxButtons.OK);
			}
			return true;
		}


		public virtual bool DoFunction()
		{
			lastError = 0;
			// For example, SelectPath "A\B" and SelectedNodeName "C" give "A\B\C".
			dataMan.RenameOldTargetName = dataMan.SelectPath +"\\"+ dataMan.SelectedNodeName;

			if(lastError != 0)
			{
				ErrorMessageManager.GetErrorMessageManager().SetError(GetLastError(4813) ,lastError ,MessageBoxButtons.OK);
				return false;
			}
			return true;
		}

		#endregion
		#region ILastError メンバ

		/// <summary>
		///  報告。機能の途中でエラーがあったかどうかを返す。
		/// </summary>
		public virtual int LastError
		{
			get
			{
				return lastError;
			}
		}

		/// <summary>
		/// 内部使用。
		/// 自分のライブラリ上で発生した場合のエラーコードを作って返す.
		/// </summary>
		/// <param name="errorCode">エラーコード</param>
		private int GetLastError(int errorCode)
		{
			return errorCode + 0x10000000 + 0xB70000;
		}

		/// <summary>
		/// 内部使用。
		/// lastErrorを保存する
		/// </summary>
		/// <param name="errorCode">エラーコード</param>
		private void SetLastError(int errorCode)
		{
			lastError = GetLastError(errorCode);
		}
		#endregion
		#endregion
		#region protected

		#endregion
	}
}
