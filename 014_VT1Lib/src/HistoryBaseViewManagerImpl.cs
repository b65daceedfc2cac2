/*
 * Builds and refreshes a history screen made of parts controls described by a layout table.
 * InitView creates the view once through the subclass's CreateHistoryView, lays out the parts and
 * initialises the view. On later calls it refreshes the view only when UpdateViewHistory has left
 * isUpdate set. CreatePartsView turns each layout entry into a control, or into a sized container
 * of controls for a group entry by calling itself on the group's table, and returns the items in
 * the order of their X/Y grid keys. Failures are reported through lastError, usually copied from
 * the view.
 */
namespace VT1Lib
{
    using MEXE02CommonLib;
    using System;
    using System.Collections;
    using System.Drawing;
    using System.Reflection;
    using System.Windows.Forms;

    public abstract class HistoryBaseViewManagerImpl : BaseViewManagerImpl, IViewManager2, IViewManager, IDocumentSetter, ILastError, IExportFileViewManager
    {
        protected ErrorMessageManager er = ErrorMessageManager.GetErrorMessageManager();

        public HistoryBaseViewManagerImpl(string viewManagerName, IViewManager topViewMan, ResourceManager resMan, CmdViewDataManager vdataMan, CmdDataManagerImpl dataMan, Hashtable viewManList, PartsViewLocationManager locMan) : base(viewManagerName, topViewMan, resMan, vdataMan, dataMan, viewManList, locMan)
        {
        }
        /// <summary>
        /// Marks the view as needing a refresh and refreshes it at once only when this manager is
        /// current. A manager that is not current returns true and leaves isUpdate set, so its next
        /// InitView calls view.UpdateView. The cast assumes the current view is a HistoryBaseView.
        /// </summary>
        public virtual bool UpdateViewHistory()
        {
            isUpdate = true;
            if (isCurrent)
            {
                bool value = ((HistoryBaseView)view).UpdateViewHistory();
                if (!value)
                {
                    lastError = view.LastError;
                    return false;
                }
                return value;
            }
            else
                return true;
            }
        protected abstract void CreateHistoryView();
        /// <summary>
        /// Creates the view on first use and otherwise refreshes it only if an update is pending.
        /// isUpdate is cleared only on success, so a failed refresh is tried again on the next
        /// call.
        /// </summary>
        protected override bool InitView()
        {
            lastError = 0;
            if (view == null)
            {
                isCreateView = true;
                // The subclass must assign view here, because every step below dereferences it.
                CreateHistoryView();
                ArrayList list = AdjustLocation();
                view.SetViewParts(list, locMan.UsedAreaSize);
                // The client window manager comes from the document's property table and must
                // reach the view before InitializeView runs.
                ClientWindowManager cliWMan = (ClientWindowManager)doc.GetProperty("ClientWindowManager");
                view.SetClientWindowManager(cliWMan);
                view.InitializeView();
                isCreateView = false;
                // Creation errors are detected only through view.LastError after InitializeView,
                // and a non-zero value leaves isUpdate as it was.
                if (view.LastError != 0)
                {
                    lastError = view.LastError;
                    return false;
                }
            }
            else if (isUpdate && (!view.UpdateView()))
            {
                lastError = view.LastError;
                return false;
            }
            isUpdate = false;
            return true;
        }
        /// <summary>
        /// Refreshes through UpdateView before reading, and returns null when the view is not a
        /// HistoryBaseView, a null view included.
        /// </summary>
        public override ArrayList GetControlData(string ctlName)
        {
            ArrayList arrayList = null;
            UpdateView();
            if (view is HistoryBaseView)
            {
                arrayList = ((HistoryBaseView)view).GetControlData(ctlName);
            }
            return arrayList;
        }
        /// <summary>
        /// Builds a control for each entry of viewPartsTbl, whose keys must look like
        /// X&lt;n&gt;Y&lt;m&gt;, and returns their AllocationItems in grid order. Entries that are
        /// neither ControlStructItem nor PartsGroupStructItem produce no item but still count
        /// toward the grid size.
        /// </summary>
        protected override ArrayList CreatePartsView(Hashtable viewPartsTbl)
        {
            int maxX = 0, maxY = 0;
            Hashtable itemTable = new Hashtable();
            ArrayList resultList = new ArrayList();
            foreach (DictionaryEntry dictionaryEntry in viewPartsTbl)
            {
                object structItem = dictionaryEntry.Value;
                if (structItem is ControlStructItem)
                {
                    string assembly = ((ControlStructItem)structItem).Assembly;
                    string className = ((ControlStructItem)structItem).ClassName;
                    // An entry whose class cannot be instantiated is skipped entirely, including
                    // the key parsing below, so it does not widen the grid.
                    object partsView = AssemblyManager.GetInstance().CreateInstance(assembly,className);
                    if (partsView == null)
                    {
                        continue;
                    }
                    if (partsView is UserControl)
                    {
                        ((UserControl)partsView).TabStop = ((ControlStructItem)structItem).TabStop;
                    }
                    ((IPartsView)partsView).SetParameter(((ControlStructItem)structItem).SetPoint, ((ControlStructItem)structItem).OffsetSize, ((ControlStructItem)structItem).TabNo, ((ControlStructItem)structItem).BaseName);
                    // A negative width or height in the layout keeps the control's own value in
                    // that dimension. For example, layout size (-1, 40) on a 100x20 control gives
                    // 100x40, and (-1, -1) skips resizing.
                    if ((((ControlStructItem)structItem).Size.Width >= 0) || (((ControlStructItem)structItem).Size.Height >= 0))
                    {
                        int width = ((Control)partsView).Size.Width;
                        if (((ControlStructItem)structItem).Size.Width >= 0)
                        {
                            width = ((ControlStructItem)structItem).Size.Width;
                        }
                        int height = ((Control)partsView).Size.Height;
                        if (((ControlStructItem)structItem).Size.Height >= 0)
                        {
                            height = ((ControlStructItem)structItem).Size.Height;
                        }
                        ((Control)partsView).Size = new Size(width, height);
                    }
                    // IPartsView3 parts get the history resource manager when resMan is one.
                    // Otherwise the view data manager is passed only when it exists.
                    if (((partsView is IPartsView3) && (resMan is HistoryResourceManager)))
                    {
                        ((IPartsView3)partsView).SetManager(this, dataMan, vdataMan, (HistoryResourceManager)resMan);
                    }
                    else if (vdataMan != null)
                    {
                        ((IPartsView)partsView).SetManager(this, dataMan, vdataMan);
                    }
                    else
                    {
                        ((IPartsView)partsView).SetManager(this, dataMan);
                    }
                    // Position, size and offset are read back from the part after SetParameter and
                    // the resize, not from the layout entry.
                    AllocationItem item = new AllocationItem((Control)partsView, ((IPartsView)partsView).ObjSize, new Point(((IPartsView)partsView).PosX, ((IPartsView)partsView).PosY), ((IPartsView)partsView).OffsetSize);
                    itemTable.Add(dictionaryEntry.Key, item);
                }
                if (structItem is PartsGroupStructItem)
                {
                    Hashtable hashStruct = ((PartsGroupStructItem)structItem).CtrlTbl;
                    // A group is laid out on its own: the location manager is reset, the group's
                    // table is built by a recursive call, and the result goes through
                    // AdjustLocation with true.
                    locMan.InitManager();
                    ArrayList list2 = this.CreatePartsView(hashStruct);
                    list2 = locMan.AdjustLocation(list2, true);
                    Control tmpGroupBox;
                    if (((PartsGroupStructItem)structItem).GroupBoxType)
                    {
                        tmpGroupBox = new System.Windows.Forms.GroupBox();
                    }
                    else
                    {
                        tmpGroupBox = new UserControl();
                    }
                    tmpGroupBox.TabStop = true;
                    int groupWidth = 0, groupHeight = 0;
                    // tmpX and tmpY are shared fields. They are cleared here, after the recursive
                    // call, so a nested group's totals cannot leak into this group's measurement.
                    tmpX.Clear();
                    tmpY.Clear();
                    // Each element must be a Control, and each IPartsView element a UserControl,
                    // or the casts below throw.
                    foreach (Control partsControl in list2)
                    {
                        if (partsControl is IPartsView)
                        {
                            // tmpX keeps a running height per column (PosX) and tmpY a running
                            // width per row (PosY), and the group takes the tallest column and the
                            // widest row. For example, two parts at PosX 1 with heights 20 and 30
                            // and offset height 5 give 25 and then 60, so groupHeight is 60.
                            int columnHeight = 0;
                            if (!tmpX.Contains(((IPartsView)((UserControl)partsControl)).PosX))
                            {
                                columnHeight = partsControl.Height + ((IPartsView)(object)((UserControl)partsControl)).OffsetSize.Height;
                                tmpX.Add(((IPartsView)(object)((UserControl)partsControl)).PosX, columnHeight);
                            }
                            else
                            {
                                columnHeight = ((int)tmpX[((IPartsView)(object)((UserControl)partsControl)).PosX]) + partsControl.Height;
                                columnHeight += ((IPartsView)(object)((UserControl)partsControl)).OffsetSize.Height;
                                tmpX.Remove(((IPartsView)(object)((UserControl)partsControl)).PosX);
                                tmpX.Add(((IPartsView)(object)((UserControl)partsControl)).PosX, columnHeight);
                            }
                            groupHeight = Math.Max(groupHeight, columnHeight);
                            int rowWidth = 0;
                            if (!tmpY.Contains(((IPartsView)(object)((UserControl)partsControl)).PosY))
                            {
                                rowWidth = partsControl.Width + ((IPartsView)(object)((UserControl)partsControl)).OffsetSize.Width;
                                tmpY.Add(((IPartsView)(object)((UserControl)partsControl)).PosY, rowWidth);
                            }
                            else
                            {
                                rowWidth = ((int)tmpY[((IPartsView)(object)((UserControl)partsControl)).PosY]) + partsControl.Width;
                                rowWidth += ((IPartsView)(object)((UserControl)partsControl)).OffsetSize.Width;
                                tmpY.Remove(((IPartsView)(object)((UserControl)partsControl)).PosY);
                                tmpY.Add(((IPartsView)(object)((UserControl)partsControl)).PosY, rowWidth);
                            }
                            groupWidth = Math.Max(groupWidth, rowWidth);
                            ((IPartsView)(object)((UserControl)partsControl)).SetGroupName(((PartsGroupStructItem)structItem).AddCtlName);
                        }
                        // Controls that are not IPartsView are still placed in the group but do
                        // not count toward its size.
                        tmpGroupBox.Controls.Add(partsControl);
                    }
                    // Non-negative layout values override the measured size, and padding is added
                    // after any override. For example, a measured width of 120 with GropWidth -1
                    // and PaddingRight 10 gives 130.
                    if (((PartsGroupStructItem)structItem).GropWidth >= 0)
                    {
                        groupWidth = ((PartsGroupStructItem)structItem).GropWidth;
                    }
                    if (((PartsGroupStructItem)structItem).PaddingRight >= 0)
                    {
                        groupWidth += ((PartsGroupStructItem)structItem).PaddingRight;
                    }
                    if (((PartsGroupStructItem)structItem).GropHeight >= 0)
                    {
                        groupHeight = ((PartsGroupStructItem)structItem).GropHeight;
                    }
                    if (((PartsGroupStructItem)structItem).PaddingBottom >= 0)
                    {
                        groupHeight += ((PartsGroupStructItem)structItem).PaddingBottom;
                    }
                    tmpGroupBox.Size = new Size(groupWidth, groupHeight);
                    tmpGroupBox.TabIndex = ((PartsGroupStructItem)structItem).TabNo;
                    tmpGroupBox.Name = ((PartsGroupStructItem)structItem).BaseName;
                    // The group's item uses the layout entry's SetPoint and OffsetSize, while a
                    // single part reports its own.
                    AllocationItem item2 = new AllocationItem(tmpGroupBox, new Size(groupWidth, groupHeight), ((PartsGroupStructItem)structItem).SetPoint, ((PartsGroupStructItem)structItem).OffsetSize);
                    itemTable.Add(dictionaryEntry.Key, item2);
                }
                // A key such as "X2Y3" splits on 'X' into {"", "2Y3"} and then on 'Y' into {"2",
                // "3"}, which raises maxX to 2 and maxY to 3. A key without X or Y, or with
                // non-numeric parts, throws here.
                string[] strArray = ((string)dictionaryEntry.Key).Split(new char[]
                {
                    'X'
                });
                strArray = strArray[1].Split(new char[]
                {
                    'Y'
                });
                maxX = Math.Max(maxX, int.Parse(strArray[0]));
                maxY = Math.Max(maxY, int.Parse(strArray[1]));
            }
            // Without UniformX, items come out row by row (X1Y1, X2Y1, ..., X1Y2). With UniformX
            // they come out column by column (X1Y1, X1Y2, ..., X2Y1). Grid cells with no item are
            // skipped, and an item whose key holds a zero index is never looked up, so it is
            // dropped.
            int innerCount = maxX;
            int outerCount = maxY;
            if (locMan.UniformX)
            {
                innerCount = maxY;
                outerCount = maxX;
            }
            for (int j = 1; j <= outerCount; j++)
            {
                for (int k = 1; k <= innerCount; k++)
                {
                    string key = "X" + k.ToString() + "Y" + j.ToString();
                    if (locMan.UniformX)
                    {
                        key = "X" + j.ToString() + "Y" + k.ToString();
                    }
                    object foundItem = itemTable[key];
                    if (foundItem != null)
                    {
                        resultList.Add(foundItem);
                    }
                }
            }
            return resultList;
        }
        /// <summary>
        /// Turns a class-local code into the stored error value by adding two fixed constants, and
        /// the second constant differs between the classes in these files.
        /// </summary>
        private int GetLastError(int errorCode)
        {
            return (errorCode + 402653184 + 64749568);
        }
        private void SetLastError(int errorCode)
        {
            lastError = GetLastError(errorCode);
        }
    }
}
