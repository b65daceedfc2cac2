/*
 * Completes an in-place rename of a favorite directory shown in a TreeView. DoFunction(Control)
 * takes the text given through Value and stores it as the data manager's new name. It then checks
 * the name and calls FavoriteManager.RenameDirName with the selected path, the old name and the
 * group. The old name must already be in RenameOldTargetName. Label editing is turned off once the
 * control is known to be a TreeView, failures are reported through ErrorMessageManager, and
 * success refreshes the data manager's view.
 */
using System.Windows.Forms;
using MEXE02CommonLib;

namespace WaveLib
{
	/// <summary>
	/// instance をセットして使います。
	/// </summary>
	public class FavoriteDataAfterRenameDirFunctionImpl: IFunctionEx2 , IAddLogic, ILastError ,IFunctionPrm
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
		/// <summary>
		/// Names longer than 30 characters get code 4817.
		/// </summary>
		protected const int maxLength = 30;

		#endregion
		#region public
		public FavoriteDataAfterRenameDirFunctionImpl(WaveFavoriteDataManagerImpl dataMan)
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

		public bool CheckSetLogic()
		{
			return true;
		}

		/// <summary>
		/// 実行
		/// </summary>
		public virtual bool DoFunction(Control ctl)
		{
			lastError = 0;
			dataMan.RenameNewTargetName = setData;
			// Any other control type returns true without renaming or touching label editing, but
			// the new name has already been stored above.
			if(!(ctl is TreeView))return true;
			// An unchanged name turns editing off and returns false without setting lastError or
			// showing a dialog, so callers see false with LastError 0.
			if(setData == dataMan.RenameOldTargetName) 
			{
				((TreeView)ctl).LabelEdit = false;
				return false;
			}
			if(dataMan.RenameNewTargetName == "") 
			{
				// An empty name sets lastError to 0x10000000 + 0xBC0000 + 4816 = 0x10BC12D0.
				SetLastError(4816);
			}
			if(setData.Length > maxLength)
			{
				lastError = 4817;
			}

			// Skipped when either check set an error. A failed rename copies
			// FavoriteManager.LastError.
			if(lastError == 0 && !favMan.RenameDirName(dataMan.SelectPath ,dataMan.RenameOldTargetName  ,dataMan.RenameNewTargetName ,dataMan.MyGroupName))
			{
				lastError = favMan.LastError;
			}


			//後処理
			((TreeView)ctl).LabelEdit = false;

			if(lastError != 0)
			{
				// Wrapped 4813 here is 0x10BC12CD and is shown together with the specific
				// lastError.
				ErrorMessageManager.GetErrorMessageManager().SetError(GetLastError(4813) ,lastError ,MessageBoxButtons.OK);
				return false;
			}
			dataMan.ViewManager.UpdateView();
			return true;
		}


		/// <summary>
		/// 実行
		/// </summary>
		public virtual bool DoFunction()
		{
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
			return errorCode + 0x10000000 + 0xBC0000;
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
		#region protected

		#endregion
		#endregion
	}
}
