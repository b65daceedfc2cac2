/*
 * Pastes clipboard data into the view manager whose document property name is given at
 * construction, and reports the outcome through LastError. Parsing creates this function and
 * registers it on the document, after which DoFunction carries out the paste. It accepts no extra
 * logic.
 */
using System.Windows.Forms;

using MEXE02CommonLib;

namespace VT1Lib {
    public class GridViewPasteFunctionImpl : IFunction, IAddLogic, ILastError, IMemoryRelease {
        protected bool breakOperation;
		protected int lastError;
        protected IDocument doc;
        protected string viewManName = "";
		protected ErrorMessageManager errMesManager = ErrorMessageManager.GetErrorMessageManager();

        public GridViewPasteFunctionImpl(IDocument doc, string viewManName) {
            this.doc         = doc;
            this.viewManName = viewManName;
        }

        #region IAddLogic メンバ

        /// <summary>
        /// Every key and object is accepted and ignored, so AddLogic always reports success.
        /// </summary>
        public bool AddLogic(string key, object o) {
            return true;
        }

        #endregion

        #region IFunction メンバ

        public bool BreakOperation { get { return breakOperation; } set { breakOperation = value; } }
        public bool CheckSetLogic() { return true; }
        public bool DoFunction() {
			// The error is cleared first, so a successful paste leaves LastError at 0 even after
			// an earlier failure.
			lastError = 0;
			// The property is looked up by name on each call and cast directly, so a property that
			// does not implement IEditMenuView throws instead of returning false.
			IEditMenuView viewman = (IEditMenuView)doc.GetProperty(viewManName);  //IEditMenuView ならば クリップボードからデータを貼付可能とみなす
			bool flag = viewman.Paste();
			if (!flag) {
				// エラーメッセージ 貼り付けに失敗しました。 詳細情報 <クリップボードの内容を貼り付けることが出来ません>
				lastError = viewman.LastError;
				errMesManager.SetError(GetLastError(5825), lastError, MessageBoxButtons.OK);
			}
            return flag;
        }

        #endregion

		#region ILastError メンバ

		public int LastError {
			get { return lastError; }
		}

		#endregion

		/// <summary>
		/// Adds fixed constants to the local code, so 5825 becomes 5825 + 402653184 + 44367872.
		/// </summary>
		private int GetLastError(int errorCode) {
			return errorCode + 402653184 + 44367872;
		}

		private void SetLastError(int errorCode) {
			lastError = GetLastError(errorCode);
		}

        #region IMemoryRelease メンバ

        /// <summary>
        /// Release work is delegated to a MemoryRelease helper that receives this instance.
        /// </summary>
        public virtual void MemoryRelease() {
            MemoryRelease memory = new MemoryRelease();
            memory.MemRelease(this);
        }

        #endregion
    }
}
