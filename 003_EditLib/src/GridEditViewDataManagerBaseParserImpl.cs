/*
 * Parses the child elements of an editdata element into a grid view data manager: resources, load
 * logic, a row controller, conversion function names and common-check settings. The constructor
 * maps each element name to a handler in parseElementTable. Most handlers pass the element and the
 * shared editViewDataMan to util, cast to EditParserUtil, and copy util.LastError on failure. The
 * subclasses' Parse methods in this document set editViewDataMan, editDataMan, viewManagerName and
 * util before calling base.Parse. rowCon is shared between handlers: ParseLoadLogic passes
 * whatever controller an earlier rowcontroller element created, so element order in the XML
 * matters.
 */
using System;
using System.Xml;
using MEXE02CommonLib;

namespace EditLib {
    /// <summary>
    /// GridEditViewDataManagerクラスのインスタンスを生成し、
    /// XMLを解析しクラス情報に登録するためのクラスです。<br/>
    /// GridEditViewDataManagerExクラスを解析するための機能をすべて含んでいます。
    /// </summary>
    /// <example>
    /// 文書情報(XML形式)で指定した情報からエディットデータの情報を取得して
    /// GridEditViewManager生成します。
    /// 以下に本クラスの仕様を示します。
    /// <list type="table">
    /// <listheader>
    /// <term>要素</term>
    /// </listheader>
    /// <item>editdata</item>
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
    /// </list>
    /// <list type="table">
    /// <listheader>
    /// <term>要素(上記以外の解析要素の仕様はEditParserUtilを参照して下さい)</term>
    /// <description>描画処理</description>
    /// </listheader>
    /// <item>rowcontroller</item>
    /// <description>行コントローラーのクラスを作成し、ビューデータマネージャクラスに登録します。
    /// 行コントローラーの生成があると、setvalcon及び行単位の入力規制が使用可能となります。</description>
    /// 
    /// <item>datadef</item>
    /// <description>ビューデータのコードをGUIデータのコードに変換するメソッドが入っているファイルの
    /// 名称を、ビューデータマネージャのクラスに登録します。<br/>
    /// 同じSeries＿xxxに入っているファイルの内部でメソッドが名称衝突しないように使用してください。
    /// </description>
    /// 
    /// <item>cellcommon</item>
    /// <description>設定されたセルが、どの共通チェックに適応されるのかについてのクラスを生成します。
    /// この機能は共通規制が処理できなくなります。</description>
    /// </list>
    /// </example>
    public class GridEditViewDataManagerBaseParserImpl : ParserImpl{


        /// <summary>
        /// 解析するためのデータを含んでいるビューデータマネージャクラスのインスタンス
        /// </summary>
        protected GridEditViewDataManager editViewDataMan;

        /// <summary>
        /// 解析するためのデータを含んでいるエディットデータマネージャクラスのインスタンス
        /// </summary>
        protected IEditDataManager editDataMan;

        /// <summary>
        /// ビューデータマネ―ジャ名
        /// </summary>
        protected string viewManagerName;

        // row及びcolの情報を保持するためのキー名
        protected const string CELLKEY_ROW = "ROW";
        protected const string CELLKEY_COL = "COL";

        // 行コントローラクラス
        protected RowController rowCon;

        #region メソッド

