/*
 * Keeps tables of initialize and update logic, keyed first by control name and then by location,
 * and applies them by walking a WinForms control tree. AddInitializeLogic and AddUpdateLogic fill
 * these two-level tables. They reject empty names, a null logic, and a location already used for
 * that control. InitializeViewCore and UpdateViewCore walk the tree the same way. A child whose
 * entry is a table runs every logic in it, a child whose entry is a single logic runs that one,
 * and a child with no entry is searched recursively. Both walks stop at the first failing logic
 * and copy its LastError.
 */
namespace VT1Lib
{
	using System;
	using System.Collections;
	using System.Windows.Forms;
	using MEXE02CommonLib;

	public class CmdViewDataManagerForIPartsView2V2 : CmdViewDataManager2, IViewDataManagerForIPartsView2
	{
		public CmdViewDataManagerForIPartsView2V2(CmdDataManagerImpl dataMan)
			: base(dataMan)
		{
		}

		public virtual bool AddInitializeLogic(string ctrlName, string location, IInitializeLogic initializeLgc)
		{
			// ctrlName and location must not be null, because Equals is called on them; a null
			// logic is rejected with error 480.
			if (ctrlName.Equals("") || location.Equals("") || initializeLgc == null)
			{
				SetLastError(480);
				return false;
			}

			Hashtable locationTable = null;
			// The inner location table is created the first time a control is used, so several
			// locations can share one control name.
			if (initializeLgcTable.ContainsKey(ctrlName) == false)
			{
				locationTable = new Hashtable();
				initializeLgcTable.Add(ctrlName, locationTable);
			}
			else
			{
				locationTable = (Hashtable)initializeLgcTable[ctrlName];
			}

			// A repeated location for the same control fails with 480 and keeps the logic already
			// stored.
			if (locationTable.ContainsKey(location) == true)
			{
				SetLastError(480);
				return false;
			}
			locationTable.Add(location, initializeLgc);

			return true;
		}

		public virtual bool AddUpdateLogic(string ctrlName, string location, IUpdateLogic updateLgc)
		{
			if (ctrlName.Equals("") || location.Equals("") || updateLgc == null)
			{
				SetLastError(480);
				return false;
			}

			Hashtable locationTable = null;
			if (updateLgcTable.ContainsKey(ctrlName) == false)
			{
				locationTable = new Hashtable();
				updateLgcTable.Add(ctrlName, locationTable);
			}
			else
			{
				locationTable = (Hashtable)updateLgcTable[ctrlName];
			}

			if (locationTable.ContainsKey(location) == true)
			{
				SetLastError(480);
				return false;
			}
			locationTable.Add(location, updateLgc);

			return true;
		}

		protected override bool InitializeViewCore(Control paretCtrl, Hashtable lgcTbl)
		{
			bool loopResult = true;

			IEnumerator ctrlEnum = paretCtrl.Controls.GetEnumerator();
			while (ctrlEnum.MoveNext())
			{
				Control child = (Control)ctrlEnum.Current;

                // A nested table runs all its logics on this child in Hashtable order, which is
                // not defined, and the child's own children are not visited.
                if (lgcTbl[child.Name] is Hashtable)
                {
                    foreach (IInitializeLogic lgc in ((Hashtable)lgcTbl[child.Name]).Values)
                    {
                        loopResult = lgc.Initialize(child);
                        if (!(loopResult))
                        {
                            lastError = ((ILastError)lgc).LastError;
                            break;
                        }
                    }
                    if (loopResult)
                    {
                        continue;
                    }
                    else
                    {
                        break;
                    }
                }

                // Without a nested table the entry is treated as a single logic; with no entry at
                // all, the walk goes down into the child's children instead.
                IInitializeLogic lgc1 = (IInitializeLogic)lgcTbl[child.Name];
				if (lgc1 == null)
				{
					if (child.Controls.Count > 0)
					{
						loopResult = InitializeViewCore(child, lgcTbl);
						if (!(loopResult))
						{
							break;
						}
					}
					continue;
				}

				loopResult = lgc1.Initialize(child);
				if (!(loopResult))
				{
					lastError = ((ILastError)lgc1).LastError;
					break;
				}
			}

			return loopResult;
		}

		protected override bool UpdateViewCore(Control paretCtrl, Hashtable lgcTbl)
		{
			bool loopResult = true;

			IEnumerator ctrlEnum = paretCtrl.Controls.GetEnumerator();
			while (ctrlEnum.MoveNext())
			{
				Control child = (Control)ctrlEnum.Current;

                // Works like InitializeViewCore: a nested table runs each update logic on this
                // child, and the first failure stops the whole walk.
                if (lgcTbl[child.Name] is Hashtable)
                {
                    foreach (IUpdateLogic lgc in ((Hashtable)lgcTbl[child.Name]).Values)
                    {
                        loopResult = lgc.Update(child);
                        if (!(loopResult))
                        {
                            lastError = ((ILastError)lgc).LastError;
                            break;
                        }
                    }
                    if (!(loopResult))
                    {
                        break;
                    }
                    continue;
                }

                IUpdateLogic lgc1 = (IUpdateLogic)lgcTbl[child.Name];
				if (lgc1 == null)
				{
					if (child.Controls.Count > 0)
					{
						loopResult = UpdateViewCore(child, lgcTbl);
						if (!(loopResult))
						{
							break;
						}
					}
					continue;
				}

				loopResult = lgc1.Update(child);
				if (!(loopResult))
				{
					lastError = ((ILastError)lgc1).LastError;
					break;
				}
			}

			return loopResult;
		}

		private int GetLastError(int errorCode)
		{
			return (errorCode + 402653184 + 32047104);
		}

		private void SetLastError(int errorCode)
		{
			lastError = GetLastError(errorCode);
		}
	}
}
