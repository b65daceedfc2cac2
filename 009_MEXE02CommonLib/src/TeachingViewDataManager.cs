/*
 * Restores and saves view layout values through the shared RegistryManager, keyed by control name
 * within one registry group. SetView must be called before ReadRegistry or WriteRegistry, because
 * both dereference the view. ReadRegistry walks the whole control tree, while WriteRegistry stores
 * a single named control. Values only go into the in-memory settings; persisting them needs a
 * separate SaveRegistoryData call.
 */
using System.Globalization;
using System.Windows.Forms;

namespace MEXE02CommonLib
{
    /// <summary>
    /// ティーチングビューの表示データ管理。分割位置（SplitContainer.SplitterDistance）と
    /// 子ビューの数値入力（NumericUpDown.Value、例：ジョグパラメータ）を
    /// レジストリのグループ registryGroup に保存・復元します。
    /// </summary>
    public class TeachingViewDataManager : ILastError
    {
        private Control view = null;
        private string registryGroup;
        private int lastError = 0;

        public TeachingViewDataManager(string registryGroup)
        {
            this.registryGroup = registryGroup;
        }

        public void SetView(Control view)
        {
            this.view = view;
        }

        /// <summary>
        /// ビューが設定されているかを確認します。
        /// </summary>
        public void InitializeView()
        {
            lastError = 0;
            // A missing view is only reported as 0x1E1 (0x6A01E1); nothing is thrown here.
            if (view == null)
            {
                SetLastError(0x1E1);
            }
        }

        /// <summary>
        /// 保存された分割位置をビュー内の SplitContainer に反映します。
        /// </summary>
        public void ReadRegistry()
        {
            lastError = 0;
            RegistryManager regMan = RegistryManager.GetRegistryManager();
            foreach (SplitContainer split in FindSplitContainers(view.Controls))
            {
                string value = regMan.GetRegistryValue(registryGroup, split.Name);
                int distance;
                // Stored distances that are missing, non-numeric, zero or negative are ignored,
                // leaving the current distance in place.
                if (value != null && int.TryParse(value, out distance) && distance > 0)
                {
                    split.SplitterDistance = distance;
                }
            }
            foreach (NumericUpDown numeric in FindControls<NumericUpDown>(view.Controls))
            {
                string value = regMan.GetRegistryValue(registryGroup, numeric.Name);
                decimal number;
                // Invariant culture is used both here and when writing, so "1.5" reads the same
                // under any locale. Out-of-range values are skipped, because setting Value outside
                // Minimum to Maximum throws.
                if (value != null && decimal.TryParse(value, NumberStyles.Number, CultureInfo.InvariantCulture, out number)
                    && number >= numeric.Minimum && number <= numeric.Maximum)
                {
                    numeric.Value = number;
                }
            }
        }

        /// <summary>
        /// 指定の SplitContainer の分割位置、または NumericUpDown の値を保存します。
        /// </summary>
        public void WriteRegistry(string splitContainerName)
        {
            lastError = 0;
            // Searches all nested controls by name; when several share the name, only the first
            // match is used.
            Control[] found = view.Controls.Find(splitContainerName, true);
            // A NumericUpDown match is saved first. No match, or any type other than
            // SplitContainer, ends with 0x18C (0x6A018C) and nothing is written.
            if (found.Length != 0 && found[0] is NumericUpDown)
            {
                RegistryManager.GetRegistryManager().AddRegistryValue(registryGroup, splitContainerName,
                    ((NumericUpDown)found[0]).Value.ToString(CultureInfo.InvariantCulture));
                return;
            }
            if (found.Length == 0 || !(found[0] is SplitContainer))
            {
                SetLastError(0x18C);
                return;
            }
            // The distance is saved as an integer string, e.g. 250 becomes "250", which the int
            // parse in ReadRegistry reads back.
            RegistryManager.GetRegistryManager().AddRegistryValue(registryGroup, splitContainerName,
                ((SplitContainer)found[0]).SplitterDistance.ToString());
        }

        private static System.Collections.Generic.List<SplitContainer> FindSplitContainers(Control.ControlCollection controls)
        {
            return FindControls<SplitContainer>(controls);
        }

        /// <summary>
        /// Depth-first search that lists a parent before its descendants and also searches inside
        /// matching controls, e.g. a SplitContainer nested in another yields both.
        /// </summary>
        private static System.Collections.Generic.List<T> FindControls<T>(Control.ControlCollection controls) where T : Control
        {
            System.Collections.Generic.List<T> list = new System.Collections.Generic.List<T>();
            foreach (Control control in controls)
            {
                if (control is T)
                {
                    list.Add((T)control);
                }
                list.AddRange(FindControls<T>(control.Controls));
            }
            return list;
        }

        public int LastError
        {
            get { return lastError; }
        }

        private int GetLastError(int errorCode)
        {
            return errorCode + 0x6A0000;
        }

        private void SetLastError(int errorCode)
        {
            lastError = GetLastError(errorCode);
        }
    }
}
