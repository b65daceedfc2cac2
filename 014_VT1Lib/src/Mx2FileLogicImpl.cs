/*
 * Reads and writes MX2 files holding the document's data values. SaveFile builds the output in
 * memory: a header (application name, PID, SID, revision buffer) written with a BinaryWriter,
 * followed by a BinaryFormatter serialization of a SerializeData with one entry per data item. The
 * buffer is then passed to WriteData for the file. OpenFile deserializes a SerializeData from the
 * stream and copies each matching GID's value into the data manager. It then clears undo/redo and
 * modify state and refreshes the window title. Both get the data and window managers from document
 * properties.
 */
using System;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;

using MEXE02CommonLib;
using VTCommonLib;

namespace VT1Lib
{
    /// <summary>
    /// MX2ファイルの入出力を実現するクラス
    /// </summary>
    public class Mx2FileLogicImpl : FileLogicImpl
    {
        /// <summary>
        /// ドキュメントインタフェース
        /// </summary>
        protected IDocument doc;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public Mx2FileLogicImpl()
        {
        }

        /// <summary>
        /// パラメータ付きコンストラクタ
        /// </summary>
        /// <param name="doc">IDocument</param>
        public Mx2FileLogicImpl(IDocument doc)
        {
            // SaveFile reads this field, whereas OpenFile uses its own parameter, so saving needs
            // this constructor.
            this.doc = doc;
        }

        /// <summary>
        /// ヘッダーアイテム情報を書込み
        /// </summary>
        /// <param name="hi">ヘッダーアイテム</param>
        /// <param name="fs">現在のファイルストリーム</param>

        protected virtual void SetHeaderItem(HeaderItem hi, Stream fs)
        {
            // The writer is only flushed, never disposed. Disposing a BinaryWriter closes its
            // stream, and the memory stream must stay open for the serialization that follows.
            BinaryWriter bw = new BinaryWriter(fs);

            // ヘッダー情報(アプリケーション名、PID、SIDの出力)
            bw.Write(hi.ApplicationName);
            bw.Write(hi.Pid);
            bw.Write(hi.Sid);
            // リビジョン出力
            bw.Write(hi.RevisionBuffer);

            // The flush puts the header bytes into the stream before the serializer appends data
            // after them.
            bw.Flush();
        }

        /// <summary>
        /// ファイル読込み処理
        /// </summary>
        /// <param name="doc"></param>
        /// <param name="fs"></param>
        /// <returns></returns>
        public override bool OpenFile(IDocument doc, FileStream fs)
        {
            DataManager dataMan = (DataManager)doc.GetProperty("DataManager");

            // バイナリシリアライズ用フォーマッタの生成
            IFormatter fmt = new BinaryFormatter();
            // Type resolution during deserialization is delegated to the binder defined in
            // LocalDataMx2EdcFileLogicImpl.
            fmt.Binder = new LocalDataMx2EdcFileLogicImpl.SerializeDataBinder();

            // Any exception, including a stream that is not a SerializeData, ends as error 2758.
            try
            {
                // ファイルストリームから参照
                SerializeData sd = (SerializeData)fmt.Deserialize(fs);
                // ファイル情報を設定
                if (sd != null)
                {
                    //全件の変更フラグを取得
                    ArrayList datas = dataMan.GetDatas();
                    IEnumerator cIterator = datas.GetEnumerator();
                    List<int> applyedGidList = new List<int>(datas.Count);
                    while (cIterator.MoveNext())
                    {
                        VTCommonLib.Data  cData = (VTCommonLib.Data)cIterator.Current;
                        int Gid = (int)cData.Gid;

                        // 変更コマンドからGidCmdと一致するものを探す
                        SerializeGidItem item = null;
                        // The entry list is scanned again for every data item. If several entries
                        // share a GID, the last one wins, because item keeps being overwritten.
                        IEnumerator gidIterator = sd.GetGidItems();
                        while (gidIterator.MoveNext())
                        {
                            // 反復子から取得
                            SerializeGidItem i = (SerializeGidItem)gidIterator.Current;
                            if (i.GID == Gid)
                            {
                                item = i;
                            }
                        }

                        // File entries with no matching data item are ignored, and data items with
                        // no entry keep their current values.
                        if (item != null)
                        {
                            // 変更リストの設定
                            DataItem viewItem = new DataItem();
                            viewItem.Gid = item.GID;
                            viewItem.Val = item.Value;
                            // The modify flags come from the current data, not from the file.
                            viewItem.IsDownloadModify = cData.DownloadModifyFlag;
                            viewItem.IsSaveModify = cData.SaveModifyFlag;
                            dataMan.SetValue(viewItem);
                            // Loading stops at the first rejected value. Values already applied
                            // stay, and the clearing steps below are skipped.
                            if (dataMan.LastError != 0)
                            {
                                lastError = dataMan.LastError;
                                return false;
                            }
                            applyedGidList.Add(item.GID);
                        }
                    }
                    // Clearing happens only after every value is applied, so the loaded values
                    // cannot be undone and the data counts as saved.
                    dataMan.ClearUndoRedoBuffer();
                    dataMan.ClearSaveModify();

                    ClientWindowManager cwMan = (ClientWindowManager)doc.GetProperty("ClientWindowManager");
                    // The title refresh runs after the save-modify flags are cleared and before
                    // the download-modify flags are.
                    cwMan.UpdateTitle();

                    dataMan.ClearDownloadModify();
                }
                else
                {
                    // A null deserialization result is reported with the same 2758 code as a
                    // format failure.
                    SetLastError(2758);
                    return false;
                }
                return true;
            }
            //キャストに失敗したらファイル形式エラー
            catch
            {
                SetLastError(2758);
                return false;
            }
        }

