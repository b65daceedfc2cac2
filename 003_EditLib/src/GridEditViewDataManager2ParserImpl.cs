using System;
using System.Xml;
using MEXE02CommonLib;

namespace EditLib {
    /// <summary>
    /// GridEditViewDataManager2クラスのインスタンスを生成し、
    /// XMLを解析しクラス情報に登録するためのクラスです。
    /// GridEditViewDataManager2クラスを解析するための機能をすべて含んでいます。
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
    /// <item>reshex</item>
    /// <item>reshexes</item>
    /// <item>reshexes2</item>
    /// <item>cellcommon</item>
    /// <item>setvalcon</item>
    /// <item>rescomment</item>
    /// <item>rescomments</item>
    /// </list>
    /// <list type="table">
    /// <listheader>
    /// <term>解析要素<br/>(上記以外の解析要素の仕様はGridEditViewDataManagerDefaultExParserImplを参照して下さい)
    /// </term>
    /// </listheader>
    /// <item>rescomment</item>
    /// <item>rescomments</item>
    /// </list>
    /// </example>
    public class GridEditViewDataManager2ParserImpl : GridEditViewDataManager2BaseParserImpl, IDocumentSetter {
        /// <summary>
        /// 文書情報クラスのインスタンスです。
        /// </summary>
        protected IDocument doc;

        #region メソッド

        #region コンストラクタ
        /// <summary>
        /// コンストラクタです。
        /// </summary>
        public GridEditViewDataManager2ParserImpl() {
        }
        #endregion

        #region SetDocument(IDocument doc)
        /// <summary>
        /// 文書情報クラス (IDocument)のインスタンスを設定するメソッドです。
        /// </summary>
        /// <param name="doc"> 文書情報クラス (IDocument)のインスタンスを設定します。 </param>
        public void SetDocument(IDocument doc) {
            // doc must be set before Parse is called, because Parse reads properties from it and
            // builds util from it.
            this.doc = doc;
            xmlRootPath = doc.XmlRootPath;
        }
        #endregion

        #region Parse(XmlElement element)
        /// <summary>
        /// XMLのデータから情報を読み込み、GridEditViewDataManager2クラスを生成します。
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
                // Only an editdata element is accepted. Any other root fails with code 289, which
                // becomes 0x08280121 here.
                SetLastError(289);
                return false;
            }

            // 固有処理
            {
                // ドキュメントにから，キーネームを基にエディットデータマネージャーを取得する
                string dataManName = element.GetAttribute("dataname");
                viewManagerName = element.GetAttribute("viewmanname");
                string key = element.GetAttribute("keyname");
                // All three attributes are required. GetAttribute returns an empty string for a
                // missing attribute, so a missing attribute and an empty one are treated alike.
                if (dataManName.Equals("") || viewManagerName.Equals("") || key.Equals("")) {
                    SetLastError(289);
                    return false;
                }

                // エディットデータマネージャクラスを取得するのみ
                editDataMan = (IEditDataManager)doc.GetProperty(dataManName);

                // ドキュメントから，キーネームを基にエディットグリッドマネージャーを取得する
                bool bret = false;
                // An existing manager under key is reused, so several editdata elements with the
                // same keyname add to one manager. The cast throws if key holds a different type.
                editViewDataMan = (GridEditViewDataManager2)doc.GetProperty(key);
                if (editViewDataMan == null) {
                    // なかったら生成する
                    editViewDataMan = new GridEditViewDataManager2(editDataMan);

                    // ドキュメントに追加する
                    bret = doc.SetProperty(key, editViewDataMan);
                    if (!bret) {
                        lastError = ((ILastError)doc).LastError;
                        return bret;
                    }
                }
            }

            // util must be created before base.Parse, because the element handlers cast it to
            // EditParserUtil2.
            util = new EditParserUtil2(doc);

            // 親クラスの解析処理呼び出し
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
            // Returns null if Parse failed before the manager was resolved.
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
            error += 0x00280000;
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
