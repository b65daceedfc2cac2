/*
 * Reads an editdata element into a GridEditViewDataManagerEx kept as a named property of the
 * document, then lets the inherited handlers parse its children. SetDocument must be called first,
 * because Parse reads doc without a null check. Parse looks up the data manager and the view
 * manager by the dataname and keyname attributes. It creates and registers a view manager only
 * when the document has none under that key, then installs an EditParserUtilEx helper and calls
 * base.Parse. GetParseSynsesisObject returns the manager found or created.
 */
using System;
using System.Xml;
using MEXE02CommonLib;

namespace EditLib {
    /// <summary>
    /// GridEditViewDataManagerExクラスのインスタンスを生成し、
    /// XMLを解析しクラス情報に登録するためのクラスです。
    /// </summary>
    public class GridEditViewDataManagerEx2ParserImpl : GridEditViewDataManagerExBaseParserImpl, IDocumentSetter {
        /// <summary>
        /// 文書情報クラスのインスタンスです。
        /// </summary>
        protected IDocument doc;

        #region メソッド

        #region コンストラクタ
        /// <summary>
        /// コンストラクタです。
        /// </summary>
        public GridEditViewDataManagerEx2ParserImpl() {
        }
        #endregion

        #region SetDocument(IDocument doc)
        /// <summary>
        /// 文書情報クラス (IDocument)のインスタンスを設定するメソッドです。
        /// </summary>
        /// <param name="doc"> 文書情報クラス (IDocument)のインスタンスを設定します。 </param>
        public void SetDocument(IDocument doc) {
            // Stores the document and copies its XmlRootPath into the inherited xmlRootPath field.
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
            // エラー情報をリセットする
            lastError = 0;

            // 要素名の確認
            if (element.Name != "editdata") {
                // A wrong root element fails with 289, stored as 0x08240121 after this class's
                // offsets.
                SetLastError(289);
                return false;
            }

            // 必須属性の取得
            string dataManName = element.GetAttribute("dataname");
            // All three attributes are required; a missing attribute reads as an empty string and
            // fails with the same code 289.
            viewManagerName = element.GetAttribute("viewmanname");
            string key = element.GetAttribute("keyname");
            if (dataManName.Equals("") || viewManagerName.Equals("") || key.Equals("")) {
                SetLastError(289);
                return false;
            }

            // データ管理クラスを文書から取得する
            editDataMan = (IEditDataManager)doc.GetProperty(dataManName);

            // ビューデータマネージャを文書から取得し、無ければ生成して登録する
            bool result = false;
            // An existing property under keyname is reused as is and must be a
            // GridEditViewDataManagerEx, or the cast throws; a reused manager keeps the data
            // manager it was built with.
            editViewDataMan = (GridEditViewDataManagerEx)doc.GetProperty(key);
            if (editViewDataMan == null) {
                // Only a newly created manager receives the data manager found under dataname,
                // which may be null if the document has no such property.
                editViewDataMan = new GridEditViewDataManagerEx(editDataMan);
                result = doc.SetProperty(key, editViewDataMan);
                // If the document refuses the new property, its error code is copied, which
                // requires doc to implement ILastError.
                if (!result) {
                    lastError = ((ILastError)doc).LastError;
                    return result;
                }
            }

            // util is replaced before base.Parse, since the inherited handlers call this helper.
            util = new EditParserUtilEx(doc);

            // 親クラスで残りの要素を解析する
            result = base.Parse(element);
            return result;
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
            // E.g. 289 (0x121) becomes 0x08000000 + 0x00240000 + 0x121 = 0x08240121.
            int error = errorCode;
            error += 0x08000000;
            error += 0x00240000;
            return error;
        }

        /// <summary>
        /// ライブラリの直前に発生したエラーコードをプロパティに格納します。
        /// </summary>
        /// <param name="errorCode">プロパティに格納するエラーコードを設定します。</param>
        private void SetLastError(int errorCode) {
            // Only this class's own checks use the offset; errors from the document or base
            // handlers are copied as they are.
            lastError = GetLastError(errorCode);
        }
        #endregion

        #endregion

    }
}
