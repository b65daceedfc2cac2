using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using MEXE02CommonLib;

namespace WaveLib
{
	/// <summary>
	/// Common part of the waveform setting logics: a control keyed by its name is filled by
	/// Initialize and sends its text to SetValue; the value is kept in the registry (ReadRegistry
	/// passes a stored value to SetValue, and keeps the current one when nothing is stored).
	/// </summary>
	public abstract class WaveCtrlViewLogicBaseImpl : ISetLogic, IInitializeLogic, IRegistryLogic, ILastError
	{
		protected int lastError = 0;
		protected RegistryItem regItem;
		protected RegistryManager regMan = RegistryManager.GetRegistryManager();
		protected WaveViewDataManager vdataMan;

		protected WaveCtrlViewLogicBaseImpl(WaveViewDataManager vdataMan)
		{
			this.vdataMan = vdataMan;
		}

		public abstract bool Initialize(Control ctrl);

		public abstract bool SetValue(string viewData);

		/// <summary>
		/// The current value as SetValue takes it.
		/// </summary>
		protected abstract string GetValue();

		public virtual bool Finalize()
		{
			return true;
		}

		public virtual bool AddRegistryItem(RegistryItem regItem)
		{
			if (this.regItem == null)
			{
				this.regItem = regItem;
			}
			return true;
		}

		public virtual bool ReadRegistry()
		{
			lastError = 0;
			string value = regMan.GetRegistryValue(regItem.Group, regItem.Key);
			return value == null || SetValue(value);
		}

		public virtual bool WriteRegistry()
		{
			lastError = 0;
			return regMan.AddRegistryValue(regItem.Group, regItem.Key, GetValue());
		}

		public virtual int LastError
		{
			get { return lastError; }
		}

		/// <summary>
		/// Fills a combo box and selects the item equal to the current value (or the first).
		/// </summary>
		protected static void FillComboBox(ComboBox box, IEnumerable items, string current)
		{
			box.Items.Clear();
			foreach (object item in items)
			{
				box.Items.Add(item);
			}
			int index = box.Items.IndexOf(current);
			box.SelectedIndex = (index < 0 && box.Items.Count > 0) ? 0 : index;
		}

		protected abstract int ClassCode { get; }

		protected void SetLastError(int errorCode)
		{
			lastError = errorCode + 268435456 + ClassCode;
		}

		/// <summary>
		/// Takes the view data manager's error after a failed call.
		/// </summary>
		protected bool Result(bool ok)
		{
			if (!ok)
			{
				lastError = vdataMan.LastError;
			}
			return ok;
		}
	}

	/// <summary>
	/// Channel shown or hidden (CheckBox). Registry key ch + "Visible".
	/// </summary>
	public class ChVisibleCtrlViewLogicImpl : WaveCtrlViewLogicBaseImpl
	{
		protected string chName;

		public ChVisibleCtrlViewLogicImpl(string chName, WaveViewDataManager vdataMan) : base(vdataMan)
		{
			this.chName = chName;
		}

		public override bool Initialize(Control ctrl)
		{
			((CheckBox)ctrl).Checked = vdataMan.GetChVisible(chName);
			return true;
		}

		public override bool SetValue(string viewData)
		{
			lastError = 0;
			bool visible;
			if (!bool.TryParse(viewData, out visible))
			{
				SetLastError(0x12A5);
				return false;
			}
			return Result(vdataMan.SetChVisible(chName, visible));
		}

		protected override string GetValue()
		{
			return vdataMan.GetChVisible(chName).ToString();
		}

		protected override int ClassCode
		{
			get { return 1310720; }
		}
	}

	/// <summary>
	/// Signal of a channel (ComboBox of the signal names of its type). A new signal also sets the
	/// unit, and the first scale of the signal when the current scale is not one of its scales.
	/// Registry key ch + "Signal".
	/// </summary>
	public class ChSignalCtrlViewLogicImpl : WaveCtrlViewLogicBaseImpl, IDebugResourceCheck
	{
		protected string chName;

