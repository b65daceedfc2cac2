namespace WizardLib.View.AZ
{
    partial class SelectMechaType
    {
        /// <summary> 
        /// 必要なデザイナー変数です。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// 使用中のリソースをすべてクリーンアップします。
        /// </summary>
        /// <param name="disposing">マネージ リソースが破棄される場合 true、破棄されない場合は false です。</param>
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
            this.selectMechaDescriptLabel = new System.Windows.Forms.Label();
            this.mechaTypeGrp = new System.Windows.Forms.GroupBox();
            this.linearRadioBtn = new System.Windows.Forms.RadioButton();
            this.picBox1 = new System.Windows.Forms.PictureBox();
            this.motorOnlyRadioBtn = new System.Windows.Forms.RadioButton();
            this.picBox0 = new System.Windows.Forms.PictureBox();
            this.tableRadioBtn = new System.Windows.Forms.RadioButton();
            this.beltRadioBtn = new System.Windows.Forms.RadioButton();
            this.picBox2 = new System.Windows.Forms.PictureBox();
            this.picBox3 = new System.Windows.Forms.PictureBox();
            this.mechaTypeGrp.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.picBox1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.picBox0)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.picBox2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.picBox3)).BeginInit();
            this.SuspendLayout();
            // 
            // selectMechaDescriptLabel
            // 
            this.selectMechaDescriptLabel.AutoSize = true;
            this.selectMechaDescriptLabel.Font = new System.Drawing.Font("MS UI Gothic", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.selectMechaDescriptLabel.Location = new System.Drawing.Point(10, 10);
            this.selectMechaDescriptLabel.Margin = new System.Windows.Forms.Padding(10, 10, 3, 0);
            this.selectMechaDescriptLabel.Name = "selectMechaDescriptLabel";
            this.selectMechaDescriptLabel.Size = new System.Drawing.Size(126, 13);
            this.selectMechaDescriptLabel.TabIndex = 0;
            this.selectMechaDescriptLabel.Text = "selectMechaDescript";
            // 
            // mechaTypeGrp
            // 
            this.mechaTypeGrp.Controls.Add(this.linearRadioBtn);
            this.mechaTypeGrp.Controls.Add(this.picBox1);
            this.mechaTypeGrp.Controls.Add(this.motorOnlyRadioBtn);
            this.mechaTypeGrp.Controls.Add(this.picBox0);
            this.mechaTypeGrp.Controls.Add(this.tableRadioBtn);
            this.mechaTypeGrp.Controls.Add(this.beltRadioBtn);
            this.mechaTypeGrp.Controls.Add(this.picBox2);
            this.mechaTypeGrp.Controls.Add(this.picBox3);
            this.mechaTypeGrp.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.mechaTypeGrp.Font = new System.Drawing.Font("MS UI Gothic", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.mechaTypeGrp.Location = new System.Drawing.Point(10, 30);
            this.mechaTypeGrp.Name = "mechaTypeGrp";
            this.mechaTypeGrp.Size = new System.Drawing.Size(739, 423);
            this.mechaTypeGrp.TabIndex = 1;
            this.mechaTypeGrp.TabStop = false;
            // 
            // linearRadioBtn
            // 
            this.linearRadioBtn.AutoSize = true;
            this.linearRadioBtn.Location = new System.Drawing.Point(371, 19);
            this.linearRadioBtn.Name = "linearRadioBtn";
            this.linearRadioBtn.Size = new System.Drawing.Size(56, 17);
            this.linearRadioBtn.TabIndex = 1;
            this.linearRadioBtn.Text = "linear";
            this.linearRadioBtn.UseVisualStyleBackColor = true;
            this.linearRadioBtn.CheckedChanged += new System.EventHandler(this.mechaTypeRadioBtn_CheckedChanged);
            // 
            // picBox1
            // 
            this.picBox1.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.picBox1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.picBox1.Location = new System.Drawing.Point(371, 42);
            this.picBox1.Name = "picBox1";
            this.picBox1.Size = new System.Drawing.Size(350, 170);
            this.picBox1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.picBox1.TabIndex = 28;
            this.picBox1.TabStop = false;
            this.picBox1.Click += new System.EventHandler(this.picBox0_Click);
            // 
            // motorOnlyRadioBtn
            // 
            this.motorOnlyRadioBtn.AutoSize = true;
            this.motorOnlyRadioBtn.Location = new System.Drawing.Point(15, 19);
            this.motorOnlyRadioBtn.Name = "motorOnlyRadioBtn";
            this.motorOnlyRadioBtn.Size = new System.Drawing.Size(84, 17);
            this.motorOnlyRadioBtn.TabIndex = 0;
            this.motorOnlyRadioBtn.Text = "motorOnly";
            this.motorOnlyRadioBtn.UseVisualStyleBackColor = true;
            this.motorOnlyRadioBtn.CheckedChanged += new System.EventHandler(this.mechaTypeRadioBtn_CheckedChanged);
            // 
            // picBox0
            // 
            this.picBox0.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.picBox0.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.picBox0.Location = new System.Drawing.Point(15, 42);
            this.picBox0.Name = "picBox0";
            this.picBox0.Size = new System.Drawing.Size(350, 170);
            this.picBox0.TabIndex = 26;
            this.picBox0.TabStop = false;
            this.picBox0.Click += new System.EventHandler(this.picBox0_Click);
            // 
            // tableRadioBtn
            // 
            this.tableRadioBtn.AutoSize = true;
            this.tableRadioBtn.Location = new System.Drawing.Point(371, 218);
            this.tableRadioBtn.Name = "tableRadioBtn";
            this.tableRadioBtn.Size = new System.Drawing.Size(52, 17);
            this.tableRadioBtn.TabIndex = 3;
            this.tableRadioBtn.Text = "table";
            this.tableRadioBtn.UseVisualStyleBackColor = true;
            this.tableRadioBtn.CheckedChanged += new System.EventHandler(this.mechaTypeRadioBtn_CheckedChanged);
            // 
            // beltRadioBtn
            // 
            this.beltRadioBtn.AutoSize = true;
            this.beltRadioBtn.Location = new System.Drawing.Point(15, 218);
            this.beltRadioBtn.Name = "beltRadioBtn";
            this.beltRadioBtn.Size = new System.Drawing.Size(46, 17);
            this.beltRadioBtn.TabIndex = 2;
            this.beltRadioBtn.Text = "belt";
            this.beltRadioBtn.UseVisualStyleBackColor = true;
            this.beltRadioBtn.CheckedChanged += new System.EventHandler(this.mechaTypeRadioBtn_CheckedChanged);
            // 
            // picBox2
            // 
            this.picBox2.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.picBox2.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.picBox2.Location = new System.Drawing.Point(15, 241);
            this.picBox2.Name = "picBox2";
            this.picBox2.Size = new System.Drawing.Size(350, 170);
            this.picBox2.TabIndex = 13;
            this.picBox2.TabStop = false;
            this.picBox2.Click += new System.EventHandler(this.picBox0_Click);
            // 
            // picBox3
            // 
            this.picBox3.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.picBox3.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.picBox3.Location = new System.Drawing.Point(371, 241);
            this.picBox3.Name = "picBox3";
            this.picBox3.Size = new System.Drawing.Size(350, 170);
            this.picBox3.TabIndex = 23;
            this.picBox3.TabStop = false;
            this.picBox3.Click += new System.EventHandler(this.picBox0_Click);
            // 
            // SelectMechaType
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.Controls.Add(this.selectMechaDescriptLabel);
            this.Controls.Add(this.mechaTypeGrp);
            this.Name = "SelectMechaType";
            this.Size = new System.Drawing.Size(755, 456);
            this.Load += new System.EventHandler(this.SelectMechaType_Load);
            this.mechaTypeGrp.ResumeLayout(false);
            this.mechaTypeGrp.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.picBox1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.picBox0)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.picBox2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.picBox3)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label selectMechaDescriptLabel;
        private System.Windows.Forms.GroupBox mechaTypeGrp;
        private System.Windows.Forms.RadioButton linearRadioBtn;
        private System.Windows.Forms.PictureBox picBox1;
        private System.Windows.Forms.RadioButton motorOnlyRadioBtn;
        private System.Windows.Forms.PictureBox picBox0;
        private System.Windows.Forms.RadioButton tableRadioBtn;
        private System.Windows.Forms.RadioButton beltRadioBtn;
        private System.Windows.Forms.PictureBox picBox2;
        private System.Windows.Forms.PictureBox picBox3;
    }
}
