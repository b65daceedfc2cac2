/*
 * Finishes an in-place rename of a favorite data item in a ListView. DoFunction(Control) takes the
 * text passed in earlier through Value, stores it on the shared WaveFavoriteDataManagerImpl as the
 * new name, checks it, and asks FavoriteManager to rename the entry. It relies on
 * RenameOldTargetName, SelectPath and MyGroupName already being set on the data manager. Label
 * editing is switched off on every path that reaches a ListView. A failure shows an error dialog
 * through ErrorMessageManager, and a success refreshes the data manager's view.
 */
using System.Windows.Forms;
using MEXE02CommonLib;

namespace WaveLib
{
	/// <summary>
	/// instance をセットして使います。
	/// </summary>
	public class FavoriteDataAfterRenameDataFunctionImpl: IFunctionEx2 , IAddLogic, ILastError ,IFunctionPrm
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
		/// Longest new name accepted. A 31-character name is refused with code 4817.
		/// </summary>
		protected const int maxLength = 30;

		#endregion
		#region public
		public FavoriteDataAfterRenameDataFunctionImpl(WaveFavoriteDataManagerImpl dataMan)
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
			// The new name is stored before the type check, so it is updated even when ctl is not
			// a ListView and the method returns true early.
			dataMan.RenameNewTargetName = setData;
			if(!(ctl is ListView))return true;
			// An unchanged name counts as success with nothing to rename, so there is no error
			// dialog and no view refresh.
			if(dataMan.RenameNewTargetName == dataMan.RenameOldTargetName) //完全に同じだったら
			{
				((ListView)ctl).LabelEdit = false;
				return true;
			}
			// An empty name gets 4816 through SetLastError, so lastError holds 0x10000000 +
			// 0xBE0000 + 4816 = 0x10BE12D0.
			if(setData == "") 
			{
				SetLastError(4816);
			}
			if(setData.Length > maxLength)
			{
				lastError = 4817;
			}

			// The rename is tried only when both checks passed. If it fails, FavoriteManager's own
			// code replaces lastError.
			if(lastError == 0 && !favMan.RenameDataName(dataMan.SelectPath ,dataMan.RenameOldTargetName ,dataMan.RenameNewTargetName ,dataMan.MyGroupName))
			{
				lastError = favMan.LastError;				
			}


			//後処理
			((ListView)ctl).LabelEdit = false;

			if(lastError != 0)
			{
				// The dialog receives this class's wrapped 4813, which is 0x10BE12CD, together
				// with the specific lastError.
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
			return errorCode + 0x10000000 + 0xBE0000;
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
