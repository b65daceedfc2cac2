/*
 * Reads the decimal-place setting by sending one command, named by a key, through the protocol
 * manager. SetCmdKey must be called before ReadDecimalPlaces, since the stored key is what gets
 * written. A nonzero status from the write becomes LastError unchanged.
 */
using MEXE02CommonLib;
using VTCommonLib;

namespace VT1Lib {
    public class DecimalPlacesLogic : ILastError {
        /// <summary>最終エラーコード</summary>
        protected int lastError;

        /// <summary>コマンドキー</summary>
        private string cmdKey;

        /// <summary>プロトコルマネージャの使用が要求されます</summary>
        protected IProtocolManager protMan;

        /// <summary>コンストラクタ</summary>
        public DecimalPlacesLogic(IProtocolManager protMan) {
            this.protMan = protMan;
        }

        /// <summary>最終エラーコードを取得します</summary>
        public int LastError {
            get { return lastError; }
        }

        /// <summary>コマンドキーを設定します</summary>
        /// <param name="key">コマンドキー</param>
        public virtual void SetCmdKey(string key) {
            cmdKey = key;
        }

        /// <summary>小数点の有無の設定状態をVTから読み込む</summary>
        /// <returns>成功した場合、true</returns>
        public virtual bool ReadDecimalPlaces() {
            // Write returns a status: zero counts as success, and any other value is stored as-is
            // and makes the read fail.
            int stat = this.protMan.Write(this.cmdKey);
            if (stat != 0) {
                lastError = stat;
                return false;
            }
            return true;
        }

        private int GetLastError(int errorCode) {
            // As a worked value, 290 would give 290 + 402653184 + 3080192 = 405733666.
            return errorCode + 402653184 + 3080192;
        }

        private void SetLastError(int errorCode) {
            this.lastError = GetLastError(errorCode);
        }

    }
}
