/*
 * Writes waveform source, sample count and trigger settings for one axis into protocol address
 * items. Each item's key is axisName followed by a fixed suffix. The trigger time is read back
 * through a command registered per axis. SetAxisName should run before these calls, because the
 * prefix is read each time a key is built and stays empty until then. commandTable, filled by
 * SetCommandKeyName, maps axis-prefixed names to command keys of the protocol manager.
 */
using System;
using System.Collections;
using MEXE02CommonLib;
using VTCommonLib;

namespace VT1Lib {

    /// <summary>
    /// Multi-bank variant that writes channel sources, sample count and trigger settings to
    /// per-axis address items named axisName plus a suffix, rather than to command bytes. Protocol
    /// "V1" falls back to the inherited behaviour for channel signals, sample count, trigger and
    /// trigger time.
    /// </summary>
    public class WaveDataManagerMultiBank2V2Impl : WaveDataManager2V2Impl, ICommandKeyName2, ILastError {

        /// <summary>
        /// Axis-prefixed name to command key name, added by SetCommandKeyName and read by
        /// GetTriggerTime; each name appears once.
        /// </summary>
        protected Hashtable commandTable = new Hashtable();
        /// <summary>
        /// Prefix of every address and command key this object builds; empty until SetAxisName.
        /// </summary>
        protected string axisName = "";

        public WaveDataManagerMultiBank2V2Impl(IDocument doc)
            :
            base(doc) {
        }

