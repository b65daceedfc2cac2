/*
 * Holds the channel list, signal definitions and source/trigger settings for waveform capture and
 * turns them into protocol command fields. Parsers fill chTable through AddCh and signalTypeTable
 * through AddSignal. SetChSignal then binds a signal to each channel. SetTriggerData and
 * SetSamplingData use that binding's Units and Range to scale trigger levels and sampled values.
 * Source and trigger settings go into the "WaveSource" and "WaveTrigger" command data of protMan.
 * Converted samples are written into each channel's own data array, which GetWaveDatas exposes by
 * channel name.
 */
using System;
using System.Collections;
using MEXE02CommonLib;

namespace VT1Lib {

    public class WaveDataManagerImpl : BasicDataManager, IWaveDataManager {

        protected const string WAVESOURCE = "WaveSource";
        protected const string WAVETRIGGER = "WaveTrigger";
        protected int comStatus;
        /// <summary>
        /// Channel name to WaveChItem; the first item added under a name stays.
        /// </summary>
        protected Hashtable chTable = new Hashtable();
        /// <summary>
        /// Signal type such as "Param" or "IoParam" to an inner Hashtable of WaveSignalItem keyed
        /// by an int id.
        /// </summary>
        protected Hashtable signalTypeTable = new Hashtable();
        /// <summary>
        /// Trigger channel name to the value placed in the low bits of the trigger option byte;
        /// only CH1 to CH4 are registered here.
        /// </summary>
        protected Hashtable chName2KeyTbl = new Hashtable();
        /// <summary>
        /// Written by SetTriggerData: true until a trigger is configured, and afterwards only for
        /// mode 2.
        /// </summary>
        protected bool singleMode = true;
        /// <summary>
        /// Reused result of GetWaveDatas: channel name to that channel's data array.
        /// </summary>
        protected Hashtable editTbl = new Hashtable();

        public WaveDataManagerImpl(IDocument doc)
            :
            base(doc) {

            chName2KeyTbl.Add("CH1", 0x02);
            chName2KeyTbl.Add("CH2", 0x03);
            chName2KeyTbl.Add("CH3", 0x00);
            chName2KeyTbl.Add("CH4", 0x01);
        }

        public virtual int GetStatus() {
            return comStatus;
        }

        public virtual Hashtable GetWaveDatas() {
            // Puts each channel's current data array into editTbl under its ChName, overwriting
            // the previous entry, and returns the same table object on every call.
            IDictionaryEnumerator e = chTable.GetEnumerator();
            while (e.MoveNext()) {
                WaveChItem item = (WaveChItem)e.Value;
                decimal[] ds = item.GetDatas();
                string chName = item.ChName;
                if (!editTbl.ContainsKey(chName)) {
                    editTbl.Add(chName, ds);
                }
                else {
                    editTbl[chName] = ds;
                }
            }
            return editTbl;
        }

        public virtual bool IsSingleMode {
            get {
                return singleMode;
            }
        }

        public virtual void SetChSignal(string[] chNames, int[] signalIds) {
            ICommandData cmdData = protMan.GetCommandData(WAVESOURCE);
            int signalId;
            int signalIndex;
            WaveSignalItem signalItem = null;
            // Each name picks both the lookup table and the command byte. CH1 and CH2 take an
            // analog ("Param") signal into CmdData2 and CmdData3, and CH3 and CH4 take a digital
            // ("IoParam") signal into CmdData0 and CmdData1. signalIds holds the key used in
            // AddSignal, not a position.
            for (signalId = 0; signalId < chNames.Length; signalId++) {
                if (chNames[signalId] == "CH1") {
                    signalItem = (WaveSignalItem)((Hashtable)signalTypeTable["Param"])[signalIds[signalId]];
                    signalIndex = signalItem.Id;
                    cmdData.CmdData2 = (byte)signalIndex;
                }
                else if (chNames[signalId] == "CH2") {
                    signalItem = (WaveSignalItem)((Hashtable)signalTypeTable["Param"])[signalIds[signalId]];
                    signalIndex = signalItem.Id;
                    cmdData.CmdData3 = (byte)signalIndex;
                }
                else if (chNames[signalId] == "CH3") {
                    signalItem = (WaveSignalItem)((Hashtable)signalTypeTable["IoParam"])[signalIds[signalId]];
                    signalIndex = signalItem.Id;
                    cmdData.CmdData0 = (byte)signalIndex;
                }
                else if (chNames[signalId] == "CH4") {
                    signalItem = (WaveSignalItem)((Hashtable)signalTypeTable["IoParam"])[signalIds[signalId]];
                    signalIndex = signalItem.Id;
                    cmdData.CmdData1 = (byte)signalIndex;
                }

                ((WaveChItem)chTable[chNames[signalId]]).Item = signalItem;
            }
        }

        public virtual void SetN(int n) {
            ICommandData cmdData = protMan.GetCommandData(WAVESOURCE);
            if (cmdData != null) {
                // Only the low 8 bits of n reach CmdOpt; a missing WaveSource command is skipped.
                cmdData.CmdOpt = (byte)n;
            }
        }

