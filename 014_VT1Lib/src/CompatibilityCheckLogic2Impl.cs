/*
 * A compatibility check without the overwrite path. It sends the check command and then runs each
 * registered check logic in insertion order on the download data. At the first failing logic it
 * shows that logic's error message, copies its LastError and stops. Unlike the base class, it
 * never resets or sets overwriteFlg, so IsOverwrite keeps whatever value it had before.
 */
using VTCommonLib;
using MEXE02CommonLib;
using System.Windows.Forms;

namespace VT1Lib
{
    public class CompatibilityCheckLogic2Impl : CompatibilityCheckLogicImpl    
	{
		//***********************
		//	コンストラクタ
		//***********************
        public CompatibilityCheckLogic2Impl(IProtocolManager protMan, string cmdKey)
            : base(protMan, cmdKey)
		{
            
		}
		#region ICompatibilityCheckLogicインターフェース
		//***********************************************
		//		IComparibilityCheckメソッド
		//***********************************************
        public override bool CompatibilityCheck(ref Data[] downloadData)
		{
			bool			bRtn = false;

			//
			// 互換性チェックコマンドを実行
			//
			bRtn = WriteCmd( cmdKey );
            if (!bRtn)
            {
                // Only the low 16 bits of the command error select a swap entry. For example,
                // 0x18020123 looks up 0x0123. A mapping to 0 clears the command's ResData and
                // lastError so the check goes on, while any other mapping leaves lastError
                // unchanged.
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

                // The array is passed by ref, so a logic may replace it, and later logics and the
                // caller see the replacement.
                bRtn = loopLogic.CompatibilityCheck(ref downloadData);

                if (!bRtn)
                {
                    //
                    // 互換性チェック失敗メッセージ　ウインドウ
                    //
                    loopLogic.ErrorMessageShow();
                    lastError = loopLogic.LastError;
                    break;
                }
			}
			
			// If the write failed but its error was swapped to 0 and no logic is registered, this
			// returns false with lastError 0.
			return bRtn;
		}
		#endregion

        #region プライベート メソッド

        //--------------------------------
        //	コマンドエラーコード算出
        //--------------------------------
        private int GetLastError(int errorCode)
        {
            // The base is 0x1A590000.
            return errorCode + 0x18000000 + 0x02590000;
        }
        //--------------------------------
        // エラーコード登録
        //--------------------------------
        private void SetLastError(int errorCode)
        {
            lastError = GetLastError(errorCode);
        }
        #endregion
    }
}
