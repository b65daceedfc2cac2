/*
 * Builds an OnlineDataManageLogic from an XML element and dispatches its child elements by name to
 * three handlers. Parse checks the keyname attribute, creates a fresh logic object, and lets the
 * base parser walk the children. A loadlogic child loads a logic object through a separately
 * created parser and hands it to AddLogic. Online and offline children look up, by name, edit data
 * managers already stored in the document. SetDocument must run before Parse, because every
 * handler reads from the document.
 */
using System;
using System.Collections;
using System.Xml;
using MEXE02CommonLib;

namespace VT1Lib
{
    public class OnlineDataManageLogicParserImpl : ParserImpl, IDocumentSetter
    {
        protected IDocument doc;
        protected OnlineDataManageLogic onlineDataManLgc;


        public OnlineDataManageLogicParserImpl()
        {
            // Each entry ties a child element name to the handler that parses it.
            parseElementTable.Add("loadlogic", new ParseElement(ParseLoadLogic));
            parseElementTable.Add("online", new ParseElement(ParseOnline));
            parseElementTable.Add("offline", new ParseElement(ParseOffline));
        }

        /// <summary>
        /// 解析オブジェクトの全てを管理している、ドキュメントをセットする
        /// </summary>
        /// <param name="doc"></param>
        public void SetDocument(IDocument doc)
        {
            this.doc = doc;
            this.xmlRootPath = doc.XmlRootPath;
        }

        /// <summary>
        /// XML要素を解析し、OnlineDataManageLogicインスタンスを作成します
        /// </summary>
        /// <param name="element"></param>
        /// <returns></returns>
        public override bool Parse(XmlElement element)
        {
            // This check runs before lastError is reset, so a failure here sets a new code while a
            // success clears any earlier one.
            if (element.GetAttribute("keyname").Equals(""))
            {
                SetLastError(ErrorMessageManager.ERR_NOTNAME);
                return false;
            }
            this.lastError = 0;

            // A new logic object is created on each Parse call, so GetParseSynsesisObject returns
            // the one from the latest parse.
            this.onlineDataManLgc = new OnlineDataManageLogic();

            util = new ParserUtil(doc);

            return base.Parse(element);
        }

        /// <summary>
        /// OnlineDataManageLogicインスタンスを戻します
        /// </summary>
        /// <returns></returns>
        public override object GetParseSynsesisObject()
        {
            return this.onlineDataManLgc;
        }

        //=================

        protected virtual bool ParseLoadLogic(XmlElement element)
        {
            string loadasmname = element.GetAttribute("logicassembly");
            string loadcls = element.GetAttribute("logicclass");
            string onlineDataManLgcKeyname = element.GetAttribute("keyname");

            if (onlineDataManLgcKeyname.Equals(""))
            {
                SetLastError(ErrorMessageManager.ERR_NOTNAME);
                return false;
            }
            // The class is created from its assembly and class names, given the document, and then
            // parsed from this same element. Its own attributes therefore sit alongside
            // logicassembly and logicclass.
            object load = (object)AssemblyManager.GetInstance().CreateInstance(loadasmname, loadcls);
            ((IDocumentSetter)load).SetDocument(doc);
            if (!((IParser)load).Parse(element))
            {
                // The loaded parser's own error code is passed on unchanged.
                this.lastError = ((IParser)load).LastError;
                return false;
            }
            object iload = ((IParser)load).GetParseSynsesisObject();
            // The parsed object becomes the updater that both reflection methods use.
            this.onlineDataManLgc.AddLogic(onlineDataManLgcKeyname, iload);
            return true;
        }

        protected virtual bool ParseOnline(XmlElement element)
        {
            string dataManName = element.GetAttribute("dataman");
            if (dataManName.Equals(""))
            {
                SetLastError(ErrorMessageManager.ERR_NOTNAME);
                return false;
            }
            // The named manager must already be stored in the document, so the dataman element
            // that creates it has to be parsed before this one.
            EditDataManagerImpl dataMan =
                (EditDataManagerImpl)doc.GetProperty(dataManName);
            this.onlineDataManLgc.SetOnlineDataMan(dataMan);
            return true;
        }
        protected virtual bool ParseOffline(XmlElement element)
        {
            try
            {
                string dataManName = element.GetAttribute("dataman");
                // gids holds a separated list of numbers; for example, the strings "1" and "2"
                // become the ints 1 and 2 in the loop below.
                ArrayList strGidVal = util.MakeSeparatorArryAsArrayList(element, "gids");
                if (dataManName.Equals("") || (strGidVal == null))
                {
                    SetLastError(ErrorMessageManager.ERR_NOTNAME);
                    return false;
                }
                ArrayList gidVal = new ArrayList();
                foreach (string str in strGidVal)
                {
                    // A non-numeric entry throws here and is reported as ERR_XMLORG by the catch
                    // below.
                    int i = int.Parse(str);
                    gidVal.Add(i);
                }
                EditDataManagerImpl dataMan =
                    (EditDataManagerImpl)doc.GetProperty(dataManName);
                onlineDataManLgc.SetOfflineDataMan(dataMan, gidVal);
                return true;
            }
            catch
            {
                SetLastError(ErrorMessageManager.ERR_XMLORG);
                return false;
            }
        }

        //***************************
        //共通メソッド
        private int GetLastError(int errorCode)
        {
            // Uses the parser's own logic-type offset, so this parser's codes differ from those of
            // the logic object it builds.
            return errorCode + (int)ModuleNumber.BROWSER + (int)LogicType.DMAN_PARSER;
        }

        private void SetLastError(int errorCode)
        {
            this.lastError = GetLastError(errorCode);
        }
        //***************************
    }
}