        public virtual bool SetSamplingData(string cmdKey, int[] samplingDatas) {
            // Finds the first channel whose Key matches cmdKey and fills its data array in place,
            // so samplingDatas must not be longer than that array. Returns true even when no
            // channel matches or the type is neither "Variable" nor "Io".
            IDictionaryEnumerator en = chTable.GetEnumerator();
            while (en.MoveNext()) {
                WaveChItem item = (WaveChItem)en.Value;
                if (item.Key == cmdKey) {
                    decimal[] array = item.GetDatas();
                    if (item.Type == "Variable") {
                        for (int j = 0; j < samplingDatas.Length; j++) {
                            // Raw counts are scaled by Units / Range: with Units 200 and Range
                            // 4096, raw 2048 becomes 2048 * 200 / 4096 = 100.
                            array[j] = (decimal)(samplingDatas[j] * CalcUnitConvertValueD(item.Item));
                        }
                        break;
                    }
                    else if (item.Type == "Io") {
                        for (int j = 0; j < samplingDatas.Length; j++) {
                            // Digital samples are stored unscaled.
                            array[j] = samplingDatas[j];
                        }
                        break;
                    }
                    break;
                }
            }
            return true;
        }

        public virtual void SetStatus(int status) {
            comStatus = status;
        }

        public virtual void SetTriggerData(int modeNo, string trgChName, int edgeNo, short pos, int level) {
            // The channel name must be a key of chName2KeyTbl; its value becomes the low bits of
            // the option byte.
            int chNo = (int)chName2KeyTbl[trgChName];

            singleMode = false;
            // The edge code is edgeNo + 1, so edgeNo 0 gives 1, and mode 0 forces edge code 0.
            int tmpEdge = edgeNo + 1;
            if (modeNo == 0) {
                tmpEdge = modeNo;
            }
            else if (modeNo == 2) {
                singleMode = true;
            }
            ICommandData cmdData = protMan.GetCommandData(WAVETRIGGER);
            // The edge code goes in bits 6-7 with the channel key below it: mode 1, edgeNo 0 on
            // CH1 gives (1 << 6) + 0x02 = 0x42. Edge codes above 3 lose their high bits in the
            // byte cast.
            byte b = (byte)(tmpEdge << 6);
            b += (byte)chNo;
            cmdData.CmdOpt = b;
            cmdData.CmdData01 = pos;
            WaveChItem chItem = (WaveChItem)chTable[trgChName];
            // The level is written only for a channel bound to a variable signal; otherwise
            // CmdData23 keeps its earlier value.
            if (chItem.Item is WaveVariableSignalItem) {
                WaveVariableSignalItem varSignalItem = (WaveVariableSignalItem)chItem.Item;
                // Converts from units back to raw counts, the inverse of SetSamplingData: 100 with
                // Range 4096 and Units 200 gives 100 * 4096 / 200 = 2048. The product is formed in
                // 64 bits before dividing.
                if (level != 0) {
                    level = (int)((long)level * (long)varSignalItem.Range / varSignalItem.Units);
                }
                // Clamped to the 16-bit range of CmdData23.
                if (level > 32767) {
                    level = 32767;
                }
                else if (level < -32768) {
                    level = -32768;
                }
                cmdData.CmdData23 = (short)level;
            }
        }

        /// <summary>
        /// Does nothing; trigger settings only change through the overload that takes a level.
        /// </summary>
        public virtual void SetTriggerData(int modeNo, string trgChName, int edgeNo, short pos) {
			// ダミー
        }

        public virtual bool AddCh(WaveChItem item) {
            // A null item is refused; a repeated channel name keeps the first item yet still
            // returns true.
            if (item == null) {
                return false;
            }
            if (!chTable.ContainsKey(item.ChName)) {
                chTable.Add(item.ChName, item);
            }
            return true;
        }

        public virtual bool AddSignal(string type, WaveSignalItem item) {
            Hashtable signalTable;
            // Creates the inner table for a signal type on first use.
            if (signalTypeTable.ContainsKey(type)) {
                signalTable = (Hashtable)signalTypeTable[type];
            }
            else {
                signalTable = new Hashtable();
                signalTypeTable.Add(type, signalTable);
            }

            // WaveSignalItemV2 items are keyed by IntId and others by Id, both stored as int so
            // the int signal ids used by SetChSignal match. A repeated key keeps the first item.
            int key = (item is WaveSignalItemV2) ? ((WaveSignalItemV2)item).IntId : item.Id;
            if (!signalTable.ContainsKey(key)) {
                signalTable.Add(key, item);
            }
            return true;
        }

        public override IFunction GetFunction(string funcKeyName) {
            // A control name is first translated to a function name; a function not held locally
            // is fetched from the document.
            if (ctrlNameToFuncNameTable.ContainsKey(funcKeyName)) {
                funcKeyName = (string)ctrlNameToFuncNameTable[funcKeyName];
            }
            IFunction func = (IFunction)functionTable[funcKeyName];
            if (func == null) {
                func = doc.GetFunction(funcKeyName);
            }
            return func;
        }

        protected virtual double CalcUnitConvertValueD(WaveSignalItem item) {
            // Returns Units / Range for a WaveVariableSignalItem and 0 for any other item, so
            // samples of such a channel scale to 0.
            double outData = 0;
            if (item is WaveVariableSignalItem) {
                WaveVariableSignalItem varItem = (WaveVariableSignalItem)item;
                outData = varItem.Units / varItem.Range;
            }
            return outData;
        }

        public virtual bool DebugWaveAnalogSignalName(int signalId) {
            return true;
        }

        public virtual bool DebugWaveDigitalSignalName(int signalId) {
            return true;
        }

        private int GetLastError(int errorCode) {
            // Adds two fixed offsets to the local code; each class shown here uses a different
            // second offset.
            return errorCode + 402653184 + 10551296;
        }

        private void SetLastError(int errorCode) {
            lastError = GetLastError(errorCode);
        }
    }
}
