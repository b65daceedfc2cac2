using System;
using System.Drawing;
using System.Windows.Forms;

namespace GUIParts1Lib
{
	/// <summary>
	/// A button (Button, named after the part's basename, text from the view's resources) whose click
	/// runs the function that the view data manager maps to the button's name.
	/// </summary>
	public class ButtonParts : PartsViewBase
	{
		private Button Button = new Button();

		public ButtonParts()
		{
			SuspendLayout();
			Button.Name = "Button";
			Button.Location = new Point( 0, 0 );
			Button.Size = new Size( 100, 25 );
			Button.Dock = DockStyle.Fill;	// a part given a width in its view's layout widens its button with it
			Button.Click += new EventHandler( OnClick );
			Name = "";
			Size = new Size( 100, 25 );
			Controls.Add( Button );
			ResumeLayout( false );
		}

		private void OnClick( object sender, EventArgs e )
		{
			util.LoadDoFunction( Button.Name, Button, Button.Name, "", true );
		}
	}
}
