/*
 * Deletes the favorite entry or directory selected in the dialog after the user confirms.
 * DoFunction picks the confirmation message according to whether the tree or the list is selected.
 * It rejects a list selection that has neither a path nor a name, then calls
 * FavoriteManager.RemoveFavoriteData with the selected path, edited data name and group.
 * Cancelling returns true without deleting. Errors are shown through ErrorMessageManager, and a
 * successful delete refreshes the view.
 */
using System.Windows.Forms;
using MEXE02CommonLib;

namespace WaveLib
{
	/// <summary>
	/// instance をセットして使います。
	/// </summary>
	public class FavoriteDataRemoveFunctionImpl :IFunction ,IAddLogic ,ILastError
	{
		#region メンバ
		protected WaveFavoriteDataManagerImpl dataMan;
		protected ErrorMessageManager errMesManager = ErrorMessageManager.GetErrorMessageManager();
		protected FavoriteManager favMan = FavoriteManager.GetFavoriteManager();

		protected int lastError = 0;
		protected bool breakOperation = false;

		#endregion
		#region public
		public FavoriteDataRemoveFunctionImpl(WaveFavoriteDataManagerImpl dataMan)
		{
			this.dataMan = dataMan;
		}

		#region IAddLogic メンバ

		public virtual bool AddLogic(string key, object o)
		{
			return true;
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
		public virtual bool DoFunction()
		{
			lastError = 0;
			// Confirmation message number: 4724 when the tree is selected, 4725 otherwise.
			int mesXmlNo = 4725;

			if(dataMan.SelectedTreeType) //ツリーが選択されている
			{
				mesXmlNo = 4724;
			}
			else //リストが選択されている
			{
				// This check applies only to list selections and needs both path and name empty;
				// either one alone is enough to go on.
				if(dataMan.SelectPath == "" && dataMan.EditedDataName =="")
				{
					SetLastError(4811);
				}
				mesXmlNo = 4725;
			}

			// The confirmation is shown only when there is no error. Any answer other than OK ends
			// the call with true and nothing removed.
			if(lastError == 0 &&  errMesManager.SetError(mesXmlNo ,MessageBoxButtons.OKCancel) !=DialogResult.OK)
			{
				return true;
			}
			else if(lastError != 0)
			{
				// Wrapped 4808 is 0x10B112C8 and is shown together with the specific lastError.
				errMesManager.SetError(GetLastError(4808) ,lastError ,MessageBoxButtons.OK);
				return false;
			}

			favMan.RemoveFavoriteData(dataMan.SelectPath ,dataMan.EditedDataName ,dataMan.MyGroupName);
			// The return value of RemoveFavoriteData is not used. Success or failure is read only
			// from FavoriteManager.LastError.
			lastError = favMan.LastError;
			if(lastError != 0)
			{
				errMesManager.SetError(GetLastError(4808) ,lastError ,MessageBoxButtons.OK);
				return false;
			}
			dataMan.ViewManager.UpdateView();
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
			return errorCode + 0x10000000 + 0xB10000;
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
