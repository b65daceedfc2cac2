/*
 * Starts monitoring as a function object. The parser supplies a BasicDataManager. AddLogic
 * attaches the MonitorLogic, and CheckSetLogic confirms it is there. DoFunction asks the logic to
 * start with the data manager's view manager, then queues the logic's send item on the data
 * manager. Failure codes from the logic can be remapped through a table filled by
 * AddSwapMessageCode. DoFunction depends on AddLogic having succeeded first.
 */
using System.Collections;

using MEXE02CommonLib;
using VTCommonLib;

namespace VT1Lib
{
    public class MonitorStartFunctionImpl : IFunction, IAddLogic, ILastError, ISwapMessageCode
    {
        /// <summary>
        /// Stored and returned by BreakOperation; no code in this class reads it.
        /// </summary>
        protected bool breakOperation = false;
        protected int lastError;

        protected BasicDataManager dataMan;
        protected MonitorLogic monitorLgc;

        /// <summary>
        /// Set to Normal on each successful AddLogic; nothing else here changes it before it is
        /// passed to Start.
        /// </summary>
        protected MonitorLogic.PollingType pollingType;

        /// <summary>
        /// Maps a raw error code to its replacement raw code; both are boxed ints.
        /// </summary>
        protected Hashtable swapMessageCodeTbl = new Hashtable();

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="dataMan">データマネージャ</param>
        public MonitorStartFunctionImpl(BasicDataManager dataMan)
        {
            this.dataMan = dataMan;
        }

        /// <summary>
        /// 処理系追加
        /// </summary>
        /// <param name="key">プロパティキー</param>
        /// <param name="o">プロパティオブジェクト</param>
        /// <returns>処理結果（true:正常 false:異常）</returns>
        public virtual bool AddLogic(string key, object o)
        {
            // A null object and an object of the wrong type both fail with 800. The key is not
            // used. A failed call leaves any previously attached logic in place.
            if (o == null)
            {
                SetLastError(800);
                return false;
            }
            else if (o is MonitorLogic)
            {
                monitorLgc = (MonitorLogic)o;
            }
            else
            {
                SetLastError(800);
                return false;
            }
            pollingType = MonitorLogic.PollingType.Normal;
            
            return true;
        }

        /// <summary>
        /// ブレイク操作有無フラグ
        /// </summary>
        public bool BreakOperation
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

        /// <summary>
        /// 処理系設定確認
        /// </summary>
        /// <returns>処理結果（true:設定済み#f:異常）</returns>
        public virtual bool CheckSetLogic()
        {
            bool ret = true;
            if ((monitorLgc == null))
            {
                SetLastError(800);//内部エラー
                ret = false;
            }
            return ret;
        }

        /// <summary>
        /// 処理実行
        /// </summary>
        /// <returns>処理結果（true:正常 false:異常）</returns>
        public virtual bool DoFunction()
        {
            lastError = 0;
            // The cast assumes the data manager is a DataManagerBaseImpl; any other type throws
            // InvalidCastException here.
            IViewManager viewMan = ((DataManagerBaseImpl)dataMan).ViewManager;
            /// 監視コマンド送信
            if (!monitorLgc.Start(viewMan, pollingType))
            {
                // The logic's full error code is taken first, so it passes through unchanged when
                // no swap entry matches.
                lastError = monitorLgc.LastError;

                // エラーコードの置換え
                if (swapMessageCodeTbl.ContainsKey(lastError & 0xffff))
                {
                    lastError = GetLastError((int)swapMessageCodeTbl[lastError & 0xffff]);
                }

                // On failure nothing is queued on the data manager.
                return false;
            }

            // 送信データアイテム取得
            SendDataIdItem item = monitorLgc.SendDataIdItem;
            // 送信処理に追加
            dataMan.AddSendData(item);

            // True only after the send item has been handed to AddSendData.
            return true;
        }

        /// <summary>
        /// 最終エラー取得
        /// </summary>
        /// <returns>最終エラー</returns>
        public int LastError
        {
            get
            {
                return lastError;
            }
        }
        /// <summary>
        /// エラーメッセージ置換えの追加
        /// </summary>
        /// <param name="orgCode">元エラーコード</param>
        /// <param name="newCode">置換後エラーコード</param>
        /// <returns></returns>
        public bool AddSwapMessageCode(int orgCode, int newCode)
        {
            // A duplicate key fails with 801, and the first mapping is kept. Keys should be
            // low-16-bit values, or DoFunction can never match them.
            if (swapMessageCodeTbl.ContainsKey(orgCode))
            {
                SetLastError(801);  //既に登録済み
                return false;
            }

            swapMessageCodeTbl.Add(orgCode, newCode);
            return true;
        }

        /// <summary>
        /// エラーコード取得
        /// </summary>
        /// <param name="errorCode">エラーコード</param>
        /// <returns>エラーコード</returns>
        private int GetLastError(int errorCode)
        {
            // The raw code plus two fixed offsets. Swapped codes get these offsets too, so table
            // values should be raw codes.
            return errorCode + 402653184 + 6488064;
        }

        /// <summary>
        /// 最終エラー設定
        /// </summary>
        /// <param name="errorCode">エラーコード</param>
        private void SetLastError(int errorCode)
        {
            lastError = GetLastError(errorCode);
        }

    }
}
