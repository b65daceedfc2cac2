/*
 * Parses a compatibility-check element into a CompatibilityCheckLogic2Impl. It reads the keyname,
 * protman and commandky attributes and fails with local error 290 if any of them is empty. It
 * fetches the named protocol manager from the document, creates the check object, and parses the
 * child elements through Parser2Impl. Children named generalcommand go to ParseGeneralCommand,
 * which uses the same protocol manager. Parsing succeeds only if at least one check logic ended up
 * registered on the object.
 */
using System;
using System.Xml;
using VTCommonLib;
using MEXE02CommonLib;

namespace VT1Lib
{
	public class CompatibilityCheckLogic2ParserImpl : Parser2Impl 
        ,IDocumentSetter
    {

        protected IDocument doc=null;
        protected IProtocolManager protMan = null;
        

        /// <summary>
        /// The handler is registered under generalcommand in the inherited parseElementTable when
        /// the object is constructed, so it exists before any Parse call.
        /// </summary>
        public CompatibilityCheckLogic2ParserImpl()
		{
            // エレメント登録
            parseElementTable.Add("generalcommand", new ParseElement(ParseGeneralCommand));
        }
        //*******************************************************
        //				IDocumentSetterメソッド
        //*******************************************************

        public void SetDocument(IDocument doc)
        {
            this.doc = doc;
            xmlRootPath = doc.XmlRootPath;
        }

        //*******************************************
        //    解析処理
        //*******************************************

        public override bool Parse(XmlElement element)
        {
            //
            // メンバ初期化
            //
            lastError = 0;

            // runtime属性解析
            string keyname = element.GetAttribute("keyname");
            string protmanname = element.GetAttribute("protman");   // プロトコルマネージャ名取得
            // GetAttribute returns an empty string for an absent attribute, so a missing attribute
            // and an empty one both fail the check below.
            string cmdkey = element.GetAttribute("commandky");


            if (keyname.Equals("") || protmanname.Equals("") || cmdkey.Equals(""))
            {
                // 290 is 0x122, so the recorded code is 0x1A5A0122.
                SetLastError(290);
                return false;
            }
            // protMan has to be assigned before base.Parse runs, because ParseGeneralCommand hands
            // this field to VT1ParserUtil.
            protMan = (IProtocolManager)doc.GetProperty(protmanname);    // モジュールコアからプロトコルマネージャ取得
            synthesisObject = new CompatibilityCheckLogic2Impl(protMan, cmdkey);

            util = new ParserUtil(doc);

            // 子解析を実行
            bool ret = base.Parse(element);
            if (ret)
            {
                // 組み立てロジックの組み込みチェックを行う
                ret = ((IAddLogic)synthesisObject).CheckSetLogic();
                // CheckSetLogic sets no error code itself, so the code copied below is whatever
                // the check object last recorded, or 0 if it recorded nothing.
                if (!ret)
                {
                    lastError = (int)(((ILastError)(IAddLogic)synthesisObject).LastError);
                }
            }
            return ret;
        }
        //*******************************************
        //     IFactory メソッド
        //*******************************************
        public override object GetParseSynsesisObject()
        {
            return synthesisObject;
        }
        #region プライベート メソッド

        protected virtual bool ParseGeneralCommand(XmlElement element)
        {
            // 解析
            VT1ParserUtil vt1Util = new VT1ParserUtil(doc);
            // The command is parsed against the protocol manager fetched in Parse. On failure,
            // that utility's error code replaces this parser's.
            bool ret = vt1Util.ParseGeneralCommand(element, protMan);

            if (!ret)
            {
                lastError = vt1Util.LastError;
            }
            return ret;
        }

        //--------------------------------
        //	コマンドエラーコード算出
        //--------------------------------
        private int GetLastError(int errorCode)
        {
            // The base is 0x1A5A0000.
            return errorCode + 0x18000000 + 0x025A0000;
        }
        //--------------------------------
        // エラーコード登録
        //--------------------------------
        private void SetLastError(int errorCode)
        {
            lastError = GetLastError(errorCode);
        }
        #endregion


    }
}
