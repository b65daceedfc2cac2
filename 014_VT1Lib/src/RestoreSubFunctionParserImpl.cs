/*
 * Builds a RestoreSubFunctionImpl from an XML element. It looks up an online mode manager and an
 * axis bank info manager in the document, lets the base parser handle the element, and then asks
 * the new object to confirm that its logic is complete. SetDocument must run before Parse, because
 * Parse reads the doc field.
 */
using System;
using System.Xml;
using MEXE02CommonLib;

namespace VT1Lib
{
    /// <summary>
    /// 設定復元サブファンクションの解析クラス
    /// </summary>
    public class RestoreSubFunctionParserImpl : Parser2Impl, IDocumentSetter
    {
        /// <summary>
        /// ドキュメント
        /// </summary>
        protected IDocument doc;

        /// <summary>
        /// ドキュメントをセットする
        /// </summary>
        /// <param name="doc">ドキュメント</param>
        public virtual void SetDocument(IDocument doc)
        {
            this.doc = doc;
            xmlRootPath = doc.XmlRootPath;
        }

        /// <summary>
        /// 生成したオブジェクトの取得
        /// </summary>
        /// <returns>生成したオブジェクト</returns>
        public override object GetParseSynsesisObject()
        {
            return synthesisObject;
        }

        /// <summary>
        /// 解析する
        /// </summary>
        /// <param name="element">解析要素</param>
        /// <returns>true:成功 false:失敗</returns>
        public override bool Parse(XmlElement element)
        {
            lastError = 0;
            string omanname = element.GetAttribute("onlinemodemanname");
            // GetAttribute returns an empty string for a missing attribute, so leaving the
            // attribute out falls back to the default property name.
            string omanname2 = (omanname.Equals("")) ? "OnlineModeManager" : omanname;
            IOnlineModeManager om = doc.GetProperty(omanname2) as IOnlineModeManager;

            string axismanname = element.GetAttribute("axisbankman");
            string axismanname2 = (axismanname.Equals("")) ? "AxisBankInfoManager" : axismanname;
            AxisBankInfoManagerImpl axisMan = doc.GetProperty(axismanname2) as AxisBankInfoManagerImpl;

            // Both lookups use as, so a missing property or a property of another type gives null
            // and fails with local code 393.
            if (om == null || axisMan == null)
            {
                SetLastError(393);
                return false;
            }
            synthesisObject = new RestoreSubFunctionImpl(om, axisMan);
            util = new ParserUtil(doc);
            if (!base.Parse(element))
                return false;
            // This check runs after base.Parse so that it sees everything the element added. On
            // failure the error code comes from the built object, not from this parser.
            if (!((IAddLogic)synthesisObject).CheckSetLogic())
            {
                lastError = ((ILastError)synthesisObject).LastError;
                return false;
            }
            return true;
        }

        /// <summary>
        /// 最終エラーを設定する
        /// </summary>
        /// <param name="errorCode">エラーコード</param>
        private void SetLastError(int errorCode)
        {
            lastError = GetLastError(errorCode);
        }

        private int GetLastError(int errorCode)
        {
            // Adds two fixed offsets to the local code: 393 becomes 393 + 402653184 + 61603840 =
            // 464257417.
            return errorCode + 402653184 + 61603840;
        }
    }
}
