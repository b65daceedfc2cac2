using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;

using MEXE02CommonLib;

namespace VT1Lib
{
	/// <summary>
	/// Display side of the mechanism spec: holds the display unit (step, mm, deg) and the
	/// conversion parameter, converts values between the document and the views through the
	/// document's "MechaSpecManager", rewrites unit words in resource texts (regconvert: pattern
	/// -> one of the unit methods below) and refreshes the views and the unit radio buttons.
	/// </summary>
	public class MechaSpecViewManager : IMechaSpecViewManager, IDocumentSetter, ILastError
	{
		protected IDocument doc;
		protected Dictionary<string, Func<Match, string>> regexFunctions = new Dictionary<string, Func<Match, string>>();
		protected MEC_TYPE displayUnit = MEC_TYPE.STEP;
		protected decimal? calcParam;
		protected bool isViewUpdate;

		public MechaSpecViewManager(IDocument doc)
		{
			this.doc = doc;
		}

		public void SetDocument(IDocument doc)
		{
			this.doc = doc;
		}

		public int LastError { get; protected set; }

		protected MechaSpecManager MsMan
		{
			get { return doc.GetProperty("MechaSpecManager") as MechaSpecManager; }
		}

		/// <summary>The regconvert table: pattern -> replacement.</summary>
		public void SetRegexFunction(Dictionary<string, Func<Match, string>> regexs)
		{
			regexFunctions = regexs;
		}

		/// <summary>True once the display unit and its parameter are set (SetDisplayResource).</summary>
		public bool IsViewUpdate
		{
			get { return isViewUpdate; }
		}

		/// <summary>A unit button's text (or a unit name) as a mechanism type; null when unknown.</summary>
		public MEC_TYPE? ConvertMechaType(string mecha)
		{
			MechaSpecManager msMan = MsMan;
			if (msMan == null)
			{
				return null;
			}
			Tuple<int, string, bool> model = msMan.GetModel().FirstOrDefault(m => m.Item2 == mecha);
			return model != null ? (MEC_TYPE)model.Item1 : msMan.FindMechaType(mecha);
		}

		/// <summary>
		/// Makes mtype the display unit and stores it in the document; with ischeckoverflow the
		/// unit must have its conversion parameter.
		/// </summary>
		public bool SetDisplayUnit(MEC_TYPE mtype, bool ischeckoverflow = false)
		{
			LastError = 0;
			MechaSpecManager msMan = MsMan;
			if (msMan == null || (ischeckoverflow && mtype != MEC_TYPE.STEP && msMan.GetEnableMechaParameter(mtype) == null))
			{
				SetLastError(5488);
				return false;
			}
			msMan.SaveDiaplayUnitParameter(mtype);
			displayUnit = mtype;
			return true;
		}

		public bool SetDisplayResource(bool dispunitfilter, decimal minpos, MEC_TYPE mtype)
		{
			displayUnit = mtype;
			calcParam = minpos;
			isViewUpdate = true;
			UpdateResourceConverter();
			return true;
		}

		public bool SetDisplayResource(bool dispunitfilter, decimal minpos)
		{
			return SetDisplayResource(dispunitfilter, minpos, displayUnit);
		}

		/// <summary>
		/// Takes the display unit stored in the document (dispunitfilter: only units the
		/// parameters allow) and its conversion parameter.
		/// </summary>
		public bool SetDisplayResource(bool dispunitfilter)
		{
			LastError = 0;
			MechaSpecManager msMan = MsMan;
			if (msMan == null)
			{
				SetLastError(256);
				return false;
			}
			MEC_TYPE unit = msMan.GetDiaplayUnit(dispunitfilter);
			if (unit == MEC_TYPE.STEP && displayUnit != MEC_TYPE.STEP && msMan.GetEnableMechaParameter(displayUnit) != null)
			{
				unit = displayUnit;
			}
			decimal? param = unit == MEC_TYPE.STEP ? null : msMan.GetEnableMechaParameter(unit);
			if (unit != MEC_TYPE.STEP && param == null)
			{
				unit = MEC_TYPE.STEP;
			}
			displayUnit = unit;
			calcParam = param;
			isViewUpdate = true;
			UpdateResourceConverter();
			return true;
		}

		public bool CheckUpdateGID(List<int> gids)
		{
			MechaSpecManager msMan = MsMan;
			return msMan != null && msMan.IsExistGid(gids);
		}

		public decimal? Doc2View(decimal val, int gid)
		{
			MechaSpecManager msMan = MsMan;
			if (msMan == null)
			{
				return null;
			}
			return calcParam.HasValue ? msMan.Doc2View(val, gid, displayUnit, calcParam.Value) : msMan.Doc2View(val, gid, displayUnit);
		}

		public decimal? Doc2View(decimal val, MEC_CALC calc)
		{
			MechaSpecManager msMan = MsMan;
			if (msMan == null)
			{
				return null;
			}
			return calcParam.HasValue ? msMan.Doc2View(val, calc, displayUnit, calcParam.Value) : msMan.Doc2View(val, calc, displayUnit);
		}

