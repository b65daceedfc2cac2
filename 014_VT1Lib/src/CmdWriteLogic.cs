/*
 * Writes one command, picked by a key, through the protocol manager and keeps the result as an
 * error code.
 */
using MEXE02CommonLib;

namespace VT1Lib
{
    /// <summary>コマンドを書込む処理を行うクラス
    /// <para>Update:20090421 コマンドキートラブル対策</para>
    /// </summary>
    public class CmdWriteLogic:ILastError
    {
        protected int lastError;
        protected string cmdKey;
        protected IProtocolManager protMan;

        /// <summary>
        /// cmdKey names the command inside protMan; both stay fixed for the object's life.
        /// </summary>
        public CmdWriteLogic(IProtocolManager protMan,string cmdKey)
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
        /// シーケンスにより書込まれた、コマンドデータを書込む
        /// </summary>
        /// <returns>処理結果 true:正常　false:異常</returns>
        public virtual bool WriteCmd()
        {
            lastError = 0;
            // Any nonzero result from Write counts as failure and is stored unchanged, with no
            // offset, so callers such as CmdWriteFunctionImpl see the protocol manager's own code.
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
            // Example: errorCode 4 gives 0x18000000 + 0x00140000 + 4 = 0x18140004.
            return errorCode + 0x18000000 + 0x00140000;
        }
        private void SetLastError( int errorCode )
        {
            lastError = GetLastError( errorCode );
        }
    }
}
