/*
 * Parses the XML that configures a SetDriveNoFunctionImpl. SetDocument must run first, since Parse
 * builds its ParserUtil from the document. Parse checks the keyname attribute, creates a new
 * function object and hands the element to the base parser. The setparam and outctl handlers then
 * fill in that object's number table and target control name, and GetParseSynsesisObject returns
 * the object.
 */
using System;
using MEXE02CommonLib;
using System.Xml;

namespace EditLib
{
    public class SetDriveNoFunctionParserImpl :
        ParserImpl,
        IDocumentSetter
    {
        protected IDocument doc;
        protected SetDriveNoFunctionImpl setDrvNoFunc;

        public SetDriveNoFunctionParserImpl() : base()
        {
            // Registers the two handlers under the names setparam and outctl; both write into
            // setDrvNoFunc, which only Parse creates.
            this.parseElementTable.Add("setparam",
                new ParseElement(this.ParseSetParam));
            this.parseElementTable.Add("outctl",
                new ParseElement(this.ParseSetOutCtl));
        }

        #region IDocumentSetter メンバ

        public void SetDocument(IDocument doc)
        {
            this.doc = doc;
            xmlRootPath = doc.XmlRootPath;
        }

        #endregion

        #region IParser メンバ

        public override bool Parse(XmlElement element)
        {
            // GetAttribute returns an empty string for an absent attribute, so a missing keyname
            // and an empty one both fail, with 290 + 134217728 + 1638400 = 135856418.
            lastError = 0;

            //KeyName属性の取得と0文字の確認
            if (element.GetAttribute("keyname").Equals(""))
            {
                //Keyname属性が空はエラー
                SetLastError(290);
                return false;
            }

            setDrvNoFunc = new SetDriveNoFunctionImpl();
            util = new ParserUtil(doc);

            return base.Parse(element);
        }

        public override object GetParseSynsesisObject()
        {
            return setDrvNoFunc;
        }

        #endregion

        protected virtual bool ParseSetParam(XmlElement element)
        {
            //datatbl属性の取得
            if (element.GetAttribute("datatbl").Equals(""))
            {
                //datatbl=""はエラー
                SetLastError(290);
                return false;
            }
            // A failed conversion takes its error from ParserUtil instead of this parser's own
            // code.
            int[] dataTbl = util.MakeArray(element, "datatbl");
            if (dataTbl == null)
            {
                lastError = util.LastError;
                return false;
            }

            //登録
            setDrvNoFunc.SetDataTbl(dataTbl);

            return true;
        }

        protected virtual bool ParseSetOutCtl(XmlElement element)
        {
            //指定文字列の取得
            string drvNoOutCtlName = element.GetAttribute("name");
            if (drvNoOutCtlName.Equals(""))
            {
                SetLastError(290);
                return false;
            }

            //登録
            setDrvNoFunc.SetOutCtlName(drvNoOutCtlName);

            return true;
        }

        private int GetLastError(int errorCode)
        {
            return errorCode + 134217728 + 1638400;
        }

        private void SetLastError(int errorCode)
        {
            lastError = GetLastError(errorCode);
        }
    }
}
