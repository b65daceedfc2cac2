/*
 * Extends the decimal monitor start function with three steps that run before the base DoFunction.
 * It refreshes a cmd command and an ID command through two GetIdDataLogicBaseImpl logics, then
 * sends the value of each named NumericUpDown through its CmdWriteLogic2. AddLogic fills idLogic
 * and then cmdLogic from the first two GetIdDataLogicBaseImpl objects it receives, queues each
 * CmdWriteLogic2 with its key as the control name, and passes DecimalPlacesLogic and MonitorLogic
 * to the base. CheckSetLogic must pass before DoFunction is used, because DoFunction calls both
 * logics without null checks. Each step stops at its first failure.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using MEXE02CommonLib;

namespace VT1Lib
{
    /// <summary>
    /// 小数点表示コマンド取得処理＋IDコマンド発行＋cmdコマンド発行処理＋数値入力コマンド発行＋モニター開始クラス
    /// </summary>
    public class DecimalMonitorStartFunctionWithGetIdCmdDataAndSendNumericDataImpl :
        DecimalMonitorStartFunctionImpl, IFunctionPrm, IFunction, IAddLogic, ILastError
    {
        private IViewManager viewMan;
        // IDコマンド取得クラス
        GetIdDataLogicBaseImpl idLogic = null;
        // cmdコマンド取得クラス
        GetIdDataLogicBaseImpl cmdLogic = null;
        /// <summary>
        /// Each entry pairs a control name, taken from the AddLogic key, with the logic that sends
        /// that control's value; values are sent in the order the entries were added.
        /// </summary>
        List<Tuple<string, CmdWriteLogic2>> writeLgcList = new List<Tuple<string, CmdWriteLogic2>>();

        ControlOperationUtil util = new ControlOperationUtil();

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="dataMan">データマネージャ</param>
        public DecimalMonitorStartFunctionWithGetIdCmdDataAndSendNumericDataImpl(BasicDataManager dataMan)
            : base(dataMan)
        {
            viewMan = dataMan.ViewManager;
        }
                        
        /// <summary>
        /// ファンクション実行
        /// </summary>
        /// <param name="ctl">コントロール</param>
        /// <returns>返り値</returns>
        public bool DoFunction(Control ctl)
        {
            // cmdLogic is updated before idLogic, the reverse of the order in which AddLogic fills
            // them.
            lastError = 0;
            // cmdコマンド取得
            if (!cmdLogic.Update(ctl))
            {
                lastError = cmdLogic.LastError;
                return false;
            }
            // IDコマンド取得
            if (!idLogic.Update(ctl))
            {
                lastError = idLogic.LastError;
                return false;
            }
            foreach (Tuple<string, CmdWriteLogic2> tupleTmp in this.writeLgcList)
            {
                // The control is searched from ctl by name. A missing control, or one that is not
                // a NumericUpDown, stops the loop with CTL_NOT_FOUND, and values already sent by
                // earlier entries stay sent.
                Control tmpControl = util.SearchControlParent(ctl, tupleTmp.Item1);
                if ((tmpControl == null) || !(tmpControl is NumericUpDown))
                {
                    SetLastError((int)ErrorCode.CTL_NOT_FOUND);
                    return false;
                }

                int dispData = ConvertToDocData((NumericUpDown)tmpControl);
                //cmdコマンド発行
                tupleTmp.Item2.WriteCmd(dispData.ToString());
            }
            // IDコマンド発行
            return base.DoFunction();
        }
                
        /// <summary>
        /// Scales the shown value to an integer by its decimal places. For example, Value 12.34
        /// with DecimalPlaces 2 gives 12.34 × 100 = 1234. The cast truncates toward zero, and a
        /// result outside int range throws OverflowException.
        /// </summary>
        private int ConvertToDocData(NumericUpDown numericUpDown)
        {
            decimal controlValue = numericUpDown.Value;
            int decimalPlaces = numericUpDown.DecimalPlaces;
            return (int)(controlValue * (decimal)Math.Pow(10, decimalPlaces));
        }

        public override bool AddLogic(string key, object o)
        {
            bool bRet = true;
            // Roles are decided by arrival order, not by key: the first GetIdDataLogicBaseImpl
            // becomes idLogic, the second becomes cmdLogic, and a third is refused with
            // LOGIC_ALREADY_UPPER_LIMIT.
            if (o is GetIdDataLogicBaseImpl)
            {
                if (idLogic == null)
                {
                    bRet = AddIdLogic((GetIdDataLogicBaseImpl)o);
                }
                else if (cmdLogic == null)
                {
                    bRet = AddCmdLogic((GetIdDataLogicBaseImpl)o);
                }
                else
                {
                    SetLastError((int)ErrorCode.LOGIC_ALREADY_UPPER_LIMIT);
                    bRet = false;
                }
            }
            else if(o is CmdWriteLogic2)
            {
                // The same key may be added more than once, and each entry is sent in turn by
                // DoFunction.
                this.writeLgcList.Add(new Tuple<string, CmdWriteLogic2>(key, (CmdWriteLogic2)o));
            }
            else if (o is DecimalPlacesLogic)
            {
                base.AddLogic(key, o);
            }
            else if (o is MonitorLogic)
            {
                base.AddLogic(key, o);
            }
            else
            {
                // Any type not listed above is refused with ADDLOGIC_NG.
                SetLastError((int)ErrorCode.ADDLOGIC_NG);
                return false;
            }

            return bRet;
        }

        private bool AddIdLogic(GetIdDataLogicBaseImpl lgc)
        {
            idLogic = lgc;
            return true;
        }

        private bool AddCmdLogic(GetIdDataLogicBaseImpl lgc)
        {
            cmdLogic = lgc;
            return true;
        }

        //--------------------------------------------------
        // ロジック設定チェック
        //--------------------------------------------------
        public override bool CheckSetLogic()
        {
            // All three parts are required, including at least one write logic; only then does the
            // base check its own logics.
            if ((idLogic == null)
                || (cmdLogic == null)
                || (writeLgcList.Count == 0))
            {
                SetLastError((int)ErrorCode.NOT_SET_LOGIC);
                return false;
            }
            return base.CheckSetLogic();
        }

        /// <summary>
        /// Adds the raw code to the library unit value and a fixed class offset.
        /// </summary>
        private int GetLastError(int errorCode)
        {
            return errorCode 
                + (int)StructUnit.Unit.VT1LIB 
                + 0x33D0000;
        }

        private void SetLastError(int errorCode)
        {
            this.lastError = GetLastError(errorCode);
        }
    }
}
