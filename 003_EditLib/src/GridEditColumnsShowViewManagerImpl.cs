/*
 * Manages a GridEditColumnsShowView. The first initialisation builds it and wires it to window,
 * menu and columns-show managers from the document; later calls refresh it only when an update is
 * pending.
 */
namespace EditLib
{
    /// <summary>
    /// 作表属性ビューマネージャ実装クラス
    /// </summary>
    public class GridEditColumnsShowViewManagerImpl
        : GridEditViewManager3Impl
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="viewManagerName">作表ビューマネージャ名</param>
        /// <param name="topViewMan">直近上位のビュー制御マネージャ</param>
        /// <param name="resMan">作表ビュー資源マネージャクラス</param>
        /// <param name="viewDataMan">作表ビューデータマネージャクラス</param>
        /// <param name="dataMan">編集データマネージャクラス</param>
        public GridEditColumnsShowViewManagerImpl(string viewManagerName,
            MEXE02CommonLib.IViewManager topViewMan,
            GridEditViewResourceManager resMan,
            GridEditViewDataManager viewDataMan,
            MEXE02CommonLib.IEditDataManager dataMan)
            : base(viewManagerName, topViewMan, resMan, viewDataMan, dataMan)
        {
        }

        /// <summary>
        /// ビュー生成オブジェクトを初期化する
        /// </summary>
        /// <returns>初期化結果</returns>
        protected override bool InitView()
        {
            // The error is cleared and the fixed replace table is set on every call, before the
            // view is created or refreshed.
            lastError = 0;
            SetFixedReplaceTable();

            // The view is built only once; isCreateView is true while it is being built.
            if (view == null)
            {
                //更新(生成)始め
                isCreateView = true;

                // The view shares this manager's resource, view data and edit data managers.
                view = new GridEditColumnsShowView(this, resMan, viewDataMan, dataMan);

                MEXE02CommonLib.ClientWindowManager winMan
                     = (MEXE02CommonLib.ClientWindowManager)doc.GetProperty("ClientWindowManager");
                view.SetClientWindowManager(winMan);

                MEXE02CommonLib.ClientMenuManager menuMan
                    = (MEXE02CommonLib.ClientMenuManager)doc.GetProperty("ClientMenuManager");
                view.SetContextMenu(menuMan.GetContextMenu());


                // The columns-show manager must be given to the view before
                // ColumnsIndicationHidden, which reads its ColShow. The new grid is trimmed to the
                // shown columns right after creation.
                MEXE02CommonLib.ColumnsShowManagerImpl showColMan
                    = (MEXE02CommonLib.ColumnsShowManagerImpl)doc.GetProperty("ColumnsShowManager");

                (view as GridEditColumnsShowView).SetColumnsShowManager(showColMan);
                (view as GridEditColumnsShowView).ColumnsIndicationHidden();

                view.AddErrorTitleCode(errorTitleCode);

                //更新終わり
                isCreateView = false;
            }
            //更新
            else if (isUpdate)
            {
                // Later calls refresh the view only when an update is pending. On failure the
                // view's error is copied, and isUpdate stays set because the line that clears it
                // is never reached.
                if (!view.UpdateView())
                {
                    lastError = view.LastError;
                    return false;
                }
            }

            // Cleared after creation or after a successful refresh.
            isUpdate = false;

            return true;
        }

        /// <summary>
        /// 内部エラーコードを取得する
        /// </summary>
        /// <param name="errorCode">エラーコード</param>
        /// <returns>内部エラーコード</returns>
        private int GetLastError(int errorCode)
        {
            // Same mapping as in the view class, with a different second constant.
            return errorCode + 134217728 + 5242880;
        }

        /// <summary>
        /// エラー情報をセットする
        /// </summary>
        /// <param name="errorCode">エラーコード</param>
        private void SetLastError(int errorCode)
        {
            lastError = GetLastError(errorCode);
        }
    }
}
