/*
 * A view manager with no control of its own: Start looks up the protocol manager in the document,
 * writes each command key from GetSendCommandKeys in turn, and then asks the parent view manager
 * to redraw. SetDocument must therefore be called before Start. The view-lifecycle members are
 * mostly empty or pass through to the parent, and subclasses change which commands are sent by
 * overriding GetSendCommandKeys.
 */
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;

using MEXE02CommonLib;

namespace VT1Lib
{
	/// <summary>
	/// View manager without a view of its own, under a parent view: when the view starts it reads
	/// the information commands (sendcommand) once from the drive and refreshes the parent view.
	/// </summary>
	public class MonitorInformationViewManagerImpl : IViewManager, IDocumentSetter, ILastError
	{
		protected string viewManagerName;
		protected IViewManager parentViewMan;
		protected ResourceManager resMan;
		protected CmdDataManager2Impl dataMan;
		protected IDocument doc;
		protected List<string> cmdKeyList = new List<string>();
		protected bool isCurrent;
		protected bool isFloatingView;
		protected int lastError;

		public MonitorInformationViewManagerImpl(string viewManagerName, IViewManager parentViewMan, ResourceManager resMan, CmdDataManager2Impl dataMan)
		{
			this.viewManagerName = viewManagerName;
			this.parentViewMan = parentViewMan;
			this.resMan = resMan;
			this.dataMan = dataMan;
		}

		public virtual void SetDocument(IDocument doc)
		{
			this.doc = doc;
		}

		public virtual bool AddCommandKey(string cmdKey)
		{
			// Keys must be non-empty and unique within this view manager.
			if (cmdKey.Equals("") || cmdKeyList.Contains(cmdKey))
			{
				SetLastError(834);
				return false;
			}
			cmdKeyList.Add(cmdKey);
			return true;
		}

		/// <summary>The commands read when the view starts.</summary>
		protected virtual IEnumerable<string> GetSendCommandKeys()
		{
			return cmdKeyList;
		}

		/// <summary>Reads the information commands and refreshes the parent view.</summary>
		public virtual bool Start()
		{
			lastError = 0;
			// Read each time Start runs, from the document given by SetDocument.
			IProtocolManager protMan = (IProtocolManager)doc.GetProperty("ProtocolManager");
			IEnumerable<string> keys = GetSendCommandKeys();
			// A null list means a subclass could not work out the keys and has already set
			// lastError.
			if (keys == null)
			{
				return false;
			}
			foreach (string key in keys)
			{
				// Stops at the first failing write with its result as lastError; keys before it
				// have already been written.
				int result = protMan.Write(key);
				if (result != 0)
				{
					lastError = result;
					return false;
				}
			}
			// With no parent the reads alone count as success.
			if (parentViewMan != null && !parentViewMan.UpdateView())
			{
				lastError = parentViewMan.LastError;
				return false;
			}
			return true;
		}

		public virtual string ViewManagerName
		{
			get { return viewManagerName; }
		}

		public virtual string ViewName
		{
			get { return resMan != null ? resMan.ResourceTable["ViewName"] as string ?? "" : ""; }
		}

		public virtual string ImageIndex
		{
			get { return resMan != null ? resMan.ResourceTable["ImageIndex"] as string ?? "0" : "0"; }
		}

		/// <summary>
		/// No control is made, matching IsCreateView always being false.
		/// </summary>
		public virtual UserControl CreateView()
		{
			return null;
		}

		public virtual void CloseView()
		{
		}

		public virtual bool IsCurrentView
		{
			get { return isCurrent; }
			set { isCurrent = value; }
		}

		public virtual void DeleteView()
		{
		}

		public virtual bool UpdateView()
		{
			// Redraws the parent instead, treating a missing parent as success.
			return parentViewMan == null || parentViewMan.UpdateView();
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
			lastError = errorCode;
		}

		public virtual bool IsCreateView
		{
			get { return false; }
		}

		public virtual bool IsFloatingView
		{
			get { return isFloatingView; }
			set { isFloatingView = value; }
		}

		public virtual int LastError
		{
			get { return lastError; }
		}

		protected void SetLastError(int errorCode)
		{
			// SetLastError(834) stores 834 + 0x18000000 + 0x04550000; the second offset is what
			// sets this class's codes apart.
			lastError = errorCode + 0x18000000 + 0x04550000;
		}
	}
}