        #region コンストラクタ
        /// <summary>
        /// コンストラクタです。
        /// </summary>
        public GridEditViewDataManagerBaseParserImpl() {
            // Each handler is keyed by the exact element name; the resstrings2, resvalues2 and
            // reshexes2 variants have handlers of their own.
            parseElementTable.Add("loadlogic",        new ParseElement(ParseLoadLogic));
            parseElementTable.Add("resource",         new ParseElement(ParseResource));
            parseElementTable.Add("resstring",        new ParseElement(ParseResString));
            parseElementTable.Add("resstrings",       new ParseElement(ParseResStrings));
            parseElementTable.Add("resstrings2",       new ParseElement(ParseResStrings2));
            parseElementTable.Add("resvalue",         new ParseElement(ParseResValue));
            parseElementTable.Add("resvalues",        new ParseElement(ParseResValues));
            parseElementTable.Add("resvalues2",        new ParseElement(ParseResValues2));
            parseElementTable.Add("rowcontroller",    new ParseElement(ParseRowController));
            parseElementTable.Add("datadef",          new ParseElement(ParseDataDef));
            parseElementTable.Add("resaddmanstrings", new ParseElement(ParseResAddmanStrings));
            parseElementTable.Add("reshex",           new ParseElement(ParseResHex));
            parseElementTable.Add("reshexes",         new ParseElement(ParseResHexes));
            parseElementTable.Add("reshexes2",        new ParseElement(ParseResHexes2));
            parseElementTable.Add("cellcommon",       new ParseElement(ParseCellCommon));
        }
        #endregion

        #region 解析処理
        #region ParseLoadLogic(XmlElement element)
        /// <summary>
        /// XMLファイルからLoadLogicの情報を読み込みxmlファイルを取得して解析を行った後、LoadLogicクラスの
        /// インスタンスを生成します。
        /// </summary>
        /// <param name="element">
        /// LoadLogicクラスを構成するためのXML情報を含んでいます。
        /// </param>
        /// <returns>LoadLogicクラスの生成に成功すればtrue、失敗すればfalseを返します。</returns>
        protected virtual bool ParseLoadLogic(XmlElement element) {

            // XmlElement.GetAttribute returns an empty string for a missing attribute, so a
            // loadlogic element without keyname takes the first branch.
            bool ret = true;
            // キーネームが無いときは，ビューマネージャにロードロジックを追加する
            if (element.GetAttribute("keyname").Equals("")) {
                // The load logic is attached to this view manager together with the data manager,
                // the view manager name and rowCon; rowCon is still null unless an earlier
                // rowcontroller element had create set to true.
                ret = ((EditParserUtil)util).ParseLoadLogic(element, editViewDataMan, editDataMan, viewManagerName, rowCon);
                if (!ret) {
                    lastError = util.LastError;
                }
            }
            else {
                // With a keyname, util.LoadLogic only has to return a non-null object; the object
                // itself is not kept by this parser.
                if (util.LoadLogic(element) == null) {
                    lastError = util.LastError;
                    ret = false;
                }
            }

            return ret;
        }
        #endregion


        #region ParseResource(XmlElement element)
        /// <summary>
        /// XMLからパーツリソースに関する情報を解析し、文字列リソースのXMLが存在する場合は、
        /// その内容を文字列リソースに関するコレクションに格納します。
        /// </summary>
        /// <param name="element">
        /// パーツリソースに関して定義されたXML情報を含みます。
        /// </param>         
        /// <returns>
        /// 解析に成功すればtrue、失敗すればfalseを返します。
        /// </returns>
        protected virtual bool ParseResource(XmlElement element) {
            XmlDocument doc = null;
            // The helper returns a separate XmlDocument through the out parameter; on failure
            // nothing further is parsed.
            if (!((EditParserUtil)util).ParseResource(element, out doc)) {
                lastError = util.LastError;
                return false;
            }

            
            // base.Parse calls ParserImpl's implementation directly rather than the virtual
            // override, so a subclass Parse that demands an editdata element and rebuilds util is
            // not run for the resource's root element.
            bool ret = base.Parse(doc.DocumentElement);
            return ret;
        }
        #endregion

        #region ParseResString(XmlElement element)
        /// <summary>
        /// XMLから文字列リソースに関する情報を解析し、ビューとデータの関係を含んだ
        /// 文字列の配列を指定されたindexに格納し、文字列リソースクラスを生成します。
        /// </summary>
        /// <param name="element">
        /// 文字列リソースクラスを構成するためのXML情報を含んでいます。
        /// </param>         
        /// <returns>
        /// 文字列リソースクラスの生成に成功すればtrue、失敗すればfalseを返します。
        /// </returns>
        protected virtual bool ParseResString(XmlElement element) {
            // The resstring, resstrings, resvalue, resvalues and reshex handlers all follow this
            // pattern: delegate to the helper with the shared view manager and copy the helper's
            // error code on a false result.
            bool ret = ((EditParserUtil)util).ParseResString(element, editViewDataMan);
            if (!ret) {
                lastError = util.LastError;
            }
            return ret;
        }
        #endregion

