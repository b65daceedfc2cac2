/*
 * Runs a data write function in two stages. It first sends a command through an attached
 * CmdWriteLogic, and only if that write succeeds does it run each logic in the base class's
 * doLogicArray in order. AddLogic keeps the CmdWriteLogic under the key CmdWriteLogic and passes
 * every other logic to the base. Errors are shown through errMesManager after their codes are
 * mapped with swapMessageCodeTbl; a port error from the command write stays in lastError without a
 * dialog. The command data manager is looked up by name only the first time a write fails.
 */
using System.Windows.Forms;
using MEXE02CommonLib;

namespace VT1Lib
{
    /// <summary>
    /// コマンド書き込み付きデータ書き込みファンクション実装クラス
    /// </summary>
    public class DataWriteFunctionWithCmdWriteImpl 
        : DataWriteFunctionImpl
    {
        protected string dataManName;
        /// <summary>
        /// Resolved lazily from doc by dataManName inside DoFunction, so the manager need not exist
        /// when this function is built.
        /// </summary>
        protected CmdDataManagerImpl dataMan = null;
        protected IDocument doc;
        protected CmdWriteLogic cmdWriteLogic = null;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="doc">ドキュメント</param>
        /// <param name="dataManName">コマンドデータマン名</param>
        public DataWriteFunctionWithCmdWriteImpl(IDocument doc, string dataManName): base()
        {
            this.doc = doc;
            this.dataManName = dataManName;
        }

        /// <summary>
        /// ロジックの追加
        /// </summary>
        /// <param name="key">追加時に使用するキー</param>
        /// <param name="o">追加するオブジェクト</param>
        /// <returns>成功時 true</returns>
        public override bool AddLogic(string key, object o)
        {
            bool bRet = false;
            // Both the exact key and the type must match. A CmdWriteLogic under any other key, or
            // any other object under this key, goes to base.AddLogic. A second CmdWriteLogic
            // replaces the first.
            if ((key == "CmdWriteLogic") && (o is CmdWriteLogic))
            {
                cmdWriteLogic = (CmdWriteLogic)o;
                bRet = true;
            }
            else
            {
                bRet = base.AddLogic(key, o);
            }
            return bRet;
        }

        /// <summary>
        /// ファンクション実行
        /// </summary>
        public override bool DoFunction(Control ctl)
        {
            // With a nonzero chkMessageCode the user is asked first. Any answer but Yes returns
            // true without writing, so a cancel is not reported as a failure.
            if ((chkMessageCode != 0) &&
                (errMesManager.SetError(chkMessageCode, MessageBoxButtons.YesNo) != DialogResult.Yes))
            {
                return true;
            }

            bool bRet = true;
            // The command logic is required; without it the function fails with raw code 800,
            // combined by SetLastError with this class's unit values.
            if (cmdWriteLogic == null)
            {
                SetLastError(800);
                return false;
            }
            bRet = cmdWriteLogic.WriteCmd();
            if (!bRet)
            {
                lastError = cmdWriteLogic.LastError;
                if (dataMan == null)
                {
                    dataMan = (CmdDataManagerImpl)doc.GetProperty(dataManName);
                }
                    
                // ポートエラーはダイアログを表示しない
                if (!dataMan.CheckPortError(lastError))
                {
                    int tmpErrorCode = lastError;

                    // Only the low 16 bits select a replacement. For example, 0x01230045 looks up
                    // key 0x45, and a found entry is rebuilt with this class's unit values. A code
                    // with no entry is shown as it is.
                    if (swapMessageCodeTbl.ContainsKey(tmpErrorCode & 0xFFFF))
                    {
                        tmpErrorCode = GetLastError((int)swapMessageCodeTbl[tmpErrorCode & 0xFFFF]);
                    }
                    errMesManager.SetError(errorTitleCode, tmpErrorCode, MessageBoxButtons.OK);

                }
                    
            }
            else
            {
                // 各ロジックのファンクション実行
                for (int i = 0; i < doLogicArray.Count; i++)
                {
                    DoLogicBase logic = (DoLogicBase)doLogicArray[i];
                    if (logic is IInitializeControl)
                    {
                        bRet = ((IInitializeControl)logic).InitializeControl(ctl);
                    }
                    // A text box that is not found fails with the logic's error, and the logic is not run.
                    bRet = bRet && logic.DoLogic();
                    if (!bRet)
                    {
                        int tmpErrorCode = logic.LastError;
                        if (swapMessageCodeTbl.ContainsKey(tmpErrorCode & 0xFFFF))
                        {
                            tmpErrorCode = GetLastError((int)swapMessageCodeTbl[tmpErrorCode & 0xFFFF]);
                        }
                        errMesManager.SetError(errorTitleCode, tmpErrorCode, MessageBoxButtons.OK);

                        // The first failing logic stops the loop; later logics are not run, and
                        // false is returned.
                        break;
                    }
                }
            }
            return bRet;
        }
                
        //--------------------------------------------------
        // エラーコード関連
        //--------------------------------------------------
        private int GetLastError(int errorCode)
        {
            return errorCode + (int)StructUnit.Unit.VT1LIB
                + (int)StructUnit.Class.DATA_WRITE_FUNCTION_WITH_CMDWRITE;
        }

        private void SetLastError(int errorCode)
        {
            this.lastError = GetLastError(errorCode);
        }

    }
}
