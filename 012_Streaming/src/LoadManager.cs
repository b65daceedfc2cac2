using System.Collections.Generic;

namespace Streaming
{
    /// <summary>
    /// 負荷を束ねて管理する。
    /// </summary>
    public class LoadManager
    {
        /// <summary>
        /// Kept in insertion order; with duplicate keys the first added wins.
        /// </summary>
        List<Load> loads;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public LoadManager()
        {
            loads = new List<Load>();
        }

        /// <summary>
        /// 負荷の定義を追加
        /// </summary>
        /// <param name="load"></param>
        public void Add(Load load)
        {
            loads.Add(load);
        }

        /// <summary>
        /// キーの負荷を取得。なければnull。
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        internal Load GetLoad(string key)
        {
            foreach (Load load in loads)
            {
                // Ordinal, case-sensitive match; a null Key on a stored load throws.
                if (load.Key.Equals(key))
                {
                    return load;
                }
            }

            // Callers must handle null when no key matches.
            return null;
        }
    }
}
