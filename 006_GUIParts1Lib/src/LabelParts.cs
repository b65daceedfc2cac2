using System.Drawing;
using System.Windows.Forms;

namespace GUIParts1Lib
{
	/// <summary>
	/// A text label (TextLabel) filling the part. The part itself carries the basename, so resources
	/// and lamp logics name it: its Text shows on the label, and the label takes its back colour.
	/// </summary>
	public class LabelParts : PartsViewBase
	{
		private Label TextLabel = new Label();

		public LabelParts()
		{
			SuspendLayout();
			TextLabel.Name = "TextLabel";
			TextLabel.Dock = DockStyle.Fill;
			TextLabel.BorderStyle = BorderStyle.FixedSingle;
			TextLabel.TextAlign = ContentAlignment.MiddleCenter;
			Name = "";
			Size = new Size( 140, 22 );
			Controls.Add( TextLabel );
			ResumeLayout( false );
		}

		public override string Text
		{
			get { return TextLabel.Text; }
			set { TextLabel.Text = value; }
		}
	}
}
