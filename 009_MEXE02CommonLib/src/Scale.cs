/*
 * Stores a length in points together with the base DPI it refers to, and converts it to and from
 * twips (20 per point) and pixels. Every conversion truncates to an integer, so round trips can
 * lose precision.
 */
namespace MEXE02CommonLib
{
    /// <summary>
    /// <para>フローパート、ページパートの座標、幅、高さを表現する構造体</para>
    /// <para>座標(point)を単位(ポイント, 1/72 inch)で保持する</para>
    /// <para>スケールは画面サイズに依存しない</para>
    /// <para>(乱暴に言うのであればユーザがパートの大きさを揃えておく必要はない。)</para>
    /// <para>本来はスケールの座標値(ポイント)は内部構造に依存すると誤解されることを</para>
    /// <para>防ぐため、構造体とした方が良い。</para>
    /// </summary>
    public class Scale
    {
        private int point;
        private int baseDpi;

        public static Scale FromTwips(int twips, int baseDpi = 72)
        {
            // Example: 30 twips give 1.5, truncated to 1 point, and ToTwips then returns 20.
            // baseDpi is only stored here and does not affect the result.
            return new Scale((int)(twips / 20.0), baseDpi);
        }

        public static Scale FrowPixel(int pixel, int dpi, int baseDpi = 72)
        {
            // Example: 100 pixels at 96 dpi with base 72 give 100*72/96 = 75 points, and
            // ToPixel(96) turns 75 back into 100. A dpi of 0 throws DivideByZeroException.
            return new Scale(pixel * baseDpi / dpi, baseDpi);
        }

        public Scale(int point, int baseDpi = 72)
        {
            this.point = point;
            this.baseDpi = baseDpi;
        }

        public int ToPoint()
        {
            return point;
        }

        // Dpi値から座標値を取得
        public int ToPixel(int dpi)
        {
            return (int)((double)dpi * (double)point / baseDpi);
        }

        public int ToTwips()
        {
            return point * 20;
        }
    }
}
