/*
 * Builds an HmiCancelSubFunctionImpl from an XML element and wires it to an online mode manager
 * and an axis bank manager, both fetched from the shared IDocument by key. SetDocument must be
 * called before Parse. After the base parser handles the element, the subfunction must report its
 * logic as set.
 */
using MEXE02CommonLib;
using System;
using System.Xml;

namespace VT1Lib {
    public class HmiCancelSubFunctionParserImpl : Parser2Impl, IDocumentSetter {
        protected IDocument doc;

        /// <summary>
        /// IDocumentを設定する
        /// </summary>
        /// <param name="doc"></param>
        public void SetDocument(IDocument doc) {
            this.doc = doc;
            xmlRootPath = doc.XmlRootPath;
        }

        /// <summary>
        /// 変換オブジェクトを返す。
        /// </summary>
        /// <returns></returns>
        public override object GetParseSynsesisObject() {
            return synthesisObject;
        }

        /// <summary>
        /// XmlElementからパースして、ISubFunctionを生成して返す。
        /// </summary>
        /// <param name="element"></param>
        /// <returns></returns>
        public override bool Parse(XmlElement element) {
            lastError = 0;
            string onlineMode = element.GetAttribute("onlinemodemanname");
            // An empty or absent onlinemodemanname attribute falls back to the key
            // OnlineModeManager; axisbankman likewise falls back to AxisBankInfoManager.
            string onlineManName = onlineMode.Equals("") ? "OnlineModeManager" : onlineMode;
            IOnlineModeManager onlineMananger = doc.GetProperty(onlineManName) as IOnlineModeManager;

            string axis = element.GetAttribute("axisbankman");
            string axisBankManName = axis.Equals("") ? "AxisBankInfoManager" : axis;
            AxisBankInfoManagerImpl axisBankManager = doc.GetProperty(axisBankManName) as AxisBankInfoManagerImpl;

            // The as casts yield null both for a missing key and for a property of another type,
            // so either case fails with 0x189 before any subfunction is created.
            if ((onlineMananger == null) || (axisBankManager == null)) {
                SetLastError(0x189);
                return false;
            }

            synthesisObject = new HmiCancelSubFunctionImpl(onlineMananger, axisBankManager);

            util = new ParserUtil(doc);
            if (!base.Parse(element)) {
                return false;
            }

            if (!(synthesisObject as IAddLogic).CheckSetLogic()) {
                lastError = (synthesisObject as ILastError).LastError;
                return false;
            }

            return true;
        }
        private int GetLastError(int errorCode) {
            return errorCode + 402653184 + 61210624;
        }

        private void SetLastError(int errorCode) {
            lastError = GetLastError(errorCode);
        }
    }
}
