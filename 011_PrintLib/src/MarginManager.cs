/*
 * Keeps print margins measured against the printer's hard margins: the constructor sets them once
 * from the default page settings, UpdateMargin shifts them when the hard margins change, and
 * GetStartPoint derives the drawing origin. HardMargin_X and HardMargin_Y hold the last hard
 * margins seen, so UpdateMargin must run for each new page settings to keep them in step.
 */
using System;
using System.Drawing.Printing;
using MEXE02CommonLib;


namespace PrintLib
{
  public class MarginManager:ILastError
  {
    /* ÉÅÉìÉoïœêî */
    public Margins PrintMargin { get; private set; }
    public int HardMargin_X { get; set; }
    public int HardMargin_Y { get; set; }

    /* ILastErroråª */
    public int LastError
    {
      get { return lastError; }
    }

    /* ÉçÅ[ÉJÉIèàóù */
    protected int lastError;

    public MarginManager(PageSettings defaultPageSettings)
    {
      HardMargin_X = (int)Math.Ceiling(defaultPageSettings.HardMarginX);
      HardMargin_Y = (int)Math.Ceiling(defaultPageSettings.HardMarginY);
      // Each side is 98 minus the rounded-up hard margin; a hard margin of 12.3 becomes 13, giving
      // 85.
      PrintMargin = new Margins(98 - HardMargin_X, 98 - HardMargin_X, 98 - HardMargin_Y, 98 - HardMargin_Y);
      defaultPageSettings.Margins = PrintMargin;
    }

    public void UpdateMargin(PageSettings defaultPageSettings)
    {

      int newHardMarginX = (int)Math.Ceiling(defaultPageSettings.HardMarginX);
      int newHardMarginY = (int)Math.Ceiling(defaultPageSettings.HardMarginY);
      int left = PrintMargin.Left;
      int right = PrintMargin.Right;
      int top = PrintMargin.Top;
      int bottom = PrintMargin.Bottom;
      int dx;

      // Shifting by old minus new hard margin keeps the total offset from the paper edge fixed;
      // old 13 and new 20 take a left of 85 to 78, clamped at zero.
      dx = HardMargin_X - newHardMarginX;
      left += dx;
      if (left < 0) left = 0;
      right += dx;
      if (right < 0) right = 0;
      dx = HardMargin_Y - newHardMarginY;
      top += dx;
      if (top < 0) top = 0;
      bottom += dx;
      if (bottom < 0) bottom = 0;

      defaultPageSettings.Margins.Left = left;
      defaultPageSettings.Margins.Right = right;
      defaultPageSettings.Margins.Top = top;
      defaultPageSettings.Margins.Bottom = bottom;

      HardMargin_X = newHardMarginX;
      HardMargin_Y = newHardMarginY;
    }

    public System.Drawing.Point GetStartPoint(bool Mode)
    {

      System.Drawing.Point sp = new System.Drawing.Point(PrintMargin.Left, PrintMargin.Top);
      if (Mode)
      {
        sp.Offset(HardMargin_X, HardMargin_Y);
      }
      return sp;
    }

    private int GetLastError(int errorCode)
    {
      return errorCode + 738197504 + 1900544;
    }

    private void SetLastError(int errorCode)
    {
      lastError = GetLastError(errorCode);
    }
  }
}
