/*
 * Shows a communication dialog that can also run while the device is offline. If the manager
 * reports offline, DoFunction puts the status bar online and requests online mode. When that
 * request fails, the user may continue only if a warning message is configured. DoFunction then
 * requests offline mode and shows the dialog. The dialog result selects a handler from the
 * inherited process table, and the handler's return value becomes the function's result.
 */
using System;
using System.Windows.Forms;
using MEXE02CommonLib;

namespace VT1Lib
{
    /// <summary>
    /// 実行可能通信ダイアログファンクションクラス
    /// </summary>
    public class OnlineExecutableCommunicationDialogFunctionImpl : CommunicationDialogFunctionImpl
    {
        /// <summary>
        /// Provides the online state read at the start of DoFunction and receives the online and
        /// offline requests.
        /// </summary>
        protected IOnlineModeManager onlineModeMan;

        /// <summary>
        /// OnlineExecutableCommunicationDialogFunctionImpl クラスのコンストラクタ
        /// </summary>
        /// <param name="onlineModeMan">onlineModeMan管理</param>
        public OnlineExecutableCommunicationDialogFunctionImpl(IOnlineModeManager onlineModeMan)
        {
            this.onlineModeMan = onlineModeMan;
        }

        /// <summary>
        /// 処理関数
        /// </summary>
        /// <returns>処理結果</returns>
        public override bool DoFunction()
        {
            // The starting state is kept so that the status bar is reset at the end only when this
            // call turned it online.
            bool bOnline = onlineModeMan.IsOnline;

            lastError = 0;
            if (!bOnline)
            {
                int confirmMsgCode;
                // If there is no COMMUNICATION_ACTIVE entry, code 0 is passed to SetOnline.
                if (!confirmingMessageCodeTable.TryGetValue(COMMUNICATION_ACTIVE, out confirmMsgCode))
                {
                    confirmMsgCode = 0;
                }

                // 確定メッセージ表示
                if (!statusBarMan.SetOnline(statusBarTxt, confirmMsgCode)){
                    lastError = statusBarMan.LastError;
                    statusBarMan.SetOffline();
                    return (false);
                }

                bool comResult = onlineModeMan.RequestOnline();

                bool isExecuteContinue = true;// オフラインで処理を継続する場合はtrue

                // After a failed online request, the run continues only if a
                // NOCOMMUNICATION_WARNING code is configured and the user answers Yes to it.
                if (!comResult){
                    if( !confirmingMessageCodeTable.ContainsKey(NOCOMMUNICATION_WARNING)){
                        isExecuteContinue = false;
                    }
                    else{
                        // 処理を続けるか否かを確定する
                        int comWarningMsgCode = confirmingMessageCodeTable[NOCOMMUNICATION_WARNING];
                        if (DialogResult.Yes != errorMessageMan.SetError(comWarningMsgCode, MessageBoxButtons.YesNo)){
                            isExecuteContinue = false;
                        }
                    }
                }

                if(!isExecuteContinue){
                    statusBarMan.SetOffline();
                    ShowFunctionMessage(FUNCTION_CANCEL, lastError, MessageBoxButtons.OK);
                    return (false);
                }

                // This point is reached both after a successful online request and after the user
                // chose to continue without one.
                onlineModeMan.RequestOffline(false);
            }

            DialogResult dResult = dialogMan.ShowDialog();
            Func<bool> handler;
            // A DialogResult with no handler gives 2563, stored as 0x1B960000 + 0xA03 =
            // 0x1B960A03. The status bar then goes offline even if it started online.
            if (!processTable.TryGetValue(dResult, out handler)){
                SetLastError(2563);
                statusBarMan.SetOffline();
                return (false);
            }

            bool retValue = handler();
            
            if(!bOnline){
               statusBarMan.SetOffline();
            }
            return retValue;
        }

        /// <summary>
        /// エラーコードのセット
        /// </summary>
        /// <param name="errorCode">error code</param>
        void SetLastError(int errorCode)
        {
            lastError = GetLastError(errorCode);
        }

        /// <summary>
        /// エラーコード取得
        /// </summary>
        /// <param name="errorCode">error code</param>
        /// <returns>outputError</returns>
        int GetLastError(int errorCode)
        {
            int outputError = errorCode + (0x18 << 24) + (0x396 << 16);
            return (outputError);
        }
    }
}
