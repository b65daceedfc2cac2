/*
 * Adds the rescomment and rescomments elements to the handlers inherited from the Ex base parser.
 * The constructor registers both handlers in parseElementTable under their element names. Each
 * handler forwards the element and the shared editViewDataMan to an EditParserUtil2 helper and
 * copies the helper's LastError when it fails. util must therefore hold an EditParserUtil2 before
 * either element is handled, which GridEditViewDataManager2ParserImpl.Parse arranges before
 * calling base.Parse.
 */
using System.Xml;
using MEXE02CommonLib;

namespace EditLib {
    /// <summary>
    /// GridEditViewDataManager2クラスのインスタンスを生成し、
    /// XMLを解析しクラス情報に登録するためのクラスです。<br/>
    /// GridEditViewDataManagerExクラスを解析するための機能をすべて含んでいます。
    /// </summary>
    /// <example>
    /// 文書情報(XML形式)で指定した情報からエディットデータの情報を取得してGridEditViewManager生成します。
    /// 以下に本クラスの仕様を示します。
    /// <list type="table">
    /// <listheader>
    /// <term>解析要素</term>
    /// </listheader>
    /// <item>rescomment</item>
    /// <item>rescomments</item>
    /// </list>
    /// 
    /// <list type="table">
    /// <listheader>
    /// <term>解析要素<br/>(上記以外の解析要素の仕様はGridEditViewDataManagerDefaultParserImplを参照して下さい)</term>
    /// <description>描画処理</description>
    /// </listheader>
    /// <item>rescomment</item>
    /// <description>コメント情報を取得し、コメント管理クラスを生成します。</description>
    /// 
    /// <item>rescomments</item>
    /// <description>コメントリストを作成します。</description>
    /// </list>
    /// </example>
    public class GridEditViewDataManager2BaseParserImpl : GridEditViewDataManagerExBaseParserImpl {

        #region メソッド

        #region コンストラクタ
        /// <summary>
        /// コンストラクタです。
        /// </summary>
        public GridEditViewDataManager2BaseParserImpl():base() {
            // These entries are added after the base constructors have filled the same table, so
            // the inherited element handlers stay available.
            parseElementTable.Add("rescomment", new ParseElement(ParseResComment));
            parseElementTable.Add("rescomments", new ParseElement(ParseResComments));
        }
        #endregion

        #region 解析処理
        #region ParseResComment(XmlElement element)
        /// <summary>
        /// XMLからコメントに関する情報を解析し、コメント文字列を作成して、
        /// コメント管理クラスを生成します。
        /// </summary>
        /// <param name="element">コメント文字列に関して定義されたXML情報を含みます。</param>         
        /// <returns>コメント文字列の作成およびコメント管理クラスのインスタンス化に成功すればtrue、失敗すればfalseを返します。</returns>
        protected virtual bool ParseResComment(XmlElement element) {
            // The cast throws InvalidCastException if util holds any other helper type; on a false
            // result the helper's error code is copied unchanged.
            bool ret = ((EditParserUtil2)this.util).ParseResComment(element, editViewDataMan);
            if (!ret) {
                lastError = util.LastError;
            }
            return ret;
        }
        #endregion

        #region ParseResComments(XmlElement element)
        /// <summary>
        /// XMLからコメントリストに関する情報を解析し、コメントリストを作成します。
        /// </summary>
        /// <param name="element">コメントリストに関して定義されたXML情報を含みます。</param>         
        /// <returns>コメントリストの作成に成功すればtrue、失敗すればfalseを返します。</returns>
        protected virtual bool ParseResComments(XmlElement element) {
            // Same contract as ParseResComment, applied to the list element.
            bool ret = ((EditParserUtil2)this.util).ParseResComments(element, editViewDataMan);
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
            // Adds this class's two offsets to the local code; e.g. a code of 1 becomes
            // 0x08440001.
            int error = errorCode;
            error += 0x08000000;
            error += 0x00440000;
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
