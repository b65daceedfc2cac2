/*
 * Maps a tool error name to its TOOLS_ERROR number, and defines the numeric codes the
 * firmware-update classes use for results, failures and prompts. ConvertCodeData clears the stored
 * error, parses the text against TOOLS_ERROR, and on any parse failure records an offset error
 * code and returns -1. Error codes from this assembly are built by adding a library base
 * (LibraryCode) and a per-class base (ClassCode) to a small local number. Each class in the
 * assembly keeps its own GetLastError/SetLastError pair that picks its own class base.
 */
using System;
using MEXE02CommonLib;

namespace ToolsLib
{
    /// <summary>
    /// 電動機工具エラーコードコンバートロジッククラス
    /// </summary>
    public class ConvertToolsErrorCodeLogic : IConvertLogic, ILastError
    {
        /// <summary>最終エラー</summary>
        private int lastError;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public ConvertToolsErrorCodeLogic()
        {
        }
        /// <summary>
        /// コードコンバート
        /// </summary>
        /// <param name="codeStr">コード文字列</param>
        /// <returns>コンバートしたエラーコード</returns>
        public int ConvertCodeData(string codeStr)
        {
            try
            {
                // Clearing first means a successful parse also erases the error left by an earlier
                // failed call.
                lastError = 0;
                // Enum.Parse is case-sensitive and accepts member names, comma-joined names
                // (combined with bitwise OR) and plain numeric strings, even numbers that match no
                // member. Null, empty or unmatched text throws and ends up in the catch.
                return (int)Enum.Parse(typeof(TOOLS_ERROR), codeStr);
            }
            catch
            {
                // Every exception type is handled the same way. The local number is offset by the
                // library and class bases before it is stored.
                this.SetLastError(864);
                // A numeric input such as "-1" also parses to -1 and leaves LastError at 0, so
                // callers must read LastError, not the return value, to tell a failure apart.
                return -1;
            }
        }

        /// <summary>
        /// 最終エラー取得
        /// </summary>
        public int LastError { get { return lastError; } }

        /// <summary>
        /// 最終エラーコード取得
        /// </summary>
        /// <param name="errorCode">エラーコード</param>
        /// <returns>オフセットを追加したエラーコード</returns>
        private int GetLastError(int errorCode)
        {
            // The class base for this class is 0, so only the library base is added. For example,
            // 864 (0x360) becomes 0x4C000360.
            return errorCode
                + (int)LibraryCode.TOOLSLIB_DLL
                + (int)ClassCode.CONVERTTOOLSERRORCODELOGIC;
        }
        /// <summary>
        /// 最終エラー設定
        /// </summary>
        /// <param name="errorCode">エラーコード</param>
        private void SetLastError(int errorCode)
        {
            // All error paths go through here, so LastError always carries the library and class
            // offset.
            lastError = GetLastError(errorCode);
        }
    }

    /// <summary>ライブラリコード</summary>
    internal enum LibraryCode
    {
        /// <summary>ライブラリコード(ファームウェアUpdate)</summary>
        TOOLSLIB_DLL = 0x4C000000,
    }
    /// <summary>クラスコード</summary>
    internal enum ClassCode
    {
        /// <summary>クラスコード（コンバートツールエラーコードロジック）</summary>
        CONVERTTOOLSERRORCODELOGIC = 0x00000,
        /// <summary>クラスコード（ファームウェアUpdateパーサ実装）</summary>
        FIRMWAREUPDATEFUNCTIONPARSERIMPL = 0x10000,
        /// <summary>クラスコード（ファームウェアUpdate機能実装）</summary>
        FIRMWAREUPDATEFUNCTIONIMPL = 0x20000,
    }

    /// <summary>
    /// 電動機工具エラーコード列挙体
    /// </summary>
    public enum TOOLS_ERROR
    {
        /// <summary>電動機ファームウェアアップデート成功</summary>
        TOOLS_FIRMWARE_UPDATE_COMPLITED = 0x1E40,
        /// <summary>ファームウェアアップデートキャンセル</summary>
        TOOLS_FIRMWARE_UPDATE_CANCELED = 0x1E41,
        /// <summary>ファームウェアアップデートストップ</summary>
        TOOLS_FIRMWARE_UPDATE_STOP = 0x1E42,

