/*
 * A base user control for views that links a view-data manager, a data manager and a resource
 * manager, and runs start, stop, pre-stop and error-stop by looking up named functions and
 * executing them. Failures are recorded in lastError, which keeps the first nonzero code. Start
 * clears stopflg and a completed stop sets it, so stopping a view that is already stopped returns
 * at once. The control can also export a control's contents as text rows. It can render the view,
 * each of its tab pages and every grid picture into a single bitmap.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using AxMSFlexGridLib;
using MEXE02CommonLib;

using VTCommonLib;

namespace VT1Lib
{
	public class BaseView : UserControl ,IReleaseObject,IGetToolTip,ISetToolTip
	{
		/// <summary>
		/// Starts true, so Stop and ErrorStop do nothing until Start has run.
		/// </summary>
		protected bool stopflg = true;
		/// <summary>
		/// stopDo, prestopDo and errorStopDo are each set while their routine runs, so a nested
		/// call made from inside the function returns immediately.
		/// </summary>
		protected bool stopDo = false;
		protected bool prestopDo = false;
		protected bool errorStopDo = false;
		protected CmdDataManagerImpl dataMan = null;
		protected ResourceManager resMan = null;
		protected CmdViewDataManager vdataMan = null;
		protected IViewManager viewMan = null;
		/// <summary>
		/// Controls passed to ResourceUtil.ResourceSet by UpdateResource; the constructor adds the
		/// view itself.
		/// </summary>
		protected ArrayList controlList = new ArrayList();
		protected ClientWindowManager clientWinMan = null;
		/// <summary>
		/// Zero means no error; the error paths only overwrite it while it is still zero.
		/// </summary>
		protected int lastError = 0;
		private IContainer components;
		private int saveName = 0;
		private string saveFileName = "";
		private ToolTipController toolTipController = null;

		public BaseView(IViewManager viewMan,ResourceManager resMan,
           CmdViewDataManager vdataMan, CmdDataManagerImpl  dataMan)
		{
			InitializeComponent();
			this.viewMan = viewMan;
			this.resMan = resMan;
			this.vdataMan = vdataMan;
			this.dataMan = dataMan;
			controlList.Add(this);
		}

		#region ダイナミックビュー生成
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		protected void InitializeComponent()
		{
			this.SuspendLayout();

			// BaseView
			this.AutoScroll = true;
			this.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.Name = "BaseView";
			this.Size = new System.Drawing.Size(648, 360);
			this.Enter += new System.EventHandler(this.OnEnter);
			this.ResumeLayout(false);

		}

		#endregion ダイナミックビュー生成

		public virtual void CloseView()
		{
		}

		public virtual void InitializeView()
		{
			lastError = 0;
			UpdateResource();
			// The view is registered before the manager initializes; on failure the manager's
			// LastError is copied and UpdateView is skipped.
			vdataMan.SetView(this);
			if(!vdataMan.InitializeView())
			{
				lastError =  vdataMan.LastError;
				return;
			}
			
			UpdateView();
		}

		public virtual  bool UpdateResource()
		{
			// Resources are applied only when a resource manager exists; the method returns true
			// either way.
			if(resMan != null)
			{
				IEnumerator  enm = this.controlList.GetEnumerator();
              
				Hashtable resTable =  resMan.ResourceTable;
                ResourceUtil.ResourceSet(null,enm,resTable);
                ResourceUtil.SetImage(this.Controls,resTable);
                ResourceUtil.SetImageList(this.Controls,resTable);
			}
			return true;
		}

		public virtual ArrayList GetControlData(string ctlName)
		{
			// Depth-first search by Name; the first match wins.
			Control ctlList = SearchControl(this, ctlName);

			// A grid yields one string per row with tab-separated cells, and a cell containing a
			// comma is wrapped in double quotes. For example, cells a and b,c give a, a tab, then
			// "b,c".
			if (ctlList is AxMSFlexGrid)
			{
				ArrayList results = new ArrayList();
				int maxRow = ((AxMSFlexGrid)ctlList).Rows;
				int maxColumn = ((AxMSFlexGrid)ctlList).Cols;
				for (int rowCnt = 0; rowCnt < maxRow; rowCnt++)
				{
					string wkData = "";
					for (int colCnt = 0; colCnt < maxColumn; colCnt++)
					{
						string work = ((AxMSFlexGrid)ctlList).get_TextMatrix(rowCnt, colCnt);
						if (work.Contains(","))
						{
							work = "\"" + work + "\"";
						}
						wkData += work;
						// The tab goes only between cells, never after the last one.
						if (colCnt + 1 < maxColumn)
						{
							wkData += "	";
						}
					}
					results.Add(wkData);
				}
				return results;
			}
			else if (ctlList is Button)
			{
				// A button reads ON only when its back colour equals the SignalOn colour.
				string result = "OFF";
				Color SignalOnColor = ColorManager.GetInstance().GetProperty("SignalOn");
				if (ctlList.BackColor == SignalOnColor)
				{
					result = "ON";
				}
				return new ArrayList { result };
			}
			else if (ctlList != null)
			{
				ArrayList result = new ArrayList();
				string work = ctlList.Text;
				if (work.Contains(","))
				{
					work = "\"" + work + "\"";
				}
				result.Add(work);
				return result;
			}

			// Null when no control has that name.
			return null;
		}

		public virtual Bitmap GetViewImage(string viewName)
		{
			// Blank canvas in the view's size and background colour; it is grown for tab pages and
			// grids before anything is drawn on it.
			UserControl bitmapData = new UserControl();
			bitmapData.Size = this.Size;
			bitmapData.BackColor = this.BackColor;

			//タブ配置のコントロールの取得
			Control ctlTab = SearchTabControl(this);
			if (ctlTab != null)
			{
				//表示するタブを変更
				((TabControl)ctlTab).SelectedIndex = 0;
				//表示エリアを縦に拡張する
				int success = bitmapData.Height + ctlTab.Height * (ctlTab.Controls.Count - 1);
				// Each tab page after the first gets its own strip, one tab-control height tall,
				// below the view. With a view height of 360, a tab height of 200 and 3 pages, the
				// result is 360 + 400 = 760.
				bitmapData.Height = success;
			}

			//座標の格納先
			Hashtable data1 = new Hashtable();
			Hashtable data2 = new Hashtable();
			//AxMSFlexGridの取得
			data2 = SearchAxMSFlexGrid(this, data1);
			//画面のサイズを調整
			int Width_last = bitmapData.Size.Width;
			int Height_last = bitmapData.Size.Height;
			// Keys have the form x|y and give each grid's position in view coordinates. The canvas
			// is widened when a grid picture reaches past its right edge, but the height is not
			// changed here.
			foreach (string key in data2.Keys)
			{
				Control wk = (Control)data2[key];
				string[] keyData = key.Split('|');
				int posData1 = int.Parse(keyData[0]);
				int posData2 = int.Parse(keyData[1]);

				Image img = ((AxMSFlexGrid)wk).Picture;
				int rX = posData1 + img.Width;
				int rY = img.Height;
				if (rX > Width_last)
				{
					Width_last = rX;
					bitmapData.Size = new Size(Width_last , Height_last);
				}
			}

			//キャプチャ画像作成
			Bitmap bm = new Bitmap(bitmapData.Width, bitmapData.Height);
			bitmapData.DrawToBitmap(bm, new Rectangle(0, 0, bitmapData.Width, bitmapData.Height));
			Bitmap bm2 = new Bitmap(this.Width, this.Height);
			this.DrawToBitmap(bm2, new Rectangle(0, 0, this.Width, this.Height));
			// Mono's DrawToBitmap draws the control only: its visible children are drawn over it at their offsets.
			void DrawChildren(Bitmap bmp, Control parent, int x, int y)
			{
				for (int i = parent.Controls.Count - 1; i >= 0; i--)
				{
					Control child = parent.Controls[i];
					if (child.Visible)
					{
						child.DrawToBitmap(bmp, new Rectangle(x + child.Left, y + child.Top, child.Width, child.Height));
						DrawChildren(bmp, child, x + child.Left, y + child.Top);
					}
				}
			}
			DrawChildren(bm2, this, 0, 0);

			Graphics g = Graphics.FromImage(bm);
			// The view snapshot, children included, is placed at the top-left of the taller
			// canvas.
			g.DrawImage(bm2, 0, 0);

			//TAB配下を画像に印刷する
			if (ctlTab != null)
			{
				TabControl ctlTab2 = (TabControl)ctlTab;
				foreach (Control ctlChild in ctlTab.Controls)
				{
					// A page with TabIndex n above 0 is selected and drawn at this.Height plus
					// (n-1) tab heights, matching the strips added above. The selection is set
					// back to the first page afterwards.
					if (ctlChild.TabIndex != 0)
					{
						ctlTab2.SelectedIndex = ctlChild.TabIndex;
						int startY = this.Height + ctlTab.Height * (ctlChild.TabIndex - 1);
						ctlTab2.DrawToBitmap(bm, new Rectangle(ctlTab.Bounds.X, startY, ctlTab.Width, ctlTab.Height));
						DrawChildren(bm, ctlTab2, ctlTab.Bounds.X, startY);
					}
				}
				ctlTab2.SelectedIndex = 0;
			}

			//AxMSFlexGridを画像に印刷する
			foreach (string key in data2.Keys)
			{
				Control wk = (Control)data2[key];
				string[] keyData = key.Split('|');
				int posData1 = int.Parse(keyData[0]);
				int posData2 = int.Parse(keyData[1]);

				Image img = ((AxMSFlexGrid)wk).Picture;
				Bitmap bmWk = new Bitmap(img);
				Graphics g2 = Graphics.FromImage(bm);
				g2.DrawImage(bmWk, posData1, posData2);

				bmWk.Dispose();
				img.Dispose();
				g2.Dispose();
			}

			bm2.Dispose();
			g.Dispose();

			return bm;
		}

		/// <summary>
		/// Children are searched before later siblings.
		/// </summary>
		protected Control SearchControl(Control ctrl, string ctlName)
		{
			foreach (Control ctlList in ctrl.Controls)
			{
				if (ctlList.Name == ctlName)
				{
					return ctlList;
				}
				else
				{
					if (ctlList.Controls != null)
					{
						Control result = SearchControl(ctlList, ctlName);
						if (result != null) return result;
					}
				}
			}
			return null;
		}

		/// <summary>
		/// Each grid is stored under its x|y position. Hashtable.Add throws if two grids compute
		/// the same position.
		/// </summary>
		protected Hashtable SearchAxMSFlexGrid(Control ctrl, Hashtable table)
		{
			foreach (Control ctlList in ctrl.Controls)
			{
				if (ctlList is AxMSFlexGrid)
				{
					int x = this.getGridLocationX(ctlList, 0, this.Name);
					int y = this.getGridLocationY(ctlList, 0, this.Name);
					string data1 = x + "|" + y;
					table.Add(data1, ctlList);
				}
				if (ctlList.Controls != null)
				{
					table = SearchAxMSFlexGrid(ctlList, table);
				}
			}
			return table;
		}
		/// <summary>
		/// Adds Location.X while walking up the parent chain until it reaches the control whose
		/// Name equals ctlName. A grid at X 10 inside a panel at X 30 gives 40.
		/// </summary>
		protected int getGridLocationX(Control ctrl , int x, string ctlName)
		{
			if (ctrl.Name == ctlName)
			{
				return x;
			}
			else
			{
				x = x + ctrl.Location.X;
				return getGridLocationX(ctrl.Parent, x, ctlName);
			}
		}
		protected int getGridLocationY(Control ctrl , int y, string ctlName)
		{
			if (ctrl.Name == ctlName)
			{
				return y;
			}
			else
			{
				//TAB配置のコントロール考慮
				if (ctrl is TabPage)
				{
					if (ctrl.TabIndex != 0)
					{
						y = y + this.Height - getGridLocationY(ctrl.Parent, 0, ctlName);
						y = y + ctrl.Parent.Height * (ctrl.TabIndex - 1);
					}
				}
				y = y + ctrl.Location.Y;
				return getGridLocationY(ctrl.Parent, y, ctlName);
			}
		}
		/// <summary>
		/// Returns only the first TabControl found depth-first, so GetViewImage handles only one.
		/// </summary>
		protected Control SearchTabControl(Control ctrl)
		{
			foreach (Control ctlList in ctrl.Controls)
			{
				if (ctlList is TabControl)
				{
					return ctlList;
				}
				else
				{
					if (ctlList.Controls != null)
					{
						Control result = SearchTabControl(ctlList);
						if (result != null) return result;
					}
				}
			}
			return null;
		}

		public virtual bool PreStop(bool shutdown)
		{
			// A nested call returns false; shutdown selects the ShutDownPreStopFunction key
			// instead.
			if (prestopDo)
			{
				return false;
			}
			lastError = 0;
			string key = "PreStopFunction";
			if(shutdown)
			{
				key = "ShutDownPreStopFunction";
			}
			prestopDo = true;
			bool  result =  LoadDoPreStopFunction(key);
			prestopDo = false;
			return result;
		}

		public virtual bool Start()
		{
			lastError = 0;
			stopflg = false;
			return this.LoadDoFunction("StartFunction",true);
		}      

		public virtual void Stop()
		{
			if(stopflg)
			{
				return;
			}
			if(stopDo)
			{
				return;
			}
			stopDo = true;
			// stopflg is set only if the stop function succeeds, so a failed stop can be tried
			// again.
			if(LoadDoFunction("StopFunction",true))
			{
				stopflg = true;
			}
			stopDo = false;
		}

		public virtual void ErrorStop()
		{
			if(stopflg)
			{
				return;
			}
			if(errorStopDo)
			{
				return;
			}
			errorStopDo = true;
			// An error stop marks the view stopped whatever the result, and passes false so no
			// error notification is sent.
			LoadDoFunction("ErrorStopFunction",false);
			stopflg = true;
			errorStopDo = false;
		}
	
		public virtual void ErrorStop(int code)
		{
			if(stopflg)
			{
				return;
			}
			if(errorStopDo)
			{
				return;
			}
			errorStopDo = true;
			// Parts views get the code before the error-stop function runs.
			this.ErrorStopIPartsView(this.Controls, code);
			LoadDoFunction("ErrorStopFunction",false);
			stopflg = true;
			errorStopDo = false;
		}

		/// <summary>
		/// Recursion does not descend below an IPartsView; only its own ErrorStop is called.
		/// </summary>
		protected virtual void ErrorStopIPartsView(Control.ControlCollection ctrls, int code)
		{
			foreach (Object target in ctrls)
			{
				if (target is IPartsView)
				{
					((IPartsView)target).ErrorStop(code);
				}
				else if (target is System.Windows.Forms.Control)
				{
					this.ErrorStopIPartsView(((System.Windows.Forms.Control)target).Controls, code);
				}
			}
		}


		public virtual bool UpdateView()
		{
			bool result = true;
			// Off the UI thread, UpdateViewCore is queued with BeginInvoke and true is returned
			// without waiting for the result.
			if (this.InvokeRequired)
			{
				UpdateViewDelegate d = new UpdateViewDelegate(UpdateViewCore);
				this.BeginInvoke(d);
			}
			else
			{
				result = UpdateViewCore();
			}
			return result;
		}

		protected virtual bool UpdateViewCore()
		{
			bool result =  vdataMan.UpdateView();
			if(!result)
			{
				if(lastError == 0)
				{
					lastError =  vdataMan.LastError;
				}
			}
			return result;
		}

		/// <summary>
		/// The key is mapped through vdataMan to a function name and looked up in dataMan, and a
		/// missing function counts as success. IFunctionPrm functions receive this view. On
		/// failure, the port-error notice goes out only when errorNotifyCheck is true and dataMan
		/// accepts the code as a port error.
		/// </summary>
		protected virtual bool LoadDoFunction(string key,bool errorNotifyCheck)
		{
			if(vdataMan != null)
			{
				key =  vdataMan.GetFunctionName(key);
			}
			IFunction func = null;
			if(dataMan != null)
			{
				func = dataMan.GetFunction(key);
			}
			if(func == null)
			{
				return true;
			}
			bool result = false;
			if(func is IFunctionPrm)
			{
				result =  ((IFunctionPrm)func).DoFunction(this);
			}
			else
			{
				result =  func.DoFunction();
			}

			if(!result)
			{
				if(lastError == 0)
				{
					lastError =  func.LastError;;
				}
				if(errorNotifyCheck)
				{
					if(dataMan.CheckPortError(lastError))
					{
						viewMan.ErrorNotify(lastError);
					}
				}
			}
			return result;
		}

		/// <summary>
		/// Unlike LoadDoFunction, failure here means a nonzero func.LastError, whatever DoFunction
		/// returned. The function's own code is checked and notified every time.
		/// </summary>
		protected virtual bool LoadDoPreStopFunction(string key)
		{
			if(vdataMan != null)
			{
				key =  vdataMan.GetFunctionName(key);
			}
			IFunction func = null;
			if(dataMan != null)
			{
				func = dataMan.GetFunction(key);
			}
			if(func == null)
			{
				return true;
			}
			bool result = true;
			if(func is IFunctionPrm)
			{
				result =  ((IFunctionPrm)func).DoFunction(this);
			}
			else
			{
				result =  func.DoFunction();
			}
			if(func.LastError != 0)
			{
				if(lastError == 0)
				{
					lastError =  func.LastError;
				}
				if(dataMan.CheckPortError(func.LastError))
				{
					viewMan.ErrorNotify(func.LastError);
				}
				result = false;
			}
			return result;
		}

		public virtual void SetClientWindowManager(ClientWindowManager clientWinMan)
		{
			this.clientWinMan = clientWinMan;
		}

        protected virtual void OnEnter(object sender, EventArgs e)
        {
            // Records this view's manager as the active one, and on the monitor dialog too when
            // that is the parent form.
            this.clientWinMan.ActiveViewManagerName = viewMan.ViewManagerName;
            if (this.ParentForm is MonitorDialogView)
            {
                ((MonitorDialogView)this.ParentForm).ActiveViewManName = viewMan.ViewManagerName;
            }
        }

		public virtual int LastError
		{
			get
			{
				return lastError; 
			}
		}

		/// <summary>
		/// Only Control entries are added; then the size is set and resources are applied again so
		/// the new parts receive them.
		/// </summary>
		public virtual void SetViewParts(ArrayList  viewList,Size maxSize)
		{
			IEnumerator enm = viewList.GetEnumerator();
			while(enm.MoveNext())
			{
				Object  data = enm.Current;
				if(data is Control)
				{
					this.Controls.Add((Control)data);
				}
			}			
			
			this.Size = maxSize;
			UpdateResource();
		}
		public virtual void ReleaseObject()
		{
			// Releases these two named functions when they implement IReleaseObject.
			string[] checkNames = {"SetPositionDriveFunction","ReturnHomeFunction"};
			foreach(string key in checkNames)
			{
				Object functionManager = dataMan.GetFunction(key); 
				if(functionManager is IReleaseObject)
				{
					((IReleaseObject)functionManager).ReleaseObject();
				}
			}
		}

		private int GetLastError(int errorCode)
		{
			// Adds a fixed offset to a local code before SetLastError stores it.
			return errorCode + 402653184 + 13303808;
		}
		private void SetLastError(int errorCode)
		{
			lastError = GetLastError(errorCode);
		}
		public ToolTipController ToolTip
		{
			get
			{
				return toolTipController; 
			}
		}

		public void SetToolTip(ToolTipController controller)
		{
			toolTipController = controller;
			// Tip text is filled in at popup time; registering tips on the child controls needs a
			// resource manager.
			controller.ChangePopupAction(
				new PopupEventHandler(OnToolTipPopup));
			if(resMan != null)
			{
				ResourceUtil.SetToolTip(controller.SetToolTip,this.Controls,resMan);
			}
		}

		private void OnToolTipPopup(object sender, PopupEventArgs e)
		{
			Control target = e.AssociatedControl;
			string tgName = target.Name;
			
			// The text is looked up by control name each time a tip pops up.
			string toolText = ResourceUtil.ConvrtText(resMan.GetControlTips(tgName));

			toolTipController.SetToolTip(target,toolText);
		}

		/// <summary>
		/// Used by UpdateView to marshal UpdateViewCore onto the UI thread.
		/// </summary>
		protected delegate bool UpdateViewDelegate();
	}
}
