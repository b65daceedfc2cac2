/*
 * Builds a backup sub-function from an XML element. It resolves the online-mode and axis-bank
 * managers from the document, using default names when the attributes are absent, and creates
 * BackupSubFunctionImpl. Once the inherited parse finishes, the sub-function must report both of
 * its logic objects as set. SetDocument must be called before Parse.
 */
using System;

using MEXE02CommonLib;

namespace VT1Lib
{
    public class BackupSubFunctionParserImpl : Parser2Impl, IDocumentSetter
	{
        /// <summary>
        /// Document given by SetDocument. Parse dereferences it without a null check.
        /// </summary>
        protected IDocument doc = null;

        public virtual void SetDocument(IDocument doc)
        {
            this.doc = doc;
            xmlRootPath = doc.XmlRootPath;
        }

        public override object GetParseSynsesisObject()
        {
            return synthesisObject;
        }

        public override bool Parse(System.Xml.XmlElement element)
        {
            lastError = 0;

            // onlinemodemanager を取得してFunctionに渡す
            string onlineManName = element.GetAttribute("onlinemodemanname");
            string targetOnlineManName = (onlineManName.Equals("")) ? "OnlineModeManager" : onlineManName;
            IOnlineModeManager onlineMan = doc.GetProperty(targetOnlineManName) as IOnlineModeManager;

            // 軸銘板マネージャを取得してFuncに渡す
            string axisBankManName = element.GetAttribute("axisbankman");
            // With no axisbankman attribute, the lookup uses the name AxisBankInfoManager.
            string targetAxisBankManName = (axisBankManName.Equals("")) ? "AxisBankInfoManager" : axisBankManName;
            AxisBankInfoManagerImpl axisBankMan = doc.GetProperty(targetAxisBankManName) as AxisBankInfoManagerImpl;

            // This return leaves lastError at the 0 set above, so the caller sees a failure with
            // no error code.
            if ((onlineMan == null) || (axisBankMan == null))
            {
                // ここに来ることはないはず
                return false;
            }

            synthesisObject = new BackupSubFunctionImpl(onlineMan, axisBankMan);

            util = new ParserUtil(doc);

            if (!base.Parse(element))
            {
                return false;
            }

            // Fails with the sub-function's own error code unless both NvLogic and
            // DriveManageLogic were added during the inherited parse.
            if (!((IAddLogic)synthesisObject).CheckSetLogic())
            {
                lastError = ((ILastError)synthesisObject).LastError;
                return false;
            }

            return true;
        }

        #region Private Method
        /// <summary>
        /// エラー情報を取得
        /// </summary>
        /// <param name="errorCode">	エラーコード</param>
        /// <returns></returns>
        private void SetLastError(int errorCode)
        {
            lastError = GetLastError(errorCode);
        }

        /// <summary>
        /// エラー情報を取得
        /// </summary>
        /// <param name="errorCode">	エラーコード</param>
        /// <returns></returns>
        private int GetLastError(int errorCode)
        {
            // Local codes get the offset 0x1BAA0000, for example 0x122 becomes 0x1BAA0122.
            return errorCode + 0x18000000 + 0x3AA0000;
        }
        #endregion
    }
}
