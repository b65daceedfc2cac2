/*
 * Reads an editdata element into a GridEditViewDataManagerEx stored in the document under its
 * keyname and hands the children to the inherited handlers, with error codes offset by 0x003A0000.
 * SetDocument has to be called before Parse, because Parse uses doc directly. Parse checks the
 * element name and the three required attributes, takes the data manager from the document, and
 * creates and registers the view manager only when none is stored yet. It then installs an
 * EditParserUtilEx and calls base.Parse.
 */
using System;
using System.Xml;
using MEXE02CommonLib;

namespace EditLib {
    /// <summary>
    /// GridEditViewDataManagerExクラスのインスタンスを生成し、連携パーツの機能が追加されている各項目を解析できる
    /// XMLを解析しクラス情報に登録するためのクラスです。
    /// GridEditViewDataManagerExクラスを解析するための機能をすべて含んでいます。
    /// </summary>
    public class GridEditViewDataManagerExWithRelationCellParserImpl : GridEditViewDataManagerExBaseParserImpl, IDocumentSetter {
        /// <summary>
        /// 文書情報クラスのインスタンスです。
        /// </summary>
        protected IDocument doc;

        #region メソッド

        #region コンストラクタ
        /// <summary>
        /// コンストラクタです。
        /// </summary>
        public GridEditViewDataManagerExWithRelationCellParserImpl() {
        }
        #endregion

        #region SetDocument(IDocument doc)
        /// <summary>
        /// 文書情報クラス (IDocument)のインスタンスを設定するメソッドです。
        /// </summary>
        /// <param name="doc"> 文書情報クラス (IDocument)のインスタンスを設定します。 </param>
        public void SetDocument(IDocument doc) {
            // Must run before Parse; it keeps the document and copies its XmlRootPath.
            this.doc = doc;
            xmlRootPath = doc.XmlRootPath;
        }
        #endregion

        #region Parse(XmlElement element)
        /// <summary>
        /// XMLのデータから情報を読み込み、GridEditViewDataManagerExクラスを生成します。
        /// </summary>
        /// <param name="element">解析するXMLの情報を含んでいます。</param>
        /// <returns>すべての項目が正常に解析された場合trueを返します。
        ///          解析に失敗した場合falseを返します。</returns>
        public override bool Parse(XmlElement element) {
            // Clearing lastError first means a successful parse always reports 0.
            lastError = 0;

            if (element.Name != "editdata") {
                // A root element other than editdata fails with 289, stored as 0x083A0121.
                SetLastError(289);
                return false;
            }

            {
                string dataManName = element.GetAttribute("dataname");
                viewManagerName = element.GetAttribute("viewmanname");
                string key = element.GetAttribute("keyname");
                // Empty and missing attributes are both rejected, because GetAttribute returns an
                // empty string for a missing one.
                if (dataManName.Equals("") || viewManagerName.Equals("") || key.Equals("")) {
                    SetLastError(289);
                    return false;
                }

                // The data manager is taken without a null check.
                editDataMan = (IEditDataManager)doc.GetProperty(dataManName);

                bool bret = false;
                // A stored manager under keyname is reused without re-registration and must be a
                // GridEditViewDataManagerEx, otherwise the cast throws.
                editViewDataMan = (GridEditViewDataManagerEx)doc.GetProperty(key);
                if (editViewDataMan == null) {
                    // The new manager is bound to the data manager fetched above.
                    editViewDataMan = new GridEditViewDataManagerEx(editDataMan);

                    bret = doc.SetProperty(key, editViewDataMan);
                    // On a refused SetProperty the document's error code is copied and parsing
                    // stops.
                    if (!bret) {
                        lastError = ((ILastError)doc).LastError;
                        return bret;
                    }
                }
            }

            // The helper is set before base.Parse so the inherited handlers use an
            // EditParserUtilEx bound to this document.
            util = new EditParserUtilEx(doc);

            // The remaining child elements are handled by the inherited handler table, and its
            // result is returned as is.
            bool ret = base.Parse(element);
            return ret;
        }
        #endregion

        #region GetParseSynsesisObject()
        /// <summary>
        /// 各要素の解析により生成されたクラスのインスタンスを返します。
        /// </summary>
        /// <returns>解析対象のXMLによって作成したクラスのインスタンス。</returns>
        public override object GetParseSynsesisObject() {
            // Null until Parse has assigned editViewDataMan.
            return editViewDataMan;
        }
        #endregion

        #region エラー処理
        /// <summary>
        /// ライブラリのエラーコードを他のライブラリのエラーコードの形式に変換します。
        /// </summary>
        /// <param name="errorCode">変換したいエラーコードを設定します。</param>
        /// <returns>他のライブラリのエラーコードの形式に変換されたコードを返します。</returns>
        private int GetLastError(int errorCode) {
            int error = errorCode;
            error += 0x08000000;
            // E.g. 289 (0x121) becomes 0x08000000 + 0x003A0000 + 0x121 = 0x083A0121.
            error += 0x003A0000;
            return error;
        }

        /// <summary>
        /// ライブラリの直前に発生したエラーコードをプロパティに格納します。
        /// </summary>
        /// <param name="errorCode">プロパティに格納するエラーコードを設定します。</param>
        private void SetLastError(int errorCode) {
            lastError = GetLastError(errorCode);
        }
        #endregion

        #endregion
    }
}
