/*
 * Shows a command value together with its code message in one grid cell. Update reads the value by
 * cmdKey from the data manager, looks up a matching CodeItem in the code manager, and writes
 * "value:message" to the cell at row and col.
 */
using System.Diagnostics;
using System.Windows.Forms;
using MEXE02CommonLib;

namespace VT1Lib
{
    /// <summary>
    /// ビュー用のコードビューロジック
    /// </summary>
    public class GridCodeViewLogicImpl : MonitorViewLogic
    {
        // ビューへの行
        protected int row;
        // ビューへの列
        protected int col;

        // コードマネージャ
        protected CodeManager codeMan;


        /// <summary>
        /// Stores the cell position and the code manager; cmdKey and dataMan go to the base class.
        /// </summary>
        public GridCodeViewLogicImpl(string cmdKey, CmdDataManagerImpl dataMan, int row, int col, CodeManager codeMan) :
            base(cmdKey, dataMan)
        {
            // 行を設定
            this.row = row;
            // 列を設定
            this.col = col;
            // コードマネージャを設定
            this.codeMan = codeMan;
        }

        /// <summary>
        /// Because of the Conditional attribute, calls to this method are dropped from builds where
        /// TEST is not defined.
        /// </summary>
        [Conditional("TEST")]
        protected void SetTestInfo(IGridView ctrl)
        {
        }

        /// <summary>
        /// 人の目に見える場所にコマンドキーに基づいたコードを表示する
        /// </summary>
        /// <param name="ctrl">IGridViewインターフェースが必要</param>
        /// <returns>true:表示成功 false:表示失敗</returns>
        public override bool Update(object ctrl)
        {
            lastError = 0;

            // A non-zero LastError after the read stops the update and becomes this object's
            // error.
            int data = dataMan.GetValue(cmdKey);
            if (dataMan.LastError != 0)
            {
                lastError = dataMan.LastError;
                return false;
            }

            string message = "";

            // 数値データに対応するCodeItemを取り出す
            CodeItem item = codeMan.GetCodeItem(data);
            // With no matching item, the message stays empty and the text ends with a bare colon,
            // such as "5:".
            if (item != null)
            {
                message = item.Message;
            }

            string toStr = ChangeValueString(ConvertToViewData(data)) + ":" + message;
            // The conversion helpers may set lastError, so it is checked before anything is drawn.
            if (lastError != 0)
            {
                return false;
            }

            bool result = true;
            // A control that is not an IGridView is not written to, and the update still reports
            // success.
            if (ctrl is IGridView)
            {
                result = ((IGridView)ctrl).SetTextMatrix(row, col, toStr);
            }
            return result;
        }

        #region エラー処理

        private int GetLastError(int errorCode)
        {
            return errorCode +
                (int)LocalErrorManager.Source.GRIDCODE_VIEW_LOGIC_IMPL +
                (int)ModuleErrorManager.ModuleId.MODULE_ID_VT1 +
                (int)HulftErrorManager.Kind.ERROR;
        }

        private void SetLastError(int errorCode)
        {
            lastError = GetLastError(errorCode);
        }

        #endregion

    }
}
