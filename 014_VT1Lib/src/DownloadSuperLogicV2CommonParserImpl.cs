/*
 * Turns a logic element into a DownloadSuperLogicV2CommonImpl. Handlers for rangeinfo and range
 * elements are registered in the constructor. Parse creates the object and a ParserUtil from the
 * document and runs the base parser. Each range element adds a table from its editmans attribute
 * under its no attribute. After the base parse succeeds, the object validates its own logic.
 * SetDocument must be called before Parse, which uses doc.
 */
using System;
using System.Xml;
using MEXE02CommonLib;
using VTCommonLib;
using MEXE02CommonLib.Util;

namespace VT1Lib
{
    /// <summary>
    /// logicタグをパースするクラス
    /// </summary>
    public class DownloadSuperLogicV2CommonParserImpl : Parser2Impl, IDocumentSetter
    {
        ///////////////////////////////////////////////////////////////////////
        // メンバー変数
        ///////////////////////////////////////////////////////////////////////
        protected IDocument doc;

        public DownloadSuperLogicV2CommonParserImpl()
        {
            parseElementTable.Add("rangeinfo", new ParseElement(ParseRangeInfo));
            parseElementTable.Add("range", new ParseElement(ParseRangeInfoParts));
        }
        public void SetDocument(IDocument doc)
        {
            this.doc = doc;
            this.xmlRootPath = doc.XmlRootPath;
        }
        /// <summary>
        /// パースする
        /// </summary>
        /// <param name="element">エレメント</param>
        /// <returns>成否</returns>
        public override bool Parse(XmlElement element)
        {
            lastError = 0;
            // Every Parse call creates a fresh object, so a second call replaces what the first
            // built.
            synthesisObject = new DownloadSuperLogicV2CommonImpl(doc);
            util = new ParserUtil(doc);

            //親を呼ぶ
            bool ret =  base.Parse(element);
            if(ret)
            {

                // This check runs only when base.Parse succeeded; a failure takes the object's
                // error code unchanged through ILastError.
                ret = ((IAddLogic)synthesisObject).CheckSetLogic();
                if(!ret)
                {
                    lastError = ((ILastError)(IAddLogic)synthesisObject).LastError;
                }
            }
            return ret;
        }
        /// <summary>
        /// 生成されたオブジェクトを返す
        /// </summary>
        /// <returns>My Object</returns>
        public override object GetParseSynsesisObject()
        {
            return synthesisObject;
        }

        /// <summary>
        /// レンジ情報をパースする
        /// </summary>
        /// <param name="element">エレメント</param>
        /// <returns>成否</returns>
        protected virtual bool ParseRangeInfo(XmlElement element)
        {
            //親クラスを呼ぶ
            return base.Parse(element);
        }
        /// <summary>
        /// レンジ情報をパースする
        /// </summary>
        /// <param name="element">レンジ子供</param>
        /// <returns>成否</returns>
        protected virtual bool ParseRangeInfoParts(XmlElement element)
        {
            // util.LastError is reset first, so the check after the split sees only errors from
            // this element.
            util.LastError = 0;
            string sNo = element.GetAttribute("no");
            // A missing or empty no attribute fails with 0x122 + 0x18000000 + 0x3400000 =
            // 0x1B400122.
            if(sNo.Equals(""))
            {
                SetLastError(0x122);
                return false;
            }
            //編集マンのアドレスリストの作成
            string[] editMansList = util.MakeSeparatorArryAsString(element, "editmans");

            // An error from util is passed on as it is, without this class's offset.
            if(util.LastError != 0)
            {
                lastError = util.LastError;
                return false;
            }

            //編集マン面のアドレスリストから、編集マン面の取得
            bool ret = ((DownloadSuperLogic3Impl)synthesisObject).AddEditManTable(sNo, editMansList);

            // The cast holds because DownloadSuperLogicV2CommonImpl derives from
            // DownloadSuperLogic3Impl; a failed add copies the object's error code.
            if(!ret)
            {
                lastError = ((DownloadSuperLogic3Impl)synthesisObject).LastError;
            }

            return ret;
        }

        private int GetLastError(int errorCode)
        {
            return (errorCode + 0x18000000 + 0x3400000);
        }
        private void SetLastError(int errorCode)
        {
            this.lastError = GetLastError(errorCode);
        }
    }
}
