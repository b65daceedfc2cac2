using System.Collections.Generic;
using System.Linq;

using MEXE02CommonLib;

namespace VT1Lib
{
	/// <summary>
	/// The display units of the mechanism spec (msunititem): per mechanism type, quantity and
	/// acceleration unit, its name, its conversion formula, its digits and its magnification.
	/// </summary>
	public class MechaSpecUnitInfoManager : ILastError
	{
		protected List<MechaSpecUnitInfo> units = new List<MechaSpecUnitInfo>();

		public int LastError { get; protected set; }

		/// <summary>Adds a unit; a second unit of the same name, or of the same type/quantity/acceleration, is refused.</summary>
		public virtual bool Add(MechaSpecUnitInfo unit)
		{
			LastError = 0;
			if (unit == null || units.Any(u => u.Name == unit.Name || u.IsMatch(unit)))
			{
				SetLastError(385);
				return false;
			}
			units.Add(unit);
			return true;
		}

		protected virtual MechaSpecUnitInfo Find(MEC_TYPE mType, MEC_CALC mCalc, int accCalc)
		{
			return units.FirstOrDefault(u => u.IsMatch(mType, mCalc, accCalc));
		}

		/// <summary>The unit's formula, carrying the unit's magnification; null when no unit matches.</summary>
		public virtual IMechaSpecCalc GetFormula(MEC_TYPE mType, MEC_CALC mCalc, int accCalc)
		{
			MechaSpecUnitInfo unit = Find(mType, mCalc, accCalc);
			if (unit == null)
			{
				return null;
			}
			unit.Formula.Magnification = unit.Magnification;
			return unit.Formula;
		}

		public virtual int? GetDigit(MEC_TYPE mType, MEC_CALC mCalc, int accCalc)
		{
			MechaSpecUnitInfo unit = Find(mType, mCalc, accCalc);
			return unit == null ? (int?)null : unit.Digit;
		}

		public virtual string FindUnit(MEC_TYPE mType, MEC_CALC mCalc, int accCalc)
		{
			MechaSpecUnitInfo unit = Find(mType, mCalc, accCalc);
			return unit == null ? null : unit.Name;
		}

		/// <summary>The names of every unit of a type and quantity (all acceleration units).</summary>
		public virtual IEnumerable<string> FindAllUnit(MEC_TYPE mType, MEC_CALC mCalc)
		{
			return units.Where(u => u.Mecha == mType && u.Calc == mCalc).Select(u => u.Name).ToList();
		}

		/// <summary>The mechanism type of the unit of that name.</summary>
		public virtual MEC_TYPE? SerchMechaType(string unitName)
		{
			MechaSpecUnitInfo unit = units.FirstOrDefault(u => u.Name == unitName);
			return unit == null ? (MEC_TYPE?)null : unit.Mecha;
		}

		private void SetLastError(int errorCode)
		{
			LastError = errorCode + 0x18000000 + 0x04510000;
		}
	}
}
