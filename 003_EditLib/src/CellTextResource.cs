/*
 * Pastes a fixed string into an ICellContainer at a given coordinate; on failure it copies the
 * container's LastError into this element's inherited lastError and returns false.
 */
using MEXE02CommonLib;

namespace EditLib
{
    /// <summary>切り張りする文字列情報</summary>
    public class CellTextResource : CellResourceElement
    {
        private string text;  // 切り張りする文字列

        /// <summary>リソース作成者処理</summary>
        /// <param name="text">切り張りする文字列</param>
        public CellTextResource(string text)
        {
            this.text = text;
        }

        /// <summary>リソース情報を配置対象のリソースデータの一部とする。</summary>
        /// <param name="coordinate">リソースを貼り付ける起点となる位置情報</param>
        /// <param name="target">文字列を配置するリソースオブジェクト。</param>
        /// <returns>True:リソース情報の配置成功/False:リソース情報の配置失敗</returns>
        public override bool UpdateResource(Coordinate coordinate, ICellContainer target)
        {
            if (!target.UpdateCellText(coordinate, text))
            {
                // lastError is only assigned here on failure, so a later successful call leaves an
                // earlier error message in place.
                this.lastError = target.LastError;
                return false;
            }

            return true;
        }
    }
}