        public override void SetChSignal(string[] chNames, int[] signalIds) {
            if (protocolVersion == "V1") {
                base.SetChSignal(chNames, signalIds);
                return;
            }
            int signalId;
            int signalIndex;
            WaveSignalItem signalItem = null;
            // CH1 to CH4 take analog ("Param") signals and store Id cut to its low 8 bits. CH5 to
            // CH12 take digital ("IoParam") signals and store the full IntId, so those entries
            // must be WaveSignalItemV2. Each channel writes to its own item, WAVESOURCEWAVE0..3 or
            // WAVESOURCEIO0..7.
            for (signalId = 0; signalId < chNames.Length; signalId++) {
                if (chNames[signalId] == "CH1") {
                    AddressItem addItem = ((ProtocolManager2Impl)protMan).GetAddressItem(axisName + WAVESOURCEWAVE0);
                    signalItem = (WaveSignalItem)((Hashtable)signalTypeTable["Param"])[signalIds[signalId]];
                    signalIndex = signalItem.Id;
                    addItem.Data = (int)(byte)signalIndex;
                }
                else if (chNames[signalId] == "CH2") {
                    AddressItem addItem = ((ProtocolManager2Impl)protMan).GetAddressItem(axisName + WAVESOURCEWAVE1);
                    signalItem = (WaveSignalItem)((Hashtable)signalTypeTable["Param"])[signalIds[signalId]];
                    signalIndex = signalItem.Id;
                    addItem.Data = (int)(byte)signalIndex;
                }
                else if (chNames[signalId] == "CH3") {
                    AddressItem addItem = ((ProtocolManager2Impl)protMan).GetAddressItem(axisName + WAVESOURCEWAVE2);
                    signalItem = (WaveSignalItem)((Hashtable)signalTypeTable["Param"])[signalIds[signalId]];
                    signalIndex = signalItem.Id;
                    addItem.Data = (int)(byte)signalIndex;
                }
                else if (chNames[signalId] == "CH4") {
                    AddressItem addItem = ((ProtocolManager2Impl)protMan).GetAddressItem(axisName + WAVESOURCEWAVE3);
                    signalItem = (WaveSignalItem)((Hashtable)signalTypeTable["Param"])[signalIds[signalId]];
                    signalIndex = signalItem.Id;
                    addItem.Data = (int)(byte)signalIndex;
                }
                else if (chNames[signalId] == "CH5") {
                    AddressItem addItem = ((ProtocolManager2Impl)protMan).GetAddressItem(axisName + WAVESOURCEIO0);
                    signalItem = (WaveSignalItem)((Hashtable)signalTypeTable["IoParam"])[signalIds[signalId]];
                    signalIndex = ((WaveSignalItemV2)signalItem).IntId;
                    addItem.Data = signalIndex;
                }
                else if (chNames[signalId] == "CH6") {
                    AddressItem addItem = ((ProtocolManager2Impl)protMan).GetAddressItem(axisName + WAVESOURCEIO1);
                    signalItem = (WaveSignalItem)((Hashtable)signalTypeTable["IoParam"])[signalIds[signalId]];
                    signalIndex = ((WaveSignalItemV2)signalItem).IntId;
                    addItem.Data = signalIndex;
                }
                else if (chNames[signalId] == "CH7") {
                    AddressItem addItem = ((ProtocolManager2Impl)protMan).GetAddressItem(axisName + WAVESOURCEIO2);
                    signalItem = (WaveSignalItem)((Hashtable)signalTypeTable["IoParam"])[signalIds[signalId]];
                    signalIndex = ((WaveSignalItemV2)signalItem).IntId;
                    addItem.Data = signalIndex;
                }
                else if (chNames[signalId] == "CH8") {
                    AddressItem addItem = ((ProtocolManager2Impl)protMan).GetAddressItem(axisName + WAVESOURCEIO3);
                    signalItem = (WaveSignalItem)((Hashtable)signalTypeTable["IoParam"])[signalIds[signalId]];
                    signalIndex = ((WaveSignalItemV2)signalItem).IntId;
                    addItem.Data = signalIndex;
                }
                else if (chNames[signalId] == "CH9") {
                    AddressItem addItem = ((ProtocolManager2Impl)protMan).GetAddressItem(axisName + WAVESOURCEIO4);
                    signalItem = (WaveSignalItem)((Hashtable)signalTypeTable["IoParam"])[signalIds[signalId]];
                    signalIndex = ((WaveSignalItemV2)signalItem).IntId;
                    addItem.Data = signalIndex;
                }
                else if (chNames[signalId] == "CH10") {
                    AddressItem addItem = ((ProtocolManager2Impl)protMan).GetAddressItem(axisName + WAVESOURCEIO5);
                    signalItem = (WaveSignalItem)((Hashtable)signalTypeTable["IoParam"])[signalIds[signalId]];
                    signalIndex = ((WaveSignalItemV2)signalItem).IntId;
                    addItem.Data = signalIndex;
                }
                else if (chNames[signalId] == "CH11") {
                    AddressItem addItem = ((ProtocolManager2Impl)protMan).GetAddressItem(axisName + WAVESOURCEIO6);
                    signalItem = (WaveSignalItem)((Hashtable)signalTypeTable["IoParam"])[signalIds[signalId]];
                    signalIndex = ((WaveSignalItemV2)signalItem).IntId;
                    addItem.Data = signalIndex;
                }
                else if (chNames[signalId] == "CH12") {
                    AddressItem addItem = ((ProtocolManager2Impl)protMan).GetAddressItem(axisName + WAVESOURCEIO7);
                    signalItem = (WaveSignalItem)((Hashtable)signalTypeTable["IoParam"])[signalIds[signalId]];
                    signalIndex = ((WaveSignalItemV2)signalItem).IntId;
                    addItem.Data = signalIndex;
                }

                ((WaveChItem)chTable[chNames[signalId]]).Item = signalItem;
            }
        }

        public override void SetN(int n) {
            if (protocolVersion == "V1") {
                base.SetN(n);
                return;
            }
            // The full int n is written, with none of the byte cut of the V1 path; a missing item
            // is skipped.
            AddressItem addItem = ((ProtocolManager2Impl)protMan).GetAddressItem(axisName + WAVESOURCEN);
            if (addItem != null) {
                addItem.Data = n;
            }
        }

