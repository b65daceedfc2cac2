/*
 * Holds one edit-view cell's text with its back and fore colors as plain settable properties, all
 * set by the constructor.
 */
using System.Drawing;

namespace MEXE02CommonLib
{
    /// <summary>
    /// 編集ビューの1セル分の表示内容（文字列と色）
    /// </summary>
    public class EditViewItemList
    {
        public EditViewItemList(string value, Color backColor, Color foreColor)
        {
            this.Value = value;
            this.BackColor = backColor;
            this.ForeColor = foreColor;
        }

        public string Value { get; set; }

        public Color BackColor { get; set; }

        public Color ForeColor { get; set; }
    }
}
