/*
 * Runs a monitor start only after the decimal-place setting has been read through a
 * DecimalPlacesLogic. AddLogic keeps any DecimalPlacesLogic in its own field and passes every
 * other logic on to the base class. CheckSetLogic requires that field before deferring to the base
 * check. DoFunction reads the decimal places first and runs the base monitor start only if that
 * read succeeds, remapping the read's error code on failure.
 */
using MEXE02CommonLib;
using System.Collections;

namespace VT1Lib {
    public class DecimalMonitorStartFunctionImpl : MonitorStartFunctionImpl {

        /// <summary>処理を行うロジック格納先</summary>
        protected DecimalPlacesLogic decimalLgc;

        private Hashtable LgcTbl = new Hashtable();

        /// <summary>コンストラクタ</summary>
        /// <param name="dataMan"></param>
        public DecimalMonitorStartFunctionImpl(BasicDataManager dataMan)
            : base(dataMan) {
        }

        /// <summary>ロジック追加処理を行います</summary>
        /// <param name="key">格納キー</param>
        /// <param name="o">格納ロジック</param>
        /// <returns>成功した場合、true</returns>
        public override bool AddLogic(string key, object o) {
            bool b = true;
            // The key is ignored for this type, and a later DecimalPlacesLogic replaces an earlier
            // one.
            if (o is DecimalPlacesLogic) {
                this.decimalLgc = (DecimalPlacesLogic)o;
                b = true;
            }
            else {
                b = base.AddLogic(key, o);
            }
            return b;
        }

        /// <summary>ロジックが正常にセットされているかのチェック処理を行います</summary>
        /// <returns></returns>
        public override bool CheckSetLogic() {
            if (this.decimalLgc == null) {
                // With no decimal logic, the error is 800 + 402653184 + 2949120 = 405603104.
                this.SetLastError(800);
                return false;
            }
            return base.CheckSetLogic();
        }

        /// <summary>関数の処理を行います</summary>
        /// <returns>成功した場合、true</returns>
        public override bool DoFunction() {
            this.lastError = 0;
            // Relies on CheckSetLogic having passed; otherwise decimalLgc is null here.
            if (!decimalLgc.ReadDecimalPlaces()) {
                this.lastError = decimalLgc.LastError;
                // Only the low 16 bits are looked up in the inherited swapMessageCodeTbl. On a
                // match, the mapped code plus this class's offset replaces the raw code; otherwise
                // the logic's raw code is kept.
                if (swapMessageCodeTbl.ContainsKey(lastError & 0xffff)) {
                    this.lastError = GetLastError((int)swapMessageCodeTbl[lastError & 0xffff]);
                }
                return false;
            }
            return base.DoFunction();
        }

        private int GetLastError(int errorCode) {
            return errorCode + 402653184 + 2949120;
        }

        private void SetLastError(int errorCode) {
            this.lastError = GetLastError(errorCode);
        }
    }
}
