/*
 * Holds an ordered list of compatibility check logics added through AddLogic and a table that
 * remaps command error codes. CompatibilityCheck sends the check command through the protocol
 * manager. A failed send is final unless the low 16 bits of its error map to 0 in the swap table.
 * Each logic then checks the download data by ref. A failing logic is accepted if
 * CheckTheIntention agrees and OverwriteData succeeds, which sets the flag read through
 * IsOverwrite. Otherwise the loop stops at that logic.
 */
using System;
using System.Collections;
using VTCommonLib;
using MEXE02CommonLib;

namespace VT1Lib
{
    public class CompatibilityCheckLogicImpl : IAddLogic, ILastError, ISwapMessageCode
    {
        #region IAddLogicインターフェイス
        //***********************************************
        //      IAddLogicメソッド
        //***********************************************
        public virtual bool AddLogic(string key, object o)
        {
            // The key must only be non-empty and is not stored. A null key makes Equals throw.
            // Logics run in the order they were added.
            if ((key.Equals("")) || (!(o is ICompatibilityCheckLogic)))// keyチェック&Interfaceチェック
            {
                SetLastError(800);
                return false;
            }
            checkLogicTable.Add(o);
            return true;
        }
        //*******************************
        //    組み込みロジックのチェック
        //*******************************
        public virtual bool CheckSetLogic()
        {
            // True once at least one logic has been added.
            if ( checkLogicTable.Count != 0 )	return true;
            else	return false;
        }

        #endregion
        #region ILastErrorインターフェイス
        //***********************************************
        //	ILastErrorプロパティ
        //***********************************************
        public virtual int LastError
        {
            get
            {
                return lastError;
            }
        }
        #endregion

        #region ISwapMessageCodeインターフェイス
        // メソッド

        public bool AddSwapMessageCode(int orgCode, int newCode)
        {
            // A repeated original code is rejected with local error 801, so the first mapping for
            // a code stays in force.
            if (swapMessageCodeTbl.ContainsKey(orgCode))
            {
                SetLastError(801);
                return false;
            }
            swapMessageCodeTbl.Add(orgCode, newCode);
            return true;
        }

        #endregion
        // コマンド情報
        protected string cmdKey;

        // プロトコルマネージャ
        protected IProtocolManager protMan;

		/// <summary>
		/// Reset at the start of every CompatibilityCheck, so IsOverwrite reflects only the latest
		/// run.
		/// </summary>
		protected bool	overwriteFlg;
        // エラー
        protected int lastError;
		// ロジックテーブル
		protected ArrayList	checkLogicTable = new ArrayList();

        /// <summary>
        /// Keys are the low 16 bits of command error codes, and values are their replacements. Only
        /// a replacement of 0 is acted on.
        /// </summary>
        protected Hashtable swapMessageCodeTbl = new Hashtable();

        //***********************
        //	コンストラクタ
        //***********************
        public CompatibilityCheckLogicImpl(IProtocolManager protMan, string cmdKey)
        {
            this.protMan = protMan;
            this.cmdKey = cmdKey;
        }
        //***********************
        //	CompatibilityCheckWithoutDialog	
        //***********************
        public  virtual bool CompatibilityCheck(ref Data[] downloadData)
        {
            bool			bRtn = false;

            overwriteFlg = false;
            //
            // 互換性チェックコマンドを実行
            //
            bRtn = WriteCmd( cmdKey );
            if (!bRtn)
            {
                // For example, a write error of 0x18020123 is looked up as 0x0123, and an entry of
                // 0 lets the check continue with ResData and lastError cleared.
                if (swapMessageCodeTbl.ContainsKey(lastError & 0xffff))
                {
                    int code = (int)swapMessageCodeTbl[lastError & 0xffff];
                    if (code == 0)
                    {
                        protMan.GetCommandData(cmdKey).ResData = 0;
                        lastError = code;
                    }
                }
                if (lastError != 0)
                {
                    return false;
                }
            }
            //
            // 互換性チェックロジックを実行（データ組み替えも同時に行う）
            //
            for( int i = 0; i < checkLogicTable.Count; i++ )
            {
                ICompatibilityCheckLogic loopLogic = (ICompatibilityCheckLogic)checkLogicTable[i];
                // Passing by ref lets a logic replace the array, and every later logic works on
                // the replacement.
                bRtn = loopLogic.CompatibilityCheck(ref downloadData);

                if (!bRtn)
                {
                    // true here means the mismatch is taken as an intended overwrite, so the data
                    // is rewritten rather than rejected.
                    bRtn = loopLogic.CheckTheIntention(); // ここで、番地か容量不一致の時（一致してない時）はoverwriteにチェックを入れる
                    if (bRtn)
                    {
                        // 意図的な上書きのためデータ再開設定
                        bRtn = loopLogic.OverwriteData(ref downloadData);   // NGの時、番地か容量またはCRCが不一致

                        if (bRtn)
                        {
                            // Warning終了
                            overwriteFlg = true;
                        }
                    }
                    // Copied whether or not the overwrite succeeded, so a run that returns true
                    // may still carry a logic's error code.
                    lastError = loopLogic.LastError;
                }

                // An accepted overwrite lets the loop continue with the next logic, and an
                // unaccepted failure ends it.
                if (!bRtn)
                {
                    // NGの時、CRCが不一致またはなんらか不一致
                    break;
                }
            }

            return bRtn;
        }
        //***********************
        //  コマンド通信(phy or log)	
        //***********************

        protected virtual bool WriteCmd(string commandKey)
        {
            // Cleared first, so a successful write always leaves lastError at 0.
            lastError = 0;

            // コマンド送信
            int ret = protMan.Write(commandKey);

            // A nonzero result from Write is stored as is, without the offset that GetLastError
            // adds.
            if (ret != 0)
            {
                lastError = ret;
                return false;
            }
            return true;
        }
		public virtual bool IsOverwrite 
		{
			get
			{
				return overwriteFlg;
			}
		}
        //--------------------------------
        //	コマンドエラーコード算出
        //--------------------------------
        private int GetLastError(int errorCode)
        {
            // The base is 0x1A550000. For example, 800 (0x320) becomes 0x1A550320.
            return errorCode + 0x18000000 + 0x02550000;
        }
        //--------------------------------
        // エラーコード登録
        //--------------------------------
        private void SetLastError(int errorCode)
        {
            lastError = GetLastError(errorCode);
        }
    }
}