        /// <summary>
        /// Modes 2 and 4 set the high bit of the edge byte. Modes 3 and 4 count as single mode.
        /// Modes 0 and 2 start from edge 0 or edgeNo + 1 as in the base class. With "V1" the base
        /// class's command is used.
        /// </summary>
        public override void SetTriggerData(int modeNo, string trgChName, int edgeNo, short pos, int level) {
            if (protocolVersion == "V1") {
                base.SetTriggerData(modeNo, trgChName, edgeNo, pos, level);
                return;
            }
            int chNo = (int)chName2KeyTbl[trgChName];

            singleMode = false;
            // Edge code examples: mode 1 with edgeNo 0 gives 1; mode 2 with edgeNo 1 gives (1 + 1)
            // | 0x80 = 0x82; mode 4 with edgeNo 0 gives 0x81 and single mode; mode 0 gives 0.
            int tmpEdge = edgeNo + 1;
            if (modeNo == 0) {
                tmpEdge = modeNo;
            }
            if (modeNo == 2 || modeNo == 4) {
                tmpEdge |= 0x80;
            }
            if (modeNo == 3 || modeNo == 4) {
                singleMode = true;
            }
            WaveChItem chItem = (WaveChItem)chTable[trgChName];
            // Scaled from units to raw counts as in the base class: 100 with Range 4096 and Units
            // 200 gives 2048. Here it is not clamped to 16 bits, and a channel not bound to a
            // variable signal sends level 0.
            if (chItem.Item is WaveVariableSignalItem) {
                WaveVariableSignalItem varSignalItem = (WaveVariableSignalItem)chItem.Item;
                if (level != 0) {
                    level = (int)((long)level * (long)varSignalItem.Range / varSignalItem.Units);
                }
            }
            else {
                level = 0;
            }
            AddressItem addItem;
            // Level and start go to separate items: the level as a whole int, while the start item
            // packs channel key, edge code and position into bytes 0, 1 and 2-3. Missing items are
            // skipped.
            addItem = ((ProtocolManager2Impl)protMan).GetAddressItem(axisName + WAVESOURCETRG);
            if (addItem != null) {
                addItem.Data = level;
            }
            addItem = ((ProtocolManager2Impl)protMan).GetAddressItem(axisName + WAVESOURCESTART);
            if (addItem != null) {
                addItem.Data0 = (byte)chNo;
                addItem.Data1 = (byte)tmpEdge;
                addItem.Data23 = pos;
            }
        }

        public override int GetTriggerTime() {
            if (protocolVersion == "V1") {
                return base.GetTriggerTime();
            }

            // The command key is looked up under axisName + WAVETRIGGERTIME, so SetCommandKeyName
            // must have registered exactly that name. The time is the Data of the command's first
            // mapped address item. The method returns 0 when the command or that item is missing.
            string commandKeyName = (string)commandTable[axisName + WAVETRIGGERTIME];
            CommandData2 cmdData2 = ((ProtocolManager2Impl)protMan).GetCommandData2(commandKeyName);
            if (cmdData2 == null) {
                return 0;
            }
            ArrayList addressKeyArray = cmdData2.GetMapAddressKeyArray();
            AddressItem addressItem = ((ProtocolManager2Impl)protMan).GetAddressItem((string)addressKeyArray[0]);
            if (addressItem == null) {
                return 0;
            }
            return addressItem.Data;
        }

        public virtual bool SetCommandKeyName(string name, string addrMapKey) {
            // A name already present is refused with error 833, and the first mapping is kept.
            if (commandTable.Contains(name)) {
                SetLastError(833);
                return false;
            }
            commandTable.Add(name, addrMapKey);
            return true;
        }

        public virtual void SetAxisName(string name) {
            axisName = name;
        }

        private int GetLastError(int errorCode) {
            // Same scheme as the base class, with this class's own second offset.
            return errorCode + 402653184 + 64946176;
        }

        private void SetLastError(int errorCode) {
            lastError = GetLastError(errorCode);
        }
    }
}
