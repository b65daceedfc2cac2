/*
 * Parses an XML element into a GridEditColumnsShowViewManagerImpl. It first resolves the parent
 * and the managers and requires a viewlistman attribute. It then creates the manager and registers
 * it in the document under keyname, and directly as a view manager when there is no parent. Last,
 * it adds the manager to the named view list manager.
 */
using System;
using System.Xml;
using MEXE02CommonLib;

namespace EditLib
{
    /// <summary>
    /// 作表属性ビューマネージャ用パーサ実装クラス
    /// </summary>
    public class GridEditColumnsShowViewManagerParserImpl
        : GridEditViewManager3ParserImpl
    {
        /// <summary>
        /// 作表属性ビューマネージャ
        /// </summary>
        protected GridEditColumnsShowViewManagerImpl editViewMan;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public GridEditColumnsShowViewManagerParserImpl()
            : base()
        {
        }

        /// <summary>
        /// パースの合成物を取り出す
        /// </summary>
        /// <returns>パースの合成物</returns>
        public override object GetParseSynsesisObject()
        {
            // Null until ParseCreateViewMan has reached the point of creating the manager.
            return editViewMan;
        }

        /// <summary>
        /// 作表属性ビューマネージャ用パース処理用
        /// </summary>
        /// <param name="element">ノードエレメント</param>
        /// <returns>パース結果</returns>
        protected override bool ParseCreateViewMan(XmlElement element)
        {
            IViewManager topViewMan = null;
            object resMan = null;
            object viewDataMan = null;
            object dataMan = null;
            // The related objects are resolved from the element. The parent may come back null,
            // which decides the top-level registration below.
            bool ret = util.GetViewObj(element, out topViewMan, out resMan, out viewDataMan, out dataMan);

            if (!ret)
            {
                lastError = util.LastError;
                return false;
            }

            //ビューリストマネージャ取得
            string viewListName = element.GetAttribute("viewlistman");
            // GetAttribute returns an empty string for a missing attribute, so a missing or empty
            // viewlistman fails with local code 289 before anything is created.
            if(viewListName.Equals(""))
            {
                SetLastError(289);
                return false;
            }

            //値のセット
            this.editViewMan = new GridEditColumnsShowViewManagerImpl(this.keyname, topViewMan,
                                                                      (GridEditViewResourceManager)resMan,
                                                                      (GridEditViewDataManager)viewDataMan,
                                                                      (IEditDataManager)dataMan);
            
            //ドキュメントセット
            editViewMan.SetDocument(doc);

            //エラータイトルコードの追加
            editViewMan.AddErrorTitleCode(errorTitleCode);

            //ドキュメントに登録
            ret = doc.SetProperty(keyname, editViewMan);
            // The manager is stored as a document property under keyname, which is also the name
            // used in the view list.
            if (!ret)
            {
                lastError = doc.LastError;
                return false;
            }

            //直近上位のビューマネージャがない場合はドキュメントに直接保持させる
            if (topViewMan == null)
            {
                // Without a parent view manager, the document holds this manager directly.
                ret = doc.AddViewManager(keyname, editViewMan);
                if (!ret)
                {
                    lastError = doc.LastError;
                    return false;
                }
            }

            //指定されたビューリストマネージャへ保持させる
            object viewList = doc.GetProperty(viewListName);
            // The view list manager is looked up by the attribute's name. If it is missing, the
            // error is local code 393, and the manager has already been registered in the document
            // by this point.
            if (viewList == null)
            {
                SetLastError(393);
                return false;
            }

            // A failed add reports the view list manager's own error.
            ret = (viewList as EditViewListManager).AddEditViewManager(keyname, editViewMan);
            if (!ret)
            {
                lastError = (viewList as EditViewListManager).LastError;
                return false;
            }

            return ret;
        }

        /// <summary>
        /// 内部エラーコードを取得する
        /// </summary>
        /// <param name="errorCode">エラーコード</param>
        /// <returns>内部エラーコード</returns>
        private int GetLastError(int errorCode)
        {
            // Same mapping as in the other two classes, with its own second constant.
            return errorCode + 134217728 + 5308416;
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
