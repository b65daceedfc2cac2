/*
 * Builds a WaveDataManagerMultiBank2V2Impl from an XML element and registers it with the document
 * under its keyname. Child elements are handled by name. Besides the channel and signal elements
 * of the base parser, this parser reads mode resource files, protocol commands, the version
 * control link and the axis name. Every handler casts synthesisObject, so Parse creates it before
 * any child is handled. Each failure stores a code in lastError and returns false.
 */
using System;
using System.Xml;
using MEXE02CommonLib;
using VTCommonLib;

namespace VT1Lib {
    public class WaveDataManagerMultiBank2V2ParserImpl : WaveDataManagerParserBaseImpl {

        public WaveDataManagerMultiBank2V2ParserImpl()
            :
            base() {

            parseElementTable.Add("moderesource", new ParseElement(ParseModeResource));
            parseElementTable.Add("wavecommand", new ParseElement(ParseWaveCommand));
            parseElementTable.Add("versioncontrol", new ParseElement(ParseVersionControl));
            parseElementTable.Add("axisname", new ParseElement(ParseAxisName));
        }

        public override bool Parse(XmlElement element) {
            lastError = 0;
            // The root must be "wavedata" or "dataman" and carry a keyname. lastError is cleared
            // first so an earlier code does not survive a successful parse.
            if (element.Name != "wavedata" && element.Name != "dataman") {
                SetLastError(289);
                return false;
            }
            string keyName = element.GetAttribute("keyname");
            if (keyName.Equals("")) {
                SetLastError(290);
                return false;
            }
            // The manager is created and registered before the children are parsed, because the
            // handlers write into it. A refused keyname copies the document's error code.
            synthesisObject = new WaveDataManagerMultiBank2V2Impl(gm);
            bool returnCode = gm.SetProperty(keyName, synthesisObject);
            if (!returnCode) {
                lastError = ((ILastError)gm).LastError;
                return returnCode;
            }

            util = new VT1ParserUtil(gm);

            returnCode = base.Parse(element);
            return returnCode;
        }

        public override object GetParseSynsesisObject() {
            return synthesisObject;
        }

        protected virtual bool ParseModeResource(XmlElement element) {
            bool ret = true;

            // mode is required and decimal. AddMode may refuse it, in which case the manager's
            // error code is copied.
            string modeString = element.GetAttribute("mode");
            if (modeString.Equals("")) {
                SetLastError(290);
                return false;
            }
            try {
                int mode = Convert.ToInt32(modeString);

                ret = ((ExWaveDataManagerImpl)synthesisObject).AddMode(mode);
                if (!ret) {
                    lastError = ((DataManagerBaseImpl)(ExWaveDataManagerImpl)synthesisObject).LastError;
                    return false;
                }

                // The path is xmlRootPath joined with a backslash. XmlResolver is null, so
                // external entities and DTDs are not fetched.
                string filePath = xmlRootPath + "\\" + element.GetAttribute("file");

                XmlDocument doc = new XmlDocument();
                doc.XmlResolver = null;
                try {
                    doc.Load(filePath);
                }
                catch {
                    SetLastError(288);
                    return false;
                }
                XmlElement rootElement = doc.DocumentElement;
                if (rootElement.LocalName != "wavedataeditdatares") {
                    SetLastError(289);
                    return false;
                }
                // Calls base.Parse, not this.Parse, so the file's elements go into the existing
                // manager without the root-name check or a new manager.
                ret = base.Parse(rootElement);
            }
            catch {
                SetLastError(864);
                ret = false;
            }
            return ret;
        }

