/*
 * Wraps a data manager so that view code can read, set, clear and undo values by gid, and keeps a
 * list of gids to edit alongside it. Writes and clears pass editViewManagerName as the view to
 * refresh. For that reason EditViewManagerName must hold the intended name before SetValue,
 * InitializeValue or UpdateEditView run. Failures from the data manager or a view manager are
 * copied into lastError unchanged.
 */
using System;
using System.Collections;
using MEXE02CommonLib;

namespace VT1Lib
{
    /// <summary>
    /// CmdDataManagerの拡張。
    /// 「入力」「入力チェック」
    /// </summary>
    public class CmdDataManager2WithDataEditImpl : CmdDataManager2Impl, IEditDataManager2, IEditDataManager, ILastError
    {
        /// <summary>
        /// キーに対応するDataManagerのインスタンスを保存するための領域。
        /// </summary>
        protected VTCommonLib.IDataManager dMan = null;

        /// <summary>
        /// 修正ビューマネージャー
        /// </summary>
        protected string editViewManagerName;

        /// <summary>
        /// gidのリスト
        /// </summary>
        protected ArrayList gidList = new ArrayList();

        // -------------------------------------------------------------
        /// <summary>
        /// データマネージャを貰うコンストラクタ
        /// </summary>
        /// <param name="doc">ドキュメント</param>
        /// <param name="dMan">データマネージャのインスタンス</param>
        // -------------------------------------------------------------
        public CmdDataManager2WithDataEditImpl(IDocument doc, VTCommonLib.IDataManager dMan)
            : base(doc)
        {
            // The data manager is held for the object's whole life, and every value call goes
            // through it.
            this.dMan = dMan;  
        }

        // -------------------------------------------------------------
        /// <summary>
        /// 編集対象のgidのリストを取得する
        /// </summary>
        /// <returns>編集対象gidのリスト</returns>
        // -------------------------------------------------------------
        public virtual ArrayList GetGidList()
        {
            // Returns the live list, so changes made by the caller alter what GetValues() reads.
            return gidList;
        }

        /// <summary>
        /// 値を得る
        /// </summary>
        /// <param name="gid">要求gid</param>
        /// <returns>数値(32bit符号あり)</returns>
        public virtual int GetValue(int gid)
        {
            return dMan.GetValue(gid);
        }

        /// <summary>
        /// 値を複数得る
        /// </summary>
        /// <returns>DataItemのリスト</returns>
        public virtual ArrayList GetValues()
        {
            ArrayList list = new ArrayList();

            // Produces one DataItem per registered gid, in registration order; an empty list
            // yields an empty result.
            foreach (int gid in gidList)
            {
                int val = GetValue(gid);

                DataItem item = new DataItem();
                item.Gid = gid;
                item.Val = val;

                list.Add(item);
            }

            return list;
        }

       
        // -------------------------------------------------------------
        /// <summary>
        /// 渡されたgidのリストに対応する値を得る
        /// </summary>
        /// <param name="gids">要求gidのリスト</param>
        /// <returns>DataItemのリスト</returns>
        // -------------------------------------------------------------
        public virtual ArrayList GetValues(ArrayList gids)
        {
            ArrayList list = new ArrayList();

            // Elements are unboxed as int, so a non-int element throws InvalidCastException, and
            // duplicate gids give duplicate items.
            foreach (int gid in gids)
            {
                int val = GetValue(gid);

                DataItem item = new DataItem();
                item.Gid = gid;
                item.Val = val;

                list.Add(item);
            }

            return list;
        }
        /// <summary>
        /// 指定されたgidの値を初期化する。
        /// </summary>
        /// <param name="gidList">gidのリスト</param>
        public virtual void InitializeValue(ArrayList gidList)
        {

            //データマネージャを初期化
            ArrayList vmanList = new ArrayList();
            // The gidList parameter hides the field; only the given gids are cleared, and the only
            // view manager named is the edit view.
            vmanList.Add(editViewManagerName);
            dMan.DataClear(gidList, vmanList);

            foreach (string vmanName in vmanList)
            {
                IViewManager vMan = doc.GetViewManager(vmanName);
                // A view manager that cannot be found is skipped; a failed update copies its
                // LastError and returns.
                if (vMan != null)
                {
                    if (!vMan.UpdateView())
                    {
                        lastError = ((ILastError)vMan).LastError;
                        return;
                    }
                }
            }
        }

        // -------------------------------------------------------------
        /// <summary>
        /// 指定されたgidの DownloadModifyフラグ の状態を取得する
        /// </summary>
        /// <param name="gid">対象とするgid</param>
        /// <returns>true=変更したことがある / false = 変更したことがない</returns>
        // -------------------------------------------------------------
        public virtual bool IsDownloadModify(int gid)
        {
            return dMan.IsDownloadModify(gid);
        }