		public ChSignalCtrlViewLogicImpl(string chName, WaveViewDataManager vdataMan) : base(vdataMan)
		{
			this.chName = chName;
		}

		public override bool Initialize(Control ctrl)
		{
			FillComboBox((ComboBox)ctrl, vdataMan.GetWaveSignalNameList(vdataMan.GetChSignalType(chName)), vdataMan.GetChSignalName(chName));
			return true;
		}

		public override bool SetValue(string viewData)
		{
			lastError = 0;
			if (!Result(vdataMan.SetChSignalName(chName, viewData)) || !Result(vdataMan.SetChSignalUnit(chName)))
			{
				return false;
			}
			List<string> scales = vdataMan.GetChSignalScaleList(chName);
			if (scales != null && scales.Count > 0 && !scales.Contains(vdataMan.GetChScaleForView(chName)))
			{
				return Result(vdataMan.SetChScale(chName, scales[0]));
			}
			return true;
		}

		protected override string GetValue()
		{
			return vdataMan.GetChSignalName(chName);
		}

		public virtual bool HasKeyName(string keyName)
		{
			return vdataMan.GetWaveSignalNameList(vdataMan.GetChSignalType(chName)).Contains(keyName);
		}

		protected override int ClassCode
		{
			get { return 1048576; }
		}
	}

	/// <summary>
	/// Scale of a channel (ComboBox of the scales of its signal). Registry key ch + "Scale".
	/// </summary>
	public class ChScaleCtrlViewLogic3Impl : WaveCtrlViewLogicBaseImpl
	{
		protected string chName;

		public ChScaleCtrlViewLogic3Impl(string chName, WaveViewDataManager vdataMan) : base(vdataMan)
		{
			this.chName = chName;
		}

		public override bool Initialize(Control ctrl)
		{
			List<string> scales = vdataMan.GetChSignalScaleList(chName);
			FillComboBox((ComboBox)ctrl, scales ?? new List<string>(), vdataMan.GetChScaleForView(chName));
			return true;
		}

		public override bool SetValue(string viewData)
		{
			lastError = 0;
			if (string.IsNullOrEmpty(viewData))
			{
				SetLastError(0x1303);
				return false;
			}
			return Result(vdataMan.SetChScale(chName, viewData));
		}

		protected override string GetValue()
		{
			return vdataMan.GetChScaleForView(chName);
		}

		protected override int ClassCode
		{
			get { return 9633792; }
		}
	}

	/// <summary>
	/// Trigger channel (ComboBox of the channels that have trigger settings, in channel order).
	/// Registry key "TriggerCh".
	/// </summary>
	public class TriggerChCtrlViewLogicImpl : WaveCtrlViewLogicBaseImpl
	{
		public TriggerChCtrlViewLogicImpl(WaveViewDataManager vdataMan) : base(vdataMan)
		{
		}

		public override bool Initialize(Control ctrl)
		{
			List<string> names = new List<string>();
			for (int i = 1; vdataMan.GetChItem("CH" + i) != null; i++)
			{
				foreach (TriggerChItem item in vdataMan.GetTriggerChItemTbl().Values)
				{
					if (item.ChName == "CH" + i)
					{
						names.Add(item.ChName);
					}
				}
			}
			FillComboBox((ComboBox)ctrl, names, vdataMan.GetTriggerCh());
			return true;
		}

		public override bool SetValue(string viewData)
		{
			lastError = 0;
			if (vdataMan.GetChItem(viewData) == null)
			{
				SetLastError(4768);
				return false;
			}
			vdataMan.SetTriggerCh(viewData);
			return true;
		}

		protected override string GetValue()
		{
			return vdataMan.GetTriggerCh();
		}

		protected override int ClassCode
		{
			get { return 2686976; }
		}
	}

	/// <summary>
	/// Base of the settings chosen from a fixed list given in the XML (items "a|b|c"): the stored
	/// value is the item's index.
	/// </summary>
	public abstract class WaveListCtrlViewLogicBaseImpl : WaveCtrlViewLogicBaseImpl
	{
		protected string[] items;

