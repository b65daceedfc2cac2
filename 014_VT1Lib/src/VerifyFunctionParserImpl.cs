/*
 * Parses a <verifyfunc> element into a VerifyFunctionImpl, registers it in the document as a
 * function under keyname, and then fills it from child elements that the base dispatcher routes
 * through parseElementTable. <rangeinfo> only re-enters the dispatcher so that its nested <range>
 * children are reached. Each <range> adds an edit-man table keyed by its no attribute, and
 * <downloadpermitgroup> expands a PID range and a SID range into a permit table. Once every child
 * succeeds, CheckSetLogic confirms that the function is fully set up. SetDocument must be called
 * before Parse.
 */
using System;
using System.Windows.Forms;
using System.Collections;
using MEXE02CommonLib;
using System.Xml;

namespace VT1Lib
{
    //検証機能パーサ実装
    //
    //<verifyfunc>セットタグターゲット
    //----------------------------------------------------------------------------
    public class VerifyFunctionParserImpl : Parser2Impl, IDocumentSetter
    {
        protected IDocument doc = null;

        //コンストラクタ
        public VerifyFunctionParserImpl()
        {
            // All three handlers write into synthesisObject, so they only work while Parse is
            // running on the <verifyfunc> element that created it.
            parseElementTable.Add("rangeinfo", new ParseElement(this.ParseRangeInfo));                  //<rangeinfo[編集禁止]>開始
            parseElementTable.Add("range", new ParseElement(this.ParseRangeInfoParts));                   //<range⊃<editmans>
            parseElementTable.Add("downloadpermitgroup", new ParseElement(this.ParseDownloadPermitGroup));      //<downloadpermitgroup
        }

        //ドキュメントセット
        public void SetDocument(IDocument doc)
        {
            this.doc = doc;
            this.xmlRootPath = doc.XmlRootPath;
        }

        public override bool Parse(XmlElement element)
        {
            lastError = (int)ParserMessages.NOT_ERROR;

            if (element.Name != "verifyfunc")
            {//<verifyfunc>じゃない
                SetLastError(289);
                return false;
            }

            //属性読み取り
            string keyName = element.GetAttribute("keyname");
            if (keyName.Equals(""))
            {
                //属性が不正
                SetLastError((int)ParserMessages.ERROR_ATTRIBUTE);
                return false;
            }

            //検証機能実装作成、Documentにセット
            synthesisObject = new VerifyFunctionImpl(doc);
            // Registration happens before the children are parsed, so a function whose children
            // later fail stays registered in the document.
            bool check = doc.AddFunction(keyName, (IFunction)synthesisObject);
            if (check == false)
            {
                lastError = doc.LastError;
                return false;
            }

            #region ロジック作成＆登録
            util = new ParserUtil(doc);
            check = base.Parse(element);
            // The setup check runs only when every child parsed; its failure code comes from the
            // function itself, not from this parser.
            if (check == true)
            {
                //ロジック設定状態チェック
                check = ((IAddLogic)((IFunction)synthesisObject)).CheckSetLogic();
                if (check == false)
                {
                    //チェック結果不正
                    lastError = ((IFunction)synthesisObject).LastError;
                }
            }
            #endregion

            return check;
        }

        //合致したロジック取得IF
        public override object GetParseSynsesisObject()
        {
            return synthesisObject;
        }

        //以下”特定”パーサ
        //<rangeinfo[編集禁止]>パース（レベルごとに「相対」パースに注意）
        protected virtual bool ParseRangeInfo(XmlElement element)
        {
            // Re-entering the dispatcher here lets <range> children reach ParseRangeInfoParts; no
            // attributes of <rangeinfo> itself are read.
            return base.Parse(element);
        }

        //<range⊃<editmans>パース
        protected virtual bool ParseRangeInfoParts(XmlElement element)
        {
            //”属性”読み取り、やりかた、[属性]属性名または（タグ名）属性名
            string noVal = element.GetAttribute("no");
            if (noVal.Equals(""))
            {
                //属性が不正
                SetLastError((int)ParserMessages.ERROR_ATTRIBUTE);
                return false;
            }

            //”踏みチェック受信テーブル名”テーブル作成
            string[] receiveRefArry = util.MakeSeparatorArryAsString(element, "editmans");
            // The editmans attribute is split into strings by util, which reports its own parse
            // errors through util.LastError.
            if (util.LastError != (int)ParserMessages.NOT_ERROR)
            {
                //パース結果不正
                lastError = util.LastError;
                return false;
            }

            // The table is keyed by the no attribute text as given; a rejected entry passes the
            // function's LastError through.
            bool ret = ((DataCommunicationFunctionImpl)synthesisObject).AddEditManTable(noVal, receiveRefArry);
            if (ret == false)
            {
                lastError = ((DataCommunicationFunctionImpl)synthesisObject).LastError;
            }
            return ret;
        }

        //<downloadpermitgroup[編集禁止]>パース
        protected virtual bool ParseDownloadPermitGroup(XmlElement element)
        {
            ArrayList pidArryList = new ArrayList();

            String PIDAttr = element.GetAttribute("datatbl");
            if (PIDAttr.Equals(""))
            {
                //属性が不正
                SetLastError((int)ParserMessages.ERROR_ATTRIBUTE);
                return false;
            }

            //DLPID,SIDの不正チェック
            string[] PIDArr = util.MakeSeparatorArryAsString(element, "datatbl");
            try
            {
                // Fewer than two items throws IndexOutOfRangeException inside the try, so it ends
                // as local code 2562, the same as a malformed range.
                if (PIDArr[0].IndexOf("-") > 0 && PIDArr[1].IndexOf("-") > 0)
                {
                    string[] RangePID = PIDArr[0].Split('-');
                    string[] RangeSID = PIDArr[1].Split('-');

                    UInt32 PIDMin = util.UInt32ParseHex(RangePID[0]);
                    UInt32 PIDMax = util.UInt32ParseHex(RangePID[1]);

                    UInt32 SIDMin = util.UInt32ParseHex(RangeSID[0]);
                    UInt32 SIDMax = util.UInt32ParseHex(RangeSID[1]);

                    //PID/SID毎の配列を作成
                    for (UInt32 pid = PIDMin; pid <= PIDMax; pid++)
                    {
                        // Together with the outer loop, this adds every PID/SID pair with PID
                        // outermost: bounds parsed as 1-2 and 5-6 give four tables, (1,5), (1,6),
                        // (2,5), (2,6). A low bound above its high bound adds nothing, and the
                        // possibly empty list is still passed on.
                        for (UInt32 sid = SIDMin; sid <= SIDMax; sid++)
                        {
                            Hashtable SIDtbl = new Hashtable();

                            SIDtbl.Add("pid", pid);
                            SIDtbl.Add("sid", sid);
                            pidArryList.Add(SIDtbl);
                        }
                    }
                    ((VerifyFunctionImpl)synthesisObject).SetDownloadPermitTbl(pidArryList);
                }
                else
                {
                    //Attr不正
                    SetLastError(2562);
                    return false;
                }
                return true;
            }
            catch
            {
                //Attr不正
                SetLastError(2562);
                return false;
            }
        }

        //エラーコード設定
        private int GetLastError(int errorCode)
        {
            return errorCode + 402653184 + 9830400;
        }
        private void SetLastError(int errorCode)
        {
            lastError = GetLastError(errorCode);
        }
    }
}
