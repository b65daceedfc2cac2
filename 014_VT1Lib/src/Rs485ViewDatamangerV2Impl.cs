/*
 * Extends CmdViewDataManager2 with two lookup tables that map a hex ID string to a model key and
 * to a model name. AddTableResource fills both tables under the same key while the sysdef
 * configuration is parsed. GetIdtoModelKey and GetIdtoModelName later turn an integer ID into that
 * key by formatting it as eight-digit uppercase hex.
 */
using System;
using System.Collections;

namespace VT1Lib
{
    /// <summary>
    /// 485モニタ表示更新処理クラス
    /// </summary>
    public class Rs485ViewDatamangerV2Impl : CmdViewDataManager2
    {
        /// <summary>
        /// IDToModelKeyTable情報
        /// </summary>
        private Hashtable idToModelKeyTable = new Hashtable();
        /// <summary>
        /// IDToModelNameTable情報
        /// </summary>
        private Hashtable idToModelNameTable = new Hashtable();

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="dataMan">データマネージャオブジェクト</param>
        public Rs485ViewDatamangerV2Impl(CmdDataManagerImpl dataMan)
            : base(dataMan)
        {
        }

        /// <summary>
        /// テーブルリソース情報を追加する処理
        /// </summary>
        /// <param name="key">キー名</param>
        /// <param name="modelKey">モデルキー名</param>
        /// <param name="modelName">モデル名</param>
        /// <returns>True:成功,False:失敗</returns>
        public bool AddTableResource(string key, string modelKey, string modelName)
        {
            lastError = 0;
            // Empty arguments and an already used key all fail with the same local code 512, so a
            // caller cannot tell them apart by the code.
            if (key.Equals("") || modelKey.Equals("") || modelName.Equals(""))
            {
                SetLastError(512);
                return false;
            }
            // Hashtable.Add throws on a duplicate key, so duplicates are caught first and reported
            // as an error instead.
            if (idToModelKeyTable.ContainsKey(key))
            {
                SetLastError(512);
                return false;
            }
            idToModelKeyTable.Add(key, modelKey);
            if (idToModelNameTable.ContainsKey(key))
            {
                SetLastError(512);
                return false;
            }
            idToModelNameTable.Add(key, modelName);
            return true;
        }

        /// <summary>
        /// 指定したIDのモデルキー名を取得する
        /// </summary>
        /// <param name="id">ID</param>
        /// <returns>モデルキー名</returns>
        public string GetIdtoModelKey(int id)
        {
            // Formats the ID as eight uppercase hex digits, so 0x00120003 gives "00120003". An
            // unknown ID returns null, because the Hashtable indexer yields null for missing keys.
            return (string)idToModelKeyTable[id.ToString("X8")];
        }
        /// <summary>
        /// 指定したIDのモデル名を取得する。
        /// </summary>
        /// <param name="id">ID</param>
        /// <returns>モデル名</returns>
        public string GetIdtoModelName(int id)
        {
            return (string)idToModelNameTable[id.ToString("X8")];
        }

        /// <summary>
        /// 最終エラーを取得する
        /// </summary>
        /// <param name="code">エラーコード</param>
        /// <returns>最終エラー</returns>
        private int GetLastError(int code)
        {
            // Adds two fixed offsets to the local code: 512 becomes 512 + 402653184 + 50069504 =
            // 452723200.
            return code + 402653184 + 50069504;
        }

        /// <summary>
        /// 最終エラーを設定する
        /// </summary>
        /// <param name="errorCode">エラーコード</param>
        private void SetLastError(int errorCode)
        {
            lastError = GetLastError(errorCode);
        }
    }
}