        /// <summary>
        /// 編集する対象を登録する
        /// </summary>
        /// <param name="gid">編集対象gid</param>
        /// <returns>true=成功/false=失敗</returns>
        /// <remarks>
        /// 重複して登録した場合、falseを返す
        /// </remarks>
        public virtual bool SetGid(int gid)
        {
            //リストに存在しているか
            if (gidList.Contains(gid))
            {
                // A repeated gid is refused without setting lastError.
                return false;
            }

            gidList.Add(gid);
            return true;
        }

        /// <summary>
        /// データマネージャに値をセットする
        /// </summary>
        /// <param name="gid">要求gid</param>
        /// <param name="val">セットする値</param>
        /// <returns>true=正常/false=異常(エラー情報は「CmdDataManager.LastError」にあります)</returns>
        public virtual bool SetValue(int gid, int val)
        {

            // Reset so that a successful call reports 0.
            this.lastError = 0;

            DataItem item = new DataItem();
            item.Gid = gid;
            item.Val = val;

            ArrayList list = new ArrayList();
            list.Add(item);

            // Example: SetValue(10, 3) sends a one-item list holding Gid 10 and Val 3, together
            // with the edit view manager name.
            bool rc = dMan.SetValue(list, editViewManagerName);
            if (!rc)
                lastError = ((ILastError)dMan).LastError;

            return rc;

        }

        /// <summary>
        /// 値を複数設定する
        /// </summary>
        /// <param name="dataItemList">設定するDataItemのリスト</param>
        /// <returns>true=成功/false=失敗</returns>
        public virtual bool SetValue(ArrayList dataItemList)
        {
            this.lastError = 0;

            // The caller's list goes to the data manager as is.
            bool rc = dMan.SetValue(dataItemList, editViewManagerName);
            if (!rc)
                lastError = ((ILastError)dMan).LastError;

            return rc;
        }

        /// <summary>
        /// 編集ビューの更新
        /// </summary>
        /// <returns>true=正常/false=異常</returns>
        public virtual bool UpdateEditView()
        {
            // The view manager is looked up by name on every call.
            return this.doc.GetViewManager(editViewManagerName).UpdateView();
        }

        // -------------------------------------------------------------
        /// <summary>
        /// gidのリストへ変更がなかったことを指定する（Undo / Redo バッファクリア）
        /// </summary>
        /// <param name="gidList">変更を無視するgidリスト</param>
        /// <remarks>
        /// 存在しないgidを指定してもエラーにならない。
        /// 無視せよと言われたら無視する。
        /// </remarks>
        // -------------------------------------------------------------
        public virtual void ClearDownloadModify(System.Collections.ArrayList gidList)
        {
            dMan.ClearDownloadModify(gidList);
        }

        /// <summary>
        /// Undo / Redoバッファをクリアー
        /// </summary>
        public virtual void ClearUndoRedoBuffer()
        {
            dMan.ClearUndoRedoBuffer();
        }

        /// <summary>
        /// DownloadModify フラグ の状態を取得する
        /// </summary>
        /// <returns>true=変更したことがある / false = 変更したことがない</returns>
        public virtual bool IsDownloadModify()
        {
            bool bRet = false;
            // Only a DataManager answers the overall question; any other data manager type gives
            // false.
            if (dMan is DataManager)
            {
                bRet = ((DataManager)dMan).IsDownloadModify();
            }
            return bRet;
        }

        /// <summary>
        /// 修正ビューマネージャー
        /// </summary>
        public virtual string EditViewManagerName
        {
            get
            {
                return editViewManagerName;
            }
            set
            {
                editViewManagerName = value;
            }
        }

        /// <summary>
        /// DataManagerオブジェクトの取得
        /// </summary>
        /// <returns>　DataManagerオブジェクト</returns>
        public virtual VTCommonLib.IDataManager GetDataManager()
        {
            return this.dMan;
        }

        /// <summary>
        /// 変換テーブルを検索し、errorCodeをVT1用のエラーコードに変換する。
        /// </summary>
        /// <param name="errorCode">エラーコード</param>
        /// <returns>変換されたエラーコード(VT1用エラーコード)</returns>
        private int GetLastError(int errorCode)
        {
            // Example: 290 becomes 290 + 402653184 + 36831232 = 439484706.
            return (errorCode + 402653184 + 36831232);
        }

        /// <summary>
        /// 変換されたエラーコードをlastErrorに格納する。
        /// </summary>
        /// <param name="errorCode">エラーコード</param>
        private void SetLastError(int errorCode)
        {
            lastError = GetLastError(errorCode);
        }
    }
}
