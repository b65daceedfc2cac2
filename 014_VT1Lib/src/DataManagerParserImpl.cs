/*
 * Parses a "dataman" XML element into a plain DataManager, registers it in the document under the
 * keyname attribute, then lets the base Parse handle the element with a VT1ParserUtil. SetDocument
 * must come first, because Parse uses the document and SetDocument copies its XML root path.
 */
using System;
using System.Xml;
using MEXE02CommonLib;
using VTCommonLib;


namespace VT1Lib
{
    public class DataManagerParserImpl : Parser2Impl, IDocumentSetter
    {
        protected IDocument doc;

        public DataManagerParserImpl()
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
            // A wrong element name and an empty keyname both report 289, which becomes 0x182A0121
            // with this class's offset.
            if (element.Name != "dataman")
            {
                // エラー：処理対象のXMLのエレメント名が違う。
                SetLastError(289); // エラーコード：２８９
                return false;
            }
            string keyName = element.GetAttribute("keyname");

            if (keyName.Equals(""))
            {
                // エラー：処理対象のXMLの属性に、”keyname"が指定されていない。
                SetLastError(289);  // エラーコード：２８９
                return false;
            }

            synthesisObject = new DataManager(doc);
            // If the document refuses the key, its own LastError is kept and the base parse is
            // skipped.
            bool retValue = doc.SetProperty(keyName, synthesisObject);
            if (!retValue)
            {
                lastError = ((ILastError)doc).LastError;
                // エラー情報は引き継ぐ
                return retValue;
            }

            util = new VT1ParserUtil(doc);
            retValue = base.Parse(element);
            return retValue;
        }

        public override object GetParseSynsesisObject()
        {
            return synthesisObject;
        }

        private int GetLastError(int errorCode)
        {
            return errorCode + 0x18000000 + 0x002a0000;
        }

        private void SetLastError(int errorCode)
        {
            this.lastError = GetLastError(errorCode);
        }
    }
}
