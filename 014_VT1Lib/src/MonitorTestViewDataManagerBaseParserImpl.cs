/*
 * Turns view-definition XML into view logics: the constructor fills parseElementTable with one
 * handler per tag name, and each monitor tag's handler passes the element to the matching
 * VT1ParserUtil method together with vdataMan and dataMan. ParseMonitorTag makes the logic just
 * built the synthesisObject before parsing the tag's children, so nested elements work on that
 * logic. loadlogic and eventtofunctionkey elements register directly with vdataMan instead of
 * building a monitor logic. Every failure sets lastError and returns false to the caller.
 */
using System;
using System.Xml;
using MEXE02CommonLib;

namespace VT1Lib
{
    /// <summary>
    /// Base of the monitor / test view-data-manager parsers. Each monitor tag builds one view logic
    /// through VT1ParserUtil and adds it to vdataMan; loadlogic adds a loaded logic to vdataMan and
    /// eventtofunctionkey maps a control event to a function key. Subclasses create dataMan and
    /// vdataMan and set util (a VT1ParserUtil) before base.Parse.
    /// </summary>
    public class MonitorTestViewDataManagerBaseParserImpl : Parser2Impl
    {
        /// <summary>
        /// The data manager the view logics read from.
        /// </summary>
        protected CmdDataManagerImpl dataMan = null;

        /// <summary>
        /// The view data manager being built.
        /// </summary>
        protected CmdViewDataManager vdataMan = null;

        public MonitorTestViewDataManagerBaseParserImpl()
        {
            // The lambdas read vdataMan, dataMan and util only when a tag is parsed, so subclasses
            // may assign them after this constructor runs; util must then be a VT1ParserUtil or
            // the cast throws.
            parseElementTable.Add("bitmon", new ParseElement(element => ParseMonitorTag(element, (u, e) => u.ParseBitMon(e, vdataMan, dataMan))));
            parseElementTable.Add("bytemon", new ParseElement(element => ParseMonitorTag(element, (u, e) => u.ParseByteMon(e, vdataMan, dataMan))));
            parseElementTable.Add("bytemon2", new ParseElement(element => ParseMonitorTag(element, (u, e) => u.ParseByteMon2(e, vdataMan, dataMan))));
            parseElementTable.Add("bytetest", new ParseElement(element => ParseMonitorTag(element, (u, e) => u.ParseByteTest(e, vdataMan, dataMan))));
            parseElementTable.Add("code", new ParseElement(element => ParseMonitorTag(element, (u, e) => u.ParseCode(e, vdataMan, dataMan))));
            parseElementTable.Add("dig", new ParseElement(element => ParseMonitorTag(element, (u, e) => u.ParseDig(e, vdataMan, dataMan))));
            parseElementTable.Add("exmon", new ParseElement(element => ParseMonitorTag(element, (u, e) => u.ParseExMon(e, vdataMan, dataMan))));
            parseElementTable.Add("exvariable", new ParseElement(element => ParseMonitorTag(element, (u, e) => u.ParseExVariable(e, vdataMan, dataMan))));
            parseElementTable.Add("mon", new ParseElement(element => ParseMonitorTag(element, (u, e) => u.ParseMon(e, vdataMan, dataMan))));
            parseElementTable.Add("mon2", new ParseElement(element => ParseMonitorTag(element, (u, e) => u.ParseMon2(e, vdataMan, dataMan))));
            parseElementTable.Add("mon3", new ParseElement(element => ParseMonitorTag(element, (u, e) => u.ParseMon3(e, vdataMan, dataMan))));
            parseElementTable.Add("wordtest", new ParseElement(element => ParseMonitorTag(element, (u, e) => u.ParseWordTest(e, vdataMan, dataMan))));
            parseElementTable.Add("variable", new ParseElement(element => ParseMonitorTag(element, (u, e) => u.ParseVariable(e, vdataMan, dataMan))));
            parseElementTable.Add("wordmon", new ParseElement(element => ParseMonitorTag(element, (u, e) => u.ParseWordMon(e, vdataMan, dataMan))));
            parseElementTable.Add("wordmon2", new ParseElement(element => ParseMonitorTag(element, (u, e) => u.ParseWordMon2(e, vdataMan, dataMan))));
            parseElementTable.Add("maskedwordmon2", new ParseElement(element => ParseMonitorTag(element, (u, e) => u.ParseMaskedWordMon2(e, vdataMan, dataMan))));
            parseElementTable.Add("test", new ParseElement(element => ParseMonitorTag(element, (u, e) => u.ParseTest(e, vdataMan, dataMan))));
            parseElementTable.Add("strmon", new ParseElement(element => ParseMonitorTag(element, (u, e) => u.ParseStrMon(e, vdataMan, dataMan))));
            parseElementTable.Add("notifymon", new ParseElement(element => ParseMonitorTag(element, (u, e) => u.ParseNotifyMon(e, vdataMan, dataMan))));
            // Not a monitor tag: it maps an event name to a function key without building a logic.
            parseElementTable.Add("eventtofunctionkey", new ParseElement(this.ParseEventToFunctionKey));
        }

