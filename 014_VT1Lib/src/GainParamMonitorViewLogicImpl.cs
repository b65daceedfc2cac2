/*
 * Shows gain parameters in a control, one line per id. Each value is formatted by the edit view
 * registered at the same position. AddGid and AddViewManagerName must be called in pairs and in
 * the same order, because index i links each id to its view name. Initialize is just a first
 * Update.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using MEXE02CommonLib;

namespace VT1Lib
{
	/// <summary>
	/// Shows gain-tuning parameters (the data elements: id = GID, viewman = the edit view that
	/// formats it) in a monitor control, one value per line, in the edit view's display format.
	/// </summary>
	public class GainParamMonitorViewLogicImpl : IInitializeLogic, IUpdateLogic, ILastError
	{
		protected IDocument doc;
		protected IEditDataManager editDataMan;
		protected List<int> gidList = new List<int>();
		protected List<string> viewManNameList = new List<string>();
		protected int lastError;

		public GainParamMonitorViewLogicImpl(IDocument doc, IEditDataManager editDataMan)
		{
			this.doc = doc;
			this.editDataMan = editDataMan;
		}

		public void AddGid(int gid)
		{
			gidList.Add(gid);
		}

		public void AddViewManagerName(string viewManName)
		{
			viewManNameList.Add(viewManName);
		}

		public bool Initialize(Control ctrl)
		{
			return Update(ctrl);
		}

		public bool Finalize()
		{
			return true;
		}

		public bool Update(object ctrl)
		{
			lastError = 0;
			string[] lines = new string[gidList.Count];
			for (int i = 0; i < gidList.Count; i++)
			{
				// The first failed read stops the loop, and the control's text is left unchanged.
				int value = editDataMan.GetValue(gidList[i]);
				if (editDataMan.LastError != 0)
				{
					lastError = editDataMan.LastError;
					return false;
				}
				IEditViewManager editViewMan = doc.GetProperty(viewManNameList[i]) as IEditViewManager;
				// If the named property is not an edit view, or it has no cell for the id, the
				// value is shown as a plain decimal number.
				ICellInfo cell = editViewMan != null ? editViewMan.GetCellInfo(gidList[i]) : null;
				lines[i] = cell != null ? cell.ConvertToViewData(value) : value.ToString();
			}
			((Control)ctrl).Text = string.Join(Environment.NewLine, lines);
			return true;
		}

		public int LastError
		{
			get { return lastError; }
		}
	}
}