		protected WaveListCtrlViewLogicBaseImpl(WaveViewDataManager vdataMan, string[] items) : base(vdataMan)
		{
			this.items = items;
		}

		public override bool Initialize(Control ctrl)
		{
			int index = GetIndex();
			FillComboBox((ComboBox)ctrl, items, (index >= 0 && index < items.Length) ? items[index] : "");
			return true;
		}

		/// <summary>
		/// Takes an item text.
		/// </summary>
		public override bool SetValue(string viewData)
		{
			lastError = 0;
			int index = Array.IndexOf(items, viewData);
			if (index < 0)
			{
				SetLastError(0x12A5);
				return false;
			}
			SetIndex(index);
			return true;
		}

		/// <summary>
		/// Takes the index stored in the registry (an item text may be a number too).
		/// </summary>
		public override bool ReadRegistry()
		{
			lastError = 0;
			string value = regMan.GetRegistryValue(regItem.Group, regItem.Key);
			int index;
			if (value == null)
			{
				return true;
			}
			if (!int.TryParse(value, out index) || index < 0 || index >= items.Length)
			{
				SetLastError(0x12A5);
				return false;
			}
			SetIndex(index);
			return true;
		}

		protected override string GetValue()
		{
			return GetIndex().ToString();
		}

		protected abstract int GetIndex();

		protected abstract void SetIndex(int index);
	}

	/// <summary>
	/// Edge of the trigger channel. Registry key "TriggerEdge".
	/// </summary>
	public class TriggerEdgeCtrlViewLogicImpl : WaveListCtrlViewLogicBaseImpl
	{
		public TriggerEdgeCtrlViewLogicImpl(WaveViewDataManager vdataMan, string[] items) : base(vdataMan, items)
		{
		}

		protected override int GetIndex()
		{
			return vdataMan.GetTriggerEdge(vdataMan.GetTriggerCh());
		}

		protected override void SetIndex(int index)
		{
			vdataMan.SetTriggerEdge(vdataMan.GetTriggerCh(), index);
		}

		protected override int ClassCode
		{
			get { return 3014656; }
		}
	}

	/// <summary>
	/// Trigger mode (for the data manager: 0 auto, 1 normal, 2 single). Registry key
	/// "TriggerMode".
	/// </summary>
	public class TriggerModeCtrlViewLogicImpl : WaveListCtrlViewLogicBaseImpl
	{
		public TriggerModeCtrlViewLogicImpl(WaveViewDataManager vdataMan, string[] items) : base(vdataMan, items)
		{
		}

		protected override int GetIndex()
		{
			return vdataMan.GetTriggerMode();
		}

		protected override void SetIndex(int index)
		{
			vdataMan.SetTriggerMode(index);
		}

		protected override int ClassCode
		{
			get { return 3407872; }
		}
	}

	/// <summary>
	/// Time per division, from the list given in the XML. Registry key "TimeScale".
	/// </summary>
	public class TimeScaleCtrlViewLogicImpl : WaveListCtrlViewLogicBaseImpl
	{
		public TimeScaleCtrlViewLogicImpl(WaveViewDataManager vdataMan, string[] items) : base(vdataMan, items)
		{
		}

		protected override int GetIndex()
		{
			return Array.FindIndex(items, delegate(string s) { decimal d; return decimal.TryParse(s, out d) && d == vdataMan.GetTimeScale(); });
		}

		protected override void SetIndex(int index)
		{
			vdataMan.SetTimeScale(decimal.Parse(items[index]));
		}

		protected override int ClassCode
		{
			get { return 1703936; }
		}
	}

	/// <summary>
	/// Time (kind "T") or level (kind "V") cursors shown or hidden (CheckBox). Registry key
	/// kind + "MeasureVisible".
	/// </summary>
	public class MeasureVisibleCtrlViewLogicImpl : WaveCtrlViewLogicBaseImpl
	{
		protected bool time;

