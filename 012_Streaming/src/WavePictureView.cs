/*
 * A WinForms user control that fills itself with a picture box and forwards the box's paint and
 * mouse events to an ordered list of view parts. Each paint clears to black, then has every part
 * draw in the order it was added, so later parts draw over earlier ones. Repaints are requested
 * through the view model's UpdatedRequested event. That event may arrive off the UI thread, so it
 * is marshalled back with BeginInvoke once the handle exists. The control also passes its font to
 * the view model when the view model is attached.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Streaming
{
	/// <summary>
	/// 同じ色の線を表示する塊単位
	/// この下に線＋軸ラベル＊波形の数だけ並ぶ
	/// </summary>
	public class WavePictureView : BasicUserControl
	{

		private WavePictureViewModel viewModel;

		private Point gridTopLeft;
		private Point gridBottonRight;
		private IContainer components;
		private List<WavePictureViewParts> parts = new List<WavePictureViewParts>();

		private Action<Graphics>[] paintQueue = new Action<Graphics>[0];

		/// <summary>
		/// View
		/// </summary>
		/// <param name="customControlName"></param>
		public WavePictureView(string customControlName)
			: base(customControlName)
		{
			InitializeComponent();

			BackColor = Color.Black;
			gridTopLeft = new Point(100, 20);
			// Width and Height are read just after InitializeComponent sets the size to 760×465,
			// giving a bottom-right of (660, 445). Later resizes do not move it.
			gridBottonRight = new Point(Width - 100, Height - 20);

			// Handlers are attached only after InitializeComponent, because pictureBox1 is created
			// there.
			this.pictureBox1.HandleCreated += PictureBox1_HandleCreated;
			this.pictureBox1.Paint += PictureBox1_Paint;
			this.pictureBox1.MouseDoubleClick += PictureBox1_MouseDoubleClick;
			this.pictureBox1.MouseMove += PictureBox1_MouseMove;
			this.pictureBox1.MouseDown += PictureBox1_MouseDown;
			this.pictureBox1.MouseUp += PictureBox1_MouseUp;

		}

		private void PictureBox1_MouseDoubleClick(object sender, MouseEventArgs e)
		{
			foreach (var i in parts)
			{
				i.MouseDoubleClick();
			}
		}

		private void PictureBox1_HandleCreated(object sender, EventArgs e)
		{
			RaiseEventFired("PictureBox1_HandleCreated");
		}


		public void AddPrts(WavePictureViewParts parts)
		{
			this.parts.Add(parts);
		}

		private void PictureBox1_MouseMove(object sender, MouseEventArgs e)
		{
			var x = e.X;
			var y = e.Y;
			foreach (var i in parts)
			{
				// Coordinates are relative to the picture box. Since the box is docked to fill the
				// control at (0, 0), they are also control-relative.
				i.MouseMove(x,y);
			}
		}
		

		private void PictureBox1_MouseUp(object sender, MouseEventArgs e)
		{
			foreach (var i in parts)
			{
				i.MouseUp();
			}
		}

		private void PictureBox1_MouseDown(object sender, MouseEventArgs e)
		{
			foreach (var i in parts)
			{
				i.MouseDown();
			}
		}

		private void PictureBox1_Paint(object sender, PaintEventArgs e)
		{
			e.Graphics.Clear(Color.Black);
			this.parts.ForEach(p =>p.Draw(e.Graphics));
		}

		public void SetViewModel(WavePictureViewModel viewModel)
		{
			viewModel.UpdatedRequested += ViewModel_Updated;
			this.viewModel = viewModel;
			// The view model's Font setter is internal, so this control sets it from inside the
			// same assembly.
			viewModel.Font = this.Font;
		}

		private void ViewModel_Updated()
		{
			// Invalidate only queues a repaint of the picture box; under Mono it must be queued from the UI thread.
			if (pictureBox1.IsHandleCreated)
				pictureBox1.BeginInvoke(new Action(pictureBox1.Invalidate));
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region コンポーネント デザイナーで生成されたコード

		/// <summary> 
		/// デザイナー サポートに必要なメソッドです。このメソッドの内容を 
		/// コード エディターで変更しないでください。
		/// </summary>
		private void InitializeComponent()
		{
			this.pictureBox1 = new System.Windows.Forms.PictureBox();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
			this.SuspendLayout();
			// 
			// pictureBox1
			// 
			this.pictureBox1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.pictureBox1.Location = new System.Drawing.Point(0, 0);
			this.pictureBox1.Name = "pictureBox1";
			this.pictureBox1.Size = new System.Drawing.Size(760, 465);
			this.pictureBox1.TabIndex = 0;
			this.pictureBox1.TabStop = false;
			// 
			// WavePictureView
			// 
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
			this.Controls.Add(this.pictureBox1);
			this.Margin = new System.Windows.Forms.Padding(8);
			this.Name = "WavePictureView";
			this.Size = new System.Drawing.Size(760, 465);
			((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
			this.ResumeLayout(false);

		}

		#endregion

		private PictureBox pictureBox1;
	}
}
