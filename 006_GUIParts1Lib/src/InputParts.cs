using System.Drawing;
using System.Windows.Forms;

namespace GUIParts1Lib
{
	/// <summary>
	/// One input item: its caption (NameLabel, text from the view's resources) and the text box the
	/// user types into or the view's logics fill (InputTextBox); both names get the part's basename in
	/// front (basename "Address": AddressNameLabel, AddressInputTextBox).
	/// </summary>
	public class InputParts : PartsViewBase
	{
		private Label NameLabel = new Label();
		private TextBox InputTextBox = new TextBox();

		public InputParts()
		{
			SuspendLayout();
			NameLabel.Name = "NameLabel";
			NameLabel.Location = new Point( 0, 3 );
			NameLabel.Size = new Size( 140, 20 );
			NameLabel.TextAlign = ContentAlignment.MiddleLeft;
			InputTextBox.Name = "InputTextBox";
			InputTextBox.Location = new Point( 144, 3 );
			InputTextBox.Size = new Size( 200, 20 );
			Name = "";
			Size = new Size( 348, 26 );
			Controls.Add( NameLabel );
			Controls.Add( InputTextBox );
			ResumeLayout( false );
		}
	}
}
