using System.Drawing;
using System.Windows.Forms;

namespace GUIParts1Lib
{
	/// <summary>
	/// One monitor item: its caption (NameLabel, text from the view's resources) and the read-only
	/// value (ValueTextBox) that the monitor view logics write; both names get the part's basename
	/// in front (basename "Speed": SpeedNameLabel, SpeedValueTextBox).
	/// </summary>
	public class MonitorParts : PartsViewBase
	{
		private Label NameLabel = new Label();
		private TextBox ValueTextBox = new TextBox();

		public MonitorParts()
		{
			SuspendLayout();
			NameLabel.Name = "NameLabel";
			NameLabel.Location = new Point( 0, 3 );
			NameLabel.Size = new Size( 140, 20 );
			NameLabel.TextAlign = ContentAlignment.MiddleLeft;
			ValueTextBox.Name = "ValueTextBox";
			ValueTextBox.Location = new Point( 144, 3 );
			ValueTextBox.Size = new Size( 100, 20 );
			ValueTextBox.ReadOnly = true;
			ValueTextBox.TabStop = false;
			ValueTextBox.TextAlign = HorizontalAlignment.Right;
			Name = "";
			Size = new Size( 248, 26 );
			Controls.Add( NameLabel );
			Controls.Add( ValueTextBox );
			ResumeLayout( false );
		}
	}
}