        /// <summary>
        /// データ保存処理
        /// </summary>
        /// <param name="fs">FileStream</param>
        /// <returns>処理の成否</returns>
        public override bool SaveFile(FileStream fs)
        {
            // Declared outside the try so the finally block can close the buffer on every path.
            MemoryStream ms = null;
            try
            {
                // シリアライズするオブジェクトの設定 
                // 変更リストの設定
                DataManager dataMan = (DataManager)doc.GetProperty("DataManager");
                ArrayList datas = dataMan.GetDatas();
                ArrayList items = new ArrayList();
                SerializeData sd = new SerializeData();
                // Every element must be a VTCommonLib.Data; any other element throws here and ends
                // as 2753.
                foreach (VTCommonLib.Data i in datas)
                {
                    // シリアライズ用クラスにデータを追加
                    sd.AddGidItem(new SerializeGidItem(i));
                    DataItem viewItem = new DataItem();
                    viewItem.Gid = (int)(i.Gid);
                    items.Add(viewItem);
                }

                ms = new MemoryStream();
                // ドキュメントからヘッダー情報取得
                HeaderItem hi = doc.Header;
                // ヘッダー情報書込み
                SetHeaderItem(hi, ms);  //　msにヘッダ情報設定!

                IFormatter fmt = new BinaryFormatter();
                fmt.Serialize(ms, sd);  //msにデータ設定
                ms.Flush();

                bool ret;
                // Only WriteData's result decides whether the undo buffer and save flags are
                // cleared.
                ret = WriteData(ms, fs);

                // On a failed write, the undo/redo buffer and modify flags stay as they were, so
                // the data still shows as unsaved.
                if (ret)
                {
                    dataMan.ClearUndoRedoBuffer();
                    dataMan.ClearSaveModify();

                    ClientWindowManager cwMan = (ClientWindowManager)doc.GetProperty("ClientWindowManager");
                    cwMan.UpdateTitle();
                }
                return ret;
            }
            catch
            {
                // Any exception, including a missing document property or a serialization failure,
                // ends as 2753.
                SetLastError(2753);
                return false;
            }
            finally
            {
                // The memory stream is closed whether the save succeeded, failed, or threw.
                if (ms != null)
                {
                    ms.Close();
                    ms = null;
                }
            }
        }

        /// <summary>
        /// エラーコード取得
        /// </summary>
        /// <param name="errorCode">エラーコード</param>
        /// <returns>エラーコード</returns>
        private int GetLastError(int errorCode)
        {
            // The raw code plus two fixed offsets specific to this class; 2753 and 2758 both pass
            // through here.
            return errorCode + 402653184 + 11337728;
        }

        /// <summary>
        /// 最終エラー設定
        /// </summary>
        /// <param name="errorCode">エラーコード</param>
        private void SetLastError(int errorCode)
        {
            lastError = GetLastError(errorCode);
        }
    }
}
