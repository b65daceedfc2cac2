/*
 * Writes one command through the protocol manager, after optionally replacing its data value with
 * a decimal string while keeping the sign of the stored value.
 */
using MEXE02CommonLib;

namespace VT1Lib
{
    /// <summary>コマンドを書込む処理を行うクラス
    /// <para>ComData値設定指示込み</para>
    /// <para>Update:20090421 コマンドキートラブル対策</para>
    /// </summary>
    public class CmdWriteLogic2 : ILastError
    {
        protected int lastError;
        protected string cmdKey;
        protected IProtocolManager protMan;

        public CmdWriteLogic2(IProtocolManager protMan,string cmdKey)
        {
            this.protMan = protMan;
            this.cmdKey = cmdKey;
        }

        #region ILastError メンバ

        /// <summary>
        /// エラーの最終データを得る。
        /// </summary>
        public virtual int LastError
        {
            get {return lastError;}
        }

        #endregion

        /// <summary>
        /// シーケンスにより書込まれた、コマンドデータを変更し、書込む
        /// </summary>
        /// <param name="setData">書込むコマンドに格納されたデータ　""の場合は設定しない</param>
        /// <returns>処理結果 true:正常　false:異常</returns>
        public virtual bool WriteCmd(string setData)
        {
            lastError = 0;

            // An empty setData writes the command with its current data unchanged.
            if(setData!="")
            {
                ICommandData cmdData = protMan.GetCommandData(cmdKey);
                // setData must be a decimal int; int.Parse throws on other text.
                int signedData = int.Parse(setData);

                // Example: a current value of -5 with setData 3 stores -3, while a current value
                // of 7 with setData 3 stores 3. A negative setData is flipped too, so -3 over -5
                // stores 3.
                if(cmdData.CmdData<0)
                {
                    signedData = -signedData;
                }

                cmdData.CmdData = signedData;

            }

            // Any nonzero result marks failure and is kept unchanged as lastError.
            int res = protMan.Write( cmdKey );
            if ( res != 0 )
            {
                lastError = res;
                return false;
            }
            return true;
            
        }

        private int GetLastError( int errorCode )
        {
            // Example: errorCode 2 gives 0x18000000 + 0x00EF0000 + 2 = 0x18EF0002.
            return errorCode + 0x18000000 + 0x00EF0000;
        }
        private void SetLastError( int errorCode )
        {
            lastError = GetLastError( errorCode );
        }
    }
}
