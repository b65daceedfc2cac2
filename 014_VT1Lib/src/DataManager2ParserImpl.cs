/*
 * Parses a "dataman" XML element into a DataManager2 and registers it in the document under the
 * element's keyname attribute. The viewlistman attribute names the document property that holds
 * the edit view list manager. SetDocument must be called before Parse, which needs the document
 * and the XML root path copied from it. After registration the base Parse processes the element
 * using a ParserUtil bound to the document.
 */
using System;
using System.Xml;
using MEXE02CommonLib;
using VTCommonLib;


namespace VT1Lib
{
    public class DataManager2ParserImpl : Parser2Impl, IDocumentSetter
    {
        protected IDocument doc;

        public DataManager2ParserImpl()
            : base()
        {
        }

        public void SetDocument(IDocument doc)
        {
            this.doc = doc;
            xmlRootPath = doc.XmlRootPath;
        }

        public override bool Parse(XmlElement element)
        {
            lastError = 0;
            // A wrong element name and a missing or empty attribute both give code 289, which
            // becomes 0x18E40121 here.
            if (element.Name != "dataman")
            {
                // エラー：処理対象のXMLのエレメント名が違う。
                SetLastError(289); // エラーコード：２８９
                return false;
            }
            string viewlistman = element.GetAttribute("viewlistman");
            string keyName = element.GetAttribute("keyname");

            if (viewlistman.Equals("") || keyName.Equals(""))
            {
                // エラー：処理対象のXMLの属性に、”keyname"が指定されていない。
                SetLastError(289);  // エラーコード：２８９
                return false;
            }
            synthesisObject = new DataManager2(doc,viewlistman);
            // If the document refuses the key, its LastError is passed on and the base parse is
            // skipped, though synthesisObject still holds the new manager.
            bool retValue = doc.SetProperty(keyName, synthesisObject);
            if (!retValue)
            {
                lastError = ((ILastError)doc).LastError;
                // エラー情報は引き継ぐ
                return retValue;
            }
            
            util = new ParserUtil(doc);
            retValue = base.Parse(element);
            return retValue;
        }

        public override object GetParseSynsesisObject()
        {
            return synthesisObject;
        }

        private int GetLastError(int errorCode)
        {
            return errorCode + 0x18000000 + 0x00e40000;
        }

        private void SetLastError(int errorCode)
        {
            this.lastError = GetLastError(errorCode);
        }
    }
}
