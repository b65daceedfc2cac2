using System.Windows.Forms;

using MEXE02CommonLib;

namespace VT1Lib
{
	/// <summary>
	/// Shows the parameter chosen by number in a NumericUpDown; the number is mapped to its ID
	/// through the conversion table (setparam).
	/// </summary>
	public class GetIdDataNumeric2LogicImpl : GetIdDataLogic2BaseImpl
	{
		public GetIdDataNumeric2LogicImpl(IViewManager viewMan) : base(viewMan) { }

		public override int GetDataFromCtl(Control inctl)
		{
			return (int)(inctl as NumericUpDown).Value;
		}
	}
}
