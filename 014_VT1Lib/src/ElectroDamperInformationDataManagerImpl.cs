using System;
using System.Collections;
using System.Collections.Generic;

using MExC = MEXE02CommonLib;
using StdExc = System.Exception;

namespace VT1Lib
{
    /// <summary>
    /// <para>説明　：電子ダンパ情報データマネージャクラス</para>
    /// </summary>
    public class ElectroDamperInformationDataManagerImpl : CmdDataManager2Impl, MExC.IEditDataManager, MExC.ILastError
    {
        #region メンバ

        /// <summary>
        /// 通信リクエストを管理するDataManager
        /// </summary>
        protected VTCommonLib.IDataManager dMan;

        /// <summary>
        /// この画面で使用するGidのリスト
        /// </summary>
        protected ArrayList gidList = new ArrayList();

        /// <summary>
        /// 画面の格納先管理クラス名
        /// </summary>
        protected string relationViewManagerName = "";

        /// <summary>
        /// ローカルデータ用ハッシュ。
        /// </summary>
        private Hashtable localDataTable = new Hashtable();

        #endregion

        #region method

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="doc"></param>
        /// <param name="dMan"></param>
        public ElectroDamperInformationDataManagerImpl(MExC.IDocument doc, VTCommonLib.IDataManager dMan)
            : base(doc)
        {
            this.dMan = dMan;
            this.doc = doc;
        }

        /// <summary>
        /// 画面の格納先管理クラス名の設定
        /// </summary>
        /// <param name="relationViewManagerName"></param>
        /// <returns></returns>
        public virtual bool SetRelationViewManagerName(string relationViewManagerName)
        {
            this.relationViewManagerName = relationViewManagerName;

            return true;
        }

        /// <summary>
        /// ローカルデータテーブルへ登録する
        /// </summary>
        /// <param name="key">識別するためのキー</param>
        /// <param name="gid">Gid</param>
        /// <returns>
        /// 成功　:true　　失敗　:false
        /// </returns>
        public virtual bool AddLocalData(string key, int gid)
        {
            // Keys are unique; a second add for the same key keeps the first gid and reports error
            // 385.
            if (!localDataTable.ContainsKey(key))
            {
                // なければ新規作成
                localDataTable.Add(key, gid);
            }
            else
            {
                SetLastError(385); // 重複登録
                return false;
            }

            return true;
        }
        
        /// <summary>
        /// エラーの場合ポートをクローズするか  true:する false:しない
        /// </summary>
        /// <param name="errorCode">エラーコード</param>
        /// <returns>成否</returns>
        public override bool CheckPortError(int errorCode) 
        {
            return true;
        }

        // ファンクションキー
        public override MExC.IFunction GetFunction(string funcKeyName)
        {
            // A control name is first mapped to its function name; an unmapped key is used as
            // given.
            if (ctrlNameToFuncNameTable.ContainsKey(funcKeyName))
            {
                funcKeyName = (string)ctrlNameToFuncNameTable[funcKeyName];
            }
            // An unknown key returns null from the Hashtable rather than throwing.
            return (MExC.IFunction)functionTable[funcKeyName];
        }

        /// <summary>
        /// ビュー管理クラスのインスタンスの設定
        /// </summary>
        public override MExC.IViewManager ViewManager
        {
            get
            {
                // The view manager is fetched from the document on every get, so the cached field
                // always tracks the current property.
                viewMan = (MExC.IViewManager)doc.GetProperty(viewManagerName);

                return viewMan;
            }
        }

        /// <summary>
        /// ローカルデータテーブルからGidを取得する
        /// </summary>
        /// <param name="cmdkey">取り出したいローカルデータテーブルのキー</param>
        /// <returns>
        /// 成功 :Gid　　　失敗 :-1
        /// </returns>
        public virtual int GetLocalDataGid(string cmdkey)
        {
            // Absent keys return -1 as the gid.
            int retGid = -1;

            if (localDataTable.Contains(cmdkey))
            {
                retGid = (int)localDataTable[cmdkey];
            }

            return retGid;
        }

