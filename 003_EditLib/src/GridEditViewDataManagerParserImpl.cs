/*
 * Handles the editdata element. It checks the element name and three naming attributes, then finds
 * the edit data manager and grid view data manager stored in the document under those names,
 * creating and registering the view data manager when none exists. It then creates util and hands
 * the element to the base parser. SetDocument has to run first, since Parse reads doc for every
 * lookup and for util.
 */
using System;
using System.Windows.Forms;
using System.Xml;
using MEXE02CommonLib;

namespace EditLib
{
    /// <summary>
    /// XML用のメソッドの追加を担当
    /// </summary>
    public class GridEditViewDataManagerParserImpl : GridEditViewDataManagerBaseParserImpl, IDocumentSetter
    {
        protected IDocument doc;        // document

        /// <summary>
        /// GridEditViewDataManagerParserクラス
        /// </summary>
        public GridEditViewDataManagerParserImpl()
        {
        }


        /// <summary>
        /// MEXEオブジェクトの設定
        /// </summary>
        /// <param name="doc">MEXEオブジェクト</param>
        public void SetDocument(IDocument doc)
        {
            this.doc = doc;
            // The root path is copied from the document when SetDocument is called.
            xmlRootPath = doc.XmlRootPath;      // ルートパスの設定
        }



        /// <summary>
        /// エレメントの解析
        /// </summary>
        /// <param name="element">エレメント</param>
        /// <returns>結果</returns>
        public override bool Parse(XmlElement element)
        {
            // Cleared at the start so an error from an earlier Parse call does not remain after a
            // success.
            lastError = 0;

            if (element.Name != "editdata")
            {
                SetLastError(289);
                return false;
            }

            string dataManName = element.GetAttribute("dataname");
            viewManagerName = element.GetAttribute("viewmanname");
            string viewDataManName = element.GetAttribute("keyname");

            if (dataManName.Equals("") || viewManagerName.Equals("") || viewDataManName.Equals(""))
            {
                SetLastError(289);
                return false;
            }

            // The result is cast without a check. A null property gives a null editDataMan, which
            // is passed to a newly created view data manager.
            editDataMan = (IEditDataManager)doc.GetProperty(dataManName);

            bool ret = false;
            editViewDataMan = (GridEditViewDataManager)doc.GetProperty(viewDataManName);
            // An existing manager under keyname is reused, so several editdata elements with the
            // same keyname fill one manager. Only a new one is registered, and a failed
            // registration returns the document's own error code.
            if (editViewDataMan == null)
            {
                editViewDataMan = new GridEditViewDataManager(editDataMan);
                ret = doc.SetProperty(viewDataManName, editViewDataMan);
                if (!ret)
                {
                    lastError = ((ILastError)doc).LastError;
                    return ret;
                }
            }

            // A new utility is created on every Parse call, after both managers are resolved.
            util = new EditParserUtil(doc);

            ret = base.Parse(element);

            return ret;
        }

        public override object GetParseSynsesisObject()
        {
            return editViewDataMan;
        }

        /// <summary>
        /// ラストエラー解析用コードの取得
        /// </summary>
        /// <param name="errorCode">エラーコード</param>
        /// <returns>ラストエラー解析用コード</returns>
        private int GetLastError(int errorCode)
        {
            // For example, 289 becomes 0x08000000 + 0x70000 + 0x121 = 0x08070121.
            return errorCode + (1 << 27) + 0x70000;
        }

        /// <summary>
        /// 最後におきたエラーの登録
        /// </summary>
        /// <param name="errorCode">エラーコード</param>
        private void SetLastError(int errorCode)
        {
            lastError = GetLastError(errorCode);
        }
    }
}