        #region ParseResStrings(XmlElement element)
        /// <summary>
        /// XMLから文字列リソースの配列に関する情報を解析し、ビューとデータの関係を含んだ
        /// 文字列の配列を指定されたindexに格納し、文字列リソースクラスを生成します。
        /// </summary>
        /// <param name="element">
        /// 文字列リソースクラスを構成するためのXML情報を含んでいます。
        /// </param>         
        /// <returns>
        /// 文字列リソースクラスの生成に成功すればtrue、失敗すればfalseを返します。
        /// </returns>
        protected virtual bool ParseResStrings(XmlElement element) {
            // Relies on util being an EditParserUtil-compatible helper; the cast throws otherwise.
            bool ret = ((EditParserUtil)util).ParseResStrings(element, editViewDataMan);
            if (!ret) {
                lastError = util.LastError;
            }
            return ret;
        }
        #endregion

        #region ParseResStrings2(XmlElement element)
        /// <summary>
        /// XMLから文字列リソースの配列に関する情報を解析し、ビューとデータの関係を含んだ
        /// 文字列の配列を指定されたindexに格納し、文字列リソースクラスを生成します。
        /// </summary>
        /// <param name="element">
        /// 文字列リソースクラスを構成するためのXML情報を含んでいます。
        /// </param>         
        /// <returns>
        /// 文字列リソースクラスの生成に成功すればtrue、失敗すればfalseを返します。
        /// </returns>
        protected virtual bool ParseResStrings2(XmlElement element) {
            // The "2" variant is dispatched separately from resstrings even though the wrapper is
            // identical; any difference lies in the helper method.
            bool ret = ((EditParserUtil)util).ParseResStrings2(element, editViewDataMan);
            if (!ret) {
                lastError = util.LastError;
            }
            return ret;
        }
        #endregion

        #region ParseResValue(XmlElement element)
        /// <summary>
        /// XMLから文字列リソースの配列に関する情報を解析し、ビューとデータの関係を含んだ
        /// 文字列の配列を指定されたindexに格納し、文字列リソースクラスを生成します。
        /// </summary>
        /// <param name="element">
        /// 文字列リソースクラスを構成するためのXML情報を含んでいます。
        /// </param>         
        /// <returns>
        /// 文字列リソースクラスの生成に成功すればtrue、失敗すればfalseを返します。
        /// </returns>
        protected virtual bool ParseResValue(XmlElement element) {
            bool ret = ((EditParserUtil)util).ParseResValue(element, editViewDataMan);
            if (!ret) {
                lastError = util.LastError;
            }
            return ret;
        }
        #endregion

        #region ParseResValues(XmlElement element)
        /// <summary>
        /// XMLから文字列リソースの配列に関する情報を解析し、ビューとデータの関係を含んだ
        /// 文字列の配列を指定されたindexに格納し、文字列リソースクラスを生成します。
        /// </summary>
        /// <param name="element">
        /// 文字列リソースクラスを構成するためのXML情報を含んでいます。
        /// </param>         
        /// <returns>
        /// 文字列リソースクラスの生成に成功すればtrue、失敗すればfalseを返します。
        /// </returns>
        protected virtual bool ParseResValues(XmlElement element) {
            // Error handling matches ParseResValue: lastError is taken from util only when the
            // helper reports failure.
            bool ret = ((EditParserUtil)util).ParseResValues(element, editViewDataMan);
            if (!ret) {
                lastError = util.LastError;
            }
            return ret;
        }
        #endregion

