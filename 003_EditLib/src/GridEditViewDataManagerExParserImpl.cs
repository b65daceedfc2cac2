/*
 * Builds or reuses a GridEditViewDataManagerEx registered in the document under the editdata
 * element's keyname, then parses the element's children with the inherited handlers. SetDocument
 * must run before Parse, as Parse reads doc without checking it. Parse resets lastError and
 * requires the element name editdata plus non-empty dataname, viewmanname and keyname attributes.
 * It takes the data manager from the document, creates and registers a view manager only if none
 * exists under the key, and sets util to an EditParserUtilEx before calling base.Parse. The result
 * is read back through GetParseSynsesisObject.
 */
using System;
using System.Xml;
using MEXE02CommonLib;

namespace EditLib {
    /// <summary>
    /// GridEditViewDataManagerExクラスのインスタンスを生成し、
    /// XMLを解析しクラス情報に登録するためのクラスです。
    /// GridEditViewDataManagerExクラスを解析するための機能をすべて含んでいます。
    /// </summary>
    /// <example>
    /// 文書情報(XML形式)で指定した情報からエディットデータの情報を取得します。
    /// 文書情報(XML形式)で指定した情報からGridEditViewManagerを生成します。
    /// 以下に本クラスの仕様を示します。
    /// <list type="table">
    /// <listheader>
    /// <term>解析要素</term>
    /// </listheader>
    /// <item>editdata</item>
    ///  <item>datadefの継承なし</item>
    /// <item>endit_data</item>
    /// <item>documentID</item>
    /// <item>fileID</item>
    /// <item>curdatablock</item>
    /// <item>blockcount</item>
    /// <item>datablock</item>
    /// <item>xbytedata</item>
    /// <item>loadlogic</item>
    /// <item>resource</item>
    /// <item>resstring</item>
    /// <item>resstrings</item>
    /// <item>resstrings2</item>
    /// <item>resvalue</item>
    /// <item>resvalues</item>
    /// <item>resvalues2</item>
    /// <item>rowcontroller</item>
    /// <item>datadef</item>
    /// <item>resaddmanstrings</item>
    /// <item>rscommoncheck</item>
    /// <item>commcheck</item>
    /// <item>reshex</item>
    /// <item>reshexes</item>
    /// <item>reshexes2</item>
    /// <item>cellcommon</item>
    /// <item>setvalcon</item>
    /// </list>
    /// <list type="table">
    /// <listheader>
    /// <term>解析要素<br/>(上記以外の解析要素の仕様はGridEditViewDataManagerDefaultExParserImplを参照して下さい)
    /// </term>
    /// </listheader>
    /// <item>rowcontroller</item>
    /// </list>
    /// </example>
    public class GridEditViewDataManagerExParserImpl : GridEditViewDataManagerExBaseParserImpl, IDocumentSetter {
        /// <summary>
        /// 文書情報クラスのインスタンスです。
        /// </summary>
        protected IDocument doc;

        #region メソッド

        #region コンストラクタ
        /// <summary>
        /// コンストラクタです。
        /// </summary>
        public GridEditViewDataManagerExParserImpl() {
        }
        #endregion

        #region SetDocument(IDocument doc)
        /// <summary>
        /// 文書情報クラス (IDocument)のインスタンスを設定するメソッドです。
        /// </summary>
        /// <param name="doc"> 文書情報クラス (IDocument)のインスタンスを設定します。 </param>
        public void SetDocument(IDocument doc) {
            // xmlRootPath comes from the document and is kept in an inherited field.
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
            // エラー情報クリア
            lastError = 0;

            // 必要な要素
            // editdata
            if (element.Name != "editdata") {
                // Code 289 here is stored as 0x08150121 after both offsets.
                SetLastError(289);
                return false;
            }

            // 固有処理
            {
                // ドキュメントにから，キーネームを基にエディットデータマネージャーを取得する
                string dataManName = element.GetAttribute("dataname");
                // viewmanname is kept in the shared field that ParseLoadLogic later passes to the
                // helper.
                viewManagerName = element.GetAttribute("viewmanname");
                string key = element.GetAttribute("keyname");
                // Each of the three attributes must be present and non-empty; GetAttribute yields
                // an empty string when one is missing.
                if (dataManName.Equals("") || viewManagerName.Equals("") || key.Equals("")) {
                    SetLastError(289);
                    return false;
                }

                // エディットデータマネージャクラスを取得するのみ
                editDataMan = (IEditDataManager)doc.GetProperty(dataManName);

                // ドキュメントから，キーネームを基にエディットグリッドマネージャーを取得する
                bool bret = false;
                // A property already stored under keyname is reused and must be a
                // GridEditViewDataManagerEx, or the cast throws; it is not re-registered.
                editViewDataMan = (GridEditViewDataManagerEx)doc.GetProperty(key);
                if (editViewDataMan == null) {
                    // なかったら生成する
                    editViewDataMan = new GridEditViewDataManagerEx(editDataMan);

                    // ドキュメントに追加する
                    bret = doc.SetProperty(key, editViewDataMan);
                    // A failed SetProperty returns false with the document's own error code, read
                    // through ILastError.
                    if (!bret) {
                        lastError = ((ILastError)doc).LastError;
                        return bret;
                    }
                }
            }

            // A fresh helper is created on every Parse call, after the view manager is known.
            util = new EditParserUtilEx(doc);

            // 親クラスの解析処理呼び出し
            bool ret = base.Parse(element);
            // base.Parse's result is returned unchanged.
            return ret;
        }
        #endregion

        #region GetParseSynsesisObject()
        /// <summary>
        /// 各要素の解析により生成されたクラスのインスタンスを返します。
        /// </summary>
        /// <returns>解析対象のXMLによって作成したクラスのインスタンス。</returns>
        public override object GetParseSynsesisObject() {
            // Returns the manager found or created by the last Parse, or null if Parse never
            // reached that point.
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
            // E.g. 289 (0x121) becomes 0x08000000 + 0x00150000 + 0x121 = 0x08150121.
            int error = errorCode;
            error += 0x08000000;
            error += 0x00150000;
            return error;
        }

        /// <summary>
        /// ライブラリの直前に発生したエラーコードをプロパティに格納します。
        /// </summary>
        /// <param name="errorCode">プロパティに格納するエラーコードを設定します。</param>
        private void SetLastError(int errorCode) {
            // Codes copied from the document are stored without this offset.
            lastError = GetLastError(errorCode);
        }
        #endregion

        #endregion

    }
}
