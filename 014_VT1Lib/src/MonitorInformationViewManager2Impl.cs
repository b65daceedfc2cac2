/*
 * Serves as an edit-view manager for exporting monitor information, where most view members return
 * fixed answers and the real work is GetCellDatas. The parser fills it through AddViewManName
 * (view manager name to top view manager name), AddViewCommandKey (view manager name to control
 * names) and AddCommandKey. A caller then sets SelectedViewNameList and calls GetCellDatas, which
 * looks each named view manager up in the document and collects its control values. SetDocument
 * must precede GetCellDatas and GetViewImage.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using MEXE02CommonLib;

namespace VT1Lib
{
	public class MonitorInformationViewManager2Impl : IDocumentSetter, IEditViewManager2, ILastError, IMemoryRelease
	{
		protected ArrayList cmdKeyList = new ArrayList();
		protected CmdDataManager2Impl dataMan;
		protected IDocument doc;
		protected int lastError;
		protected ResourceManager resMan;
		protected IViewDataManager2 vdataMan;
		protected string viewManagerName;
		protected IProtocolManager protocolMan;

		private ArrayList controlNameList = new ArrayList();
		/// <summary>
		/// Maps a view manager name to its top view manager name, whose ViewName heads that view's
		/// block in GetCellDatas.
		/// </summary>
		protected Hashtable viewManNameList = new Hashtable();
		/// <summary>
		/// Maps a view manager name to its ArrayList of control names; a name holding '|' joins
		/// several controls into one row.
		/// </summary>
		protected Hashtable viewControlList = new Hashtable();
		protected ArrayList controlName2List = new ArrayList();
		/// <summary>
		/// Its order sets the output order of GetCellDatas; names never added through
		/// AddViewManName are skipped.
		/// </summary>
		private ArrayList selectedViewNameList = new ArrayList();

		public MonitorInformationViewManager2Impl(string viewManagerName, ResourceManager resMan, 
													IViewDataManager2 vdataMan, CmdDataManager2Impl dataMan)
		{
			this.viewManagerName = viewManagerName;
			this.resMan = resMan;
			this.vdataMan = vdataMan;
			this.dataMan = dataMan;
		}

		public bool AddViewManName(string viewManName,string topViewManName)
		{
			// Duplicates are rejected with 833, stored as 833 + 0x58000000 + 0xF0000 = 0x580F0341.
			if(viewManNameList.Contains(viewManName)){
				SetLastError(833);
				return false;
			}
			viewManNameList.Add(viewManName,topViewManName);
			return true;
		}

		public virtual void SetDocument(IDocument doc)
		{
			this.doc = doc;
		}

		public virtual string ViewManagerName
		{
			get { return viewManagerName; }
		}

		public virtual string ViewName
		{
			get
			{
				// Falls back to "" when the resource is missing or isn't a string; ImageIndex
				// falls back to "0" the same way.
				object obj = resMan.ResourceTable["ViewName"];
				if (obj is string) {
					return (string)obj ;
				}

				return "";
			}
		}

		public virtual string ImageIndex
		{
			get
			{
				object obj = resMan.ResourceTable["ImageIndex"];
				if (obj is string) {
					return (string)obj ;
				}

				return "0";
			}
		}

		public virtual UserControl CreateView()
		{
			return null;
		}

		public virtual void CloseView()
		{
		}

		public virtual bool IsCurrentView
		{
			get { return false; }
			set { }
		}

		public virtual void DeleteView()
		{
		}

		public virtual bool UpdateView()
		{
			return true;
		}

		public virtual bool Start()
		{
			lastError = 0;
			return true;
		}

		public virtual bool PreStop(bool shutdown)
		{
			lastError = 0;
			return true;
		}

		public virtual void Stop()
		{
		}

		public virtual void ErrorStop()
		{
		}

		public virtual void ErrorNotify(int errorCode)
		{
		}

		public virtual bool IsCreateView
		{
			get
			{
				return false;
			}
		}

		public virtual bool IsFloatingView
		{
			get { return false; }
			set { }
		}

		public virtual int LastError
		{
			get
			{
				return lastError;
			}
		}

		/// <summary>
		/// Output for each selected view is a null marker, the top view manager's ViewName, then
		/// one entry per control item. Example: controls ["A", "B|C"], with A giving ["1","2"], B
		/// giving ["x"] and C giving null, yield null, title, "\t1", "\t2", "\tx\t" before
		/// ConvertListSeparatorCode.
		/// </summary>
		public virtual ArrayList GetCellDatas()
		{
			ArrayList resultArray=new ArrayList();
			Hashtable	viewList1=new Hashtable();

			if(protocolMan==null)
			{
				protocolMan = (IProtocolManager)doc.GetProperty("ProtocolManager");
			}
			foreach(string name in this.selectedViewNameList)
			{
				if(viewManNameList.Contains(name))
				{
					IViewManager viewMan1 = (IViewManager)doc.GetProperty(name);
					// IViewManager2 views refresh their history as well as the view, so the values
					// read below are current.
					if(viewMan1 is IViewManager2){
						((IViewManager2)viewMan1).UpdateViewHistory();
						viewMan1.UpdateView();
					}
					else{
						viewMan1.UpdateView();
					}
					IExportFileViewManager viewMan = (IExportFileViewManager)doc.GetProperty(name);
					// The null entry marks where each view's block starts.
					resultArray.Add(null);
					string viewManName = (string)viewManNameList[name];
					CommuViewManagerImpl topViewMan=(CommuViewManagerImpl)doc.GetProperty(viewManName);
					resultArray.Add(topViewMan.ViewName);
					controlName2List = (ArrayList)viewControlList[name];
					foreach(string itemName in this.controlName2List)
					{
						if(itemName.IndexOf('|')==-1)
						{
							ArrayList al = new ArrayList();
							al = viewMan.GetControlData(itemName);
							// A control without data still takes one slot, as null, so later
							// entries keep their positions.
							if(al==null){
								resultArray.Add(null);
							}else{
								foreach (string controlData in al) {
									string s1 = ConvertUtil.ConvertListSeparatorCode("\t" + controlData);
									resultArray.Add(s1);
								}
							}
						}
						else
						{
							// Only the first value of each part is used; an empty part or one
							// without data leaves an empty field, but the tabs remain, so the row
							// has one field per part.
							string[] split = itemName.Split(new char[]{'|'});
							string controlData0="";
							controlData0 += "\t";
							for(int i = 0; i < split.Length; i++)
							{
								if(split[i]!="")
								{
									ArrayList partData = viewMan.GetControlData(split[i]);
									if(partData != null && partData.Count > 0)
									{
										object obj = partData[0];
										controlData0 += obj;
									}
								}
								if(i != split.Length - 1)
								{
									controlData0 += "\t";
								}
							}
							string s2 = ConvertUtil.ConvertListSeparatorCode(controlData0);
							resultArray.Add(s2);
						}
					}
				}
			}
			return resultArray;
		}

		public virtual System.Drawing.Image GetViewImage(string viewManName)
		{
			IViewManager vMan= (IViewManager)doc.GetProperty(viewManName);
			// Here an IViewManager2 view only updates its history, while other views call
			// UpdateView.
			if(vMan is IViewManager2){
				((IViewManager2)vMan).UpdateViewHistory();
			}
			else{
				vMan.UpdateView();
			}
			return ((IExportFileViewManager)(object)doc.GetProperty(viewManName)).GetViewImage(viewManName);
		}

		public virtual void FinishEditing()
		{
		}

		public virtual ICellInfo GetCellInfo(int id)
		{
			return null;
		}

		public virtual string GetFixedCol(int col)
		{
			return "";
		}

		public virtual string GetFixedRow(int row)
		{
			return "";
		}

		public virtual bool SetActiveCell(int col, int row)
		{
			return true;
		}

		public virtual EditViewItemList[,] GetAllCellDatas(ColorMode mode, bool Selected)
		{
			return null;
		}

		public virtual ArrayList GetRowsForeColor(ColorMode mode)
		{
			return null;
		}

		public virtual ArrayList GetRowsBackColor(ColorMode mode)
		{
			return null;
		}

		public virtual void GetSelectRange(ref int leftCol, ref int rightCol, ref int topRow, ref int bottomRow)
		{
		}

		public virtual int GetFixedCols()
		{
			return 0;
		}

		public virtual int GetFixedRows()
		{
			return 0;
		}

		public virtual bool AddLogic(string key, object o)
		{
			return false;
		}

		public virtual bool AddCommandKey(string cmdKey)
		{
			// No duplicate check is made here.
			this.cmdKeyList.Add(cmdKey);
			return true;
		}

		public virtual bool AddViewCommandKey(string viewName,ArrayList resource)
		{
			// Hashtable.Add throws on a view name that is already present.
			this.viewControlList.Add(viewName,resource);
			return true;
		}

		public ArrayList SelectedViewNameList
		{
			// The list reference is stored, so GetCellDatas reads whatever that list holds when it
			// runs.
			set{ this.selectedViewNameList = value; }
		}

		private int GetLastError(int errorCode)
		{
			return (errorCode +
				0x58000000 +
				0xF0000);
		}

		private void SetLastError(int errorCode)
		{
			lastError = GetLastError(errorCode);
		}

		public virtual void MemoryRelease()
		{
			MemoryRelease memRel = new MemoryRelease();
			memRel.MemRelease(this);
		}
	}
}
