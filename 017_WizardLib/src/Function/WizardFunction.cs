/*
 * Runs the wizard dialog as a document function. When the wizard is neither cancelled nor aborted,
 * it passes the chosen mechanism unit to the mechanism spec manager and refreshes its views.
 * AddLogic must supply the WizardView before DoFunction runs, because DoFunction shows that dialog
 * directly. The error code is kept in lastError, either copied from the dialog or built from a
 * local code plus the library and class offsets.
 */
using System;
using System.Collections;
using MEXE02CommonLib;
using MEXE02CommonLib.STD;
using System.Windows.Forms;
using WizardLib.View;
using WizardLib.View.AZ;

namespace WizardLib.Function
{
    /// ウィザード操作クラス
    public class WizardFunction : IFunction, IAddLogic, ILastError, IMemoryRelease
    {
        private IDocument doc;
        private WizardView WizardViewDialog;
        /// <summary>
        /// Result of the last ShowDialog, set on each DoFunction call, so a caller can tell Cancel
        /// apart from OK after a true return.
        /// </summary>
        public DialogResult WizardStatus { get; private set; }
        private bool breakOperation = false;

        #region LastError

        protected int lastError;

        #endregion

        /// 論理名と論理メソッドのハッシュテーブル
        private Hashtable LgcTbl = new Hashtable();

        public WizardFunction(IDocument doc)
        {
            this.doc = doc;
        }

        #region IFunction メンバ

        public bool BreakOperation
        {
            get
            {
                return this.breakOperation;
            }
            set
            {
                this.breakOperation = value;
            }
        }

        /// <summary>
        /// Shows the wizard modally. Abort copies the view's LastError, reports it with an OK box
        /// and returns false without touching the spec managers. Cancel leaves them as they were;
        /// any other result goes on to push the unit information.
        /// </summary>
        public bool DoFunction()
        {
            bool ret = true;

            // ウィザード画面呼出
            WizardStatus = WizardViewDialog.ShowDialog();

            // 機種選択結果
            switch (WizardStatus)
            {
                case DialogResult.Abort:
                    // On Abort the dialog's own error code is kept, not a code of this class.
                    this.lastError = WizardViewDialog.LastError;
                    ErrorMessageManager errorMng = ErrorMessageManager.GetErrorMessageManager();
                    if (errorMng != null)
                    {
                        errorMng.SetError(this.lastError, MessageBoxButtons.OK);
                    }
                    ret = false;
                    break;
                case DialogResult.Cancel:
                    // A cancelled wizard returns true and writes nothing to the spec managers.
                    return true;
                default:
                    break;
            }

            if(!ret)
            {
                return false;
            }

            // ユニット情報を機構入力アクスにセットする
            IMechaSpecManager SpecMng = doc.GetProperty("MechaSpecManager") as IMechaSpecManager;
            IMechaSpecViewManager MechaViewMng = doc.GetProperty("MechaSpecViewManager") as IMechaSpecViewManager;
            SystemItem2 sys = doc.GetSystem() as SystemItem2;
            ActuatorItem act = (sys != null) ? sys.GetActuator() : null;
            AZWizardViewManager wizMng = doc.GetProperty("AZWizardViewManager") as AZWizardViewManager;

            // If any of these four objects is missing, nothing is pushed and ret stays true.
            if (SpecMng != null && act != null && MechaViewMng != null && wizMng != null)
            {
                // The unit is looked up by the chosen WizardType's index, e.g. Linear (1) gives
                // MEC_TYPE.MM and Table (3) gives MEC_TYPE.DEG.
                SpecMng.SetUnitInformation(false, wizMng.WizardMechaType[(int)wizMng.MechanicalType]);

                // Both results are stored before the test, so UpdateAllView runs even when
                // SetDisplayResource fails.
                bool resultSet = MechaViewMng.SetDisplayResource(true);
                bool resultUpdate = MechaViewMng.UpdateAllView();
                if( !resultSet || !resultUpdate )
                {
                    ret = false;
                }
            }

            return ret;
        }

        // 論理メソッド実行用デリゲート
        private delegate void SetLogic(object o);

        /// 論理オブジェクトを追加する。
        /// 論理名
        /// 論理することが得きる実行デリゲート
        public bool AddLogic(string key, object o) 
        {
            if (key.Equals("") || o == null)
            {
                // An empty key or a null object records code 800 and keeps the previously set
                // dialog.
                SetLastError(800);
                return false;
            }
            // The key is not stored. Each call replaces the dialog that DoFunction will show, and
            // an object that is not a WizardView makes the cast throw.
            this.WizardViewDialog = (WizardLib.View.WizardView)o;
            return true;
        }

        /// 論理メソッド・オブジェクトの整合チェック
        public bool CheckSetLogic()
        {
            return false;
        }
        #endregion

        #region Error

        #region LastError

        public int LastError
        {
            get { return this.lastError; }
        }

        #endregion

        #region GetLastError

        private static int GetLastError(int errorCode)
        {
            // Worked example: 800 (0x320) + 0x48000000 + 0x070000 gives 0x48070320.
            return errorCode + (int)(LibraryCode.WIZARDLIB_DLL) + (int)(ClassCode.WIZARDFUNCTION);
        }

        #endregion

        #region SetLastError

        /// 最新のエラーコードを設定する。
        /// エラーコード
        private void SetLastError(int errorCode)
        {
            this.lastError = GetLastError(errorCode);
        }

        #endregion

        #endregion Error
        #region IMemoryRelease メンバ

        public virtual void MemoryRelease()
        {
            // The release work is handed to the shared MemoryRelease helper with this object. The
            // method is virtual, so subclasses can extend it.
            MemoryRelease memRelease = new MemoryRelease();
            memRelease.MemRelease((object)this);
        }

        #endregion

    }
}