		public decimal? View2Doc(decimal val, int gid)
		{
			MechaSpecManager msMan = MsMan;
			if (msMan == null)
			{
				return null;
			}
			return calcParam.HasValue ? msMan.View2Doc(val, gid, displayUnit, calcParam.Value) : msMan.View2Doc(val, gid, displayUnit);
		}

		public decimal? View2Doc(decimal val, MEC_CALC calc)
		{
			MechaSpecManager msMan = MsMan;
			if (msMan == null)
			{
				return null;
			}
			return calcParam.HasValue ? msMan.View2Doc(val, calc, displayUnit, calcParam.Value) : msMan.View2Doc(val, calc, displayUnit);
		}

		/// <summary>The value as text: with format, or with just its own decimals.</summary>
		public string StringFormat(decimal val, string format = null)
		{
			return format != null ? val.ToString(format) : val.ToString("F" + CountDecimal(val));
		}

		/// <summary>Applies every regconvert pattern to word.</summary>
		public string ReplaceWordRegex(string word)
		{
			if (word == null)
			{
				return null;
			}
			foreach (KeyValuePair<string, Func<Match, string>> regex in regexFunctions)
			{
				word = Regex.Replace(word, regex.Key, new MatchEvaluator(regex.Value));
			}
			return word;
		}

		/// <summary>Digits after the decimal point, trailing zeros not counted.</summary>
		public int CountDecimal(decimal val)
		{
			int count = 0;
			val = Math.Abs(val);
			while (val != Math.Truncate(val) && count < 28)
			{
				val *= 10;
				count++;
			}
			return count;
		}

		/// <summary>The decimals the current display unit shows for gid (0 when none are set).</summary>
		public int ValidDecimalPlace(int gid)
		{
			MechaSpecManager msMan = MsMan;
			int? digits = msMan != null ? msMan.GetMaxDecimalDigit(displayUnit, gid) : null;
			return digits ?? 0;
		}

		/// <summary>Refreshes every view of the document and the unit buttons.</summary>
		public bool UpdateAllView()
		{
			LastError = 0;
			Hashtable viewManagers = doc.GetViewManager() as Hashtable;
			if (viewManagers != null)
			{
				foreach (IViewManager viewMan in viewManagers.Values)
				{
					if (!viewMan.UpdateView() && LastError == 0)
					{
						LastError = viewMan.LastError;
					}
				}
			}
			return UpdateToolBar() && LastError == 0;
		}

		/// <summary>Checks the unit radio button (ToolStripRadioBotton) of the display unit in the open windows.</summary>
		public bool UpdateToolBar()
		{
			foreach (Form form in Application.OpenForms)
			{
				foreach (ToolStrip strip in FindToolStrips(form))
				{
					foreach (ToolStripItem item in strip.Items)
					{
						ToolStripButton button = item as ToolStripButton;
						if (item is ToolStripRadioBotton && button != null)
						{
							MEC_TYPE? type = ConvertMechaType(item.Text);
							button.Checked = type.HasValue && type.Value == displayUnit;
						}
					}
				}
			}
			return true;
		}

		private static IEnumerable<ToolStrip> FindToolStrips(Control parent)
		{
			foreach (Control ctrl in parent.Controls)
			{
				if (ctrl is ToolStrip)
				{
					yield return (ToolStrip)ctrl;
				}
				foreach (ToolStrip inner in FindToolStrips(ctrl))
				{
					yield return inner;
				}
			}
		}

		public bool UpdateView()
		{
			UpdateResourceConverter();
			return UpdateToolBar();
		}

		/// <summary>Lets the views rebuild their resource texts with the current unit words.</summary>
		public void UpdateResourceConverter()
		{
			Hashtable viewManagers = doc.GetViewManager() as Hashtable;
			if (viewManagers == null)
			{
				return;
			}
			foreach (object viewMan in viewManagers.Values)
			{
				IUpdateResourceManager updater = viewMan as IUpdateResourceManager;
				if (updater != null)
				{
					updater.UpdateResource();
				}
			}
		}

		/// <summary>The unit numbers (MEC_TYPE) selectable for a mechanism of that unit.</summary>
		public IEnumerable<int> GetConfigurableUnits(MEC_TYPE unit)
		{
			MechaSpecManager msMan = MsMan;
			if (msMan == null)
			{
				return new int[0];
			}
			return msMan.GetModel(unit).Where(m => m.Item3).Select(m => m.Item1).ToList();
		}

		// regconvert methods (named by the XML's "method" attribute): the unit name of the
		// display unit for positions, speeds and accelerations.
		private string PositionUnit(Match m)
		{
			return UnitName(MEC_CALC.POS, m);
		}

		private string SpeedUnit(Match m)
		{
			return UnitName(MEC_CALC.SPD, m);
		}

		private string AccelerationUnit(Match m)
		{
			return UnitName(MEC_CALC.ACC, m);
		}

		private string UnitName(MEC_CALC calc, Match m)
		{
			MechaSpecManager msMan = MsMan;
			string unit = msMan != null ? msMan.GetUnit(displayUnit, calc) : null;
			return unit ?? m.Value;
		}

		private void SetLastError(int errorCode)
		{
			LastError = errorCode + 0x18000000 + 0x045E0000;
		}
	}
}