        /// <summary>ファームウェアアップデート開始時処理の警告メッセージ</summary>
        TOOLS_FIRMWARE_UPDATE_START_WARNING = 0x1E70,
        /// <summary>ファームウェアアップデート開始時処理の警告メッセージ(強制Verアップ)</summary>
        TOOLS_FIRMWARE_FORCE_UPDATE_WARNING = 0x1E71,
        /// <summary>ファームウェアアップデート情報取得開始</summary>
        TOOLS_FIRMWARE_UPDATE_VERINFO_START = 0x1E72,

        /// <summary>一般失敗エラー</summary>
        TOOLS_FIRMWARE_UPDATE_FAILED = 0x1EA0,
        /// <summary>対象外シリーズエラー</summary>
        TOOLS_FIRMWARE_NOTMATCH_SERIES_SYSTEM = 0x1EA1,
        /// <summary>実行ファイルでのエラー</summary>
        TOOLS_FILE_EXECUTE_ERROR = 0x1EA2,
        /// <summary>一時ファイルの作成おいてのエラー</summary>
        TOOLS_FILE_TEMPFILE_CREATE_FAILED = 0x1EA3,

        /// <summary>生産ツール用リターンコード(ポートオープン失敗)</summary>
        TOOLS_FIRMWARE_CONNECTION_FAILED = 0x1EE0,
        /// <summary>生産ツール用リターンコード(T,U相が同じ値)</summary>
        TOOLS_FIRMWARE_MODESWITCH_FAILED = 0x1EE1,
        /// <summary>生産ツール用リターンコード(バージョンコード取得失敗)</summary>
        TOOLS_FIRMWARE_READVERSION_FAILED = 0x1EE2,
        /// <summary>生産ツール用リターンコード(エラー2A, 型名:3Aが不正)</summary>
        TOOLS_FIRMWARE_NOTMATCHMODEL = 0x1EE3,
        /// <summary>生産ツール用リターンコード(エラー2A, アドレス:13が不正)</summary>
        TOOLS_FIRMWARE_NOTMATCHMULTIAXISMODEL = 0x1EE4,
        /// <summary>生産ツール用リターンコード(エラー8B, NACKを受信)</summary>
        TOOLS_FIRMWARE_CANNOT_RECEIVE_VERSION = 0x1EE5,
        /// <summary>生産ツール用リターンコード(1=ボートレート切換え失敗)</summary>
        TOOLS_BAUDRATE_SWITCH_FAILED = 0x1EE6,
        /// <summary>生産ツール用リターンコード(2=プログラム処理実行中にエラー発生)</summary>
        TOOLS_PROGRAM_ELASE1_FAILED = 0x1EE7,
        /// <summary>生産ツール用リターンコード(5=プログラム処理実行中にエラー発生)</summary>
        TOOLS_PROGRAM_ELASE2_FAILED = 0x1EE8,
        /// <summary>生産ツール用リターンコード(8=プログラム処理実行中にエラー発生)</summary>
        TOOLS_PROGRAM_ELASE3_FAILED = 0x1EE9,
        /// <summary>生産ツール用リターンコード(コマンドエリアの書き込みにAAh以外の値)</summary>
        TOOLS_PROGRAM_EXE_CMD_FAILED = 0x1EEA,
        /// <summary>生産ツール用リターンコード(アドレスに0を書き込んだ時にACKが返らない)</summary>
        TOOLS_PROGRAM_EXE_ADDR_FAILED = 0x1EEB,
        /// <summary>生産ツール用リターンコード(ACKが返らなかった)</summary>
        TOOLS_PROGRAM_EXE_ACK_FAILED = 0x1EEC,
        /// <summary>生産ツール用リターンコード(BCCエラー)</summary>
        TOOLS_PROGRAM_EXE_BCC_FAILED = 0x1EED,
        /// <summary>生産ツール用リターンコード(ログアウト失敗)</summary>
        TOOLS_PROGRAM_EXE_LOGOUT_FAILED = 0x1EEE,
        /// <summary>生産ツール用リターンコード(電源投入が必要)</summary>
        TOOLS_PROGRAM_EXE_FAILED = 0x1EEF,
        /// <summary>生産ツール用リターンコード(AZ1SDの書込みベリファイエラー)</summary>
        TOOLS_PROGRAM_VERIFY_FAILED = 0x1EF0,
        /// <summary>生産ツール用リターンコード(同じバージョンがインストール済み)</summary>
        TOOLS_FIRMWARE_SAME_VERTION = 0x1EF1,
        /// <summary>生産ツール用リターンコード(より古いバージョンがインストール済み)</summary>
        TOOLS_FIRMWARE_OLD_VERTION = 0x1EF2,

    }
}
