/*
 * Builds an AxisBankInfoManagerImpl from XML. Parse creates the manager and registers it in the
 * document under keyname before any child is read, then the base parser reads the element; the
 * constructor registers ParseBankInfo for bankinfo and ParseAxisnumInfo for axisnuminfo elements.
 * Each bankinfo adds a named bank list and each axisnuminfo maps an axis count to bank keys, so
 * the order in which ParseBankInfo runs fixes the axis index. SetDocument must run before Parse.
 */
using MEXE02CommonLib;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;

namespace VT1Lib
{
    public class AxisBankInfoManagerParserImpl : Parser2Impl, IDocumentSetter
    {
        private IDocument doc;
        public AxisBankInfoManagerParserImpl()
        {
            this.parseElementTable.Add("bankinfo", new ParseElement(ParseBankInfo));
            this.parseElementTable.Add("axisnuminfo", new ParseElement(ParseAxisnumInfo));
        }

        public void SetDocument(IDocument doc)
        {
            this.doc = doc;
            this.xmlRootPath = doc.XmlRootPath;
        }

        public override bool Parse(XmlElement element)
        {
            // Created before the keyname check, so synthesisObject is replaced even when Parse
            // then fails.
            this.synthesisObject = new AxisBankInfoManagerImpl();
            string keyName = element.GetAttribute("keyname");
            if (keyName.Equals(""))
            {
                SetLastError(290);
                return false;
            }
            if (!doc.SetProperty(keyName, this.synthesisObject))
            {
                lastError = ((ILastError)doc).LastError;
                return false;
            }

            util = new ParserUtil(doc);
            return base.Parse(element);
        }

        protected virtual bool ParseBankInfo(XmlElement element)
        {
            string bankString = element.GetAttribute("bankno");
            string keyString = element.GetAttribute("axiskey");
            if (bankString.Equals("") || keyString.Equals(""))
            {
                SetLastError(290);
                return false;
            }

            // bankno is a '|' separated list and empty pieces are dropped, e.g. "0||2|" gives
            // ["0", "2"].
            string[] bankArray = bankString.Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries);
            List<int> addList = new List<int>();
            int currentBankno = -1;

            // All stops at the first piece that is not an int, so e.g. "1|x|3" fails with 290 and
            // nothing is added to the manager.
            if (!bankArray.All(str =>
                {
                    bool ret = Int32.TryParse(str, out currentBankno);
                    addList.Add(currentBankno);
                    return ret;
                }))
            {
                SetLastError(290);
                return false;
            }

            bool ok = ((AxisBankInfoManagerImpl)this.synthesisObject).AddAxisBankInfo(keyString, addList);
            if (!ok)
            {
                SetLastError(865);
            }
            return ok;
        }

        protected virtual bool ParseAxisnumInfo(XmlElement element)
        {
            string numAxisString = element.GetAttribute("numaxis");
            string keyString = element.GetAttribute("bankkey");
            int axisNum = -1;
            if (keyString.Equals("") || !Int32.TryParse(numAxisString, out axisNum))
            {
                SetLastError(290);
                return false;
            }
            // Unlike bankno, empty pieces are kept here, e.g. "A||B" gives ["A", "", "B"].
            List<string> key = keyString.Split('|').ToList();
            bool ok = (this.synthesisObject as AxisBankInfoManagerImpl).AddAxisNumToBanksInfo(axisNum, key);

            if (!ok)
            {
                SetLastError(865);
            }
            return ok;
        }

        private int GetLastError(int errorCode)
        {
            return errorCode + 0x18000000 + 0x035E0000;
        }

        private void SetLastError(int errorCode)
        {
            lastError = GetLastError(errorCode);
        }
    }
}
