/*
 * Saves the data being edited in a favorite data manager as a favorite entry through the shared
 * favorite manager, and reports failures in a message box. A parser builds it around one data
 * manager. DoFunction reads the edited name, selected path, group, registry key list and comment
 * from that data manager. It checks the name and write access, settles clashes with directories
 * and existing data, and then adds the entry. Errors are kept in LastError, and the view is
 * refreshed after a save or after stepping into a clashing directory.
 */
using System.Windows.Forms;
using MEXE02CommonLib;
namespace WaveLib {
	public class FavoriteSaveFunctionImpl : IFunction, IAddLogic {
		protected bool breakOperation = false;
		protected int lastError = 0;
		protected WaveFavoriteDataManagerImpl dataMan = null;
		protected ErrorMessageManager errMesManager = ErrorMessageManager.GetErrorMessageManager();
		protected FavoriteManager favMan = FavoriteManager.GetFavoriteManager();
		public FavoriteSaveFunctionImpl(WaveFavoriteDataManagerImpl dataMan) : base() {
			this.dataMan = dataMan;
		}
		#region IAddLogic メンバ
		public virtual bool AddLogic(string key, object o) {
			return true;
		}
		#endregion
		#region IFunction メンバ
		public virtual bool BreakOperation {
			get {
				return this.breakOperation;
			}
			set {
				this.breakOperation = value;
			}
		}
		public virtual bool CheckSetLogic() {
			return true;
		}
		public virtual bool DoFunction() {
			this.lastError = 0;
			// An empty name and a group that refuses new data both set this class's shifted code,
			// and are then reported by the single error block below.
			if (dataMan.EditedDataName == "") {
				SetLastError((int)ErrorCodeFunction.InvalidName);
			} else if (!favMan.CheckAddDataEnable(dataMan.SelectPath, dataMan.MyGroupName)) {
				SetLastError((int)ErrorCodeFunction.ReadOnly);
			} else {
				// When CheckDirNameNoOverlap returns false, the selection moves one level down and
				// the view is refreshed, but nothing is saved and no error is set. For example,
				// path A\B with name C becomes A\B\C.
				if (dataMan.CheckDirNameNoOverlap(dataMan.SelectPath, dataMan.EditedDataName) == false) {
					dataMan.SelectPath = dataMan.SelectPath + "\\" + dataMan.EditedDataName;
					dataMan.ViewManager.UpdateView();
					return false;
				}
				bool removed = true;
				// On a data-name clash the user answers OK/Cancel. OK removes the old entry before
				// the new one is added. Cancel returns false with no message. A failed removal
				// copies the favorite manager's code and skips the add.
				if (dataMan.CheckDataNameNoOverlap(dataMan.SelectPath, dataMan.EditedDataName) == false) {
					if (this.errMesManager.SetError((int)ErrorCodeFavorite.OverlapData,
							MessageBoxButtons.OKCancel) == DialogResult.OK) {
						if (!favMan.RemoveFavoriteData(dataMan.SelectPath, 
													   dataMan.EditedDataName,
													   dataMan.MyGroupName)) {
							this.lastError = favMan.LastError;
							removed = false;
						}
					} else {
						return false;
					}
				}
				if (removed && this.lastError == 0 && !favMan.AddFavoriteData(dataMan.SelectPath,
													 dataMan.EditedDataName,
													 dataMan.MyGroupName,
													 dataMan.RegKeyList,
													 dataMan.EditedCommentString)) {
					this.lastError = favMan.LastError;
				}
			}
			// One message covers every failure: the shifted AddData code is the message and
			// lastError is the detail. The view is not refreshed on this path.
			if (this.lastError != 0) {
				ErrorMessageManager.GetErrorMessageManager().SetError(GetLastError((int)ErrorCodeFavorite.AddData), 
																							lastError,
																							MessageBoxButtons.OK);
				return false;
			}
			dataMan.ViewManager.UpdateView();
			return true;
		}
		public virtual int LastError {
			get {
				return this.lastError;
			}
		}
		#endregion
		/// <summary>
		/// Error codes are shifted by a constant sum that differs between the classes shown, so
		/// lastError holds the shifted value, not the raw enum.
		/// </summary>
		private int GetLastError(int errorCode) {
			return errorCode + 268435456 + 11337728;
		}
		private void SetLastError(int errorCode) {
			this.lastError = GetLastError(errorCode);
		}
	}
}
