using MEXE02CommonLib;

namespace EditLib
{
    /// <summary>
    /// 列の幅リソースクラスです。
    /// </summary>
    public class ColWidthtResource : ColResourceElement
    {
        //==============================
        // フィールド
        //==============================
        /// <summary>
        /// 列の幅を保持しています。
        /// </summary>
        private Scale width;

        //==============================
        // メソッド
        //==============================
        /// <summary>
        /// コンストラクタです。
        /// </summary>
        /// <param name="width">列の幅</param>
        public ColWidthtResource(Scale width)
        {
            this.width = width;
        }

        /// <summary>
        /// リソースを更新します。
        /// </summary>
        /// <param name="col">列</param>
        /// <param name="target">割当対象</param>
        /// <returns>成否</returns>
        public override bool UpdateResource(Col col, IColContainer target)
        {
            // On refusal the container's code is copied so the column collection can pass it up
            // unchanged.
            if (!target.UpdateColWidth(col, width))
            {
                lastError = target.LastError;
                return false;
            }

            return true;
        }
    }
}
