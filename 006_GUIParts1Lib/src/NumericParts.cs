using System;
using System.Drawing;
using System.Windows.Forms;

namespace GUIParts1Lib
{
	/// <summary>
	/// One numeric input item: its caption (NameLabel) and the value (ValueNumericUpDown, range and
	/// increment from the view's resources), names with the part's basename in front; leaving the
	/// value runs the function the view data manager maps to its name (the numeric leave check).
	/// </summary>
	public class NumericParts : PartsViewBase
	{
		private Label NameLabel = new Label();
		private NumericUpDown ValueNumericUpDown = new NumericUpDown();

		public NumericParts()
		{
			SuspendLayout();
			NameLabel.Name = "NameLabel";
			NameLabel.Location = new Point( 0, 3 );
			NameLabel.Size = new Size( 140, 20 );
			NameLabel.TextAlign = ContentAlignment.MiddleLeft;
			ValueNumericUpDown.Name = "ValueNumericUpDown";
			ValueNumericUpDown.Location = new Point( 144, 3 );
			ValueNumericUpDown.Size = new Size( 100, 20 );
			ValueNumericUpDown.Leave += new EventHandler( OnLeave );
			Name = "";
			Size = new Size( 248, 26 );
			Controls.Add( NameLabel );
			Controls.Add( ValueNumericUpDown );
			ResumeLayout( false );
		}

		private void OnLeave( object sender, EventArgs e )
		{
			util.LoadDoFunction( ValueNumericUpDown.Name, ValueNumericUpDown, ValueNumericUpDown.Name, "", true );
		}
	}
}
