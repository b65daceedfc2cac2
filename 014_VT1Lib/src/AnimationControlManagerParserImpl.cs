/*
 * Creates one AnimationControlManagerImpl per parsed element and stores it in the document under
 * the element's keyname. The animcontrol handler adds an item named by its key attribute to that
 * manager. SetDocument must come before Parse, since Parse registers the manager through doc and
 * builds a VT1ParserUtil from it.
 */
using System.Xml;
using MEXE02CommonLib;

namespace VT1Lib
{
    /// <summary>
    /// アニメーションコントロールマネージクラスのパーサークラス
    /// </summary>
    public class AnimationControlManagerParserImpl : Parser2Impl, IDocumentSetter {

        /// <summary>
        /// ドキュメントクラス
        /// </summary>
        private IDocument doc;

        /// <summary>
        /// コンストラクタ
        /// 初期化処理
        /// </summary>
        public AnimationControlManagerParserImpl() {
            this.parseElementTable.Add("animcontrol", new ParseElement(this.ParseAnimControl));
        }

        /// <summary>
        /// パースメソッド
        /// </summary>
        /// <param name="element">エレメント</param>
        public override bool Parse(XmlElement element) {
            string KeyName = element.GetAttribute("keyname");
            this.synthesisObject = new AnimationControlManagerImpl();
            // The manager is registered before the inherited Parse runs, so other parsers can look
            // it up by keyname. A refused SetProperty gives error 388.
            if (!this.doc.SetProperty(KeyName, this.synthesisObject)) {
                this.SetLastError(388);
                return false;
            }
            this.util = new VT1ParserUtil(doc);
            return base.Parse(element);
        }

        /// <summary>
        /// アニメーションコントロール　パースメソッド
        /// </summary>
        /// <param name="element">エレメント</param>
        protected virtual bool ParseAnimControl(XmlElement element) {
            string animatorName = element.GetAttribute("key");
            // The key is not checked for emptiness, and AddAnimationControl always returns true,
            // so this handler cannot report a failure.
            return ((AnimationControlManagerImpl)this.synthesisObject).AddAnimationControl(animatorName);
        }

        /// <summary>
        /// ドキュメントセッター
        /// </summary>
        /// <param name="doc">ドキュメントオブジェクト</param>
        public void SetDocument(IDocument doc) {
            this.doc = doc;
            this.xmlRootPath = doc.XmlRootPath;
        }

        /// <summary>
        /// ラストエラーセッター
        /// </summary>
        /// <param name="errorCode">エラーコード</param>
        private int GetLastError(int errorCode) {
            // Local code 388 becomes 402653184 + 55574528 + 388 = 458228100.
            return 402653184 + 55574528 + errorCode;
        }

        /// <summary>
        /// ラストエラーセッター
        /// </summary>
        /// <param name="errorCode">エラーコード</param>
        private void SetLastError(int errorCode) {
            this.lastError = this.GetLastError(errorCode);
        }
    }
}
