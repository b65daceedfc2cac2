/*
 * Turns a logic element into a DownloadSuperLogic4Impl. The constructor binds the rangeinfo and
 * range element names to handlers. Parse creates the object and a ParserUtil from the document and
 * then runs the base parser. Each range element adds a table built from its editmans attribute
 * under its no attribute. Once the base parse succeeds, the object checks its own logic.
 * SetDocument must come first, since Parse uses doc.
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
    public class DownloadSuperLogic4ParserImpl : Parser2Impl, IDocumentSetter
    {
        ///////////////////////////////////////////////////////////////////////
        // メンバー変数
        ///////////////////////////////////////////////////////////////////////
        protected IDocument doc;

        public DownloadSuperLogic4ParserImpl()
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
            // A new object is created on every Parse call, so parsing again replaces the earlier
            // result.
            synthesisObject = new DownloadSuperLogic4Impl(doc);
            util = new ParserUtil(doc);

            //親を呼ぶ
            bool ret =  base.Parse(element);
            if(ret)
            {

                // This check runs only if base.Parse succeeded; a failure copies the object's
                // error code unchanged through its ILastError interface.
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
            // util.LastError is cleared first, so that the check after the split reflects only
            // this element.
            util.LastError = 0;
            string sNo = element.GetAttribute("no");
            // A missing or empty no attribute fails with 0x122 + 0x18000000 + 0x25E0000 =
            // 0x1A5E0122.
            if(sNo.Equals(""))
            {
                SetLastError(0x122);
                return false;
            }
            //編集マンのアドレスリストの作成
            string[] editMansList = util.MakeSeparatorArryAsString(element, "editmans");

            // Here an error from util is passed on as it is, without this class's offset.
            if(util.LastError != 0)
            {
                lastError = util.LastError;
                return false;
            }

            //編集マン面のアドレスリストから、編集マン面の取得
            bool ret = ((DownloadSuperLogicImpl)synthesisObject).AddEditManTable(sNo, editMansList);

            // The cast holds because DownloadSuperLogic4Impl derives from DownloadSuperLogicImpl;
            // a failed add copies the object's error code.
            if(!ret)
            {
                lastError = ((DownloadSuperLogicImpl)synthesisObject).LastError;
            }

            return ret;
        }

        private int GetLastError(int errorCode)
        {
            return (errorCode + 0x18000000 + 0x25E0000);
        }
        private void SetLastError(int errorCode)
        {
            this.lastError = GetLastError(errorCode);
        }
    }
}