        /// <summary>
        /// ローカルデータキャッシュ上の値の取得する
        /// </summary>
        /// <param name="gid">Gid</param>
        /// <param name="wordNo">Word番号</param>
        /// <returns>
        /// 成功 :キャッシュ上の値　　失敗 :すべて0
        /// </returns>
        public virtual int GetLocalWord(int gid, int wordNo)
        {
            lastError = 0;

            int w = 0;
            int shiftBit = 16;
            try
            {
                // Words are 16-bit slices counted from the low end, e.g. value 0x12345678 gives
                // word 0 = 0x5678 and word 1 = 0x1234. C# masks the shift count to 5 bits, so
                // wordNo 2 shifts by 0 and returns word 0 again.
                w = (dMan.GetValue(gid) >> (shiftBit * wordNo)) & 0xffff;
            }
            catch
            {
                // On any exception the result stays 0, so callers must check LastError to tell
                // failure from a real zero.
                SetLastError(5744);
            }

            return w;
        }
        
        /// <summary>
        /// ローカルデータキャッシュ上の値の取得する
        /// </summary>
        /// <param name="gid">Gid</param>
        /// <param name="byteNo">Byte番号</param>
        /// <returns>
        /// 成功 :キャッシュ上の値　　失敗 :すべて0
        /// </returns>
        public virtual int GetLocalByte(int gid, int byteNo)
        {
            lastError = 0;

            int b = 0;
            int shiftBit = 8;

            try
            {

                // Bytes are 8-bit slices from the low end, e.g. 0x12345678 gives byte 0 = 0x78 and
                // byte 3 = 0x12; byteNo 4 wraps to byte 0.
                b = (dMan.GetValue(gid) >> (shiftBit * byteNo)) & 0xff;
            }
            catch
            {
                SetLastError(5744);
            }

            return b;
        }

        /// <summary>
        /// この画面で使用するGidのリストを取得する。
        /// </summary>
        /// <returns></returns>
        public virtual ArrayList GetGidList()
        {
            // The live list is returned, so callers that modify it change the gids this screen
            // uses.
            return gidList;
        }

        /// <summary>
        /// GIDからキャッシュ上の値を取得する
        /// </summary>
        /// <param name="gid">Gid</param>
        /// <returns>
        /// 成功 :キャッシュ上の値　　失敗 :すべて0
        /// </returns>
        public virtual int GetValue(int gid)
        {
            return dMan.GetValue(gid);
        }

        /// <summary>
        /// この画面のGidリスト上の値をすべて取得する
        /// </summary>
        /// <returns>
        /// 成功 :GidValueリスト　　失敗 :空のリスト
        /// </returns>
        public virtual ArrayList GetValues()
        {
            ArrayList dataList = new ArrayList();

            // Values are read in list order, one DataItem per gid; an empty list gives an empty
            // result.
            IEnumerator e = gidList.GetEnumerator();
            while (e.MoveNext())
            {
                int gid = (int)e.Current;
                int val = GetValue(gid);
                MExC.DataItem datcom = new MExC.DataItem();
                datcom.Gid = gid;
                datcom.Val = val;
                dataList.Add(datcom);
            }

            return dataList;
        }

        /// <summary>
        /// 引数で与えたGidリスト上の値をすべて取得する
        /// </summary>
        /// <returns>
        /// 成功 :GidValueリスト　　失敗 :空のリスト
        /// </returns>
        public virtual ArrayList GetValues(ArrayList gids)
        {
            ArrayList dataList = new ArrayList();

            IEnumerator e = gids.GetEnumerator();
            while (e.MoveNext())
            {
                int gid = (int)e.Current;
                int val = GetValue(gid);
                MExC.DataItem datcom = new MExC.DataItem();
                datcom.Gid = gid;
                datcom.Val = val;
                dataList.Add(datcom);
            }

            return dataList;
        }

