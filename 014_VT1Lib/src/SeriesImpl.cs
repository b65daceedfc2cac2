/*
 * Holds one product series: its systems, the axis items it can connect on, which axes documents
 * have taken, and the documents opened for it. Systems are looked up by name through a table, and
 * by product and system id through a list that keeps the order of AddSystem calls. Axis ownership
 * is a plain map. GetAxis claims an axis for an AxisManager, CheckUsingAxis asks whether an axis
 * is claimed, and ReleaseAxis frees it.
 */
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using MEXE02CommonLib;

namespace VT1Lib
{
    /// <summary>
    /// A product series: its systems (sysdef), the axis numbers a drive of the series can be
    /// connected on (axisrange), which of those axes open documents hold, and the open documents.
    /// </summary>
    public class SeriesImpl : ISeries
    {
        protected IApplication app;
        protected SeriesItem seriesItem;
        protected Hashtable systemTable = new Hashtable();
        /// <summary>
        /// Holds the same systems as systemTable, in insertion order, for id lookups.
        /// </summary>
        protected List<SystemItem> systemList = new List<SystemItem>();
        protected ArrayList axisItemList = new ArrayList();
        // axis number -> AxisManager of the document using it
        protected Hashtable usingAxisTable = new Hashtable();
        protected ArrayList documentList = new ArrayList();

        public SeriesImpl(IApplication app, SeriesItem seriesItem)
        {
            this.app = app;
            this.seriesItem = seriesItem;
        }

        public void AddAxis(AxisItem axisItem)
        {
            axisItemList.Add(axisItem);
        }

        public bool AddSystem(SystemItem2 sysItem)
        {
            // Names are unique: the first system added under a name is kept, and a later one is
            // rejected with false.
            if (systemTable.ContainsKey(sysItem.SystemName))
            {
                return false;
            }
            systemTable.Add(sysItem.SystemName, sysItem);
            systemList.Add(sysItem);
            return true;
        }

        public IApplication Application
        {
            get { return app; }
        }

        public string SeriesName
        {
            get { return seriesItem.Name; }
        }

        public Hashtable SystemTable
        {
            get { return systemTable; }
        }

        public string[] Revisions
        {
            get { return seriesItem.Revisions; }
        }

        public string GetSystemFile(string systemName)
        {
            SystemItem item = GetSystem(systemName);
            return item == null ? null : item.SystemXmlFile;
        }

        public string GetSystemFile(uint pid, uint sid)
        {
            SystemItem item = GetSystem(pid, sid);
            return item == null ? null : item.SystemXmlFile;
        }

        public SystemItem GetSystem(string systemName)
        {
            return (SystemItem)systemTable[systemName];
        }

        public SystemItem GetSystem(uint pid, uint sid)
        {
            // The exact id match is tried over all systems first, so it wins over a group match
            // even when the group system was added earlier. E.g. with systems [G covering (5,7), S
            // with pid 5 and sid 7], GetSystem(5, 7) returns S.
            foreach (SystemItem item in systemList)
            {
                if (item.Pid == pid && item.Sid == sid)
                {
                    return item;
                }
            }
            // A system may also stand for a group of ids (groupid)
            foreach (SystemItem item in systemList)
            {
                if (item.CheckGroupId(pid, sid))
                {
                    return item;
                }
            }
            // Null when there is neither an exact nor a group match; GetSystemFile then returns
            // null too.
            return null;
        }

        public bool AddDocument(IDocument doc)
        {
            // A document is listed only once: adding it again, or removing one that is not listed,
            // returns false.
            if (documentList.Contains(doc))
            {
                return false;
            }
            documentList.Add(doc);
            return true;
        }

        public bool RemoveDocument(IDocument doc)
        {
            if (!documentList.Contains(doc))
            {
                return false;
            }
            documentList.Remove(doc);
            return true;
        }

        public ArrayList GetDocumentList()
        {
            // Returns the live list, so changes made by the caller affect this series.
            return documentList;
        }

        public ArrayList GetAxisItemList()
        {
            return axisItemList;
        }

        public bool CheckUsingAxis(int axis)
        {
            return usingAxisTable.ContainsKey(axis);
        }

        public void GetAxis(int axis, AxisManager axisMan)
        {
            // Claims the axis; an axis that is already claimed is overwritten with the new
            // manager, not refused, so exclusive use needs a CheckUsingAxis call first.
            usingAxisTable[axis] = axisMan;
        }

        public void ReleaseAxis(int axis)
        {
            // Freeing an axis that is not claimed does nothing.
            usingAxisTable.Remove(axis);
        }

        public int ConnectionAxisMax
        {
            // One per AddAxis call; e.g. four calls give 4.
            get { return axisItemList.Count; }
        }

        public string ProtocolManagerName
        {
            get { return seriesItem.ProtocolManagerName; }
        }

        public ReadOnlyCollection<SystemItem> SystemItemList
        {
            // Read-only wrapper over the live list: callers cannot add to it, but they do see
            // later AddSystem calls.
            get { return systemList.AsReadOnly(); }
        }
    }
}