        protected virtual bool ParseWaveCommand(XmlElement element) {
            try {
                IProtocolManager protMan = (IProtocolManager)gm.GetProperty("ProtocolManager");
                // Attribute "commandky" names the command. cmdheader, cmd, opt, resheader, cmdsize
                // and ressize are hex bytes, so sizes are at most 0xFF, and defdata is a hex int.
                string keyName = element.GetAttribute("commandky");
                if (keyName.Equals("")) {
                    SetLastError(289);
                    return false;
                }
                byte cmdAdrHeader = util.ByteParseHex(element.GetAttribute("cmdheader"));
                byte commandNo = util.ByteParseHex(element.GetAttribute("cmd"));
                byte commandOpt = util.ByteParseHex(element.GetAttribute("opt"));
                byte resAdrHeader = util.ByteParseHex(element.GetAttribute("resheader"));
                int commandSize = Convert.ToInt32(util.ByteParseHex(element.GetAttribute("cmdsize")));
                int responseSize = Convert.ToInt32(util.ByteParseHex(element.GetAttribute("ressize")));
                int defCommandData = Convert.ToInt32(util.Int32ParseHex(element.GetAttribute("defdata")));

                WaveEx2CommandDataImpl cmdData = new WaveEx2CommandDataImpl(new WaveEx2CommandProtocolFormatterImpl(commandSize, responseSize), cmdAdrHeader, commandNo, commandOpt, resAdrHeader);
                cmdData.CmdData = defCommandData;

                // defresdata is optional and decimal, unlike the hex attributes.
                string defResData = element.GetAttribute("defresdata");
                if (!defResData.Equals("")) {
                    int defData = Convert.ToInt32(defResData);
                    cmdData.ResData = defData;
                }
                bool true_or_false = protMan.AddCommandData(keyName, cmdData);
                if (!true_or_false) {
                    lastError = ((ILastError)protMan).LastError;
                }
                return true_or_false;
            }
            catch {
                // Any parse or cast failure in this element is reported as 290.
                SetLastError(290);
                return false;
            }
        }

        protected virtual bool ParseVersionControl(XmlElement element) {
            try {
                string keyName = element.GetAttribute("name");
                if (keyName.Equals("")) {
                    SetLastError(290);
                    return false;
                }
                // The named VersionControl registers the manager. Its ProtocolVersion is copied to
                // the manager even when that registration failed.
                VersionControl version = (VersionControl)gm.GetProperty(keyName);
                bool true_or_false = version.AddProtocolVersionControl((IProtocolVersion)synthesisObject);
                if (!true_or_false) {
                    lastError = version.LastError;
                }
                ((IProtocolVersion)synthesisObject).ProtocolVersion = version.ProtocolVersion;
                return true_or_false;
            }
            catch {
                SetLastError(290);
                return false;
            }
        }

        protected override bool ParseSignalData(XmlElement element, string signalType) {
            WaveSignalItem item = null;
            try {
                string idString = element.GetAttribute("id");
                string unitsString = element.GetAttribute("units");
                string rangeString = element.GetAttribute("range");
                if (idString.Equals("")) {
                    SetLastError(290);
                    return false;
                }
                // Unlike the base parser, the id stays a full int for WaveSignalItemV2, so ids
                // above 255 survive; variable signals still cut it to a byte.
                int id = Convert.ToInt32(idString);
                if (!unitsString.Equals("") && !rangeString.Equals("")) {
                    double units = Convert.ToDouble(unitsString);
                    int range = Convert.ToInt32(rangeString);
                    item = new WaveVariableSignalItem((byte)id, units, range);
                }
                else {
                    item = new WaveSignalItemV2(id);
                }
            }
            catch {
                SetLastError(864);
                return false;
            }
            // Added straight to the manager's signal table, keyed by the signal type.
            return ((WaveDataManagerImpl)synthesisObject).AddSignal(signalType, item);
        }

        protected virtual bool ParseAxisName(XmlElement element) {
            try {
                // The axis name is required; setting it builds no keys yet, since keys are formed
                // when the manager's setters run.
                string axisName = element.GetAttribute("name");
                if (axisName.Equals("")) {
                    SetLastError(290);
                    return false;
                }
                ((WaveDataManagerMultiBank2V2Impl)synthesisObject).SetAxisName(axisName);
            }
            catch {
                SetLastError(864);
                return false;
            }
            return true;
        }

        private int GetLastError(int errorCode) {
            return errorCode + 402653184 + 65011712;
        }

        private void SetLastError(int errorCode) {
            lastError = GetLastError(errorCode);
        }
    }
}
