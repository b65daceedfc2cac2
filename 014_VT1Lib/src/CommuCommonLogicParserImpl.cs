/*
 * Builds a CommuCommonLogic from an XML element, using the protocol manager stored under
 * "ProtocolManager" in the document. SetDocument must be called before Parse, because Parse reads
 * that document. GetParseSynsesisObject then returns the logic built by the latest Parse, or null
 * before any Parse.
 */
using System.Xml;
using MEXE02CommonLib;

namespace VT1Lib
{
    public class CommuCommonLogicParserImpl : ParserImpl, IDocumentSetter
    {
        #region メンバ変数
        /// <summary>
        /// ドキュメント
        /// </summary>
        protected IDocument doc = null;

        /// <summary>
        /// 通信共通ロジック
        /// </summary>
        protected CommuCommonLogic commuCommonLgc = null;
        #endregion メンバ変数

        #region コンストラクタ
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public CommuCommonLogicParserImpl()
        {
        }
        #endregion コンストラクタ

        #region IDocumentSetter メンバ
        /// <summary>
        /// ドキュメントを設定する
        /// </summary>
        /// <param name="doc">IDocument</param>
        public void SetDocument(IDocument doc)
        {
            this.doc = doc;
            this.xmlRootPath = doc.XmlRootPath;
        }
        #endregion IDocumentSetter メンバ

        #region Parserメソッド
        /// <summary>
        /// 解析
        /// </summary>
        /// <param name="element">XmlElement</param>
        public override bool Parse(XmlElement element)
        {
            // The property is cast to IProtocolManager, so a property of another type makes Parse
            // throw.
            IProtocolManager protMan = (IProtocolManager)this.doc.GetProperty("ProtocolManager");
            
            this.lastError = 0;
            // Each Parse replaces any earlier logic with a new one.
            this.commuCommonLgc = new CommuCommonLogic(protMan);
            this.util = new ParserUtil(doc);

            // The result of the base parse is returned unchanged.
            return base.Parse(element);
        }

        /// <summary>
        /// 処理用オブジェクトの取得
        /// </summary>
        public override object GetParseSynsesisObject()
        {
            return this.commuCommonLgc;
        }
        #endregion Parserメソッド

        #region メソッド
        /// <summary>
        /// LastErrorの取得
        /// </summary>
        /// <param name="errorCode">エラー番号</param>
        private int GetLastError(int errorCode)
        {
            // Adds two fixed offsets, e.g. 290 becomes 290 + 402653184 + 1769472 = 404422946.
            return errorCode + 402653184 + 1769472;
        }

        /// <summary>
        /// LastError をセットする
        /// </summary>
        /// <param name="errorCode">LastError</param>        
        private void SetLastError(int errorCode)
        {
            this.lastError = GetLastError(errorCode);
        }
        #endregion メソッド
    }
}
