/*
 * Moves the trigger mark by drag or by typed number, and keeps its position in the registry. Both
 * paths end in SetTriggerPositionX with an offset from the wave area's left edge. AddRegistryItem
 * must run before ReadRegistry or WriteRegistry, because both read the saved item's group and key.
 */
using MEXE02CommonLib;

namespace WaveLib
{
	/// <summary>
	/// Drag and typed-value logic for the trigger position (pixels from the wave area's left edge).
	/// The position is saved to and restored from the registry.
	/// </summary>
	public class TriggerPositionCtrlViewLogicImpl : ISetLogic, ILastError, IRegistryLogic, IMoveLogic
	{
		private int lastError;
		protected RegistryItem regItem;
		protected RegistryManager regMan = RegistryManager.GetRegistryManager();
		protected WaveViewDataManager vdataMan;

		public TriggerPositionCtrlViewLogicImpl(WaveViewDataManager vdataMan)
		{
			this.vdataMan = vdataMan;
		}

		public virtual bool StartMove(int x, int y)
		{
			lastError = 0;
			return vdataMan.CheckTriggerPositionChatchRectangle(x);
		}

		public virtual void Moving(int x, int y)
		{
			// Mouse x is in control pixels; subtracting the wave rectangle's Left gives the
			// offset, e.g. x 150 with Left 40 stores 110.
			vdataMan.SetTriggerPositionX(x - vdataMan.WaveReactangle.Left);
		}

		public virtual void StopMove()
		{
		}

		public virtual bool SetValue(string viewData)
		{
			lastError = 0;
			int pos;
			if (!int.TryParse(viewData, out pos))
			{
				SetLastError(0x12A5);
				return false;
			}
			vdataMan.SetTriggerPositionX(pos);
			return true;
		}

		public virtual bool AddRegistryItem(RegistryItem regItem)
		{
			// Only the first item is kept; later calls change nothing yet still report success.
			if (this.regItem == null)
			{
				this.regItem = regItem;
			}
			return true;
		}

		public virtual bool ReadRegistry()
		{
			lastError = 0;
			try
			{
				string value = regMan.GetRegistryValue(regItem.Group, regItem.Key);
				// No saved value leaves the current position as it is and is not an error; saved
				// text that is not an integer falls to the catch.
				if (value == null) return true;
				vdataMan.SetTriggerPositionX(int.Parse(value));
				return true;
			}
			catch
			{
				SetLastError(0xAA6);
				return false;
			}
		}

		public virtual bool WriteRegistry()
		{
			regMan.AddRegistryValue(regItem.Group, regItem.Key, vdataMan.GetTriggerPositionX().ToString());
			return true;
		}

		public int LastError
		{
			get { return this.lastError; }
		}

		private int GetLastError(int errorCode)
		{
			return errorCode + 268435456 + 3538944;
		}

		private void SetLastError(int errorCode)
		{
			lastError = GetLastError(errorCode);
		}
	}
}
