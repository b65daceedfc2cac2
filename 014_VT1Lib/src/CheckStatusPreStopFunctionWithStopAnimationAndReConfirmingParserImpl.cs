/*
 * Builds a CheckStatusPreStopFunctionWithStopAnimationAndReConfirmingImpl from an XML element and
 * registers each stop child as a control name. Parse needs the document given through SetDocument
 * to obtain the online mode manager. It then creates the logic object and a ParserUtil, lets
 * base.Parse handle the children, and finally asks the logic whether its sub-logic objects are all
 * present. A failure in that last step copies the logic object's LastError, while this parser's
 * own errors are offset through SetLastError.
 */
using System.Xml;
using MEXE02CommonLib;

namespace VT1Lib
{
    // ------------------------------------------------------------
    /// <summary>
    /// [CheckStatusPreStopFunctionWithStopAnimationAndReConfirming]を解析するクラス
    /// </summary>
    // ------------------------------------------------------------
    public class CheckStatusPreStopFunctionWithStopAnimationAndReConfirmingParserImpl : Parser2Impl, IDocumentSetter
    {
        /// <summary>
        /// ドキュメントのインスタンスを保存しておくための領域です。
        /// </summary>
        private IDocument doc = null;

        // -------------------------------------------------------------
        /// <summary>
        /// コンストラクタ
        /// </summary>
        // -------------------------------------------------------------
        public CheckStatusPreStopFunctionWithStopAnimationAndReConfirmingParserImpl()
        {
            // Each child element named stop is routed to ParseStop by base.Parse.
            parseElementTable.Add("stop", new ParseElement(ParseStop));
        }

        // -------------------------------------------------------------
        /// <summary>
        /// エレメント部の解析を行う。
        /// </summary>
        /// <param name="element">解析対象のエレメント部</param>
        /// <returns>true=解析成功 / false=解析失敗</returns>
        // -------------------------------------------------------------
        public override bool Parse(XmlElement element)
        {
            // doc must already be set; the cast throws if the property is something other than an
            // IOnlineModeManager, while null is rejected below.
            IOnlineModeManager onlinemodeman = (IOnlineModeManager)doc.GetProperty("OnlineModeManager");
            if (onlinemodeman == null)
            {
                // This check runs before lastError is reset, and returns with 393 + 402653184 +
                // 54919168 = 457572745.
                SetLastError(393); // ドキュメントから取得失敗
                return false;
            }

            lastError = 0;
            // A new logic object is made on each Parse, so control names from an earlier parse are
            // not kept.
            synthesisObject = new CheckStatusPreStopFunctionWithStopAnimationAndReConfirmingImpl(onlinemodeman);

            util = new ParserUtil(doc);

            //局所パーサーを呼出し、下層ノードを解析する
            bool rc = base.Parse(element);

            if (rc)
            {
                // Runs only when base.Parse succeeded; it fails, for example, when no animation
                // logic was added, in which case the logic reports 805.
                rc = ((IAddLogic)(IFunction)synthesisObject).CheckSetLogic();
                if (!rc)
                    lastError = ((ILastError)(IFunction)synthesisObject).LastError;

            }

            return rc;
        }

        // -------------------------------------------------------------
        /// <summary>
        /// エレメント<stop>の解析
        /// </summary>
        /// <param name="element">解析するエレメント部</param>
        /// <returns>true=解析成功 / false=解析失敗</returns>
        // -------------------------------------------------------------
        public virtual bool ParseStop(XmlElement element)
        {
            string partsname = element.GetAttribute("name");  // ボタンの名前
            // An absent name attribute reads as empty and is reported as 290.
            if (partsname.Equals(""))
            {
                SetLastError(290); // name属性が省略されている
                return false;
            }

            ((CheckStatusPreStopFunctionWithStopAnimationAndReConfirmingImpl)synthesisObject).AddControlName(partsname);

            return true;
        }

        // -------------------------------------------------------------
        /// <summary>
        /// 生成した合成オブジェクトを返す
        /// </summary>
        /// <returns></returns>
        // -------------------------------------------------------------
        public override object GetParseSynsesisObject()
        {
            return synthesisObject;
        }

        /// <summary>
        /// 変換テーブルを検索し、errorCodeをVT1用のエラーコードに変換する。
        /// </summary>
        /// <param name="errorCode">エラーコード</param>
        /// <returns>変換されたエラーコード(VT1用エラーコード)</returns>
        private int GetLastError(int errorCode)
        {
            return (errorCode + 402653184 + 54919168);
        }

        /// <summary>
        /// 変換されたエラーコードをlastErrorに格納する。
        /// </summary>
        /// <param name="errorCode">エラーコード</param>
        private void SetLastError(int errorCode)
        {
            lastError = GetLastError(errorCode);
        }

        // -------------------------------------------------------------
        /// <summary>
        /// ドキュメントのインスタンスを得る
        /// </summary>
        /// <param name="doc">ドキュメント</param>
        // -------------------------------------------------------------
        public void SetDocument(IDocument doc)
        {
            this.doc = doc;
            // Keeps doc for Parse and also copies the root path into the base parser.
            this.xmlRootPath = doc.XmlRootPath;
        }
    }
}
