/*
 * Turns a subfunction XML element into a DownloadSubFunctionImpl. It looks up a data manager and a
 * protocol manager in the document by name, builds the object from them, and lets the base parser
 * process the element. It then has the object check its own logic. SetDocument must be called
 * before Parse, because Parse reads the document held in doc.
 */
using System;
using System.Xml;
using MEXE02CommonLib;
using VTCommonLib;

namespace VT1Lib
{
    /////////////////////////////////////////////////////////////////////////////
    /// <summary>
    /// DownloadSubFunctionParserImplクラス
    /// </summary>
    /// <remarks> DownloadSubFunctionImplをパースするクラスです。</remarks>
    /////////////////////////////////////////////////////////////////////////////
    public class DownloadSubFunctionParserImpl : Parser2Impl,  IDocumentSetter
    {
        ///////////////////////////////////////////////////////////////////////
        // メンバー変数
        ///////////////////////////////////////////////////////////////////////
        protected IDocument doc;

        public DownloadSubFunctionParserImpl()
        {
        }
        /// <summary>
        /// 生成されたオブジェクトを返す
        /// </summary>
        /// <returns>My Object</returns>
        public override object GetParseSynsesisObject()
        {
            return synthesisObject;
        }
        public virtual void SetDocument(IDocument doc)
        {
            this.doc = doc;
            this.xmlRootPath = doc.XmlRootPath;
        }

        public override bool Parse(XmlElement element)
        {
            lastError =0;
            // GetAttribute returns an empty string for a missing attribute, so an absent or empty
            // dataman falls back to DataManager and an absent or empty protocol falls back to
            // ProtocolManager.
            string strDMname = element.GetAttribute("dataman").Equals("") ? "DataManager" : element.GetAttribute("dataman");
            string strPMname = element.GetAttribute("protocol").Equals("") ? "ProtocolManager" : element.GetAttribute("protocol");
            IDataManager dataMan = doc.GetProperty(strDMname) as IDataManager;
            IProtocolManager protoMan  = doc.GetProperty(strPMname) as IProtocolManager;
            // The as casts give null both when no property has that name and when it has another
            // type. Either case sets error 393, stored as 393 + 0x18000000 + 0x3710000 =
            // 0x1B710189.
            if( (dataMan == null) || (protoMan == null) )
            {
                SetLastError(393);
                return false;
            }
            synthesisObject = new DownloadSubFunctionImpl(dataMan,protoMan,doc);
            util = new ParserUtil(doc);

            //親を呼ぶ
            if(! base.Parse(element))
            {
                return false;
            }
            // This check runs only after the base parse has succeeded; on failure lastError takes
            // the object's own code as it is, without this class's offset.
            bool ret = ((DownloadSubFunctionImpl)synthesisObject).CheckSetLogic();
            if(!ret)
            {
                lastError = ((ILastError)synthesisObject).LastError;
            }
            return ret;
        }
        private void SetLastError(int errorCode)
        {
            lastError = GetLastError(errorCode);
        }
        private int GetLastError(int errorCode)
        {
            return (errorCode + 0x18000000 + 0x3710000);
        }
    }
}
