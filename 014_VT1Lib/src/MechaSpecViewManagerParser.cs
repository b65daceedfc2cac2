/*
 * Builds a MechaSpecViewManager from a mechspcviewmngr XML element and stores it in the document
 * under the element's keyname attribute. Parse creates the manager and hands the element to the
 * base parser, and the constructor registers handlers for the regconvert and regexs tags. Each
 * regexs entry binds a pattern string to a non-public method of the manager. ParseRegConvert
 * passes the collected table to the manager. SetDocument must be called before Parse, because the
 * manager, the parser utility and error reporting all use the document.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml;
using MEXE02CommonLib;
using System.Reflection;
using System.Text.RegularExpressions;

namespace VT1Lib
{
    public class MechaSpecViewManagerParser : Parser3Impl, IDocumentSetter
    {
        protected IDocument doc;
        /// <summary>
        /// Pattern-to-converter table that ParseRegexs fills; Parse resets it, and so does the
        /// start of each regconvert element.
        /// </summary>
        protected Dictionary<string, Func<Match, string>> regexs;

        public MechaSpecViewManagerParser()
        {
            ClearError();

            parseElementTable.Add("regconvert", new ParseElement(ParseRegConvert));
            parseElementTable.Add("regexs", new ParseElement(ParseRegexs));
        }

        protected virtual bool ParseRegConvert(XmlElement element)
        {
            regexs = new Dictionary<string, Func<Match, string>>();
            bool ret = base.Parse(element);

            //親タグの作成したオブジェクトへ登録
            MechaSpecViewManager obj = synthesisObject as MechaSpecViewManager;
            if (obj != null)
            {
                // Hands the table to the manager; if synthesisObject is not a
                // MechaSpecViewManager, nothing is registered.
                obj.SetRegexFunction(regexs);
            }

            return ret;
        }

        protected virtual bool ParseRegexs(XmlElement element)
        {
            string name = element.Name;
            Dictionary<string, Parser3Param<string>> xmlStr = new Dictionary<string, Parser3Param<string>>() {
                {"regular", new Parser3Param<string>(true)},
                {"method", new Parser3Param<string>(true)}
            };

            if (!XmlTagAnalysis(name, element, true, (Dictionary<string, Parser3Param<int>>)null, xmlStr, delegate(StringBuilder sb)
            {
                // Looks up a private or protected instance method on the manager's runtime type by
                // the method attribute; if there is no such method, or its signature is not
                // Func<Match, string>, CreateDelegate throws.
                MethodInfo func = synthesisObject.GetType().GetMethod(xmlStr["method"].Value, BindingFlags.Instance | BindingFlags.NonPublic);
                Func<Match, string> f = (Func<Match, string>)Delegate.CreateDelegate(typeof(Func<Match, string>), synthesisObject, func);
                // A repeated regular value makes Dictionary.Add throw.
                regexs.Add(xmlStr["regular"].Value, f);
                return true;
            }))
            {
                return false;
            }
            return true;
        }

        public override bool Parse(XmlElement element)
        {
            lastError = 0;
            if (element.Name != "mechspcviewmngr")
            {
                return false;
            }

            //生成するオブジェクトのキー名
            string objName = element.GetAttribute("keyname");
            if (objName.Equals(""))
            {
                // An empty or absent keyname fails with code 290 plus the offsets from
                // GetLastError.
                SetLastError(290);
                return false;
            }

            //初期化
            regexs = new Dictionary<string, Func<Match, string>>();

            synthesisObject = new MechaSpecViewManager(doc);
            util = new ParserUtil(doc);

            bool ret = base.Parse(element);
            if (!ret)
            {
                // When the base parser or SetProperty fails, the error code is taken from the
                // document.
                lastError = doc.LastError;
                return ret;
            }

            ret = doc.SetProperty(objName, synthesisObject);
            if (!ret)
            {
                lastError = doc.LastError;
                return ret;
            }

            return ret;
        }

        #region IDocumentSetter メンバ

        public void SetDocument(IDocument doc)
        {
            this.doc = doc;
        }

        #endregion

        public virtual void ClearError()
        {
            lastError = 0;
        }


        /// <summary>
        /// Adds two fixed offsets to the local code, so 290 becomes 447807778.
        /// </summary>
        private int GetLastError(int errorCode)
        {
            return errorCode +
                   402653184 +
                   45154304;
        }

        private void SetLastError(int errorCode)
        {
            lastError = GetLastError(errorCode);
        }
    }
}
