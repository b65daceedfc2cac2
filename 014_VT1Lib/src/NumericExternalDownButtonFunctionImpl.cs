namespace VT1Lib
{
	/// <summary>
	/// The down button: subtracts the step value from the target NumericUpDown.
	/// </summary>
	public class NumericExternalDownButtonFunctionImpl : NumericExternalUpButtonFunctionImpl
	{
		protected override int Direction
		{
			get { return -1; }
		}
	}
}
