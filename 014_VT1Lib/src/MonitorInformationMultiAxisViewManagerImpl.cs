/*
 * Extends the information view manager so the commands read at start depend on the axes:
 * AddAxisCommandKey registers one command list per axis, and the overridden GetSendCommandKeys
 * asks the axis bank manager which axes are targets and returns only their commands, which the
 * base Start then writes.
 */
using System.Collections.Generic;

using MEXE02CommonLib;

namespace VT1Lib
{
	/// <summary>
	/// Multi-axis form of the information view manager: each axis has its own information
	/// commands, and only the axes that are communication targets are read.
	/// </summary>
	public class MonitorInformationMultiAxisViewManagerImpl : MonitorInformationViewManagerImpl
	{
		protected AxisBankInfoManagerImpl axisBankMan;
		protected Dictionary<int, string[]> axisCommandKeyTable = new Dictionary<int, string[]>();

		public MonitorInformationMultiAxisViewManagerImpl(string viewManagerName, IViewManager parentViewMan, ResourceManager resMan, CmdDataManager2Impl dataMan, AxisBankInfoManagerImpl axisBankMan)
			: base(viewManagerName, parentViewMan, resMan, dataMan)
		{
			this.axisBankMan = axisBankMan;
		}

		public virtual bool AddAxisCommandKey(int axis, string[] commandKeys)
		{
			// A negative axis, a null list or an axis already registered is refused with the base
			// class's error code.
			if (axis < 0 || commandKeys == null || axisCommandKeyTable.ContainsKey(axis))
			{
				SetLastError(834);
				return false;
			}
			axisCommandKeyTable.Add(axis, commandKeys);
			return true;
		}

		protected override IEnumerable<string> GetSendCommandKeys()
		{
			List<bool> targets = axisBankMan.GetTargetAxis();
			if (targets == null)
			{
				// The null result tells the base Start to stop without writing anything, with
				// lastError already copied here.
				lastError = axisBankMan.LastError;
				return null;
			}
			List<string> keys = new List<string>();
			foreach (KeyValuePair<int, string[]> axis in axisCommandKeyTable)
			{
				// An axis beyond the target list counts as not a target: with targets [true,
				// false], axis 0 adds its keys and axes 1 and 2 add none. Keys follow the
				// dictionary's enumeration order.
				if (axis.Key < targets.Count && targets[axis.Key])
				{
					keys.AddRange(axis.Value);
				}
			}
			return keys;
		}
	}
}