        /// <summary>
        /// A monitor tag: VT1ParserUtil builds the logic and adds it to vdataMan; the tag's children
        /// are then parsed against that logic.
        /// </summary>
        private bool ParseMonitorTag(XmlElement element, Func<VT1ParserUtil, XmlElement, bool> parse)
        {
            // The util method builds the logic and adds it to vdataMan; on failure its LastError
            // is passed on and the children are not parsed.
            if (!parse((VT1ParserUtil)util, element))
            {
                lastError = util.LastError;
                return false;
            }
            // The children are parsed against this logic, so it must be set before base.Parse; the
            // tag's result is that parse's result.
            synthesisObject = ((VT1ParserUtil)util).SynthesisObject;
            return base.Parse(element);
        }

        /// <summary>
        /// loadlogic要素: the loaded logic goes into every vdataMan table whose interface it has.
        /// </summary>
        protected override bool ParseLoadLogic(XmlElement element)
        {
            string keyname = element.GetAttribute("keyname");
            // GetAttribute gives an empty string for a missing attribute, so this rejects a
            // missing keyname as well as an empty one.
            if (keyname.Equals(""))
            {
                SetLastError(290);
                return false;
            }
            // A null result means loading failed, and the util's own error is passed on.
            object o = util.LoadLogic(element);
            if (o == null)
            {
                lastError = util.LastError;
                return false;
            }
            // A logic with several of these interfaces is added to each matching table under the
            // same key; a failure part way leaves the earlier tables already holding it, and a
            // logic with none of them is accepted without being added.
            if (o is IUpdateLogic && !vdataMan.AddUpdateLogic(keyname, (IUpdateLogic)o))
            {
                lastError = vdataMan.LastError;
                return false;
            }
            if (o is IInitializeLogic && !vdataMan.AddInitializeLogic(keyname, (IInitializeLogic)o))
            {
                lastError = vdataMan.LastError;
                return false;
            }
            if (o is ISetLogic && !vdataMan.AddSetLogic(keyname, (ISetLogic)o))
            {
                lastError = vdataMan.LastError;
                return false;
            }
            return true;
        }

        /// <summary>
        /// eventtofunctionkey要素: eventname → functionkey.
        /// </summary>
        protected virtual bool ParseEventToFunctionKey(XmlElement element)
        {
            string eventName = element.GetAttribute("eventname");
            string functionKey = element.GetAttribute("functionkey");
            // A missing attribute reads as empty, so both must be present and non-empty.
            if (eventName.Equals("") || functionKey.Equals(""))
            {
                SetLastError(290);
                return false;
            }
            // A refusal by vdataMan keeps vdataMan's own error code rather than one of this
            // parser.
            bool ret = vdataMan.AddEventNameToFunctionKeyNameTable(eventName, functionKey);
            if (!ret)
            {
                lastError = vdataMan.LastError;
            }
            return ret;
        }

        private int GetLastError(int errorCode)
        {
            // 113 << 16 equals 0x00710000, so SetLastError(290) stores 290 + 0x18000000 +
            // 0x00710000.
            return errorCode + 0x18000000 + (113 << 16);
        }
        private void SetLastError(int errorCode)
        {
            lastError = GetLastError(errorCode);
        }
    }
}
