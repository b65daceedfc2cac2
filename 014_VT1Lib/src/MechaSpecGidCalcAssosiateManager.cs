/*
 * Maps each GID to the mechanism calculation kind (MEC_CALC) used to convert its value, and
 * registers groups of evenly spaced GIDs in one call. Registration never overwrites an entry, and
 * GetCalc returns null for a GID that was never added. Callers such as MechaSpecManager treat a
 * null result as "no mechanism conversion for this GID".
 */
using System.Collections.Generic;
using MEXE02CommonLib;

namespace VT1Lib
{
    /// <summary>
    /// MechaSpecGidCalcAssosiateManager：CALC_USR_MECに記載された、GID毎にどの機構単位かを振り分けています。
    /// </summary>
    public class MechaSpecGidCalcAssosiateManager : ILastError
    {
        /// <summary>
        /// 機構計算に関連したGID型の辞書
        /// </summary>
        protected Dictionary<int, MEC_CALC> gidCalcTypes;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public MechaSpecGidCalcAssosiateManager() 
        {
            ClearError();
            // Keys are GIDs and values are calculation kinds; one entry is added for each GID
            // registered.
            gidCalcTypes = new Dictionary<int, MEC_CALC>();
        }

        /// <summary>
        /// GID重複コードを指定して登録します。
        /// </summary>
        /// <param name="val">変換の際に必要になる機構単位</param>
        /// <param name="gid">最小のGIDコード目</param>
        /// <param name="num">一つの変数で重複しているGID数</param>
        /// <param name="step">重複GIDコードのステップ</param>
        /// <returns>true:登録成功、false:登録失敗</returns>
        public virtual bool Add(MEC_CALC val, int gid, int num, int step)
        {
            // Registers num GIDs starting at gid, spaced by step; for example, gid 100, num 3 and
            // step 2 register 100, 102 and 104. If num is zero or negative, nothing is registered
            // and the method returns true.
            for (int index = 0; index < num; ++index)
            {
                int localgid = gid + index * step;
                // Stops at the first GID that is already registered. Entries written earlier in
                // the same call are kept. With step 0 and num above 1, the second pass finds the
                // first GID and returns false.
                if (IsExistGid(localgid))
                {
                    return false;
                }
                gidCalcTypes[localgid] = val;
            }

            return true;
        }

        /// <summary>
        /// 与えられたGIDが存在するかを確認する
        /// </summary>
        /// <param name="gid">チェック対象のGIDコード</param>
        /// <returns>true:存在する</returns>
        public virtual bool IsExistGid(int gid)
        {
            return gidCalcTypes.ContainsKey(gid);
        }

        /// <summary>
        /// 指定GIDの機構計算のコードがどの機構単位かを取得する
        /// </summary>
        /// <param name="gid">チェック対象のGIDコード</param>
        /// <returns>GIDの機構計算の単位</returns>
        public virtual MEC_CALC? GetCalc(int gid)
        {
            // Checks first so that an unknown GID gives null instead of the dictionary's
            // KeyNotFoundException.
            if (IsExistGid(gid))
            {
                return gidCalcTypes[gid];
            }
            return null;
        }

		#region エラー（ILastError）
        /// <summary>
        /// 最終エラー情報
        /// </summary>
        public int LastError { get; protected set; }
        /// <summary>
        /// エラー情報をクリアする
        /// </summary>
        virtual public void ClearError()
        {
            LastError = (int)SatError.ERR_NONE;
        }
        /// <summary>
        /// エラーコードを見て、所属クラスの番地をオフセットします
        /// </summary>
        /// <param name="errorCode">設定するエラーコードを指定します。</param>
        /// <returns>オブジェクトのエラーコード番地の開始</returns>
        private int GetLastError(int errorCode)
        {
            // Adds the raw code to two fixed constants to move it into this class's error code
            // range.
            return (errorCode + 402653184 + 44630016);
        }

        /// <summary>
        /// 指定されたエラーコードを確認して、オブジェクトのエラーコード番地に指定して、オブジェクトのLastErrorプロパティを変更します。
        /// </summary>
        /// <param name="errorCode">設定するエラーコードを指定します。</param>
        private void SetLastError(int errorCode)
        {
            LastError = GetLastError(errorCode);
        }

        #endregion
    }
}
