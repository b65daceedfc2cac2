namespace WizardLib.View.AZ
{
	partial class ResolutionSetup
	{
		/// <summary>
		/// 必要なデザイナー変数です。
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// 使用されているリソースをすべてクリーンアップします。
		/// </summary>
		/// <param name="disposing">マネージ リソースを破棄する場合は true を指定し、その他の場合は false を指定します。</param>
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
			this.outSideLabel = new System.Windows.Forms.Label();
			this.motorSideLabel = new System.Windows.Forms.Label();
			this.resolDiscriptLabel = new System.Windows.Forms.Label();
			this.rdbSelectGear = new System.Windows.Forms.RadioButton();
			this.rdbSelectPulley = new System.Windows.Forms.RadioButton();
			this.pictureBox1 = new System.Windows.Forms.PictureBox();
			this.rdbGearManual = new System.Windows.Forms.RadioButton();
			this.rdbGearAuto = new System.Windows.Forms.RadioButton();
			this.resollbl = new System.Windows.Forms.Label();
			this.resolSetupPanel = new System.Windows.Forms.Panel();
			this.panel2 = new System.Windows.Forms.Panel();
			this.gearedAttentionLabel = new System.Windows.Forms.Label();
			this.pictureBoxAttention = new System.Windows.Forms.PictureBox();
			this.grpCalc = new System.Windows.Forms.GroupBox();
			this.gearedReductionRatioLabel = new System.Windows.Forms.Label();
			this.operatorLabel = new System.Windows.Forms.Label();
			this.label1 = new System.Windows.Forms.Label();
			this.reductionRatiolbl = new System.Windows.Forms.Label();
			this.reductionRatioUpDown = new System.Windows.Forms.NumericUpDown();
			this.panel1 = new System.Windows.Forms.Panel();
			this.label3 = new System.Windows.Forms.Label();
			this.gearedEqualRatio = new System.Windows.Forms.Label();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
			this.resolSetupPanel.SuspendLayout();
			this.panel2.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.pictureBoxAttention)).BeginInit();
			this.grpCalc.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.reductionRatioUpDown)).BeginInit();
			this.panel1.SuspendLayout();
			this.SuspendLayout();
			// 
			// outSideLabel
			// 
			this.outSideLabel.AutoEllipsis = true;
			this.outSideLabel.Font = new System.Drawing.Font("MS UI Gothic", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
			this.outSideLabel.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(192)))), ((int)(((byte)(0)))), ((int)(((byte)(192)))));
			this.outSideLabel.Location = new System.Drawing.Point(31, 21);
			this.outSideLabel.Margin = new System.Windows.Forms.Padding(5, 8, 5, 5);
			this.outSideLabel.Name = "outSideLabel";
			this.outSideLabel.Size = new System.Drawing.Size(160, 24);
			this.outSideLabel.TabIndex = 0;
			this.outSideLabel.Text = "outSide";
			this.outSideLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// motorSideLabel
			// 
			this.motorSideLabel.AutoEllipsis = true;
			this.motorSideLabel.Font = new System.Drawing.Font("MS UI Gothic", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
			this.motorSideLabel.ForeColor = System.Drawing.Color.Green;
			this.motorSideLabel.Location = new System.Drawing.Point(31, 45);
			this.motorSideLabel.Margin = new System.Windows.Forms.Padding(5);
			this.motorSideLabel.Name = "motorSideLabel";
			this.motorSideLabel.Size = new System.Drawing.Size(160, 24);
			this.motorSideLabel.TabIndex = 2;
			this.motorSideLabel.Text = "motorSide";
			this.motorSideLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// resolDiscriptLabel
			// 
			this.resolDiscriptLabel.AutoSize = true;
			this.resolDiscriptLabel.Font = new System.Drawing.Font("MS UI Gothic", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
			this.resolDiscriptLabel.Location = new System.Drawing.Point(10, 15);
			this.resolDiscriptLabel.Margin = new System.Windows.Forms.Padding(10, 5, 5, 5);
			this.resolDiscriptLabel.Name = "resolDiscriptLabel";
			this.resolDiscriptLabel.Size = new System.Drawing.Size(78, 13);
			this.resolDiscriptLabel.TabIndex = 0;
			this.resolDiscriptLabel.Text = "resolDiscript";
			// 
			// rdbSelectGear
			// 
			this.rdbSelectGear.AutoSize = true;
			this.rdbSelectGear.Location = new System.Drawing.Point(20, 36);
			this.rdbSelectGear.Margin = new System.Windows.Forms.Padding(5, 3, 3, 3);
			this.rdbSelectGear.Name = "rdbSelectGear";
			this.rdbSelectGear.Size = new System.Drawing.Size(95, 16);
			this.rdbSelectGear.TabIndex = 1;
			this.rdbSelectGear.TabStop = true;
			this.rdbSelectGear.Text = "rdbSelectGear";
			this.rdbSelectGear.UseVisualStyleBackColor = true;
			this.rdbSelectGear.CheckedChanged += new System.EventHandler(this.radioButton1_CheckedChanged);
			// 
			// rdbSelectPulley
			// 
			this.rdbSelectPulley.AutoSize = true;
			this.rdbSelectPulley.Location = new System.Drawing.Point(20, 58);
			this.rdbSelectPulley.Name = "rdbSelectPulley";
			this.rdbSelectPulley.Size = new System.Drawing.Size(102, 16);
			this.rdbSelectPulley.TabIndex = 2;
			this.rdbSelectPulley.TabStop = true;
			this.rdbSelectPulley.Text = "rdbSelectPulley";
			this.rdbSelectPulley.UseVisualStyleBackColor = true;
			// 
			// pictureBox1
			// 
			this.pictureBox1.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
			this.pictureBox1.Location = new System.Drawing.Point(455, 58);
			this.pictureBox1.Name = "pictureBox1";
			this.pictureBox1.Size = new System.Drawing.Size(170, 170);
			this.pictureBox1.TabIndex = 76;
			this.pictureBox1.TabStop = false;
			// 
			// rdbGearManual
			// 
			this.rdbGearManual.AutoSize = true;
			this.rdbGearManual.Location = new System.Drawing.Point(10, 95);
			this.rdbGearManual.Margin = new System.Windows.Forms.Padding(10, 5, 3, 3);
			this.rdbGearManual.Name = "rdbGearManual";
			this.rdbGearManual.Size = new System.Drawing.Size(99, 16);
			this.rdbGearManual.TabIndex = 3;
			this.rdbGearManual.TabStop = true;
			this.rdbGearManual.Text = "rdbGearManual";
			this.rdbGearManual.UseVisualStyleBackColor = true;
			this.rdbGearManual.CheckedChanged += new System.EventHandler(this.radioButton3_CheckedChanged);
			// 
			// rdbGearAuto
			// 
			this.rdbGearAuto.AutoSize = true;
			this.rdbGearAuto.Location = new System.Drawing.Point(10, 21);
			this.rdbGearAuto.Margin = new System.Windows.Forms.Padding(10, 5, 3, 3);
			this.rdbGearAuto.Name = "rdbGearAuto";
			this.rdbGearAuto.Size = new System.Drawing.Size(87, 16);
			this.rdbGearAuto.TabIndex = 1;
			this.rdbGearAuto.TabStop = true;
			this.rdbGearAuto.Text = "rdbGearAuto";
			this.rdbGearAuto.UseVisualStyleBackColor = true;
			// 
			// resollbl
			// 
			this.resollbl.AutoSize = true;
			this.resollbl.Font = new System.Drawing.Font("MS UI Gothic", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
			this.resollbl.Location = new System.Drawing.Point(0, 0);
			this.resollbl.Margin = new System.Windows.Forms.Padding(10, 10, 3, 0);
			this.resollbl.Name = "resollbl";
			this.resollbl.Size = new System.Drawing.Size(47, 13);
			this.resollbl.TabIndex = 0;
			this.resollbl.Text = "resollbl";
			// 
			// resolSetupPanel
			// 
			this.resolSetupPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.resolSetupPanel.Controls.Add(this.panel2);
			this.resolSetupPanel.Controls.Add(this.panel1);
			this.resolSetupPanel.Controls.Add(this.resollbl);
			this.resolSetupPanel.Controls.Add(this.rdbGearAuto);
			this.resolSetupPanel.Controls.Add(this.rdbGearManual);
			this.resolSetupPanel.Location = new System.Drawing.Point(10, 10);
			this.resolSetupPanel.Margin = new System.Windows.Forms.Padding(10, 10, 3, 0);
			this.resolSetupPanel.Name = "resolSetupPanel";
			this.resolSetupPanel.Size = new System.Drawing.Size(742, 440);
			this.resolSetupPanel.TabIndex = 82;
			// 
			// panel2
			// 
			this.panel2.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.panel2.Controls.Add(this.gearedAttentionLabel);
			this.panel2.Controls.Add(this.pictureBoxAttention);
			this.panel2.Controls.Add(this.grpCalc);
			this.panel2.Controls.Add(this.resolDiscriptLabel);
			this.panel2.Controls.Add(this.reductionRatiolbl);
			this.panel2.Controls.Add(this.pictureBox1);
			this.panel2.Controls.Add(this.reductionRatioUpDown);
			this.panel2.Controls.Add(this.rdbSelectPulley);
			this.panel2.Controls.Add(this.rdbSelectGear);
			this.panel2.Location = new System.Drawing.Point(20, 117);
			this.panel2.Name = "panel2";
			this.panel2.Size = new System.Drawing.Size(719, 320);
			this.panel2.TabIndex = 4;
			// 
			// gearedAttentionLabel
			// 
			this.gearedAttentionLabel.AutoSize = true;
			this.gearedAttentionLabel.Location = new System.Drawing.Point(45, 243);
			this.gearedAttentionLabel.Name = "gearedAttentionLabel";
			this.gearedAttentionLabel.Size = new System.Drawing.Size(86, 12);
			this.gearedAttentionLabel.TabIndex = 77;
			this.gearedAttentionLabel.Text = "gearedAttention";
			// 
			// pictureBoxAttention
			// 
			this.pictureBoxAttention.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
			this.pictureBoxAttention.Location = new System.Drawing.Point(24, 243);
			this.pictureBoxAttention.Name = "pictureBoxAttention";
			this.pictureBoxAttention.Size = new System.Drawing.Size(15, 15);
			this.pictureBoxAttention.TabIndex = 77;
			this.pictureBoxAttention.TabStop = false;
			// 
			// grpCalc
			// 
			this.grpCalc.Controls.Add(this.gearedEqualRatio);
			this.grpCalc.Controls.Add(this.gearedReductionRatioLabel);
			this.grpCalc.Controls.Add(this.operatorLabel);
			this.grpCalc.Controls.Add(this.label1);
			this.grpCalc.Controls.Add(this.outSideLabel);
			this.grpCalc.Controls.Add(this.motorSideLabel);
			this.grpCalc.Location = new System.Drawing.Point(20, 145);
			this.grpCalc.Name = "grpCalc";
			this.grpCalc.Size = new System.Drawing.Size(429, 83);
			this.grpCalc.TabIndex = 5;
			this.grpCalc.TabStop = false;
			this.grpCalc.Text = "grpCalc";
			// 
			// gearedReductionRatioLabel
			// 
			this.gearedReductionRatioLabel.AutoEllipsis = true;
			this.gearedReductionRatioLabel.AutoSize = true;
			this.gearedReductionRatioLabel.Location = new System.Drawing.Point(214, 36);
			this.gearedReductionRatioLabel.Name = "gearedReductionRatioLabel";
			this.gearedReductionRatioLabel.Size = new System.Drawing.Size(117, 12);
			this.gearedReductionRatioLabel.TabIndex = 5;
			this.gearedReductionRatioLabel.Text = "gearedReductionRatio";
			// 
			// operatorLabel
			// 
			this.operatorLabel.Location = new System.Drawing.Point(193, 36);
			this.operatorLabel.Name = "operatorLabel";
			this.operatorLabel.Size = new System.Drawing.Size(15, 15);
			this.operatorLabel.TabIndex = 4;
			this.operatorLabel.Text = "operatorSimbl";
			this.operatorLabel.TextAlign = System.Drawing.ContentAlignment.TopCenter;
			// 
			// label1
			// 
			this.label1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.label1.Location = new System.Drawing.Point(27, 44);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(160, 1);
			this.label1.TabIndex = 3;
			// 
			// reductionRatiolbl
			// 
			this.reductionRatiolbl.AutoSize = true;
			this.reductionRatiolbl.Location = new System.Drawing.Point(11, 95);
			this.reductionRatiolbl.Margin = new System.Windows.Forms.Padding(10, 5, 5, 5);
			this.reductionRatiolbl.Name = "reductionRatiolbl";
			this.reductionRatiolbl.Size = new System.Drawing.Size(91, 12);
			this.reductionRatiolbl.TabIndex = 3;
			this.reductionRatiolbl.Text = "reductionRatiolbl";
			// 
			// reductionRatioUpDown
			// 
			this.reductionRatioUpDown.Font = new System.Drawing.Font("MS UI Gothic", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
			this.reductionRatioUpDown.Location = new System.Drawing.Point(20, 117);
			this.reductionRatioUpDown.Margin = new System.Windows.Forms.Padding(5);
			this.reductionRatioUpDown.Maximum = new decimal(new int[] {
            32767,
            0,
            0,
            0});
			this.reductionRatioUpDown.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
			this.reductionRatioUpDown.Name = "reductionRatioUpDown";
			this.reductionRatioUpDown.Size = new System.Drawing.Size(95, 20);
			this.reductionRatioUpDown.TabIndex = 4;
			this.reductionRatioUpDown.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
			this.reductionRatioUpDown.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
			this.reductionRatioUpDown.ValueChanged += new System.EventHandler(this.NumUpDwn_ValueChanged);
			// 
			// panel1
			// 
			this.panel1.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.panel1.Controls.Add(this.label3);
			this.panel1.Location = new System.Drawing.Point(20, 48);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(719, 39);
			this.panel1.TabIndex = 2;
			// 
			// label3
			// 
			this.label3.Font = new System.Drawing.Font("MS UI Gothic", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
			this.label3.Location = new System.Drawing.Point(10, 5);
			this.label3.Margin = new System.Windows.Forms.Padding(10, 5, 5, 5);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(704, 29);
			this.label3.TabIndex = 0;
			this.label3.Text = "resolDiscript";
			// 
			// gearedEqualRatio
			// 
			this.gearedEqualRatio.Location = new System.Drawing.Point(6, 38);
			this.gearedEqualRatio.Name = "gearedEqualRatio";
			this.gearedEqualRatio.Size = new System.Drawing.Size(15, 15);
			this.gearedEqualRatio.TabIndex = 6;
			this.gearedEqualRatio.Text = "=";
			this.gearedEqualRatio.TextAlign = System.Drawing.ContentAlignment.TopCenter;
			// 
			// ResolutionSetup
			// 
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
			this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.Controls.Add(this.resolSetupPanel);
			this.Name = "ResolutionSetup";
			this.Size = new System.Drawing.Size(755, 458);
			this.Load += new System.EventHandler(this.ResolutionSetup_Load);
			((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
			this.resolSetupPanel.ResumeLayout(false);
			this.resolSetupPanel.PerformLayout();
			this.panel2.ResumeLayout(false);
			this.panel2.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.pictureBoxAttention)).EndInit();
			this.grpCalc.ResumeLayout(false);
			this.grpCalc.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.reductionRatioUpDown)).EndInit();
			this.panel1.ResumeLayout(false);
			this.ResumeLayout(false);

		}

		#endregion

		private System.Windows.Forms.Label outSideLabel;
		private System.Windows.Forms.Label motorSideLabel;
		private System.Windows.Forms.Label resolDiscriptLabel;
		private System.Windows.Forms.PictureBox pictureBox1;
		private System.Windows.Forms.RadioButton rdbSelectGear;
		private System.Windows.Forms.RadioButton rdbSelectPulley;
		private System.Windows.Forms.RadioButton rdbGearManual;
		private System.Windows.Forms.RadioButton rdbGearAuto;
		private System.Windows.Forms.Label resollbl;
		private System.Windows.Forms.Panel resolSetupPanel;
		private System.Windows.Forms.Label reductionRatiolbl;
		private System.Windows.Forms.NumericUpDown reductionRatioUpDown;
		private System.Windows.Forms.Panel panel2;
		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.GroupBox grpCalc;
		private System.Windows.Forms.Label gearedAttentionLabel;
		private System.Windows.Forms.PictureBox pictureBoxAttention;
		private System.Windows.Forms.Label gearedReductionRatioLabel;
		private System.Windows.Forms.Label operatorLabel;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label gearedEqualRatio;
	}
}
