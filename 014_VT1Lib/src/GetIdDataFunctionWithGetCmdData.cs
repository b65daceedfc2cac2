/*
 * Runs two logics in a fixed order for one control: the command logic first, then the ID logic.
 * Each is attached through AddLogic under a known key, and CheckSetLogic reports whether both are
 * present. The first logic to fail stops the run and passes its LastError on.
 */
using System.Collections.Generic;
using System.Windows.Forms;

using MEXE02CommonLib;
using VTCommonLib;

namespace VT1Lib
{
    public class GetIdDataFunctionWithGetCmdData : IFunctionPrm, IFunction, IAddLogic, ILastError
    {
        #region メンバ
        protected int lastError;
        private GetIdDataLogicBaseImpl idlgc;
        private GetIdDataLogicBaseImpl cmdlgc;
        #endregion

        #region ロジックデリケート
        // 暫定デリゲート
        private delegate void SetLgc(object o);
        // IDとCMDロジックキーとそのsetハンドラの対比表
        private Dictionary<string, SetLgc> LgcTable = new Dictionary<string, SetLgc>();
        #endregion

        public GetIdDataFunctionWithGetCmdData()
        {
            // AddLogic accepts only these two keys; each one maps to the setter for its slot.
            LgcTable.Add("GetIdDataLogic", new SetLgc(SetIdLogic));
            LgcTable.Add("GetCmdDataLogic", new SetLgc(SetCmdLogic));
        }

        #region ファンクション処理
        /// <summary>
        /// ロジック実行
        /// </summary>
        /// <param name="ctl"></param>
        /// <returns></returns>
        public bool DoFunction(Control ctl)
        {//来たときに　cmdlgc　優先　そのあとに idlgc
            // Both logics must be set before this runs, since a null slot throws. If the command
            // logic fails, the ID logic is not updated.
            if (this.cmdlgc.Update(ctl) == false)
            {
                this.lastError = cmdlgc.LastError;
                return false;
            }

            if (this.idlgc.Update(ctl) == false)
            {
                this.lastError = idlgc.LastError;
                return false;
            }

            return true;
        }
        #endregion

        #region プロパティ
        public bool BreakOperation
        {
            get;
            set;
        }
        #endregion

        #region IFunctionプロパティ実装
        public bool DoFunction()
        {
            // The overload without a control does nothing and always reports failure.
            return false;
        }

        #endregion

        #region IAddLogicプロパティ実装
        public bool AddLogic(string key, object o)
        {//所有しているロジックがどれがわからないジェネリックを拡張する際にそのロジックの情報が欲しい場合（key）
            // 暫定
            if (!this.LgcTable.ContainsKey(key) || !(o is GetIdDataLogicBaseImpl))
            {
                SetLastError(ErrorLevel.ERROR_LV_9);
                return false;
            }
            
            this.LgcTable[key](o);

            return true;
        }


        // 暫定　
        public void SetIdLogic(object o)
        {
            this.idlgc = (GetIdDataLogicBaseImpl)o;
        }

        public void SetCmdLogic(object o)
        {
            this.cmdlgc = (GetIdDataLogicBaseImpl)o;
        }
        /// <summary>
        /// セットロジックのチェック
        /// </summary>
        /// <returns></returns>
        public bool CheckSetLogic()
        {
            // Fails with ERROR_LV_37 if either slot is still empty.
            if (this.idlgc == null || this.cmdlgc == null)
            {
                SetLastError(ErrorLevel.ERROR_LV_37);
                return false;
            }

            return true;
        }
        #endregion

        #region Error管理
        // プロパティ
        public int LastError
        {
            get
            {
                return this.lastError;
            }
        }

        private int GetLastError(int errorCode)
        {
            // e.g. code 1 gives 0x18000000 + 0x32C0000 + 1 = 0x1B2C0001.
            int level = 0x18000000;
            int constWord = 0x32C0000;

            return (errorCode + level + constWord);
        }

        private void SetLastError(int errorCode)
        {
            this.lastError = GetLastError(errorCode);
        }
        #endregion
    }
}
