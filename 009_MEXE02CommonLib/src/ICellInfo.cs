/*
 * Describes one edit cell by grid position, visibility and id. It converts between the cell's int
 * document value and its string view text, and ControlFont can only be written.
 */
using System.Drawing;

namespace MEXE02CommonLib
{
    /// <summary>
    /// 編集セル情報インターフェイス
    /// </summary>
    public interface ICellInfo
    {
        int Col { get; }

        int Row { get; }

        bool Visible { get; }

        int Id { get; }

        Font ControlFont { set; }

        string GetCellTips(int maxRenderingWidth);

        string ConvertToViewData(int docData);

        int ConvertToDocData(string viewData);
    }
}