		public MeasureVisibleCtrlViewLogicImpl(WaveViewDataManager vdataMan, bool time) : base(vdataMan)
		{
			this.time = time;
		}

		public override bool Initialize(Control ctrl)
		{
			((CheckBox)ctrl).Checked = GetVisible();
			return true;
		}

		public override bool SetValue(string viewData)
		{
			lastError = 0;
			bool visible;
			if (!bool.TryParse(viewData, out visible))
			{
				SetLastError(0x12A5);
				return false;
			}
			if (time)
			{
				vdataMan.SetTMeasureVisible(visible);
			}
			else
			{
				vdataMan.SetVMeasureVisible(visible);
			}
			return true;
		}

		protected bool GetVisible()
		{
			return time ? vdataMan.GetTMeasureVisible() : vdataMan.GetVMeasureVisible();
		}

		protected override string GetValue()
		{
			return GetVisible().ToString();
		}

		protected override int ClassCode
		{
			get { return time ? 2555904 : 4521984; }
		}
	}

	/// <summary>
	/// Drag of a measure cursor ("T1", "T2": X; "V1", "V2": Y) or of the trigger channel's level
	/// (key ""), each kept in the registry.
	/// </summary>
	public class MeasureMoveCtrlViewLogicImpl : IMoveLogic, IRegistryLogic, ILastError
	{
		protected string key;
		protected int lastError = 0;
		protected RegistryItem regItem;
		protected RegistryManager regMan = RegistryManager.GetRegistryManager();
		protected WaveViewDataManager vdataMan;

		public MeasureMoveCtrlViewLogicImpl(WaveViewDataManager vdataMan, string key)
		{
			this.vdataMan = vdataMan;
			this.key = key;
		}

		public virtual bool StartMove(int x, int y)
		{
			lastError = 0;
			if (key.StartsWith("T"))
			{
				return vdataMan.GetTMeasureVisible() && vdataMan.CheckTMeasureChatchRectangle(key, x);
			}
			if (key.StartsWith("V"))
			{
				return vdataMan.GetVMeasureVisible() && vdataMan.CheckVMeasureChatchRectangle(key, y);
			}
			string trgCh = vdataMan.GetTriggerCh();
			return vdataMan.GetTriggerLevelVisible(trgCh) && vdataMan.CheckTriggerLevelChatchRectangle(trgCh, y);
		}

		public virtual void Moving(int x, int y)
		{
			if (key.StartsWith("T"))
			{
				vdataMan.SetTMeasureX(key, x);
			}
			else if (key.StartsWith("V"))
			{
				vdataMan.SetVMeasureY(key, y);
			}
			else
			{
				vdataMan.SetTriggerLevelY(vdataMan.GetTriggerCh(), y);
			}
		}

		public virtual void StopMove()
		{
		}

		protected int GetPosition()
		{
			if (key.StartsWith("T"))
			{
				return vdataMan.GetTMeasureX(key);
			}
			return key.StartsWith("V") ? vdataMan.GetVMeasureY(key) : vdataMan.GetTriggerLevelY(vdataMan.GetTriggerCh());
		}

		public virtual bool AddRegistryItem(RegistryItem regItem)
		{
			if (this.regItem == null)
			{
				this.regItem = regItem;
			}
			return true;
		}

		public virtual bool ReadRegistry()
		{
			lastError = 0;
			string value = regMan.GetRegistryValue(regItem.Group, regItem.Key);
			int pos;
			if (value == null)
			{
				return true;
			}
			if (!int.TryParse(value, out pos))
			{
				lastError = 0xAA6 + 268435456 + 2097152;
				return false;
			}
			Moving(pos, pos);
			return true;
		}

		public virtual bool WriteRegistry()
		{
			return regMan.AddRegistryValue(regItem.Group, regItem.Key, GetPosition().ToString());
		}

		public virtual int LastError
		{
			get { return lastError; }
		}
	}

