using MEXE02CommonLib;

namespace EditLib
{
    /// <summary>
    /// セルリソースクラスです。
    /// </summary>
    public abstract class CellResourceElement : ILastError, IMemoryRelease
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
        public CellResourceElement()
        {
            // Derived resources set lastError only on failure, so this constructor is the only
            // place it becomes zero.
            lastError = 0;
        }

        /// <summary>
        /// リソースを更新します。
        /// </summary>
        /// <param name="coordinate">座標</param>
        /// <param name="target">割当対象</param>
        /// <returns>成否</returns>
        public abstract bool UpdateResource(Coordinate coordinate, ICellContainer target);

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
