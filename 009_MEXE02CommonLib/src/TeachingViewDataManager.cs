using System.Windows.Forms;

namespace MEXE02CommonLib
{
    /// <summary>
    /// ティーチングビューの表示データ管理。分割位置（SplitContainer.SplitterDistance）を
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
                if (value != null && int.TryParse(value, out distance) && distance > 0)
                {
                    split.SplitterDistance = distance;
                }
            }
        }

        /// <summary>
        /// 指定の SplitContainer の分割位置を保存します。
        /// </summary>
        public void WriteRegistry(string splitContainerName)
        {
            lastError = 0;
            Control[] found = view.Controls.Find(splitContainerName, true);
            if (found.Length == 0 || !(found[0] is SplitContainer))
            {
                SetLastError(0x18C);
                return;
            }
            RegistryManager.GetRegistryManager().AddRegistryValue(registryGroup, splitContainerName,
                ((SplitContainer)found[0]).SplitterDistance.ToString());
        }

        private static System.Collections.Generic.List<SplitContainer> FindSplitContainers(Control.ControlCollection controls)
        {
            System.Collections.Generic.List<SplitContainer> list = new System.Collections.Generic.List<SplitContainer>();
            foreach (Control control in controls)
            {
                if (control is SplitContainer)
                {
                    list.Add((SplitContainer)control);
                }
                list.AddRange(FindSplitContainers(control.Controls));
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
