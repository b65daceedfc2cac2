/*
 * Contract for a store of Data keyed by gid. It reads values, tracks per-gid download-modified
 * flags and sets or clears values for named views. It keeps an undo/redo buffer and reports errors
 * through ILastError.
 */
using System.Collections;
using MEXE02CommonLib;

namespace VTCommonLib
{
  public interface IDataManager : ILastError
  {
    bool AddData(Data data);
    Data GetData(int gid);
    void ClearDownloadModify(ArrayList gidList);
    void SetDownloadModify();
    void SetUndoBufferDownloadModify();
    int GetValue(int gid);
    bool IsDownloadModify(int gid);

    bool SetValue(
      ArrayList dataItemList,
      string viewManagerName);

    bool SetValue(
      ArrayList dataItemList,
      ArrayList viewManNameList);

    bool DataClear(
      ArrayList gidList,
      ArrayList viewManagerNameList);

    void ClearUndoRedoBuffer();
  }
}
