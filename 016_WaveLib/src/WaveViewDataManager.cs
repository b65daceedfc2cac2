/*
 * Coordinates a waveform display. It holds the shared model objects (channels, time scale, time
 * and voltage cursors, trigger, common sampling settings, picture-box geometry and signal tables)
 * and routes view requests to pluggable logic objects. Model objects arrive through AddLogic under
 * fixed keys and are stored in fields through a dispatch table. Any other logic object is filed
 * into initialize, set, draw, move, registry and update collections according to the interfaces it
 * implements. Once the trigger view, channel view and wave view have all been added with AddView,
 * InitializeView binds the picture boxes, initializes each model and reads registry settings.
 * Getters and setters then translate between channel names, pixel positions and scaled values,
 * while Draw, StartMove/Moving/StopMove, SetValue and Update fan calls out to the registered
 * logic; failures are reported through LastError as an encoded code rather than exceptions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;
using System.Collections;
using BitmapResourceLib;

namespace WaveLib {
    /// <summary>
    /// The model fields stay null until AddLogic supplies them under their fixed keys, so nearly
    /// every getter and setter below assumes that the matching AddLogic call has already happened.
    /// </summary>
    public class WaveViewDataManager : MEXE02CommonLib.IMemoryRelease {

        /// <summary>
        /// Keyed by the name passed to AddLogic. Initialize looks entries up by ctrl.Name, so the
        /// key must equal the control's Name for its initialize logic to run.
        /// </summary>
        protected Hashtable initializeLgcTable = new Hashtable();
        /// <summary>
        /// Keyed by control name. SetValue looks logic up here by ctrlName and fails with code 486
        /// when no entry exists.
        /// </summary>
        protected Hashtable setLgcTable = new Hashtable();
        /// <summary>
        /// Draw walks this list in insertion order on the same Graphics, so the order of AddLogic
        /// calls is the paint order.
        /// </summary>
        protected ArrayList drawLgcList = new ArrayList();
        /// <summary>
        /// StartMove tries these in insertion order, and the first one whose StartMove returns true
        /// becomes currentMoveLogic.
        /// </summary>
        protected ArrayList moveLgcList = new ArrayList();
        /// <summary>
        /// A Hashtable keyed by control name despite its name. InitializeView calls ReadRegistry on
        /// every entry, and WriteRegistry(ctrlName) writes a single entry.
        /// </summary>
        protected Hashtable regLgcList = new Hashtable();
        /// <summary>
        /// Update calls Update(null) on each entry; the enumeration order of a Hashtable is not
        /// defined.
        /// </summary>
        protected Hashtable updateLgcTable = new Hashtable();

        /// <summary>
        /// Set by AddView and cast back to ChSettingView in InitializeView; it is disabled during
        /// sampling and re-enabled by PostSampling.
        /// </summary>
        protected UserControl chView;
        protected UserControl triggerView;
        protected WaveView waveView;

        /// <summary>
        /// The model fields from here down are assigned only through the itemTbl dispatch in
        /// AddLogic.
        /// </summary>
        protected ChManager chMan;
        protected TimeScaleItem timeScaleItem;
        protected TMeasureManagerImpl tmMan;
        protected VMeasureManagerImpl vmMan;
        protected TriggerManager triggerItem;
        protected WaveCommonItem waveCommonItem;
        protected MEXE02CommonLib.IWaveDataManager dataMan;
        protected WavePictureBoxManager wavePictureBoxMan;
        protected WaveSignalScaleManagerImpl signalScaleMan;
        protected WaveSignalNameManagerImpl signalNameMan;
        protected WaveSignalUnitManagerImpl signalUnitMan;

        protected Rectangle chCatchRectangle;
        protected Rectangle tMeasureCatchRectangle;
        protected Rectangle triggerLevelCatchRectangle;
        protected Rectangle vMeasureCatchRectangle;

        /// <summary>
        /// Chosen by StartMove; it receives Moving calls until StopMove, or a StartMove that finds
        /// no taker, sets it back to null.
        /// </summary>
        protected MEXE02CommonLib.IMoveLogic currentMoveLogic;
        /// <summary>
        /// Set by SetLogic. PreSampling calls SetWaveCmd on it, so SetLogic must run before
        /// sampling.
        /// </summary>
        protected WaveCmdSetLogic waveCmdSetLgc;

        protected string status = "";



        /// <summary>
        /// Setter signature stored in itemTbl. Each setter casts the object passed to AddLogic to
        /// its field's exact type, so passing a wrong type under a fixed key throws
        /// InvalidCastException.
        /// </summary>
        protected delegate void SetItem(object o);
        /// <summary>
        /// Maps the fixed AddLogic key names to their setters. A key found here takes precedence
        /// over interface-based filing.
        /// </summary>
        protected Hashtable itemTbl = new Hashtable();

        /// <summary>
        /// Pixel X positions shared by every channel. GetWaveData builds them lazily, and they are
        /// reset to null by ClearWaveData, by SetTimeScale and whenever a channel has no Y data, so
        /// the next GetWaveData rebuilds them.
        /// </summary>
        protected int[] xPoints;

        protected string funcName = "";

        protected bool isSampling;
        /// <summary>
        /// Set to true only while Initialize runs a control's initialize logic.
        /// </summary>
        protected bool isSetDisable;

        /// <summary>
        /// Encoded code of the most recent failure, with 0 meaning none. Only some methods reset it
        /// on entry, so an older code can survive a later success.
        /// </summary>
        protected int lastError = 0;

        protected string timeUnit = "";

        /// <summary>
        /// The data manager is kept so GetStatus can report its status and SetChScale can read raw
        /// sample values from it.
        /// </summary>
        public WaveViewDataManager(MEXE02CommonLib.IWaveDataManager dataMan) {
            this.dataMan = dataMan;

            // AddLogic must use these key strings exactly as written; any other key falls through
            // to the interface-based filing.
            itemTbl.Add("ChManager", new SetItem(SetChManagerItem));
            itemTbl.Add("TimerScale", new SetItem(SetTimerScaleItem));
            itemTbl.Add("TMeasureManager", new SetItem(SetTMeasureManagerItem));
            itemTbl.Add("VMeasureManager", new SetItem(SetVMeasureManagerItem));
            itemTbl.Add("TriggerManager", new SetItem(SetTriggerManagerItem));
            itemTbl.Add("WaveCommon", new SetItem(SetWaveCommonItem));
            itemTbl.Add("WavePictureBoxManager", new SetItem(SetWavePictureBoxManager));
            itemTbl.Add("WaveSigalScaleManager", new SetItem(SetSignalScaleManager));
            itemTbl.Add("WaveSigalNameManager", new SetItem(SetSignalNameManager));
            itemTbl.Add("WaveSigalUnitManager", new SetItem(SetSignalUnitManager));
        }

        /// <summary>
        /// ロジックをセットする。
        /// </summary>
        /// <param name="logic">ロジック</param>
        public virtual bool SetLogic(object logic){
            // Cleared first so that a successful call leaves no stale error code.
            lastError = 0;
            bool result = false;
            // Only a WaveCmdSetLogic is accepted. Any other object leaves waveCmdSetLgc unchanged
            // and records code 480.
            if (logic is WaveCmdSetLogic) {
            waveCmdSetLgc = (WaveCmdSetLogic)logic;
                result = true;
            }
            else {
                SetLastError(480);
            }
            return result;
        }

        /// <summary>
        /// ビューをセットする。
        /// </summary>
        /// <param name="view">ビュー</param>
        public virtual bool AddView(UserControl view) {
            // Views may be added in any order. Initialization runs on the call that completes the
            // set of three, and it runs again on every later AddView while all three are still
            // held.
            lastError = 0;
            if (view == null) {
                SetLastError(485);
                return false;
            }
            // A view matching none of the three types is ignored and the call still returns true.
            if (view is TriggerSettingView) {
                triggerView = view;
            }
            if (view is ChSettingView) {
                chView = view;
            }
            if (view is WaveView) {
                waveView = (WaveView)view;
            }
            // InitializeView dereferences chView, triggerView and waveView, so it must wait until
            // all three are present.
            if (triggerView != null && chView != null && waveView != null) {
                if (!InitializeView()) {
                    SetLastError(481);
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// ロジックを追加する。
        /// </summary>
        /// <param name="keyname">キー名</param>
        /// <param name="o">ロジック</param>
        public virtual bool AddLogic(string keyname, object o) {

            // A null object is rejected with code 480 before any key lookup is made.
            if (o == null) {
                SetLastError(480);
                return false;
            }

            // The Hashtable indexer returns null for a missing key, so an unknown key yields a
            // null setter and not an exception.
            SetItem setitem = (SetItem)itemTbl[keyname];
            if (setitem != null) {
                // A model object ends here and is not filed into the logic collections, even if it
                // implements their interfaces.
                setitem(o);
                return true;
            }
            // One object can implement several interfaces and lands in every matching collection.
            // A repeated key or instance is skipped silently, so the first registration under a
            // key stays in place.
            if (o is MEXE02CommonLib.IInitializeLogic && !initializeLgcTable.ContainsKey(keyname)) {
                initializeLgcTable.Add(keyname, o);
            }
            if (o is MEXE02CommonLib.ISetLogic && !setLgcTable.ContainsKey(keyname)) {
                setLgcTable.Add(keyname, o);
            }
            if (o is MEXE02CommonLib.IDrawLogic && !drawLgcList.Contains(o)) {
                drawLgcList.Add(o);
            }
            if (o is MEXE02CommonLib.IMoveLogic && !moveLgcList.Contains(o)) {
                moveLgcList.Add(o);
            }
            // Hashtable.Contains checks keys, so this is the same test as ContainsKey.
            if (o is MEXE02CommonLib.IRegistryLogic && !regLgcList.Contains(keyname)) {
                regLgcList.Add(keyname, o);
            }
            if (o is MEXE02CommonLib.IUpdateLogic && !updateLgcTable.ContainsKey(keyname)) {
                updateLgcTable.Add(keyname, o);
            }
            return true;
        }

        /// <summary>
        /// Tests the wave area's left edge at the given y against the channel's ground catch
        /// rectangle. An unknown channel yields an empty rectangle and therefore false.
        /// </summary>
        public virtual bool CheckChChatchRectangle(string chName, int y) {
            Rectangle rect = GetChCatchArea(chName);
            return rect.Contains(WaveReactangle.Left, y);
        }

        /// <summary>
        /// Only x matters, because the test point's y is fixed at the wave area's top. A missing
        /// cursor key records code 4785 and returns false.
        /// </summary>
        public virtual bool CheckTMeasureChatchRectangle(string idx, int x) {

            TMeasureItem item = (TMeasureItem)(tmMan.TmItemTable[idx.ToString()]);
            if (item == null) {
                SetLastError(4785);
                return false;
            }
            Rectangle rect = item.PointCatch;
            return rect.Contains(x, WaveReactangle.Top);
        }

        /// <summary>
        /// Uses the trigger channel item whose ChName matches and tests its level catch rectangle
        /// at the wave area's X with the given y.
        /// </summary>
        public virtual bool CheckTriggerLevelChatchRectangle(string chName, int y) {
            TriggerChItem chItem = null;
            foreach (DictionaryEntry de in triggerItem.ChItemTable) {
                chItem = (TriggerChItem)(de.Value);
                if (chItem.ChName == chName) {
                    break;
                }
            }
            Rectangle rect = chItem.PointCatch;
            return rect.Contains(WaveReactangle.X, y);
        }

        /// <summary>
        /// Only x matters; y is fixed at the top of the wave area.
        /// </summary>
        public virtual bool CheckTriggerPositionChatchRectangle(int x) {
            Rectangle rect = triggerItem.PositionItem.PointCatch;
            return rect.Contains(x, WaveReactangle.Top);
        }

        /// <summary>
        /// Only y matters, since x is fixed at the wave area's left edge. A missing key records
        /// code 4786 and returns false.
        /// </summary>
        public virtual bool CheckVMeasureChatchRectangle(string measureKey, int y) {

            VMeasureItem item = (VMeasureItem)(vmMan.VmItemTable[measureKey]);
            if (item == null) {
                SetLastError(4786);
                return false;
            }
            Rectangle rect = item.PointCatch;
            return rect.Contains(WaveReactangle.Left, y);
        }

        /// <summary>
        /// The cached X positions are dropped along with each channel's data so that the next
        /// GetWaveData rebuilds them from the current sampling values.
        /// </summary>
        public virtual void ClearWaveData() {
            this.xPoints = null;
            foreach (ChItem chItem in chMan.ChItemTable.Values) {
                chItem.ClearWaveData();
            }
        }

        public virtual int ConvertToXValue(int x) {
            return 0;
        }

        /// <summary>
        /// This is the inverse of the pixel mapping in SetChScale: the pixel distance above ground
        /// times the scale per division, divided by the division height. For example, with
        /// GndPoint.Y 200, y 150, Scale 2 and DivHeight 50, the result is (50*2)/50 = 2. An unknown
        /// channel gives 0.
        /// </summary>
        public virtual decimal ConvertToYValue(string chName, int y) {

            decimal yValue = 0;

            ChItem chItem = SearchChItem(chName);
            if (chItem != null) {
                decimal scale = chItem.Scale;

                yValue = ((decimal)(chItem.GndPoint.Y - y) * scale) / DivHeight;
            }
            return yValue;
        }

        /// <summary>
        /// Stops at the first draw logic that returns false and copies its LastError, so later
        /// logic is not drawn. Each draw logic must also implement ILastError for that cast to
        /// work. An empty list returns true.
        /// </summary>
        public virtual bool Draw(Graphics g) {
            bool result = true;
            lastError = 0;
            IEnumerator lgc = this.drawLgcList.GetEnumerator();
            while (lgc.MoveNext()) {
                MEXE02CommonLib.IDrawLogic drawLgc = (MEXE02CommonLib.IDrawLogic)lgc.Current;
                result = drawLgc.Draw(g);
                if (!result) {
                    lastError = ((MEXE02CommonLib.ILastError)drawLgc).LastError;
                    break;
                }
            }
            return result;
        }

        public virtual bool FinalizeView() {
            return false;
        }

        public virtual ChItem GetChItem(string chName) {
            return SearchChItem(chName);
        }

        /// <summary>
        /// Linear scan matching ChName, not the table key. It takes the first match in Hashtable
        /// order and returns null when none matches; every channel accessor below goes through it.
        /// </summary>
        protected virtual ChItem SearchChItem(string chName) {
            ChItem chItem = null;
            foreach (ChItem item in chMan.ChItemTable.Values) {
                if (item.ChName == chName) {
                    chItem = item;
                    break;
                }
            }
            return chItem;
        }

        /// <summary>
        /// Each channel getter from here resolves the name through SearchChItem and returns a fixed
        /// default when no channel matches: (0,0), an empty rectangle, 0, -1 for the signal id, an
        /// empty string, false, or null for ScaleForView.
        /// </summary>
        public virtual Point GetChGnd(string chName) {

            Point point = new Point(0,0);

            ChItem chItem = SearchChItem(chName);
            if (chItem != null) {
                point = chItem.GndPoint;
            }
            return point;
        }

        public virtual Rectangle GetChCatchArea(string chName) {

            Rectangle chGnd = new Rectangle(0, 0, 0, 0);

            ChItem chItem = SearchChItem(chName);
            if (chItem != null) {
                chGnd = chItem.GndPointCatch;
            }
            return chGnd;
        }

        public virtual int GetChGndY(string chName) {

            Point point = new Point(0, 0);
            
            ChItem chItem = SearchChItem(chName);
            if (chItem != null) {
                point = chItem.GndPoint;
            }
            return point.Y;
        }

        public virtual decimal GetChScale(string chName) {

            decimal scale = 0;

            ChItem chItem = SearchChItem(chName);
            if (chItem != null) {
                scale = chItem.Scale;
            }
            return scale;
        }

        public virtual string GetChScaleForView(string chName) {

            ChItem chItem = SearchChItem(chName);
            if (chItem == null) {
                return null;
            }
            return chItem.ScaleForView;
        }

        public virtual string GetChSignalName(string chName) {

            string str = "";

            ChItem chItem = SearchChItem(chName);
            if (chItem != null) {
                str = chItem.SignalName;
            }
            return str;
        }

        public virtual int GetChSignalId(string chName) {

            int num = -1;
            
            ChItem chItem = SearchChItem(chName);
            if (chItem != null) {
                num = chItem.SignalId;
            }
            return num;
        }

        public virtual string GetChSignalType(string chName) {

            String str = "";
            
            ChItem chItem = SearchChItem(chName);
            if (chItem != null) {
                str = chItem.SignalType;
            }
            return str;
        }

        public virtual bool GetChVisible(string chName) {

            bool visible = false;
            
            ChItem chItem = SearchChItem(chName);
            if (chItem != null) {
                visible = chItem.Visible;
            }
            return visible;
        }

        public virtual Point GetChPoint(string chName) {

            Point point = new Point(0,0);
            
            ChItem chItem = SearchChItem(chName);
            if (chItem != null) {
                point = chItem.TextPoint;
            }
            return point;
        }

        public virtual string GetChString(string chName) {

            string str = "";
            
            ChItem chItem = SearchChItem(chName);
            if (chItem != null) {
                str = chItem.TextString;
            }
            return str;
        }

        public virtual string GetChSignalUnit(string chName) {

            string str = "";

            ChItem chItem = SearchChItem(chName);
            if (chItem != null) {
                str = chItem.SignalUnit;
            }
            return str;
        }

        public virtual string GetChSignalLevelUnit(string chName) {
            string result = "";
            ChItem chItem = SearchChItem(chName);
            if (chItem != null) {
                result = chItem.SignalLevelUnit;
            }
            return result;
        }

        public virtual int GetN() {
            return waveCommonItem.N;
        }

        public virtual decimal GetTimeScale() {
            return timeScaleItem.TimeScale;
        }

        /// <summary>
        /// A new Point built from the coordinates, not the stored TextPoint itself.
        /// </summary>
        public virtual Point GetTimePoint() {
            return new Point(timeScaleItem.TextPoint.X, timeScaleItem.TextPoint.Y);
        }
        public virtual string GetTimeString() {
            return timeScaleItem.TextString;
        }

        public virtual string GetTriggerCh() {
            return triggerItem.TriggerChName;
        }

        /// <summary>
        /// Returns 0 when no trigger channel item has this name.
        /// </summary>
        public virtual int GetTriggerEdge(string chName) {

            int edgeNo = 0;

            foreach (DictionaryEntry item in triggerItem.ChItemTable) {
                TriggerChItem ch = (TriggerChItem)item.Value;
                if (ch.ChName == chName) {
                    edgeNo = ch.EdgeNo;
                    break;
                }
            }
            return edgeNo;
        }


        /// <summary>
        /// Two-step lookup: the channel name is mapped to its key in the channel table, then that
        /// same key indexes the trigger table, so both tables must share keys. An unknown name
        /// leaves chKey empty and returns (0,0).
        /// </summary>
        public virtual Point GetTriggerLevel(string chName) {
            Point point = new Point(0, 0);
            string chKey = "";
            foreach (DictionaryEntry item in chMan.ChItemTable) {
                if (((ChItem)item.Value).ChName == chName) {
                    chKey = (string)item.Key;
                    break;
                }
            }

            if (!chKey.Equals("")) {
                point = ((TriggerChItem)triggerItem.ChItemTable[chKey]).LevelPosition;
                return point;
            }
            return point;
        }

        /// <summary>
        /// Same key mapping as GetTriggerLevel; returns false when the channel name is unknown.
        /// </summary>
        public virtual bool GetTriggerLevelVisible(string chName) {
            bool visible = false;
            string chKey = "";
            foreach (DictionaryEntry item in chMan.ChItemTable) {
                if (((ChItem)item.Value).ChName == chName) {
                    chKey = (string)item.Key;
                    break;
                }
            }

            if (!chKey.Equals("")) {
                visible = ((TriggerChItem)triggerItem.ChItemTable[chKey]).LevelVisible;
                return visible;
            }

            return visible;
        }

        /// <summary>
        /// Same key mapping as GetTriggerLevel; returns 0 when the name is unknown. SetChGndY and
        /// SetChScale use this to capture the marker's pixel before changing the channel.
        /// </summary>
        public virtual int GetTriggerLevelY(string chName) {
            int Y = 0;
            string chKey = "";
            foreach (DictionaryEntry item in chMan.ChItemTable) {
                if (((ChItem)item.Value).ChName == chName) {
                    chKey = (string)item.Key;
                    break;
                }
            }

            if (!chKey.Equals("")) {
                Y = ((TriggerChItem)triggerItem.ChItemTable[chKey]).LevelPosition.Y;
            }
            return Y;
        }

        public virtual int GetTriggerMode() {
            return triggerItem.ModeNo;
        }

        public virtual Point GetTriggerPosition() {
            Point re = new Point(triggerItem.TextPoint.X, triggerItem.TextPoint.Y);
            return re;
        }

        public virtual string GetTriggerString() {
            return triggerItem.TextString;
        }

        public virtual int GetTriggerPositionX() {
            return triggerItem.PositionItem.PositionValue;
        }

        public virtual Point[] GetTriggerMarkPolygon() {
            return triggerItem.PositionItem.MarkPolygon;
        }

        /// <summary>
        /// Same key mapping; returns null when the channel name is unknown.
        /// </summary>
        public virtual Point[] GetTriggerLevelPolygon(string chName) {

            Point[] polygon = null;
            string chKey = "";
            foreach (DictionaryEntry item in chMan.ChItemTable) {
                if (((ChItem)item.Value).ChName == chName) {
                    chKey = (string)item.Key;
                    break;
                }
            }

            if (!chKey.Equals("")) {
                polygon = ((TriggerChItem)triggerItem.ChItemTable[chKey]).MarkPolygon;
            }

            return polygon; ;
        }

        public virtual Hashtable GetTriggerChItemTbl() {
            return this.triggerItem.ChItemTable;
        }

        /// <summary>
        /// A missing key records code 4785 and returns 0, which callers cannot tell apart from a
        /// real coordinate without checking LastError.
        /// </summary>
        public virtual int GetTMeasureX(string measureKey) {
            TMeasureItem item = (TMeasureItem)(tmMan.TmItemTable[measureKey]);
            if (item == null) {
                SetLastError(4785);
                return 0;
            }
            return item.X;
        }

        /// <summary>
        /// Expects entries "T1" and "T2" in the cursor table; index 0 holds T1's text point and
        /// index 1 holds T2's.
        /// </summary>
        public virtual Point[] GetTMeasurePosition() {

            Point[] positions = new Point[2];

            Hashtable pointTbl = tmMan.TmItemTable;
            TMeasureItem item = (TMeasureItem)pointTbl["T1"];
            positions[0] = new Point(item.TextPoint.X, item.TextPoint.Y);
            item = (TMeasureItem)pointTbl["T2"];
            positions[1] = new Point(item.TextPoint.X, item.TextPoint.Y);

            return positions;
        }

        /// <summary>
        /// Each X comes from the cursor and each Y is pinned to the wave area's bottom, giving one
        /// anchor point per cursor on the lower edge.
        /// </summary>
        public virtual Point[] GetTMeasurePositionX() {

            Point[] positions = new Point[2];

            Hashtable pointTbl = tmMan.TmItemTable;
            TMeasureItem item = (TMeasureItem)pointTbl["T1"];
            positions[0].X = item.X;
            positions[0].Y = WaveReactangle.Bottom;
            item = (TMeasureItem)pointTbl["T2"];
            positions[1].X = item.X;
            positions[1].Y = WaveReactangle.Bottom;

            return positions;
        }

        public virtual bool GetTMeasureVisible() {
            return tmMan.Visible;
        }

        public virtual string GetVMeasureCh() {
            return vmMan.ChName;
        }

        public virtual int GetVMeasureY(string measureKey) {
            VMeasureItem item = (VMeasureItem)(vmMan.VmItemTable[measureKey]);
            if (item == null) {
                SetLastError(4786);
                return 0;
            }
            return item.Y;
        }

        /// <summary>
        /// Expects entries "V1" and "V2"; index 0 holds V1's text point and index 1 holds V2's.
        /// </summary>
        public virtual Point[] GetVMeasurePosition() {

            Point[] positions = new Point[2];

            Hashtable pointTbl = vmMan.VmItemTable;
            VMeasureItem item = (VMeasureItem)pointTbl["V1"];
            positions[0] = new Point(item.TextPoint.X, item.TextPoint.Y);
            item = (VMeasureItem)pointTbl["V2"];
            positions[1] = new Point(item.TextPoint.X, item.TextPoint.Y);

            return positions;
        }

        /// <summary>
        /// Each Y comes from the cursor and each X is pinned to the wave area's right edge.
        /// </summary>
        public virtual Point[] GetVMeasurePositionY() {

            Point[] positions = new Point[2];

            Hashtable pointTbl = vmMan.VmItemTable;
            VMeasureItem item = (VMeasureItem)pointTbl["V1"];
            positions[0].X = WaveReactangle.Right;
            positions[0].Y = item.Y;
            item = (VMeasureItem)pointTbl["V2"];
            positions[1].X = WaveReactangle.Right;
            positions[1].Y = item.Y;

            return positions;
        }

        public virtual bool GetVMeasureVisible() {
            return vmMan.Visible;
        }

        /// <summary>
        /// X positions are built once and reused across channels. The step is
        /// SamplingTime*SampledN, and point i lies at Left + step*i/PixelScale using integer
        /// division, for at most SamplingCycle points; the first point at or past Right is kept and
        /// ends the list. With SamplingTime 2, SampledN 5, PixelScale 4, Left 10 and Right 30 this
        /// gives 10,12,15,17,20,22,25,27,30.
        /// </summary>
        public virtual Point[] GetWaveData(string chName) {
            if (xPoints == null) {

                // SampledN is 0 until PreSampling sets it, so nothing is returned or cached before
                // a sampling run.
                if (waveCommonItem.SampledN == 0) {
                    return null;
                }

                ArrayList list = new ArrayList();

                int x = waveCommonItem.SamplingTime * waveCommonItem.SampledN;
                int len = waveCommonItem.SamplingCycle;
                for (int i = 0; i < len; i++) {
                    int ptx = x * i / waveCommonItem.PixelScale;
                    int pt = WaveReactangle.Left + ptx;
                    list.Add(pt);
                    if (pt >= WaveReactangle.Right) {
                        break;
                    }
                }
                xPoints = new int[list.Count];
                list.CopyTo(xPoints);
            }

            Point[] points = new Point[xPoints.Length];

            ChItem chItem = SearchChItem(chName);
            if (chItem == null) {
                return null;
            }
            int[] pointsY = chItem.GetWaveDataY();
            // A channel without Y data also clears the cached X positions, so the next call
            // rebuilds them.
            if (pointsY == null) {
                xPoints = null;
                return null;
            }

            // Y values are read only up to the number of X positions, so the channel's Y array
            // must be at least that long.
            for(int i=0;i<xPoints.Length;i++) {
                points[i].X = xPoints[i];
                points[i].Y = pointsY[i];
            }

            // For a digital channel, an extra point is inserted at every level change so the line
            // draws square steps rather than slopes. For example, Y values 5,5,9 at X 10,12,15
            // give c = 1 and the output (10,5),(12,5),(15,5),(15,9).
            if (chItem.Digital) {
                int c = 0;
                int t = points[0].Y;
                for (int i = 1; i < xPoints.Length; i++) {
                    if (t != points[i].Y) {
                        c++;
                        t = points[i].Y;
                    }
                }
                if (c > 0) {
                    Point[] pointsD = new Point[xPoints.Length + c];
                    pointsD[0].X = points[0].X;
                    pointsD[0].Y = points[0].Y;
                    int p = 1;
                    for (int i = 1; i < xPoints.Length; i++) {
                        if (points[i - 1].Y != points[i].Y) {
                            pointsD[p].X = points[i].X;
                            pointsD[p].Y = points[i - 1].Y;
                            p++;
                        }
                        pointsD[p].X = points[i].X;
                        pointsD[p].Y = points[i].Y;
                        p++;
                    }
                    points = pointsD;
                }
            }

            return points;
        }

        /// <summary>
        /// When no initialize logic is registered under ctrl.Name, nothing is initialized, yet the
        /// view is still repainted and the call returns true.
        /// </summary>
        public virtual bool Initialize(Control ctrl) {
            isSetDisable = true;
            MEXE02CommonLib.IInitializeLogic initLgc = (MEXE02CommonLib.IInitializeLogic)initializeLgcTable[ctrl.Name];
            if (initLgc != null) {
                initLgc.Initialize(ctrl);
            }
            isSetDisable = false;

            Invalidate();

            return true;
        }

        /// <summary>
        /// Only PictureBoxes that are direct children of the wave view are handed to the
        /// picture-box manager. The models are then initialized in a fixed order, and the first
        /// failure stops the sequence with code 481.
        /// </summary>
        protected virtual bool InitializeData() {

            IEnumerator vw = waveView.Controls.GetEnumerator();
            while (vw.MoveNext()) {
                Control c = (Control)vw.Current;
                if (c is PictureBox) {
                    this.wavePictureBoxMan.SetPictureBox((PictureBox)c);
                }
            }
            if (!chMan.InitializeData(this.wavePictureBoxMan)) {
                SetLastError(481);
                return false;
            }

            if (!timeScaleItem.InitializeData(this.wavePictureBoxMan)) {
                SetLastError(481);
                return false;
            }

            if (!tmMan.InitializeData(this.wavePictureBoxMan)) {
                SetLastError(481);
                return false;
            }

            if (!vmMan.InitializeData(this.wavePictureBoxMan)) {
                SetLastError(481);
                return false;
            }

            BitmapManager bitmapMan = BitmapManager.GetBitmapManager();
            // The trigger model also receives the "WaveTriggerEdge" image list from the shared
            // BitmapManager.
            if (!triggerItem.InitializeData(this.wavePictureBoxMan, bitmapMan.GetImageList("WaveTriggerEdge"))) {
                SetLastError(481);
                return false;
            }

            if (!waveCommonItem.InitializeData(this.wavePictureBoxMan)) {
                SetLastError(481);
                return false;
            }

            return true;
        }

        /// <summary>
        /// A failed registry read does not stop the loop. The last failing code is kept and the
        /// result becomes false, but the setting views are still initialized; a failure there
        /// returns at once with that view's own code.
        /// </summary>
        public virtual bool InitializeView() {
            bool result = true;
            if (!InitializeData()) {
                SetLastError(481);
                return false;
            }

            IDictionaryEnumerator max = regLgcList.GetEnumerator();
            while (max.MoveNext()) {
                MEXE02CommonLib.IRegistryLogic rlgc = (MEXE02CommonLib.IRegistryLogic)max.Value;
                if (!rlgc.ReadRegistry()) {
                    lastError = ((MEXE02CommonLib.ILastError)rlgc).LastError;
                    result = false;
                }
            }

            // These casts hold because AddView stores only views of these types in chView and
            // triggerView.
            if (!((ChSettingView)chView).InitializeView()) {
                lastError = ((ChSettingView)chView).LastError;
                return false;
            }
            if (!((TriggerSettingView)triggerView).InitializeView()) {
                lastError = ((TriggerSettingView)triggerView).LastError;
                return false;
            }

            return result;
        }

        /// <summary>
        /// After this, any method that touches the views needs AddView to be called again first.
        /// </summary>
        public virtual void DeleteView() {
            triggerView = null;
            chView = null;
            waveView = null;
        }

        protected virtual void Invalidate() {
            waveView.Invalidate();
        }

        public virtual bool IsSampling {
            get { return isSampling; }
        }

        public virtual int LastError {
            get { return lastError; }
        }

        /// <summary>
        /// The geometry properties delegate to the picture-box manager. WaveReactangle is the
        /// plotting area used throughout this class for hit tests and clamping.
        /// </summary>
        public virtual int DivHeight {
            get { return wavePictureBoxMan.DivHeight; }
        }

        public virtual int DivWidth {
            get { return wavePictureBoxMan.DivWidth; }
        }

        public virtual Size WavePictureBoxSize {
            get { return wavePictureBoxMan.WavePictureBoxSize; }
        }

        public virtual Rectangle WaveReactangle {
            get { return wavePictureBoxMan.WaveReactangle; }
        }

        /// <summary>
        /// Movement is checked along one axis: vertical for most move logic and horizontal for
        /// TriggerPositionCtrlViewLogicImpl. A pointer outside the range is not forwarded, yet the
        /// view is still repainted and a registry-capable logic still writes on every call. With
        /// Top 10, Bottom 210 and y 250, for example, nothing moves.
        /// </summary>
        public virtual void Moving(int x, int y) {

            if (currentMoveLogic != null) {

                int topY = this.WaveReactangle.Top;
                int btmY = this.WaveReactangle.Bottom;
                int moveY = y;

                if (this.currentMoveLogic is WaveLib.TriggerPositionCtrlViewLogicImpl) {
                    topY = this.WaveReactangle.Left;
                    btmY = this.WaveReactangle.Right;
                    moveY = x;
                }

                if (moveY >= topY && moveY <= btmY) {
                    currentMoveLogic.Moving(x, y);
                }
                this.Invalidate();

                if (this.currentMoveLogic is MEXE02CommonLib.IRegistryLogic) {
                    ((MEXE02CommonLib.IRegistryLogic)this.currentMoveLogic).WriteRegistry();
                }
            }

            return;
        }

        /// <summary>
        /// Re-enables the setting views that PreSampling disabled and repaints them.
        /// </summary>
        public virtual void PostSampling() {
            chView.Enabled = true;
            triggerView.Enabled = true;
            chView.Refresh();
            triggerView.Refresh();
        }

        /// <summary>
        /// The trigger channel must be visible, or the call fails with code 4768. Old data is
        /// cleared before the command is sent. If SetWaveCmd fails, its code is copied and the
        /// views stay enabled; on success the views are disabled and SampledN takes N, which
        /// GetWaveData uses for point spacing.
        /// </summary>
        public virtual bool PreSampling() {

            string chName = GetTriggerCh();

            if (!GetChVisible(chName)) {
                SetLastError(4768);
                return false;
            }

            ClearWaveData();

            if (!waveCmdSetLgc.SetWaveCmd()) {
                lastError = waveCmdSetLgc.LastError;
                return false;
            }

            chView.Enabled = false;
            triggerView.Enabled = false;

            int n = this.waveCommonItem.N;
            this.waveCommonItem.SampledN = n;

            return true;
        }

        /// <summary>
        /// An unknown channel gives code 4787. A y outside the wave area is accepted with no
        /// change. Otherwise the existing Y data shifts by the ground change, so for a ground
        /// moving from 100 to 120 a sample at 80 moves to 100.
        /// </summary>
        public virtual bool SetChGndY(string chName, int y) {

            ChItem chItem = SearchChItem(chName);
            if (chItem == null) {
                SetLastError(4787);
                return false;
            }
            if (y < WaveReactangle.Top || y > WaveReactangle.Bottom) {
                //
                // 設定値が範囲外であっても、値を変更しない。
                //
                return true;
            }

            // ゼロボルト位置設定前のトリガレベルを取得する。
            int triggerLpY = GetTriggerLevelY(chName);

            // Point is a struct, so the change must be written back through the GndPoint setter.
            Point gnd = chItem.GndPoint;

            int[] chY = chItem.GetWaveDataY();
            if (chY != null) {

                int minus = gnd.Y;
                for (int i = 0; i < chY.Length; i++) {
                    int wks = chY[i];
                    wks = wks - minus + y;
                    chY[i] = wks;
                }
            }


            gnd.Y = y;
            chItem.GndPoint = gnd;
            // トリガレベルの設定画面表示位置を設定する。
            SetTriggerLevelY(chName, triggerLpY);
            return true;
        }

        /// <summary>
        /// The display string is stored first. The scale table may map it to another string before
        /// parsing, and a parse failure records code 258 after ScaleForView has already been
        /// updated.
        /// </summary>
        public virtual bool SetChScale(string chName, string scaleForView) {

            ChItem chItem = SearchChItem(chName);
            if (chItem == null) {
                SetLastError(4787);
                return false;
            }

            chItem.ScaleForView = scaleForView;
            string scaleStr = scaleForView;
            string scale = signalScaleMan.GetSwapScale(chItem.SignalType, chItem.SignalId, scaleForView);
            if (scale != null) {
                scaleStr = scale;
            }

            decimal scaleVal = 0;
            if (!decimal.TryParse(scaleStr, out scaleVal)) {
                SetLastError(258);
                return false;
            }

            // Reapplying the trigger pixel after the scale change recomputes the trigger level
            // value with the new scale while the marker keeps its position.
            chItem.Scale = scaleVal;

            // ゼロボルト位置設定前のトリガレベルを取得する。
            int triggerLpY = GetTriggerLevelY(chName);
            // トリガレベルの設定画面表示位置を設定する。
            SetTriggerLevelY(chName, triggerLpY);

            int[] pointsStr = chItem.GetWaveDataY();
            if (pointsStr == null) {
                return true;
            }

            // Raw decimal samples are taken from the data manager keyed by channel name and turned
            // into pixels as gndY - value*DivHeight/scale. With gnd 200, value 3, DivHeight 50 and
            // scale 2, the pixel is 125.
            decimal[] pointdb = (decimal[])dataMan.GetWaveDatas()[chName];
            if (pointdb != null) {
                int gndY = GetChGndY(chName);

                int len = pointdb.Length;
                for (int i = 0; i < len; i++) {
                    // The result is computed in long first so that values beyond the int range are
                    // clamped to Int32.MaxValue or Int32.MinValue instead of wrapping.
                    long y = gndY - (long)((pointdb[i] * DivHeight)/scaleVal);
                    int wk;
                    if( y>Int32.MaxValue ) 
                    {
                        wk = Int32.MaxValue;
                    }
                    else if( y<Int32.MinValue ) 
                    {
                        wk = Int32.MinValue;
                    }
                    else 
                    {
                        wk = gndY - (int)((pointdb[i] * DivHeight)/scaleVal);
                    }
                    pointsStr[i] = wk;
                }
            }

            return true;
        }

        /// <summary>
        /// The name is looked up for the channel's current signal type. A missing name records code
        /// 4625 and leaves the channel unchanged.
        /// </summary>
        public virtual bool SetChSignalName(string chName, int signalId) {

            ChItem chItem = SearchChItem(chName);
            if (chItem == null) {
                SetLastError(4787);
                return false;
            }

            string signalName = GetSignalName(chItem.SignalType, signalId);
            if (signalName == null) {
                SetLastError(4625);
                return false;
            }
            chItem.SignalName = signalName;
            chItem.SignalId = signalId;
            return true;
        }

        /// <summary>
        /// GetSignalId records code 396 on -1, and that code is then replaced by 4625 here.
        /// </summary>
        public virtual bool SetChSignalName(string chName, string signalName) {

            ChItem chItem = SearchChItem(chName);
            if (chItem == null) {
                SetLastError(4787);
                return false;
            }
            int signalId = GetSignalId(signalName);
            if (signalId == -1) {
                SetLastError(4625);
                return false;
            }
            chItem.SignalName = signalName;
            chItem.SignalId = signalId;
            return true;
        }

        public virtual bool SetChVisible(string chName, bool visible) {
            ChItem chItem = SearchChItem(chName);
            if (chItem == null) {
                SetLastError(4787);
                return false;
            }
            chItem.Visible = visible;

            return true;
        }

        /// <summary>
        /// Units are resolved from the channel's current type and id, so this call should follow
        /// any signal change. The level unit is copied to every trigger channel item with this
        /// name.
        /// </summary>
        public virtual bool SetChSignalUnit(string chName) {

            ChItem chItem = SearchChItem(chName);
            if (chItem == null) {
                SetLastError(4787);
                return false;
            }
            chItem.SignalUnit = signalUnitMan.GetUnit(chItem.SignalType, chItem.SignalId);
            chItem.SignalLevelUnit = signalUnitMan.GetLevelUnit(chItem.SignalType, chItem.SignalId);
            string trgChName = GetTriggerCh();

            IDictionaryEnumerator max = triggerItem.ChItemTable.GetEnumerator();
            while (max.MoveNext()) {
                TriggerChItem triggerChItem = (TriggerChItem)max.Value;
                if (triggerChItem.ChName == chName) {
                    triggerChItem.LevelUnit = chItem.SignalLevelUnit;
                }
            }
            return true;
        }

        public virtual void SetHMeasureX(int idx, int x) {

        }

        public virtual void SetStatus(string status) {
            this.status = status;
        }

        /// <summary>
        /// 横軸の表示倍率を設定する。
        /// </summary>
        /// <param name="timeScale">倍率</param>
        public virtual void SetTimeScale(decimal timeScale) {
            // The common item is updated before the scale, and the cached X positions are dropped
            // so they are rebuilt with the new spacing.
            waveCommonItem.UpdateData(timeScale);
            timeScaleItem.TimeScale = timeScale;
            xPoints = null;
        }

        /// <summary>
        /// x is clamped into the wave area; with Left 10 and Right 300, an x of 5 becomes 10.
        /// </summary>
        public virtual void SetTMeasureX(string measureKey, int x) {

            TMeasureItem tmItem = (TMeasureItem)(tmMan.TmItemTable[measureKey]);
            if (x < WaveReactangle.Left) {
                x = WaveReactangle.Left;
            } else if (x > WaveReactangle.Right) {
                x = WaveReactangle.Right;
            }
            tmItem.X = x;
        }

        public virtual void SetTMeasureVisible(bool visible) {
            tmMan.Visible = visible;
        }

        public virtual void SetTriggerCh(string chName) {
            triggerItem.TriggerChName = chName;
        }

        public virtual void SetTriggerEdge(string chName, int edgeNo) {
            IDictionaryEnumerator max = triggerItem.ChItemTable.GetEnumerator();
            while (max.MoveNext()) {
                TriggerChItem item = (TriggerChItem)max.Value;
                if (item.ChName == chName) {
                    item.EdgeNo = edgeNo;
                }
            }
        }

        /// <summary>
        /// A y outside the wave area is ignored and still reports true. Otherwise the pixel is
        /// converted to a value and passed, along with the channel scale and the pixel itself, to
        /// the trigger manager.
        /// </summary>
        public virtual bool SetTriggerLevelY(string chName, int y) {
            if (y < WaveReactangle.Top || y > WaveReactangle.Bottom) {
                return true;
            }

            decimal triggerValue = ConvertToYValue(chName, y);
            triggerItem.SetTriggerLevel(chName, triggerValue, GetChScale(chName));
            triggerItem.SetTriggerLevelY(chName, y);

            return true;
        }

        public virtual void SetTriggerMode(int modeNo) {
            triggerItem.ModeNo = modeNo;
        }

        /// <summary>
        /// x is an offset from the wave area's left edge in the range 0 to its width. Values
        /// outside that range are ignored silently; accepted ones are stored as short.
        /// </summary>
        public virtual void SetTriggerPositionX(int x) {
            TriggerPositionItem triggerPositionItem = triggerItem.PositionItem;
            if (x < 0 || x > WaveReactangle.Right - WaveReactangle.Left) {
                return;
            }
            triggerPositionItem.PositionValue = (short)x;
        }

        public virtual int GetSamplingCycle() {
            return waveCommonItem.SamplingCycle;
        }

        public virtual int GetSamplingTime() {
            return waveCommonItem.SamplingTime;
        }

        public virtual int GetPixelScale() {
            return waveCommonItem.PixelScale;
        }


        /// <summary>
        /// Routes by ctrlName to the registered set logic, failing with code 486 when none exists.
        /// When the logic fails, its own code is copied; only a success triggers a repaint.
        /// </summary>
        public virtual bool SetValue(UserControl view, string ctrlName, string viewData) {
            lastError = 0;
            MEXE02CommonLib.ISetLogic setLgc = (MEXE02CommonLib.ISetLogic)setLgcTable[ctrlName];
            if (setLgc == null) {
                SetLastError(486);
                return false;
            }
            if (!setLgc.SetValue(viewData)) {
                lastError = ((MEXE02CommonLib.ILastError)setLgc).LastError;
                return false;
            }
            Invalidate();
            return true;
        }

        /// <summary>
        /// y is clamped into the wave area between Top and Bottom.
        /// </summary>
        public virtual void SetVMeasureY(string measureKey, int y) {

            VMeasureItem vmItem = (VMeasureItem)(vmMan.VmItemTable[measureKey]);

            if (y < WaveReactangle.Top) {
                y = WaveReactangle.Top;
            }
            else if (y > WaveReactangle.Bottom) {
                y = WaveReactangle.Bottom;
            }
            vmItem.Y = y;
        }

        public virtual void SetVMeasureName(string chName) {
            vmMan.ChName = chName;
        }

        public virtual void SetVMeasureVisible(bool visible) {
            vmMan.Visible = visible;
        }

        /// <summary>
        /// When no logic claims the point, currentMoveLogic becomes null and Moving does nothing
        /// until the next StartMove.
        /// </summary>
        public virtual void StartMove(int x, int y) {
            MEXE02CommonLib.IMoveLogic moveLgc = null;
            IEnumerator max = moveLgcList.GetEnumerator();
            while (max.MoveNext()) {
                moveLgc = (MEXE02CommonLib.IMoveLogic)max.Current;
                if (moveLgc.StartMove(x, y)) {
                    break;
                }
                moveLgc = null;
            }
            currentMoveLogic = moveLgc;
        }

        public virtual void StopMove() {
            currentMoveLogic = null;
        }

        /// <summary>
        /// Stops at the first failing update logic and copies its code, but the view is repainted
        /// in either case.
        /// </summary>
        public virtual bool Update() {
            MEXE02CommonLib.IUpdateLogic updLgc = null;
            bool result = true;

            IDictionaryEnumerator max = updateLgcTable.GetEnumerator();
            while (max.MoveNext()) {
                updLgc = (MEXE02CommonLib.IUpdateLogic)max.Value;
                result = updLgc.Update(null);
                if (!result) {
                    lastError = ((MEXE02CommonLib.ILastError)updLgc).LastError;
                    break;
                }
            }
            Invalidate();
            return result;
        }

        public virtual int GetStatus() {
            return dataMan.GetStatus();
        }

        /// <summary>
        /// The list depends on the channel's current signal type and id.
        /// </summary>
        public virtual List<string> GetChSignalScaleList(string chName) {
            string signalType = GetChSignalType(chName);
            int id = GetChSignalId(chName);
            return signalScaleMan.GetScaleList(signalType, id);
        }

        public virtual List<string> GetSignalScaleList(string signalType, int id) {
            return signalScaleMan.GetScaleList(signalType, id);
        }

        /// <summary>時間軸の単位を登録
        /// </summary>
        /// <param name="unit">時間軸の単位</param>
        public virtual void AddTimeUnit(string unit) {
            timeUnit = unit;
        }

        public virtual string GetTimeUnit() {
            return timeUnit;
        }

        /// <summary>
        /// An unknown control name gives code 486. Otherwise the write is issued and the call
        /// returns true.
        /// </summary>
        public virtual bool WriteRegistry(string ctrlName) {
            lastError = 0;
            MEXE02CommonLib.IRegistryLogic regLgc = (MEXE02CommonLib.IRegistryLogic)(regLgcList[ctrlName]);
            if (regLgc == null) {
                SetLastError(486);
                return false;
            }
            regLgc.WriteRegistry();
            return true;
        }

        public virtual object DebugGetInitializeLogic(string ctrlName) {
            return null;
        }
        /// <summary>
        /// Each setter below casts to the exact field type and replaces any earlier object.
        /// </summary>
        protected virtual void SetChManagerItem(object o) {
            chMan = (ChManager)o;
        }

        protected virtual void SetTimerScaleItem(object o) {
            timeScaleItem = (TimeScaleItem)o;
        }

        protected virtual void SetTMeasureManagerItem(object o) {
            tmMan = (TMeasureManagerImpl)o;
        }

        protected virtual void SetVMeasureManagerItem(object o) {
            vmMan = (VMeasureManagerImpl)o;
        }

        protected virtual void SetTriggerManagerItem(object o) {
            triggerItem = (TriggerManager)o;
        }

        protected virtual void SetWaveCommonItem(object o) {
            waveCommonItem = (WaveCommonItem)o;
        }

        protected virtual void SetWavePictureBoxManager(object o) {
            wavePictureBoxMan = (WavePictureBoxManager)o;
        }

        protected virtual void SetSignalScaleManager(object o) {
            signalScaleMan = (WaveSignalScaleManagerImpl)o;
        }

        protected virtual void SetSignalNameManager(object o) {
            signalNameMan = (WaveSignalNameManagerImpl)o;
        }

        protected virtual void SetSignalUnitManager(object o) {
            signalUnitMan = (WaveSignalUnitManagerImpl)o;
        }

        #region プロパティ関数

        #region public
        /// <summary>
        /// 機能名
        /// </summary> 
        public virtual string FuncName {
            get { return funcName; }
            set { funcName = value; }
        }

        #endregion
        #endregion


        /// <summary>
        /// 波形データ信号名からidを返却する
        /// </summary>
        /// <param name="signalName">信号名</param>
        /// <returns>ID</returns>
        public int GetSignalId(string signalName) {
            // A -1 result records code 396 and is still returned, so callers can test it directly.
            if (signalNameMan.GetId(signalName) == -1) {
                SetLastError(396);
            }
            return signalNameMan.GetId(signalName);
        }

        /// <summary>
        /// 信号IDから信号名称を返却する
        /// </summary>
        /// <param name="signalType">信号種別</param>
        /// <param name="signalId">信号ID</param>
        /// <returns>信号名称</returns>
        public string GetSignalName(string signalType, int signalId) {
            string signalName = signalNameMan.GetName(signalType, signalId);
            return signalName;
        }

        /// <summary>
        /// 信号名称の一覧を返却する
        /// </summary>
        /// <returns>信号名称</returns>
        public List<string> GetWaveSignalNameList(string signalType) {
            return signalNameMan.GetNameList(signalType);
        }

        /// <summary>
        /// Builds an encoded code by adding 0x10000000 and 0x4F0000 to the raw code; for example,
        /// 480 becomes 0x104F01E0.
        /// </summary>
        private int GetLastError(int errorCode) {
            return (errorCode + 0x10000000 + 0x4F0000);
        }

        private void SetLastError(int errorCode) {
            this.lastError = GetLastError(errorCode);
        }

        #region IMemoryRelease メンバ

        public virtual void MemoryRelease() {
            // Release is handed to the shared MemoryRelease helper, which receives this instance.
            MEXE02CommonLib.MemoryRelease mr = new MEXE02CommonLib.MemoryRelease();
            mr.MemRelease(this);

            return;
        }

        #endregion
    }
}
