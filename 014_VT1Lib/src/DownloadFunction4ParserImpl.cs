/*
 * Builds a DownloadFunction4Impl from a downloadfunc XML element. Parse checks the element name
 * and its keyname, creates the function, registers it with the document under that key, and then
 * lets the base parser handle the children. Afterwards CheckSetLogic confirms the required logic
 * was attached. Handlers registered for rangeinfo, range and downloadpermitgroup fill the
 * function's edit-manager table and its pid/sid permit table. SetDocument must be called before
 * Parse, because the function, the registration and the permit handler all use doc.
 */
using System;
using System.Xml;
using System.Collections;
using VTCommonLib;
using MEXE02CommonLib;

namespace VT1Lib
{
    public class DownloadFunction4ParserImpl:Parser2Impl,IDocumentSetter
    {
        protected IDocument doc;

        public DownloadFunction4ParserImpl()
        {
            parseElementTable.Add("rangeinfo", new ParseElement(ParseRangeInfo));
            parseElementTable.Add("range", new ParseElement(ParseRangeInfoParts));
            parseElementTable.Add("downloadpermitgroup", new ParseElement(ParseDownloadPermitGroup));
        }

        // ドキュメントをセット
        public void SetDocument(IDocument doc)
        {
            this.doc = doc;
            xmlRootPath = doc.XmlRootPath;
        }

        // エレメント分析
        public override bool Parse(XmlElement element)
        {
            lastError = 0;

            // A wrong element name gives 289; an empty keyname gives 290.
            if (element.Name != "downloadfunc")
            {
                SetLastError(289);
                return false;
            }

            string keyname = element.GetAttribute("keyname");
            if (keyname.Equals(""))
            {
                SetLastError(290);
                return false;
            }

            // ドキュメントから画面コマンド出力用オブジェクトを取得

            synthesisObject = new DownloadFunction4Impl(doc);

            bool ret = doc.AddFunction(keyname, (IFunction)synthesisObject);
            if (!ret)
            {
                // A rejected key takes the document's own error code.
                lastError = ((ILastError)doc).LastError;
                return false;
            }

            util = new ParserUtil(doc);

            ret = base.Parse(element);

            if (ret)
            {
                // Runs only after every child element has been parsed, so logic attached by any
                // child counts.
                ret = ((IAddLogic)(IFunction)synthesisObject).CheckSetLogic();
                if (!ret)
                {
                    lastError = ((ILastError)(IFunction)synthesisObject).LastError;
                }
            }

            return ret;
        }

        // エレメント分析合成物を取得
        public override object GetParseSynsesisObject()
        {
            return synthesisObject;
        }

        // エレメント分析サブメソッ
        protected virtual bool ParseRangeInfo(XmlElement element)
        {
            return base.Parse(element);
        }

        protected virtual bool ParseRangeInfoParts(XmlElement element)
        {
            util.LastError = 0;

            //no取
            string noString = element.GetAttribute("no");
            // The no attribute is required; its string is the key for the edit-manager list.
            if (noString.Equals(""))
            {
                SetLastError(290);
                return false;
            }

            //データ領域EditMan配
            string[] editManKeyTbl = util.MakeSeparatorArryAsString(element, "editmans");
            if (util.LastError != 0)
            {
                lastError = util.LastError;
                return false;
            }

            bool ret = ((DataCommunicationFunctionImpl)synthesisObject).AddEditManTable(noString, editManKeyTbl);
            if (!ret)
            {
                lastError = ((DataCommunicationFunctionImpl)synthesisObject).LastError;
            }
            return ret;
        }
        protected virtual bool ParseDownloadPermitGroup(XmlElement element)
        {
            // Expands the first two datatbl entries, each a low-high range, into every pid/sid
            // combination. For example, pid bounds parsed as 16 and 17 with sid bounds 1 and 2
            // give four pairs, and if the document's system is 16/1, three are stored.
            uint pid = doc.GetSystem().Pid;
            uint sid = doc.GetSystem().Sid;


            ArrayList permitTbl = new ArrayList();

            //データテーブルを取得
            if (element.GetAttribute("datatbl").Equals(""))
            {
                SetLastError(290);
                return false;
            }

            //データ領域EditMan配
            string[] pidSidMaterial = util.MakeSeparatorArryAsString(element, "datatbl");

            try
            {
                // A dash at position 0 or a missing dash gives 2562. Any exception, such as fewer
                // than two entries or an unparsable bound, is caught into the same code.
                if ((pidSidMaterial[0].IndexOf("-") > 0) && (pidSidMaterial[1].IndexOf("-") > 0))
                {
                    string[] pidString = pidSidMaterial[0].Split('-');
                    string[] sidString = pidSidMaterial[1].Split('-');

                    uint limitLow = util.UInt32ParseHex(pidString[0]);
                    uint limitHigh = util.UInt32ParseHex(pidString[1]);
                    uint limitSidLow = util.UInt32ParseHex(sidString[0]);
                    uint limitSidHigh = util.UInt32ParseHex(sidString[1]);

                    for (uint count = limitLow; count <= limitHigh; count++)
                    {
                        for (uint countSid = limitSidLow; countSid <= limitSidHigh; countSid++)
                        {
                            Hashtable seriTable = new Hashtable();
                            seriTable.Add("pid", count);
                            seriTable.Add("sid", countSid);
                            // The document's own pair is left out, because DoFunction looks in
                            // this table only when the target's pid or sid differs.
                            if ((count != pid) || (countSid != sid))
                            {
                                permitTbl.Add(seriTable);
                            }
                        }
                    }
                    ((DownloadFunction4Impl)synthesisObject).SetDownloadPermitTbl(permitTbl);

                }
                else
                {
                    SetLastError(2562);
                    return false;
                }
                return true;
            }
            catch
            {
                SetLastError(2562);
                return false;

            }

        }
        // 個別のエラーコードを共通エラーにラッピング
        private int GetLastError(int errorCode)
        {
            // The offset 442957824 (0x1A670000) leaves the low 16 bits zero; for example, 290
            // becomes 442958114.
            return (errorCode + 402653184 + 40304640);
        }

        // 個別のエラーコードを共通エラーにラッピング
        private void SetLastError(int errorCode)
        {
            lastError = GetLastError(errorCode);
        }

    }
}
