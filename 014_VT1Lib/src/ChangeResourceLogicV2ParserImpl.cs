/*
 * Builds a ChangeResourceLogicV2Impl from an XML element: resman names a ResourceManager2 held by
 * the document, and commandkey is passed through. SetDocument supplies the document and root path
 * and must precede Parse, and the created logic receives the same document. Child swapdata
 * elements are dispatched to ParseSwapData through the table filled in the constructor.
 */
using System;
using System.Xml;
using MEXE02CommonLib;
using VTCommonLib;

namespace VT1Lib
{
    /// <summary>
    /// ChangeResourceLogicV2ParserImplの概要の説明です
    /// </summary>
    public class ChangeResourceLogicV2ParserImpl : Parser2Impl, IDocumentSetter
    {
        // 実関連オブジェクトを保持するハッシュテーブル名
        protected IDocument doc;

        public ChangeResourceLogicV2ParserImpl()
            : base()
        {
            // Registering here means every instance accepts swapdata children. ParseSwapData
            // relies on Parse having created synthesisObject first.
            parseElementTable.Add("swapdata", new ParseElement(ParseSwapData));
        }

        public void SetDocument(IDocument doc)
        {
            this.doc = doc;
            this.xmlRootPath = doc.XmlRootPath;
        }

        // オブジェクトの作成メソッド
        public override bool Parse(XmlElement element)
        {
            // Cleared first so that a failure from an earlier element does not remain.
            this.lastError = 0;

            string resManKey = element.GetAttribute("resman");
            string cmdKey = element.GetAttribute("commandkey");

            if (resManKey.Equals("") || cmdKey.Equals(""))
            {
                SetLastError(Parser2Impl.PARSE_PARAMERTER_NOT_ENOUGH);
                return false;
            }
            else
            {
                // A null lookup reports the missing-parameter code; a wrong type makes the cast
                // throw.
                MEXE02CommonLib.ResourceManager2 resMan = (MEXE02CommonLib.ResourceManager2)doc.GetProperty(resManKey);
                if (resMan == null)
                {
                    SetLastError(Parser2Impl.PARSE_PARAMERTER_NOT_ENOUGH);
                    return false;
                }
                else
                {
                    this.synthesisObject = new ChangeResourceLogicV2Impl(resMan, cmdKey);
                    (this.synthesisObject as ChangeResourceLogicV2Impl).SetDocument(this.doc);
                }
            }

            // Prepared before base.Parse because ParseSwapData parses its values with it.
            this.util = new MEXE02CommonLib.ParserUtil(this.doc);

            return base.Parse(element);
        }

        public override object GetParseSynsesisObject()
        {
            return this.synthesisObject;
        }

        protected virtual bool ParseSwapData(XmlElement element)
        {
            string sData = element.GetAttribute("srcvalue");
            string dData = element.GetAttribute("newvalue");

            // Both srcvalue and newvalue are required; neither is range-checked here.
            if (sData.Equals("") || dData.Equals(""))
            {
                SetLastError(Parser2Impl.PARSE_PARAMERTER_NOT_ENOUGH);
                return false;
            }

            bool ret = (this.synthesisObject as ChangeResourceLogicV2Impl).AddSwapData(util.Int32ParseHex(sData), util.Int32ParseHex(dData));
            if (!ret)
            {
                // A refused pair leaves the logic's own code, not one offset by this parser.
                this.lastError = (this.synthesisObject as ChangeResourceLogicV2Impl).LastError;
            }
            return ret;
        }

        #region 外部のエラーと連携
        private int GetLastError(int errorCode)
        {
            return errorCode + 0x18000000 + 0x02C60000;
        }

        private void SetLastError(int errorCode)
        {
            this.lastError = GetLastError(errorCode);
        }
        #endregion
    }
}
