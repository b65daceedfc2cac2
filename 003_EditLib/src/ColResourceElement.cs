using MEXE02CommonLib;

namespace EditLib
{
    /// <summary>
    /// 列のリソースクラスです。
    /// </summary>
    public abstract class ColResourceElement : ILastError, IMemoryRelease
    {
        //==============================
        // フィールド
        //==============================
        /// <summary>
        /// 最終エラーを保持します。
        /// </summary>
        protected int lastError;

        //==============================
        // メソッド
        //==============================
        /// <summary>
        /// コンストラクタです。
        /// </summary>
        public ColResourceElement()
        {
            // This is the only place lastError is zeroed; subclasses only set it on failure.
            lastError = 0;
        }

        /// <summary>
        /// リソースを更新します。
        /// </summary>
        /// <param name="col">列</param>
        /// <param name="target">割当対象</param>
        /// <returns>成否</returns>
        public abstract bool UpdateResource(Col col, IColContainer target);

        /// <summary>
        /// メモリを開放します。
        /// </summary>
        public void MemoryRelease()
        {
            new MemoryRelease().MemRelease(this);
        }

        /// <summary>
        /// 最終エラーです。
        /// </summary>
        public int LastError
        {
            get { return lastError; }
        }
    }
}