        #region ParseResValues2(XmlElement element)
        /// <summary>
        /// XMLから文字列リソースの配列に関する情報を解析し、ビューとデータの関係を含んだ
        /// 文字列の配列を指定されたindexに格納し、文字列リソースクラスを生成します。
        /// </summary>
        /// <param name="element">
        /// 文字列リソースクラスを構成するためのXML情報を含んでいます。
        /// </param>         
        /// <returns>
        /// 文字列リソースクラスの生成に成功すればtrue、失敗すればfalseを返します。
        /// </returns>
        protected virtual bool ParseResValues2(XmlElement element) {
            bool ret = ((EditParserUtil)util).ParseResValues2(element, editViewDataMan);
            if (!ret) {
                lastError = util.LastError;
            }
            return ret;
        }
        #endregion

        #region ParseResHex(XmlElement element)
        /// <summary>
        /// XMLから文字列リソースの配列に関する情報を解析し、ビューとデータの関係を含んだ
        /// 文字列の配列を指定されたindexに格納し、文字列リソースクラスを生成します。
        /// </summary>
        /// <param name="element">
        /// 文字列リソースクラスを構成するためのXML情報を含んでいます。
        /// </param>         
        /// <returns>
        /// 文字列リソースクラスの生成に成功すればtrue、失敗すればfalseを返します。
        /// </returns>
        protected virtual bool ParseResHex(XmlElement element) {
            // Hex resources go through the same helper-and-error pattern as the string and value
            // resources above.
            bool ret = ((EditParserUtil)util).ParseResHex(element, editViewDataMan);
            if (!ret) {
                lastError = util.LastError;
            }
            return ret;
        }
        #endregion

        #region ParseResHexes(XmlElement element)
        /// <summary>
        /// XMLから文字列リソースの配列に関する情報を解析し、ビューとデータの関係を含んだ
        /// 文字列の配列を指定されたindexに格納し、文字列リソースクラスを生成します。
        /// </summary>
        /// <param name="element">
        /// 文字列リソースクラスを構成するためのXML情報を含んでいます。
        /// </param>         
        /// <returns>
        /// 文字列リソースクラスの生成に成功すればtrue、失敗すればfalseを返します。
        /// </returns>
        protected virtual bool ParseResHexes(XmlElement element) {
            bool ret = ((EditParserUtil)util).ParseResHexes(element, editViewDataMan);
            if (!ret) {
                lastError = util.LastError;
            }
            return ret;
        }
        #endregion

        #region ParseResHexes2(XmlElement element)
        /// <summary>
        /// XMLから文字列リソースの配列に関する情報を解析し、ビューとデータの関係を含んだ
        /// 文字列の配列を指定されたindexに格納し、文字列リソースクラスを生成します。
        /// </summary>
        /// <param name="element">
        /// 文字列リソースクラスを構成するためのXML情報を含んでいます。
        /// </param>         
        /// <returns>
        /// 文字列リソースクラスの生成に成功すればtrue、失敗すればfalseを返します。
        /// </returns>
        protected virtual bool ParseResHexes2(XmlElement element) {
            bool ret = ((EditParserUtil)util).ParseResHexes2(element, editViewDataMan);
            if (!ret) {
                lastError = util.LastError;
            }
            return ret;
        }
        #endregion

        #region ParseRowController(XmlElement element)
        /// <summary>
        /// XMLから行コントローラクラスに関する情報を解析し、行コントローラクラスを生成します。
        /// </summary>
        /// <param name="element">
        /// 行コントローラクラスを構成するためのXML情報を含んでいます。
        /// </param>
        /// <returns>
        /// すべての項目が正常に解析された場合trueを、正常に解析できなかった場合falseを返します。
        /// </returns>
        protected virtual bool ParseRowController(XmlElement element) {
            // createが必須項目 trueのとき生成
            bool bret;
            // create is required and must parse as a Boolean; TryParse accepts only true or false
            // (case-insensitive, surrounding whitespace allowed). A missing attribute, read as an
            // empty string, or a value such as 1 fails with code 290 after GetLastError's offset.
            if (!Boolean.TryParse(element.GetAttribute("create"), out bret)) {
                SetLastError(290);
                return false;
            }
            // create=false succeeds without building anything. Each true value creates a new
            // controller and registers it with the view manager; rowCon keeps only the latest, and
            // that is what later loadlogic elements receive.
            if (bret) {
                rowCon = new RowController(editViewDataMan);
                editViewDataMan.AddRowController(rowCon);
            }
            return true;
        }
        #endregion

