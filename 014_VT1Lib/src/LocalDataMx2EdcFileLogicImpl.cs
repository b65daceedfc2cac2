/*
 * Saves the values held by an edit data manager to a binary file and loads them back. SaveFile
 * collects every GID and value into a SerializeData, writes the document header and then the
 * BinaryFormatter image into a memory buffer, and hands the buffer to WriteData. Only a successful
 * write clears undo and redo history, tidies the saved-change buffer and refreshes the window
 * title. OpenFile deserializes a SerializeData through SerializeDataBinder, which admits a fixed
 * set of types, and copies back only the GIDs the data manager lists.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using MEXE02CommonLib;
using System.Runtime.Serialization.Formatters.Binary;
using System.Runtime.Serialization;
using System.IO;

namespace VT1Lib
{
    /// <summary>
    /// DataManagerへデータの保存、読み込みを行うクラス
    /// </summary>
    public class LocalDataMx2EdcFileLogicImpl : FileLogicImpl
    {
        /// <summary>
        /// Stays null when the parameterless constructor is used. SaveFile reads the data manager
        /// through this field, while OpenFile uses the doc passed as its argument.
        /// </summary>
        private IDocument doc = null;  
        protected string dataManName;

        /// <summary>
        /// コンストラクタ。
        /// </summary>
        public LocalDataMx2EdcFileLogicImpl() : base()
        {
        }

        /// <summary>
        /// ファイルオブジェクトを構築する。
        /// </summary>
        /// <param name="doc">documentのインスタンス。</param>
        public LocalDataMx2EdcFileLogicImpl(IDocument doc, string dataManName) : base()
        {
            this.doc = doc;
            this.dataManName = dataManName;
        }


        /// <summary>
        /// ヘッダーをセットする
        /// </summary>
        /// <param name="hi">ヘッダー</param>
        /// <param name="fs">カレントストリーム</param>
        private void SetHeaderItem(HeaderItem hi, Stream fs)
        {
            // The writer is left undisposed, because disposing a BinaryWriter would close memStrm,
            // which SaveFile still needs for the serialized data.
            BinaryWriter bw = new BinaryWriter(fs);
            bw.Write(hi.ApplicationName);       // アプリケーション名
            bw.Write(hi.Pid);					// 派生仕様No.
            bw.Write(hi.Sid);					// 仕様No.
            bw.Write(hi.RevisionBuffer);
            bw.Flush();
        }

        /// <summary>
        /// ファイルを開く。
        /// </summary>
        /// <param name="doc">documentのインスタンス。</param>
        /// <param name="fs">ファイルオブジェクトのインスタンス。</param>
        /// <returns>
        /// true開けた。
        /// false開けれない。
        /// </returns>
        public override bool OpenFile(IDocument doc, FileStream fs)
        {
            // dataManを取得する。
            DataManager subCpu = (DataManager)doc.GetProperty("DataManager");

            // EditDataManagerを取得する。
            IEditDataManager dataMan = (IEditDataManager)doc.GetProperty(dataManName);

            IFormatter bf = new BinaryFormatter();
            // The binder is assigned before Deserialize so that every type named in the stream is
            // checked by SerializeDataBinder. A rejected type throws SerializationException, which
            // the catch reports as 2758.
            bf.Binder = new SerializeDataBinder();
            try
            {
                // ファイルからデシリアライズします。
                SerializeData serializeData = (SerializeData)bf.Deserialize(fs);

                // シリアライズしたデータがnullではない場合、GID取得。
                if (serializeData != null)
                {
                    // シリアライズしたデータからGIDを取得します。
                    IEnumerator enumSerializeData = serializeData.GetGidItems();

                    // EditRangeが定義されているGIDを取得します。
                    // 
                    // 取得したEditRangeが定義されているGIDが設計する上で
                    // アイテムに定義できるGIDと一致しているかを判断するのに使用します。
                    System.Collections.ArrayList gridList = dataMan.GetGidList();

                    // Only GIDs present in gridList are written back; saved GIDs missing from it
                    // are skipped. For saved GIDs 10, 20 and 30 with a list holding 10 and 30,
                    // only 10 and 30 receive values.
                    while (enumSerializeData.MoveNext())
                    {
                        // コレクション内の シリアライズデータを取得
                        SerializeGidItem item = (SerializeGidItem)enumSerializeData.Current;

                        // シリアライズデータからGIDを取得し、該当するGIDをgridListから取得
                        // します。
                        // 
                        // gridListはGUI定義ファイル上でユーザが定義したEditRangeが未定義も
                        // 含めて該当するGIDを抽出したリストになります。
                        //
                        // gridListからシリアライズデータのGIDを比較し、EditRangeが定義
                        // されているGIDのみ設定を行います。
                        if (gridList.Contains(item.GID) == true)
                        {
                            // シリアライズデータから取得したGIDに値を設定します。
                            bool ret = dataMan.SetValue(item.GID, item.Value);
                        }
                    }
                }
                else
                {
                    // A null result and any exception both give 2758 + 402653184 + 42926080 =
                    // 445582022.
                    SetLastError(2758);
                    return false;
                }

                return true;
            }
            catch
            {
                SetLastError(2758);
                return false;
            }
        }

        /// <summary>
        /// 保存アクションを行う。
        /// </summary>
        /// <param name="fs">ファイルオブジェクトのインスタンス。</param>
        /// <returns>
        /// true保存成功。
        /// false保存失敗。
        /// </returns>
        public override bool SaveFile(FileStream fs)
        {
            MemoryStream memStrm = null;
            try
            {
                // EditDataManagerを取得する。
                IEditDataManager dataMan = (IEditDataManager)doc.GetProperty(dataManName);

                // シリアライズ用データ生成
                SerializeData serializeData = new SerializeData();

                // 取得したDataManに格納しているGIDとValueを順に処理します。
                foreach (DataItem item in dataMan.GetValues())
                {
                    // シリアライズ用GIDアイテムを生成します。
                    SerializeGidItem serializeItem = new SerializeGidItem(item.Gid, item.Val);

                    // SerializeDataにシリアライズアイテムを追加します。
                    serializeData.AddGidItem(serializeItem);
                }

                // 一時保存用ストリーム生成
                memStrm = new MemoryStream();

                // Documentからヘッダアイテムの取得を行う。
                HeaderItem2 headerItem = (HeaderItem2)doc.Header;

                // ヘッダー情報を一時保存領域に書き込む。
                SetHeaderItem(headerItem, memStrm);

                // バイナリ生成
                IFormatter bf = new BinaryFormatter();
                // The serialized object follows the header in the same buffer, so the written data
                // is the header bytes followed by the BinaryFormatter image.
                bf.Serialize(memStrm, serializeData);

                // 残っているバッファを読みこみます。
                memStrm.Flush();

                // 一時記碓領域に書き込みます。
                bool ret = WriteData(memStrm, fs);

                // DataManagerを取得します。
                DataManager subCpu = (DataManager)doc.GetProperty("DataManager");

                // 書き込みが成功した場合は
                if (ret == true)
                {
                    // Undo/Redoバッファをクリアします。
                    subCpu.ClearUndoRedoBuffer();

                    // ClearSaveModifyメソッドにて
                    // バッファの内容を保存時に整理します。
                    // 
                    // 上記処理にて「残っているバッファすべて」から「保存時に使う最適な
                    // バッファ」に整理されます。
                    // ・最新の値のみ残る。
                    // ・初期値（値を指定しないで書き込んだ場合、初期値が書き込まれるケースがある）は
                    // バッファから削除される。
                    subCpu.ClearSaveModify();

                    // The cleanup above and this title refresh run only when WriteData succeeds,
                    // so a failed save leaves the undo and redo history and the change buffer as
                    // they were.
                    ClientWindowManager wmSystem = (ClientWindowManager)doc.GetProperty("ClientWindowManager");
                    wmSystem.UpdateTitle();
                }

                // 書き込みの結果を返却します。
                return ret;
            }
            catch
            {
                // Any exception, including a failed lookup or cast, gives 2753 + 402653184 +
                // 42926080 = 445582017.
                this.SetLastError(2753);
                return false;
            }
            finally
            {
                if (memStrm != null)
                {
                    memStrm.Close();
                    memStrm = null;
                }
            }
        }

        internal sealed class SerializeDataBinder : SerializationBinder
        {
            public override Type BindToType(string assemblyName, string typeName)
            {
                // Type.GetType is called with throwOnError false, so an unknown type comes back
                // null and is rejected by the same check as a disallowed one.
                Type type = Type.GetType(typeName + ", " + assemblyName, false);
                if (type == null || !IsAllowed(type))
                {
                    throw new SerializationException(typeName);
                }
                return type;
            }

            private static bool IsAllowed(Type type)
            {
                // Arrays are judged by their element type, so int[] passes because int is
                // primitive.
                if (type.IsArray)
                {
                    return IsAllowed(type.GetElementType());
                }
                // A generic type needs every type argument allowed and must then still pass the
                // checks below. List<SerializeGidItem> passes both tests: its argument is allowed,
                // and the list itself is in System.Collections.Generic.
                if (type.IsGenericType)
                {
                    foreach (Type arg in type.GetGenericArguments())
                    {
                        if (!IsAllowed(arg))
                        {
                            return false;
                        }
                    }
                }
                if (type.Assembly == typeof(SerializeData).Assembly || type.Assembly == typeof(SerializeGidItem).Assembly)
                {
                    return true;
                }
                if (type.IsPrimitive || type.IsEnum || type == typeof(string) || type == typeof(decimal)
                    || type == typeof(DateTime) || type == typeof(TimeSpan) || type == typeof(Guid))
                {
                    return true;
                }
                // Anything else outside the two collection namespaces is refused, for example a
                // type from System.IO.
                return type.Namespace == "System.Collections" || type.Namespace == "System.Collections.Generic";
            }
        }

        private int GetLastError(int errorCode)
        {
            return errorCode + 402653184 + 42926080;
        }

        private void SetLastError(int errorCode)
        {
            this.lastError = GetLastError(errorCode);
        }
    }
}
