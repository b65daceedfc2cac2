/*
 * Base parser for waveform managers. It reads channel list files, channel definitions and analog
 * and digital signal definitions, and adds each to the manager held in synthesisObject. A chlist
 * element points to a separate file whose elements go through the same handler table, so its
 * logicdata, analogsignal and digitalsignal children reach the handlers below. Derived parsers
 * create synthesisObject and may redirect AddCh and AddSignal.
 */
using System;
using System.Xml;
using MEXE02CommonLib;

namespace VT1Lib {

    public class WaveDataManagerParserBaseImpl : VT1ParserImpl {

        public WaveDataManagerParserBaseImpl()
            :
            base() {

            parseElementTable.Add("chlist", new ParseElement(ParseChList));
            parseElementTable.Add("logicdata", new ParseElement(ParseLogicData));
            parseElementTable.Add("analogsignal", new ParseElement(ParseAnalogSignalData));
            parseElementTable.Add("digitalsignal", new ParseElement(ParseDigitalSignalData));
        }

        protected virtual bool ParseChList(XmlElement element) {
            // The path is xmlRootPath joined with a backslash, and external resources stay
            // unresolved. A load failure gives 288; a root other than "wavedatamanagerdata" gives
            // 289.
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
            if (doc.DocumentElement.Name != "wavedatamanagerdata") {
                SetLastError(289);
                return false;
            }

            return base.Parse(doc.DocumentElement);
        }

        protected virtual bool ParseLogicData(XmlElement element) {
            string chName = element.GetAttribute("name");
            string type = element.GetAttribute("type");
            string key = element.GetAttribute("key");
            string samplingCycle = element.GetAttribute("samplingCycle");
            // All four attributes are required; samplingCycle is passed on as text.
            if (chName.Equals("") || type.Equals("") || key.Equals("") || samplingCycle.Equals("")) {
                SetLastError(290);
                return false;
            }
            WaveChItem item = new WaveChItem(chName, type, key, samplingCycle);
            bool true_or_false = AddCh(item);
            if (!true_or_false) {
                lastError = ((DataManagerBaseImpl)synthesisObject).LastError;
            }
            return true_or_false;
        }

        protected virtual bool ParseAnalogSignalData(XmlElement element) {
            // analogsignal elements go into "Param" and digitalsignal elements into "IoParam", the
            // two tables SetChSignal reads.
            return ParseSignalData(element, "Param");
        }

        protected virtual bool ParseDigitalSignalData(XmlElement element) {
            return ParseSignalData(element, "IoParam");
        }

        protected virtual bool ParseSignalData(XmlElement element, string signalType) {
            WaveSignalItem item = null;
            try {
                string idString = element.GetAttribute("id");
                string unitsString = element.GetAttribute("units");
                string rangeString = element.GetAttribute("range");
                if (idString.Equals("")) {
                    SetLastError(290);
                    return false;
                }
                // The id keeps only its low 8 bits, so "300" becomes 44. Both units and range must
                // be present for a scaled signal; otherwise a plain item is made.
                byte id = (byte)Convert.ToInt32(idString);
                if (!unitsString.Equals("") && !rangeString.Equals("")) {
                    double units = Convert.ToDouble(unitsString);
                    int range = Convert.ToInt32(rangeString);
                    item = new WaveVariableSignalItem(id, units, range);
                }
                else {
                    item = new WaveSignalItem(id);
                }
            }
            catch {
                // A non-numeric id, units or range gives 864.
                SetLastError(864);
                return false;
            }
            return AddSignal(signalType, item);
        }

        // The manager's channel and signal tables (GainTuningDataManagerImpl has its own).
        protected virtual bool AddCh(WaveChItem item) {
            return ((WaveDataManagerImpl)synthesisObject).AddCh(item);
        }

        protected virtual bool AddSignal(string signalType, WaveSignalItem item) {
            return ((WaveDataManagerImpl)synthesisObject).AddSignal(signalType, item);
        }

        private int GetLastError(int errorCode) {
            return errorCode + 402653184 + 17498112;
        }

        private void SetLastError(int errorCode) {
            lastError = GetLastError(errorCode);
        }
    }
}
