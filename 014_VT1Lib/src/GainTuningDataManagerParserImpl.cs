/*
 * Parses a <dataman> element into a GainTuningDataManagerImpl that works on the document's
 * OnlineDataManager. It registers the manager under keyname through gm, then hands the rest of the
 * element to the base wave-data parser. The base class calls back into AddCh and AddSignal, which
 * forward to the manager built here, so synthesisObject must be set before base.Parse runs.
 */
using System;
using System.Collections;
using System.Xml;
using MEXE02CommonLib;

namespace VT1Lib {

    /// <summary>
    /// &lt;dataman keyname viewman gids="a|b|…"&gt;: the gain tuning data manager. It edits the gains (gids) in the
    /// document's OnlineDataManager (what the driver holds while online) and samples the waveform: wave commands,
    /// channels and signals as in &lt;wavedata&gt;, and its functions (loadfunc).
    /// </summary>
    public class GainTuningDataManagerParserImpl : WaveDataManagerParserBaseImpl {

        public GainTuningDataManagerParserImpl()
            :
            base() {
        }

        public override bool Parse(XmlElement element) {
            lastError = 0;
            if (element.Name != "dataman") {
                SetLastError(289);
                return false;
            }
            string keyName = element.GetAttribute("keyname");
            string viewman = element.GetAttribute("viewman");
            // util is made before the gids are read because it splits the gids attribute. A null
            // result fails with 290, the same as an empty keyname or viewman.
            util = new VT1ParserUtil(gm);
            ArrayList gids = util.MakeSeparatorArryAsArrayList(element, "gids");
            if (keyName.Equals("") || viewman.Equals("") || gids == null) {
                SetLastError(290);
                return false;
            }
            GainTuningDataManagerImpl dataMan = new GainTuningDataManagerImpl(gm, (OnlineDataManager)gm.GetProperty("OnlineDataManager"));
            dataMan.SetViewManagerName(viewman);
            foreach (string gid in gids) {
                // A gid with a 0x prefix is read as hex and anything else as decimal, so "0x1A"
                // and "26" both give 26. Convert.ToInt32 throws on text that is not a number in
                // that base.
                dataMan.SetGid(Convert.ToInt32(gid, gid.StartsWith("0x") ? 16 : 10));
            }
            synthesisObject = dataMan;
            if (!gm.SetProperty(keyName, synthesisObject)) {
                // A registration failure keeps gm's own error code as is, without the local base.
                lastError = ((ILastError)gm).LastError;
                return false;
            }
            return base.Parse(element);
        }

        public override object GetParseSynsesisObject() {
            return synthesisObject;
        }

        protected override bool AddCh(WaveChItem item) {
            return ((GainTuningDataManagerImpl)synthesisObject).AddCh(item);
        }

        protected override bool AddSignal(string signalType, WaveSignalItem item) {
            return ((GainTuningDataManagerImpl)synthesisObject).AddSignal(signalType, item);
        }

        private int GetLastError(int errorCode) {
            // Adds a fixed base to the local code, so SetLastError(290) stores 290 plus that base.
            return errorCode + 402653184 + 38010880;
        }

        private void SetLastError(int errorCode) {
            lastError = GetLastError(errorCode);
        }
    }
}
