/*
 * Manages a BaseView built from scenario data. The first InitView creates the view from the
 * laid-out parts, and later calls update that view only when an update was requested. The
 * constructor keeps the resource manager's table. changeText2 recursively copies a resource table,
 * passing each string through the MechaSpecViewManager's regex replacement.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MEXE02CommonLib;
using System.Collections;
using System.Windows.Forms;

namespace VT1Lib
{
    public class BaseViewManager3Impl : BaseViewManagerImpl
	{
        /// <summary>
        /// Resource table taken from the resource manager at construction.
        /// </summary>
        protected Hashtable resMan_def;

        protected MechaSpecViewManager MechaSpecViewMngr = null;

        public BaseViewManager3Impl(string viewManagerName, IViewManager topViewMan, ResourceManager resMan, CmdViewDataManager vdataMan, CmdDataManagerImpl dataMan, Hashtable viewManList, PartsViewLocationManager locMan)
            : base(viewManagerName, topViewMan, resMan, vdataMan, dataMan, viewManList, locMan)
        {
            resMan_def = resMan.ResourceTable;
        }

        /// <summary>
        /// Nested Hashtables are copied recursively. Values that are neither a Hashtable nor a
        /// String are not copied, so the result can have fewer keys than res.
        /// </summary>
        private Hashtable changeText2(Hashtable res)
        {
            List<String> keyList = res.Keys.Cast<string>().ToList();
            Hashtable newResTbl = new Hashtable(res.Count);

            // 列挙中のコレクションは変更できないので、置換え結果は新しいテーブルに格納する

            foreach (string keyStr in keyList)
            {
                Object valObj = res[keyStr];
                if (valObj is Hashtable)
                {
                    newResTbl[keyStr] = changeText2((Hashtable)valObj);
                }
                else if (valObj is String)
                {
                    newResTbl[keyStr] = MechaSpecViewMngr.ReplaceWordRegex((String)res[keyStr]);
                }
            }

            return newResTbl;
        }

        /// <summary>
        /// シナリオデータからビューを作成する
        /// </summary>
        /// <returns></returns>
        protected override bool InitView()
		{
            lastError = 0;

            // Only the first call creates the view. isCreateView is true only while creation is in
            // progress.
            if (view == null)
            {
                //-------------------------------------------------------------------------------
                // ビューの作成
                //-------------------------------------------------------------------------------
                isCreateView = true;

                view = new BaseView(this, resMan, vdataMan, dataMan);

                ArrayList ctrlTbl = AdjustLocation();

                view.SetViewParts(ctrlTbl, locMan.UsedAreaSize);
                // The property name is fixed. An object of another type under that name makes the
                // cast throw.
                ClientWindowManager clientWindowMan = (ClientWindowManager)doc.GetProperty("ClientWindowManager");
                view.SetClientWindowManager(clientWindowMan);

                view.InitializeView();
                isCreateView = false;
            }
            else // 更新時は現状のビューを更新する
            {
                // An existing view is refreshed only when isUpdate is set. A failed UpdateView
                // returns before isUpdate is cleared, so the next call tries again.
                if (isUpdate)
                {
                    if (!view.UpdateView())
                    {
                        lastError = view.LastError;
                        return (false);
                    }
                }
            }
            isUpdate = false;

            return true;
        }


        /// <summary>
        /// パーサー内包機能のエラー情報を取得
        /// </summary>
        /// <param name="errorCode">	エラーコード</param>
        /// <returns></returns>
        private int GetLastError(int errorCode)
        {
            // Local codes get the offset 0x19D60000, for example 0x100 becomes 0x19D60100.
            return errorCode + 0x18000000 + 0x1D60000;
        }

        private void SetLastError(int errorCode)
        {
            lastError = GetLastError(errorCode);
        }
    }
}
