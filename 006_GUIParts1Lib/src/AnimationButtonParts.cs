using System.Drawing;
using System.Windows.Forms;
using MEXE02CommonLib;

namespace GUIParts1Lib
{
	/// <summary>
	/// A button part that the animation manager animates while the drive its button started runs:
	/// the button shows the frames of its image list one after the other (with no list it blinks).
	/// </summary>
	public class AnimationButtonParts : ButtonParts, IPartsAnimation
	{
		private Timer timer = new Timer();
		private ImageList imageList;
		private int frame;

		public AnimationButtonParts()
		{
			timer.Interval = 200;
			timer.Tick += new System.EventHandler( OnTick );
		}

		private Control Button
		{
			get { return Controls[0]; }
		}

		private void OnTick( object sender, System.EventArgs e )
		{
			frame++;
			if ( imageList != null && imageList.Images.Count > 0 )
			{
				( ( Button )Button ).Image = imageList.Images[frame % imageList.Images.Count];
			}
			else
			{
				Button.BackColor = ( frame % 2 == 1 ) ? SystemColors.Highlight : SystemColors.Control;
			}
		}

		public bool StartAnimation()
		{
			frame = 0;
			timer.Start();
			return true;
		}

		public bool StopAnimation()
		{
			timer.Stop();
			( ( Button )Button ).Image = ( imageList != null && imageList.Images.Count > 0 ) ? imageList.Images[0] : null;
			Button.BackColor = SystemColors.Control;
			return true;
		}

		public bool SetImageList( ImageList imageList )
		{
			this.imageList = imageList;
			return true;
		}

		public void SetInterval( double interval )
		{
			timer.Interval = ( int )interval;
		}

		public bool IsAnim
		{
			get { return timer.Enabled; }
		}
	}
}
