/*
 * Builds a mode-aware wave view data manager from a "viewdata" XML element and fills it from the
 * element's children. Parse wraps the data manager named by dataname and attaches a command-set
 * logic. It registers the result in the document under keyname and only then runs the base parse,
 * so the handlers below can cast synthesisObject to ExWaveViewDataManagerWithMode. A "mode"
 * element adds a mode and parses its children with isModeSetting raised, which sends logics loaded
 * by ParseLoadLogic into that mode's table instead of the common one. SetDocument has to be called
 * before Parse, since Parse relies on doc.
 */
using System;
using System.Xml;

using MEXE02CommonLib;

namespace WaveLib
{
    public class ExWaveViewDataManager2WithModeParserImpl
        : Parser2Impl, IDocumentSetter
    {
        /// <summary>
        /// True only while ParseMode is parsing the children of a mode element; ParseMode clears it
        /// on every exit path, so loadlogic elements outside a mode go to AddLogic.
        /// </summary>
        protected bool isModeSetting = false;

        protected IDocument doc;
        public ExWaveViewDataManager2WithModeParserImpl()
            : base()
        {
            // Registers handlers keyed by child element name; these four are added on top of
            // whatever the base constructor registered.
            parseElementTable.Add("mode", new ParseElement(ParseMode));
            parseElementTable.Add("modedef", new ParseElement(ParseModedef));
            parseElementTable.Add("datadef", new ParseElement(ParseDataDef));
            parseElementTable.Add("eventtofunctionkey", new ParseElement(ParseEventToFunctionKey));
        }

        #region IDocumentSetter メンバ

        public void SetDocument(IDocument doc)
        {
            this.doc = doc;
            this.xmlRootPath = doc.XmlRootPath;
        }

        #region IParser メンバー
        /// <summary>
        /// Xml要素をパースして、合成オブジェクトを取得します
        /// </summary>
        /// <param name="element">Xml要素オブジェクト</param>
        /// <returns>処理結果</returns>
        public override bool Parse(XmlElement element)
        {            
            lastError = 0;
            // Any other element name fails with code 289, which is stored as 289 + 268435456 +
            // 8978432 = 277414177.
            if (element.Name != "viewdata")
            {
                SetLastError(289);
                return false;
            }
            string keyName = element.GetAttribute("keyname");
            string dataName = element.GetAttribute("dataname");
            if (keyName.Equals("") || dataName.Equals(""))
            {
                SetLastError(290);
                return false;
            }
            
            // The data manager is looked up by dataname among the document's properties, so it
            // must have been registered before this element is parsed; the cast requires that
            // object to implement IWaveDataManager.
            IWaveDataManager dataMan = (IWaveDataManager)doc.GetProperty(dataName);
            ExWaveViewDataManagerWithMode waveDataMan = new ExWaveViewDataManagerWithMode(dataMan);

            WaveCmdSetLogic cmdSetLgc = new WaveCmdSetLogic(dataMan, waveDataMan);

            // The command logic is attached before registration; if SetLogic fails, nothing is
            // stored under keyname and the wrapper's own error code is passed on.
            bool ret = waveDataMan.SetLogic(cmdSetLgc);
            if (!ret)
            {
                lastError = waveDataMan.LastError;
                return ret;
            }

            ret = doc.SetProperty(keyName, waveDataMan);
            if (!ret)
            {
                lastError = doc.LastError;
                return ret;
            }

            // synthesisObject must be set before base.Parse, because the handlers for child
            // elements cast it to ExWaveViewDataManagerWithMode.
            synthesisObject = waveDataMan;
            util = new ParserUtil(doc);
            ret = base.Parse(element);
            return ret;
        }

        protected virtual bool ParseMode(XmlElement element)
        {
            isModeSetting = true;

            int mode;
            // An empty or non-numeric mode attribute fails TryParse and is reported as 290, unlike
            // ParseModedef, which uses 864 for a non-numeric value.
            if (!int.TryParse(element.GetAttribute("mode"), out mode))
            {
                SetLastError(290);
                isModeSetting = false;
                return false;
            }

            // AddMode also makes this mode the current one, so logics loaded by the nested parse
            // below go into its table; a mode number that was already added fails with the
            // manager's error.
            if (!((ExWaveViewDataManagerWithMode)synthesisObject).AddMode(mode))
            {
                lastError = ((ExWaveViewDataManagerWithMode)synthesisObject).LastError;
                isModeSetting = false;
                return false;
            }

            bool ret = base.Parse(element);
            isModeSetting = false;
            return ret;
        }

        protected virtual bool ParseModedef(XmlElement element)
        {
            // The default mode is only recorded here; it is applied when the manager first
            // initializes its data and calls ChangeMode with it, which needs a mode element with
            // the same number.
            string mode = element.GetAttribute("mode");
            if (mode.Equals(""))
            {
                SetLastError(290);
                return false;
            }

            int defaultMode;
            if (!int.TryParse(mode,  out defaultMode))
            {
                SetLastError(864);
                return false;
            }

            ((ExWaveViewDataManagerWithMode)synthesisObject).SetDefaultMode(defaultMode);

            return true;
        }


        protected override bool ParseLoadLogic(XmlElement element)
        {
            string asmName = element.GetAttribute("logicassembly");
            string className = element.GetAttribute("logicclass");
            string keyName = element.GetAttribute("keyname");

            if (keyName.Equals(""))
            {
                SetLastError(290);
                return false;
            }

            // The logic object is created from the logicassembly and logicclass attributes and
            // must implement both IDocumentSetter and IParser, as the casts below assume; the
            // document is set first so the logic's own parser can use it.
            object logic = AssemblyManager.GetInstance().CreateInstance(asmName, className);
            // ドキュメント設定
            ((IDocumentSetter)logic).SetDocument(doc);

            // ロジックパーサでパース
            if (!((IParser)logic).Parse(element))
            {
                lastError = ((IParser)logic).LastError;
                return false;
            }
            // ロジック合成オブジェクトの取得
            object syn = ((IParser)logic).GetParseSynsesisObject();

            // Inside a mode element the logic goes into that mode's table and is only applied when
            // ChangeMode switches to that mode; outside, it is added directly to the manager.
            if (isModeSetting)
            {
                ((ExWaveViewDataManagerWithMode)synthesisObject).AddLogicByMode(keyName, syn);
            }
            else
            {
                ((ExWaveViewDataManagerWithMode)synthesisObject).AddLogic(keyName, syn);
            }

            return true;
        }

        protected virtual bool ParseDataDef(XmlElement element)
        {
            // funcname is required; an empty value fails with 290 and leaves FuncName unchanged.
            string funcName = element.GetAttribute("funcname");
            if (funcName.Equals(""))
            {
                SetLastError(290);
                return false;
            }
            ((ExWaveViewDataManagerWithMode)synthesisObject).FuncName = funcName;
            return true;
        }

        protected virtual bool ParseEventToFunctionKey(XmlElement element)
        {
            // An empty eventname or functionkey fails with 290; any exception thrown while reading
            // the attributes or adding the pair is reported as 864.
            try
            {
                string eventName = element.GetAttribute("eventname");
                string functionKey = element.GetAttribute("functionkey");
                if (eventName.Equals("") || functionKey.Equals(""))
                {
                    SetLastError(290);
                    return false;
                }
                return ((ExWaveViewDataManagerWithMode)synthesisObject).AddEventNameToFunctionKeyNameTable(eventName, functionKey);
            }
            catch
            {
                SetLastError(864);
                return false;
            }
        }
        #endregion

        #region エラー処理

        /// <summary>
        /// エラーコードを取得します
        /// </summary>
        /// <param name="errorCode">エラーコード</param>
        /// <returns>エラーコード</returns>
        private int GetLastError(int errorCode)
        {
            // Adds this class's fixed offsets to a local code, so the same local number gives a
            // different stored value in each class; for example 864 becomes 277414752.
            return errorCode + 268435456 + 8978432;
        }

        private void SetLastError(int errorCode)
        {
            lastError = GetLastError(errorCode);
        }
        #endregion
        #endregion
    }
}