        /// <summary>
        /// <para>この画面で使用しているGidをキャッシュ上から消去する</para> 
        /// </summary>
        public virtual void InitializeValue(ArrayList gidList)
        {
            // The parameter hides the gidList field, so only the gids passed in are cleared.
            if (!dMan.DataClear(gidList, null))
            {
                lastError = ((MExC.ILastError)dMan).LastError;
            }
        }

        /// <summary>
        /// ダウンロードデータかどうか(外部ローカル以外)
        /// </summary>
        /// <param name="gid">Gid値</param>
        /// <returns>
        /// 成功 :true　　失敗 :false
        /// </returns>
        public virtual bool IsDownloadModify(int gid)
        {
            return dMan.IsDownloadModify(gid);
        }

        /// <summary>
        /// Gidを設定する。
        /// </summary>
        /// <param name="gid">Gid</param>
        /// <returns></returns>
        public virtual bool SetGid(int gid)
        {
            // GIDの登録
            if (gidList.Contains(gid))
            {
                return false;
            }
            gidList.Add(gid);

            return true;
        }

        /// <summary>
        /// GIDによるキャッシュ上の値を設定する
        /// </summary>
        /// <param name="gid">Gid</param>
        /// <param name="val">値</param>
        /// <returns>
        /// 成功 :true　　失敗 :false
        /// </returns>
        public virtual bool SetValue(int gid, int val)
        {
            lastError = 0;

            // The related view must exist before anything is written, so a bad name leaves the
            // cache untouched.
            MExC.IViewManager relationViewMan = doc.GetViewManager(relationViewManagerName);
            if (relationViewMan == null)
            {
                lastError = GetLastError(5394); // ビューマネージャ不正
                return false;
            }
            MExC.DataItem datcom = new MExC.DataItem();
            datcom.Gid = gid;
            datcom.Val = val;
            ArrayList dataItemList = new ArrayList();
            dataItemList.Add(datcom);
            // A write failure records its error and fails the call; the view is still refreshed.
            bool written = dMan.SetValue(dataItemList, relationViewManagerName);
            if (!written)
            {
                lastError = ((MExC.ILastError)dMan).LastError;
            }

            bool ret = relationViewMan.UpdateView();
            if (!ret)
            {
                lastError = ((MExC.ILastError)relationViewMan).LastError;
            }

            return written && ret;
        }

        /// <summary>
        /// 指定したGid値を設定する。
        /// </summary>
        /// <param name="dataItemList">Gidと値のDataItemリスト</param>
        /// <returns>
        /// 成功 :true　　失敗 :false
        /// </returns>
        public virtual bool SetValue(ArrayList dataItemList)
        {
            lastError = 0;
            MExC.IViewManager relationViewMan = doc.GetViewManager(relationViewManagerName);
            if (relationViewMan == null)
            {
                lastError = GetLastError(5394); // ビューマネージャ不正
                return false;
            }

            // Same order as the single-item overload: write all items, then refresh the related
            // view once.
            if (!dMan.SetValue(dataItemList, relationViewManagerName))
            {
                lastError = ((MExC.ILastError)dMan).LastError;
            }

            bool ret = relationViewMan.UpdateView();
            if (!ret)
            {
                lastError = ((MExC.ILastError)relationViewMan).LastError;
            }

            return ret;
        }

        #region Error

        /// <summary>
        /// エラーコードを取得する
        /// </summary>
        /// <param name="errorCode">エラーコード</param>
        /// <returns>実際に使用されるエラーコードを返す。</returns>
        private int GetLastError(int errorCode)
        {
            return errorCode + 0x18000000 + 0x02910000;
        }

        /// <summary>
        /// ラストエラーの設定
        /// </summary>
        /// <param name="errorCode">エラーコード</param>
        private void SetLastError(int errorCode)
        {
            lastError = GetLastError(errorCode);
        }

        #endregion

        #endregion
    }
}