        #region ParseDataDef(XmlElement element)
        /// <summary>
        /// XMLからデータ変換に使用する関数名を解析し、ビューデータマネージャクラスに登録します。
        /// </summary>
        /// <param name="element">
        /// データ構築クラスに定義されたXML情報を含みます。
        /// </param>
        /// <returns>
        /// 関数名の登録に成功すればtrue、失敗すればfalseを返します。
        /// </returns>
        protected virtual bool ParseDataDef(XmlElement element) {
            // funcnameが必須項目
            string funcName = element.GetAttribute("funcname");
            // funcname is required; an empty or missing value fails with 290 before FuncName is
            // touched.
            if (funcName.Equals("")) {
                SetLastError(290);
                return false;
            }

            // A later datadef element replaces the name set by an earlier one.
            editViewDataMan.FuncName = funcName;
            return true;
        }
        #endregion

        #region ParseResAddmanStrings(XmlElement element)
        /// <summary>
        /// XMLからデータ解析文字列リソースリストクラスに関する情報を解析し、
        /// データ解析文字列リソースリストクラスを生成します。
        /// </summary>
        /// <param name="element">
        /// データ解析文字列リソースリストクラスを構成するためのXML情報を含んでいます。
        /// </param>
        /// <returns>
        /// データ解析文字列リソースリストクラスの生成に成功すればtrue、失敗すればfalseを返します。
        /// </returns>
        protected virtual bool ParseResAddmanStrings(XmlElement element) {
            // Delegates the whole element to the helper; this wrapper only maps a false result to
            // util.LastError.
            bool ret = ((EditParserUtil)util).ParseResAddmanStrings(element, editViewDataMan);
            if (!ret) {
                lastError = util.LastError;
            }
            return ret;
        }
        #endregion

        #region ParseCellCommon(XmlElement element)
        /// <summary>
        /// XMLからビューマネージャークラスに対してedit_commonの共通処理の情報を登録します。
        /// </summary>
        /// <param name="element">
        /// ビューマネージャークラスに共通処理の情報を設定するXML情報を含んでいます。
        /// </param>
        /// <returns>
        /// ビューマネージャークラスに共通処理を登録した場合true、失敗した場合falseを返します。
        /// </returns>
        protected virtual bool ParseCellCommon(XmlElement element) {
            // Common-check settings are registered on the shared view manager by the helper; a
            // false result copies util.LastError.
            bool ret = ((EditParserUtil)util).ParseCellCommon(element, editViewDataMan);
            if (!ret) {
                lastError = util.LastError;
            }
            return ret;
        }

        #endregion

        #endregion

        #region エラー処理
        /// <summary>
        /// ライブラリのエラーコードを他のライブラリのエラーコードの形式に変換します。
        /// </summary>
        /// <param name="errorCode">変換したいエラーコードを設定します。</param>
        /// <returns>他のライブラリのエラーコードの形式に変換されたコードを返します。</returns>
        private int GetLastError(int errorCode) {
            // E.g. 290 (0x122) becomes 0x08000000 + 0x00420000 + 0x122 = 0x08420122.
            int error = errorCode;
            error += 0x08000000;
            error += 0x00420000;
            return error;
        }

        /// <summary>
        /// ライブラリの直前に発生したエラーコードをプロパティに格納します。
        /// </summary>
        /// <param name="errorCode">プロパティに格納するエラーコードを設定します。</param>
        private void SetLastError(int errorCode) {
            // Only 290 is raised here through SetLastError; helper errors are copied from
            // util.LastError without the offset.
            lastError = GetLastError(errorCode);
        }
        #endregion

        #endregion

    }
}