	/// <summary>
	/// Up (Button1) or down (Button2) button of a channel: moves its zero line by one division and
	/// keeps the new position under the position logic's registry key (ch + "Position").
	/// </summary>
	public class ChPosDivUpDownButtonLogicImpl : WaveCtrlViewLogicBaseImpl
	{
		protected string chName;
		protected bool up;

		public ChPosDivUpDownButtonLogicImpl(string chName, bool up, WaveViewDataManager vdataMan) : base(vdataMan)
		{
			this.chName = chName;
			this.up = up;
		}

		public override bool Initialize(Control ctrl)
		{
			return true;
		}

		/// <summary>
		/// The button's text is not used; each press moves one division.
		/// </summary>
		public override bool SetValue(string viewData)
		{
			lastError = 0;
			int y = vdataMan.GetChGndY(chName) + (up ? -vdataMan.DivHeight : vdataMan.DivHeight);
			if (!Result(vdataMan.SetChGndY(chName, y)))
			{
				return false;
			}
			if (vdataMan is ExWaveViewDataManager)
			{
				((ExWaveViewDataManager)vdataMan).UpdateChPositionScrollBar();
			}
			return true;
		}

		/// <summary>
		/// A stored position is read by the position logic.
		/// </summary>
		public override bool ReadRegistry()
		{
			lastError = 0;
			return true;
		}

		protected override string GetValue()
		{
			return vdataMan.GetChGndY(chName).ToString();
		}

		protected override int ClassCode
		{
			get { return 9306112; }
		}
	}

	/// <summary>
	/// Baseline value of an analog channel (NumericUpDown, decimal places of its scale). Registry
	/// key ch + "BaseLine".
	/// </summary>
	public class ChBaseLineValueLogicImpl : WaveCtrlViewLogicBaseImpl
	{
		protected string chName;

		public ChBaseLineValueLogicImpl(string chName, WaveViewDataManager vdataMan) : base(vdataMan)
		{
			this.chName = chName;
		}

		protected ExWaveViewDataManager ExDataMan
		{
			get { return (ExWaveViewDataManager)vdataMan; }
		}

		/// <summary>
		/// The range is ten divisions either way at the channel's scale.
		/// </summary>
		public override bool Initialize(Control ctrl)
		{
			NumericUpDown upDown = (NumericUpDown)ctrl;
			decimal scale = vdataMan.GetChScale(chName);
			upDown.DecimalPlaces = (decimal.GetBits(scale)[3] >> 16) & 0xFF;
			upDown.Minimum = -scale * 10;
			upDown.Maximum = scale * 10;
			decimal value = ExDataMan.GetChBaseLineValue(chName);
			upDown.Value = Math.Min(Math.Max(value, upDown.Minimum), upDown.Maximum);
			return true;
		}

		public override bool SetValue(string viewData)
		{
			lastError = 0;
			decimal value;
			if (!decimal.TryParse(viewData, out value))
			{
				SetLastError(0x12A5);
				return false;
			}
			return Result(ExDataMan.SetChBaseLineValue(chName, value));
		}

		protected override string GetValue()
		{
			return ExDataMan.GetChBaseLineValue(chName).ToString();
		}

		protected override int ClassCode
		{
			get { return 8323072; }
		}
	}

	/// <summary>
	/// Unit label of a channel's signal (the level unit when level is true).
	/// </summary>
	public class ChSignalUnitCtrlViewLogicImpl : IInitializeLogic, ILastError
	{
		protected string chName;
		protected bool level;
		protected WaveViewDataManager vdataMan;

		public ChSignalUnitCtrlViewLogicImpl(string chName, bool level, WaveViewDataManager vdataMan)
		{
			this.chName = chName;
			this.level = level;
			this.vdataMan = vdataMan;
		}

		public virtual bool Initialize(Control ctrl)
		{
			ctrl.Text = level ? vdataMan.GetChSignalLevelUnit(chName) : vdataMan.GetChSignalUnit(chName);
			return true;
		}

		public virtual bool Finalize()
		{
			return true;
		}

		public virtual int LastError
		{
			get { return 0; }
		}
	}
}
