/*
 * Ties a combo box's selected index to a tab page and to sets of controls that are shown only for
 * that index, and stores the index in the registry. Initialize must receive the combo box first.
 * From then on, every selection change, Update and ReadRegistry reapply the index through
 * ApplySelection, and Finalize writes it back. Target controls are looked up by name under the
 * combo box's top-level control on each call, not cached.
 */
using System.Collections;
using System.Windows.Forms;
using MEXE02CommonLib;

namespace VT1Lib
{
    /// <summary>
    /// Logic of the series combo box of the input-support view: the selected index chooses the
    /// page of the tab control (tabctrl) and which controls (showctrl srcindex) are visible, and
    /// is kept in the registry.
    /// </summary>
    public class SeriesChangeLogicImpl : IInitializeLogic, IUpdateLogic, IRegistryLogic, ILastError
    {
        protected RegistryItem regItem;
        protected ComboBox comboBox;
        protected string tabCtrlName;
        // srcindex -> names of the controls shown for that index
        protected Hashtable showControlTable = new Hashtable();
        protected int lastError;

        public SeriesChangeLogicImpl()
        {
        }

        public string TabCtrlName
        {
            get { return tabCtrlName; }
            set { tabCtrlName = value; }
        }

        public bool AddShowControlName(int srcIndex, string ctrlName)
        {
            // Names are grouped per index, and a list is made on first use; e.g.
            // AddShowControlName(1, "a") then (1, "b") gives index 1 → [a, b].
            ArrayList names = (ArrayList)showControlTable[srcIndex];
            if (names == null)
            {
                names = new ArrayList();
                showControlTable.Add(srcIndex, names);
            }
            names.Add(ctrlName);
            return true;
        }

        public bool AddRegistryItem(RegistryItem regItem)
        {
            lastError = 0;
            this.regItem = regItem;
            return true;
        }

        public bool Initialize(Control ctrl)
        {
            lastError = 0;
            comboBox = ctrl as ComboBox;
            if (comboBox == null)
            {
                // Fails without subscribing when the control is not a combo box; later calls then
                // do nothing because comboBox stays null.
                SetLastError(2562);
                return false;
            }
            comboBox.SelectedIndexChanged += (s, e) => ApplySelection();
            return true;
        }

        public bool Finalize()
        {
            lastError = 0;
            return WriteRegistry();
        }

        public bool Update(object ctrl)
        {
            lastError = 0;
            ApplySelection();
            return true;
        }

        public bool ReadRegistry()
        {
            lastError = 0;
            // With no registry item or combo box there is nothing to read, and this counts as
            // success.
            if (regItem == null || comboBox == null)
            {
                return true;
            }
            string value = RegistryManager.GetRegistryManager().GetRegistryValue(regItem.Group, regItem.Key);
            int index;
            // A stored value is used only if it is a whole number within the item range. E.g. "3"
            // with two items is ignored and the current selection stays, but ApplySelection still
            // runs.
            if (int.TryParse(value, out index) && index >= 0 && index < comboBox.Items.Count)
            {
                comboBox.SelectedIndex = index;
            }
            ApplySelection();
            return true;
        }

        public bool WriteRegistry()
        {
            lastError = 0;
            if (regItem == null || comboBox == null)
            {
                return true;
            }
            // Stores "-1" when nothing is selected.
            RegistryManager.GetRegistryManager().AddRegistryValue(regItem.Group, regItem.Key, comboBox.SelectedIndex.ToString());
            return true;
        }

        protected virtual void ApplySelection()
        {
            if (comboBox == null)
            {
                return;
            }
            int index = comboBox.SelectedIndex;
            // The search root is the form if there is one, else the direct parent, else the combo
            // box itself.
            Control root = comboBox.TopLevelControl ?? comboBox.Parent ?? comboBox;
            if (tabCtrlName != null)
            {
                Control[] found = root.Controls.Find(tabCtrlName, true);
                TabControl tab = found.Length > 0 ? found[0] as TabControl : null;
                // Tab page i follows combo index i; an index past the last page, or -1, leaves the
                // tab unchanged.
                if (tab != null && index >= 0 && index < tab.TabPages.Count)
                {
                    tab.SelectedIndex = index;
                }
            }
            foreach (DictionaryEntry entry in showControlTable)
            {
                foreach (string name in (ArrayList)entry.Value)
                {
                    foreach (Control c in root.Controls.Find(name, true))
                    {
                        // Each listed control is visible only for its own index. E.g. with 1 →
                        // [panelA] and 2 → [panelB], choosing 2 hides panelA and shows panelB, and
                        // -1 hides both.
                        c.Visible = (int)entry.Key == index;
                    }
                }
            }
        }

        public int LastError
        {
            get { return lastError; }
        }

        private void SetLastError(int errorCode)
        {
            // Adds this class's fixed base to the local code; LastError returns the sum.
            lastError = errorCode + 402653184 + 49545216;
        }
    }
}
