/*
 * Tracks the state of a progress dialog and forwards cancel and shutdown requests to an optional
 * ICancelLogic. Initialize resets the state to Processing. Continue is polled after each step and
 * marks completion once the bar is full. Discontinu, OkProcess, CancelProcess and WndProc set the
 * final state directly. The status field is protected, so derived dialogs read the outcome from
 * it.
 */
using System.Windows.Forms;

namespace MEXE02CommonLib
{
    /// <summary>
    /// 進捗ダイアログのロジック基底。進捗バーが最大に達したら完了とし、
    /// キャンセル／シャットダウンは設定されたキャンセルロジックに渡します。
    /// </summary>
    public class ProgressDialogLogicBase
    {
        /// <summary>
        /// 処理状態
        /// </summary>
        protected enum ProcessStatus
        {
            Processing,
            Completed,
            Discontinued,
            Canceled,
        }

        protected ICancelLogic cancelLgc = null;

        protected ProcessStatus status = ProcessStatus.Processing;

        public ProgressDialogLogicBase()
        {
        }

        public virtual void SetCancelLogic(ICancelLogic lgc)
        {
            cancelLgc = lgc;
        }

        public virtual void Initialize()
        {
            status = ProcessStatus.Processing;
        }

        /// <summary>
        /// 1ステップ進んだ後に呼ばれます。完了なら true。
        /// </summary>
        public virtual bool Continue(ProgressBar progressBar)
        {
            // Uses >= so that a bar at or beyond its maximum counts as finished, e.g. Value 100
            // with Maximum 100 returns true and sets Completed. Any lower value leaves the status
            // untouched.
            if (progressBar.Value >= progressBar.Maximum)
            {
                status = ProcessStatus.Completed;
                return true;
            }
            return false;
        }

        public virtual void Discontinu()
        {
            status = ProcessStatus.Discontinued;
        }

        public virtual void CancelProcess()
        {
            status = ProcessStatus.Canceled;
            if (cancelLgc != null)
            {
                cancelLgc.CancelProcess();
            }
        }

        public virtual void OkProcess()
        {
            status = ProcessStatus.Completed;
        }

        /// <summary>
        /// シャットダウン（WM_QUERYENDSESSION）時の処理
        /// </summary>
        public virtual void WndProc()
        {
            status = ProcessStatus.Canceled;
            if (cancelLgc != null)
            {
                cancelLgc.ShutDownClearSendData();
                cancelLgc.ShutDownCancelProcess();
            }
        }
    }
}
