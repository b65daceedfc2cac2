/*
 * Monitor logic that starts bulk polling only when its configured axis is currently a target.
 * Start records the view manager and checks the axis flag from the axis bank manager. It then
 * turns the collected command keys into an array, resets the polling counter and starts advanced
 * multi polling with OnPollingMultiResponse as the response handler. If the flag is false, polling
 * is refused with a not-target-axis error. If the protocol manager returns null, its error is
 * reported.
 */
using System.Collections.Generic;
using MEXE02CommonLib;


namespace VT1Lib
{
    public class MonitorLogic3Impl : MonitorLogic2Impl
    {
        protected AxisBankInfoManagerImpl axisInfoMan;
        /// <summary>
        /// Index into the target-axis list, checked on every Start.
        /// </summary>
        protected int axis;

        /// <summary>
        /// 初期化を行います。
        /// </summary>
        /// <param name="protMan">ProtMan本体</param>
        public MonitorLogic3Impl(IProtocolManager protMan,AxisBankInfoManagerImpl axisInfoMan, int axis)
            : base(protMan)
        {
            /* 軸情報オブジェクトを登録する */
            this.axisInfoMan = axisInfoMan;
            this.axis = axis;
        }

        /// <summary>
        /// ポーリング開始処理を行います
        /// </summary>
        /// <param name="viewMan">モニタ画面Viewマネージャ</param>
        /// <returns>処理結果</returns>
        public override bool Start(IViewManager viewMan, MonitorLogic.PollingType type)
        {
            // The view manager is stored before the axis check, so it is kept even when Start
            // refuses to poll.
            this.viewMan = viewMan;
            lastError = 0;

            /* 監視軸対象か判定します */
            List<bool> axisArray = axisInfoMan.GetTargetAxis();
            // An axis beyond the list makes the indexer throw ArgumentOutOfRangeException, which
            // is not caught here.
            if (axisArray[axis] == false)
            {
                /* 監視軸対象ではないので処理しません */
                SetLastError((int)EnumMyLastError.ESLAST_ERROR_NOT_TARGET_AXIS);
                return false;
            }

            /* コマンドキーリストをコマンドキー配列へ変換 */
            cmdKeys = (string[])cmdKeyList.ToArray(typeof(string));

            // Reset to zero on each new polling start.
            polingCount = 0;

            /* 一括ポーリングを開始する */
            CommandRequestResponseHandler handler = new CommandRequestResponseHandler(OnPollingMultiResponse);
            // A null result means polling did not start, and the protocol manager's error is
            // passed up.
            sendDataIdItem = protMan.AdvancedPollingMulti(cmdKeys, handler);
            if (sendDataIdItem == null)
            {
                lastError = protMan.LastError;
                return false;
            }

            return true;
        }

        /// <summary>
        /// モジュール内で発生するエラーコードを返します。
        /// </summary>
        /// <param name="errorCode">エラーコード</param>
        /// <returns>モジュールで発生するエラーコード</returns>
        private int GetLastError(int errorCode)
        {
            // Adds this class's two fixed offsets to the local code.
            return errorCode + 402653184 + 62717952;
        }

        /// <summary>
        /// エラーコードを設定する
        /// </summary>
        /// <param name="errorCode">エラーコード</param>
        private void SetLastError(int errorCode)
        {
            lastError = GetLastError(errorCode);
        }
    }
}
