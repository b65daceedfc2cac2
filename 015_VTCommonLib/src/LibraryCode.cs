namespace VTCommonLib
{
  /// <summary>
  /// LibraryCode列挙型クラスです
  /// </summary>
  enum LibraryCode : int
  {

    /// <summary>
    /// VTCommonLib.DLLです。
    /// </summary>
    VTCOMMONLIB_DLL = 0x14000000,
  }
}
