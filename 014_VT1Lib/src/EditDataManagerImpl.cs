using System.Collections;
using MEXE02CommonLib;
using VTCommonLib;

namespace VT1Lib
{
    /// <summary>
    /// The edit-data side of one parameter screen: the IDs (gids) it shows and edits, read from and
    /// written to the document's data manager. Writes name the screen's view manager (viewman,
    /// also EditViewManagerName) so that it is updated.
    /// </summary>
    public class EditDataManagerImpl : DataManagerBaseImpl, IEditDataManager2
    {
        protected IDocument doc;
        protected IDataManager dMan;
        protected ArrayList gidList = new ArrayList();

        public EditDataManagerImpl(IDocument doc, IDataManager dMan)
        {
            this.doc = doc;
            this.dMan = dMan;
        }

        public override bool CheckPortError(int errorCode)
        {
            return ((IProtocolManager)doc.GetProperty("ProtocolManager")).CheckPortError(errorCode);
        }

        public override IViewManager ViewManager
        {
            get
            {
                if (viewMan == null)
                {
                    viewMan = doc.GetProperty(viewManagerName) as IViewManager;
                }
                return viewMan;
            }
        }

        public virtual string EditViewManagerName
        {
            get { return viewManagerName; }
            set { SetViewManagerName(value); }
        }

        public virtual IDataManager GetDataManager()
        {
            return dMan;
        }

        public virtual ArrayList GetGidList()
        {
            return gidList;
        }

        public virtual bool SetGid(int gid)
        {
            if (gidList.Contains(gid))
            {
                return false;
            }
            gidList.Add(gid);
            return true;
        }

        public virtual int GetValue(int gid)
        {
            return dMan.GetValue(gid);
        }

        public virtual ArrayList GetValues()
        {
            return GetValues(gidList);
        }

        /// <summary>
        /// DataItem (gid, value) of each given ID.
        /// </summary>
        public virtual ArrayList GetValues(ArrayList gids)
        {
            ArrayList list = new ArrayList();
            foreach (int gid in gids)
            {
                DataItem item = new DataItem();
                item.Gid = gid;
                item.Val = GetValue(gid);
                list.Add(item);
            }
            return list;
        }

        public virtual bool SetValue(int gid, int val)
        {
            DataItem item = new DataItem();
            item.Gid = gid;
            item.Val = val;
            ArrayList list = new ArrayList();
            list.Add(item);
            return SetValue(list);
        }

        public virtual bool SetValue(ArrayList dataItemList)
        {
            lastError = 0;
            if (!dMan.SetValue(dataItemList, viewManagerName))
            {
                lastError = dMan.LastError;
                return false;
            }
            // Values set from outside the grid (a loaded file) show at once, as after InitializeValue.
            return UpdateEditView();
        }

        /// <summary>
        /// Puts the given IDs back to their initial values and updates the screen.
        /// </summary>
        public virtual void InitializeValue(ArrayList gidList)
        {
            lastError = 0;
            ArrayList viewNameList = new ArrayList();
            viewNameList.Add(viewManagerName);
            if (!dMan.DataClear(gidList, viewNameList))
            {
                lastError = dMan.LastError;
                return;
            }
            UpdateEditView();
        }

        public virtual bool UpdateEditView()
        {
            IViewManager vMan = ViewManager;
            if (vMan == null)
            {
                return true;
            }
            if (!vMan.UpdateView())
            {
                lastError = ((ILastError)vMan).LastError;
                return false;
            }
            return true;
        }

        public virtual bool IsDownloadModify(int gid)
        {
            return dMan.IsDownloadModify(gid);
        }

        /// <summary>
        /// True when any of this screen's IDs was changed since the last download.
        /// </summary>
        public virtual bool IsDownloadModify()
        {
            foreach (int gid in gidList)
            {
                if (dMan.IsDownloadModify(gid))
                {
                    return true;
                }
            }
            return false;
        }

        public virtual void ClearDownloadModify(ArrayList gidList)
        {
            dMan.ClearDownloadModify(gidList);
        }

        public virtual void ClearUndoRedoBuffer()
        {
            dMan.ClearUndoRedoBuffer();
        }
    }
}
