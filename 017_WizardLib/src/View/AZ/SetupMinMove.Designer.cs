namespace WizardLib.View.AZ
{
    partial class SetupMinMove
    {
        /// <summary>
        /// 必要なデザイナ変数です。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// 使用中のリソースをすべてクリーンアップします。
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
        /// デザイナ サポートに必要なメソッドです。このメソッドの内容を
        /// コード エディタで変更しないでください。
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.minMoveDescriptLabel = new System.Windows.Forms.Label();
            this.minMoveNumUpDwn = new System.Windows.Forms.NumericUpDown();
            this.panel1 = new System.Windows.Forms.Panel();
            this.textBoxMeasures = new System.Windows.Forms.TextBox();
            this.panel2 = new System.Windows.Forms.Panel();
            this.motorResollbl = new System.Windows.Forms.Label();
            this.equalLbl = new System.Windows.Forms.Label();
            this.gearValBlbl = new System.Windows.Forms.Label();
            this.gearBlbl = new System.Windows.Forms.Label();
            this.gearValAlbl = new System.Windows.Forms.Label();
            this.gearAlbl = new System.Windows.Forms.Label();
            this.motorSideFormulalbl = new System.Windows.Forms.Label();
            this.motorSidelbl = new System.Windows.Forms.Label();
            this.outResollbl = new System.Windows.Forms.Label();
            this.outSidelbl = new System.Windows.Forms.Label();
            this.ratioVallbl = new System.Windows.Forms.Label();
            this.ratiolbl = new System.Windows.Forms.Label();
            this.leadVallbl = new System.Windows.Forms.Label();
            this.leadLbl = new System.Windows.Forms.Label();
            this.picBox3 = new System.Windows.Forms.PictureBox();
            this.errorProvider1 = new System.Windows.Forms.ErrorProvider(this.components);
            this.errorProvider2 = new System.Windows.Forms.ErrorProvider(this.components);
            this.errorProvider3 = new System.Windows.Forms.ErrorProvider(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.minMoveNumUpDwn)).BeginInit();
            this.panel1.SuspendLayout();
            this.panel2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.picBox3)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider3)).BeginInit();
            this.SuspendLayout();
            // 
            // minMoveDescriptLabel
            // 
            this.minMoveDescriptLabel.AutoSize = true;
            this.minMoveDescriptLabel.Location = new System.Drawing.Point(10, 10);
            this.minMoveDescriptLabel.Margin = new System.Windows.Forms.Padding(10, 10, 3, 0);
            this.minMoveDescriptLabel.Name = "minMoveDescriptLabel";
            this.minMoveDescriptLabel.Size = new System.Drawing.Size(93, 12);
            this.minMoveDescriptLabel.TabIndex = 0;
            this.minMoveDescriptLabel.Text = "minMoveDescript";
            // 
            // minMoveNumUpDwn
            // 
            this.minMoveNumUpDwn.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.minMoveNumUpDwn.Location = new System.Drawing.Point(10, 7);
            this.minMoveNumUpDwn.Margin = new System.Windows.Forms.Padding(10, 10, 3, 0);
            this.minMoveNumUpDwn.Maximum = new decimal(new int[] {
            32767,
            0,
            0,
            0});
            this.minMoveNumUpDwn.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.minMoveNumUpDwn.Name = "minMoveNumUpDwn";
            this.minMoveNumUpDwn.Size = new System.Drawing.Size(128, 22);
            this.minMoveNumUpDwn.TabIndex = 0;
            this.minMoveNumUpDwn.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.minMoveNumUpDwn.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.minMoveNumUpDwn.ValueChanged += new System.EventHandler(this.minMoveNumUpDwn_ValueChanged);
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.textBoxMeasures);
            this.panel1.Controls.Add(this.panel2);
            this.panel1.Controls.Add(this.minMoveNumUpDwn);
            this.panel1.Controls.Add(this.picBox3);
            this.panel1.Location = new System.Drawing.Point(10, 30);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(742, 423);
            this.panel1.TabIndex = 1;
            // 
            // textBoxMeasures
            // 
            this.textBoxMeasures.Location = new System.Drawing.Point(20, 325);
            this.textBoxMeasures.Multiline = true;
            this.textBoxMeasures.Name = "textBoxMeasures";
            this.textBoxMeasures.ReadOnly = true;
            this.textBoxMeasures.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.textBoxMeasures.Size = new System.Drawing.Size(300, 91);
            this.textBoxMeasures.TabIndex = 86;
            this.textBoxMeasures.TabStop = false;
            // 
            // panel2
            // 
            this.panel2.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.panel2.Controls.Add(this.motorResollbl);
            this.panel2.Controls.Add(this.equalLbl);
            this.panel2.Controls.Add(this.gearValBlbl);
            this.panel2.Controls.Add(this.gearBlbl);
            this.panel2.Controls.Add(this.gearValAlbl);
            this.panel2.Controls.Add(this.gearAlbl);
            this.panel2.Controls.Add(this.motorSideFormulalbl);
            this.panel2.Controls.Add(this.motorSidelbl);
            this.panel2.Controls.Add(this.outResollbl);
            this.panel2.Controls.Add(this.outSidelbl);
            this.panel2.Controls.Add(this.ratioVallbl);
            this.panel2.Controls.Add(this.ratiolbl);
            this.panel2.Controls.Add(this.leadVallbl);
            this.panel2.Controls.Add(this.leadLbl);
            this.panel2.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.panel2.Location = new System.Drawing.Point(360, 20);
            this.panel2.Margin = new System.Windows.Forms.Padding(20, 20, 20, 10);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(342, 396);
            this.panel2.TabIndex = 1;
            // 
            // motorResollbl
            // 
            this.motorResollbl.AutoSize = true;
            this.motorResollbl.Location = new System.Drawing.Point(83, 214);
            this.motorResollbl.Margin = new System.Windows.Forms.Padding(3, 5, 3, 0);
            this.motorResollbl.Name = "motorResollbl";
            this.motorResollbl.Size = new System.Drawing.Size(84, 15);
            this.motorResollbl.TabIndex = 9;
            this.motorResollbl.Text = "motorResollbl";
            // 
            // equalLbl
            // 
            this.equalLbl.AutoSize = true;
            this.equalLbl.Location = new System.Drawing.Point(63, 214);
            this.equalLbl.Margin = new System.Windows.Forms.Padding(37, 5, 3, 0);
            this.equalLbl.Name = "equalLbl";
            this.equalLbl.Size = new System.Drawing.Size(14, 15);
            this.equalLbl.TabIndex = 8;
            this.equalLbl.Text = "=";
            // 
            // gearValBlbl
            // 
            this.gearValBlbl.AutoSize = true;
            this.gearValBlbl.Location = new System.Drawing.Point(46, 330);
            this.gearValBlbl.Margin = new System.Windows.Forms.Padding(20, 5, 3, 0);
            this.gearValBlbl.Name = "gearValBlbl";
            this.gearValBlbl.Size = new System.Drawing.Size(70, 15);
            this.gearValBlbl.TabIndex = 13;
            this.gearValBlbl.Text = "gearValBlbl";
            // 
            // gearBlbl
            // 
            this.gearBlbl.AutoSize = true;
            this.errorProvider2.SetIconAlignment(this.gearBlbl, System.Windows.Forms.ErrorIconAlignment.MiddleLeft);
            this.errorProvider1.SetIconAlignment(this.gearBlbl, System.Windows.Forms.ErrorIconAlignment.MiddleLeft);
            this.errorProvider3.SetIconAlignment(this.gearBlbl, System.Windows.Forms.ErrorIconAlignment.MiddleLeft);
            this.gearBlbl.Location = new System.Drawing.Point(23, 310);
            this.gearBlbl.Margin = new System.Windows.Forms.Padding(3, 23, 3, 0);
            this.gearBlbl.Name = "gearBlbl";
            this.gearBlbl.Size = new System.Drawing.Size(53, 15);
            this.gearBlbl.TabIndex = 12;
            this.gearBlbl.Text = "gearBlbl";
            // 
            // gearValAlbl
            // 
            this.gearValAlbl.AutoSize = true;
            this.gearValAlbl.Location = new System.Drawing.Point(46, 272);
            this.gearValAlbl.Margin = new System.Windows.Forms.Padding(20, 5, 3, 0);
            this.gearValAlbl.Name = "gearValAlbl";
            this.gearValAlbl.Size = new System.Drawing.Size(69, 15);
            this.gearValAlbl.TabIndex = 11;
            this.gearValAlbl.Text = "gearValAlbl";
            // 
            // gearAlbl
            // 
            this.gearAlbl.AutoSize = true;
            this.errorProvider2.SetIconAlignment(this.gearAlbl, System.Windows.Forms.ErrorIconAlignment.MiddleLeft);
            this.errorProvider1.SetIconAlignment(this.gearAlbl, System.Windows.Forms.ErrorIconAlignment.MiddleLeft);
            this.errorProvider3.SetIconAlignment(this.gearAlbl, System.Windows.Forms.ErrorIconAlignment.MiddleLeft);
            this.gearAlbl.Location = new System.Drawing.Point(23, 252);
            this.gearAlbl.Margin = new System.Windows.Forms.Padding(3, 23, 3, 0);
            this.gearAlbl.Name = "gearAlbl";
            this.gearAlbl.Size = new System.Drawing.Size(52, 15);
            this.gearAlbl.TabIndex = 10;
            this.gearAlbl.Text = "gearAlbl";
            // 
            // motorSideFormulalbl
            // 
            this.motorSideFormulalbl.AutoSize = true;
            this.motorSideFormulalbl.Location = new System.Drawing.Point(46, 194);
            this.motorSideFormulalbl.Margin = new System.Windows.Forms.Padding(20, 5, 3, 0);
            this.motorSideFormulalbl.Name = "motorSideFormulalbl";
            this.motorSideFormulalbl.Size = new System.Drawing.Size(123, 15);
            this.motorSideFormulalbl.TabIndex = 7;
            this.motorSideFormulalbl.Text = "motorSideFormulalbl";
            // 
            // motorSidelbl
            // 
            this.motorSidelbl.AutoSize = true;
            this.errorProvider2.SetIconAlignment(this.motorSidelbl, System.Windows.Forms.ErrorIconAlignment.MiddleLeft);
            this.errorProvider1.SetIconAlignment(this.motorSidelbl, System.Windows.Forms.ErrorIconAlignment.MiddleLeft);
            this.errorProvider3.SetIconAlignment(this.motorSidelbl, System.Windows.Forms.ErrorIconAlignment.MiddleLeft);
            this.motorSidelbl.Location = new System.Drawing.Point(23, 174);
            this.motorSidelbl.Margin = new System.Windows.Forms.Padding(3, 23, 3, 0);
            this.motorSidelbl.Name = "motorSidelbl";
            this.motorSidelbl.Size = new System.Drawing.Size(77, 15);
            this.motorSidelbl.TabIndex = 6;
            this.motorSidelbl.Text = "motorSidelbl";
            // 
            // outResollbl
            // 
            this.outResollbl.AutoSize = true;
            this.outResollbl.Location = new System.Drawing.Point(46, 136);
            this.outResollbl.Margin = new System.Windows.Forms.Padding(20, 5, 3, 0);
            this.outResollbl.Name = "outResollbl";
            this.outResollbl.Size = new System.Drawing.Size(69, 15);
            this.outResollbl.TabIndex = 5;
            this.outResollbl.Text = "outResollbl";
            // 
            // outSidelbl
            // 
            this.outSidelbl.AutoSize = true;
            this.outSidelbl.Location = new System.Drawing.Point(23, 116);
            this.outSidelbl.Margin = new System.Windows.Forms.Padding(3, 23, 3, 0);
            this.outSidelbl.Name = "outSidelbl";
            this.outSidelbl.Size = new System.Drawing.Size(62, 15);
            this.outSidelbl.TabIndex = 4;
            this.outSidelbl.Text = "outSidelbl";
            // 
            // ratioVallbl
            // 
            this.ratioVallbl.AutoSize = true;
            this.ratioVallbl.Location = new System.Drawing.Point(46, 78);
            this.ratioVallbl.Margin = new System.Windows.Forms.Padding(20, 5, 3, 0);
            this.ratioVallbl.Name = "ratioVallbl";
            this.ratioVallbl.Size = new System.Drawing.Size(61, 15);
            this.ratioVallbl.TabIndex = 3;
            this.ratioVallbl.Text = "ratioVallbl";
            // 
            // ratiolbl
            // 
            this.ratiolbl.AutoSize = true;
            this.ratiolbl.Location = new System.Drawing.Point(23, 58);
            this.ratiolbl.Margin = new System.Windows.Forms.Padding(3, 23, 3, 0);
            this.ratiolbl.Name = "ratiolbl";
            this.ratiolbl.Size = new System.Drawing.Size(44, 15);
            this.ratiolbl.TabIndex = 2;
            this.ratiolbl.Text = "ratiolbl";
            // 
            // leadVallbl
            // 
            this.leadVallbl.AutoSize = true;
            this.leadVallbl.Location = new System.Drawing.Point(46, 20);
            this.leadVallbl.Margin = new System.Windows.Forms.Padding(20, 5, 3, 0);
            this.leadVallbl.Name = "leadVallbl";
            this.leadVallbl.Size = new System.Drawing.Size(61, 15);
            this.leadVallbl.TabIndex = 1;
            this.leadVallbl.Text = "leadVallbl";
            // 
            // leadLbl
            // 
            this.leadLbl.AutoSize = true;
            this.leadLbl.Location = new System.Drawing.Point(23, 0);
            this.leadLbl.Margin = new System.Windows.Forms.Padding(23, 0, 3, 0);
            this.leadLbl.Name = "leadLbl";
            this.leadLbl.Size = new System.Drawing.Size(48, 15);
            this.leadLbl.TabIndex = 0;
            this.leadLbl.Text = "leadLbl";
            // 
            // picBox3
            // 
            this.picBox3.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.picBox3.Location = new System.Drawing.Point(20, 69);
            this.picBox3.Margin = new System.Windows.Forms.Padding(20, 40, 3, 3);
            this.picBox3.Name = "picBox3";
            this.picBox3.Size = new System.Drawing.Size(300, 250);
            this.picBox3.TabIndex = 85;
            this.picBox3.TabStop = false;
            // 
            // errorProvider1
            // 
            this.errorProvider1.BlinkRate = 500;
            this.errorProvider1.BlinkStyle = System.Windows.Forms.ErrorBlinkStyle.AlwaysBlink;
            this.errorProvider1.ContainerControl = this;
            // 
            // errorProvider2
            // 
            this.errorProvider2.BlinkRate = 500;
            this.errorProvider2.BlinkStyle = System.Windows.Forms.ErrorBlinkStyle.AlwaysBlink;
            this.errorProvider2.ContainerControl = this;
            // 
            // errorProvider3
            // 
            this.errorProvider3.BlinkRate = 500;
            this.errorProvider3.BlinkStyle = System.Windows.Forms.ErrorBlinkStyle.AlwaysBlink;
            this.errorProvider3.ContainerControl = this;
            // 
            // SetupMinMove
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.minMoveDescriptLabel);
            this.Name = "SetupMinMove";
            this.Size = new System.Drawing.Size(755, 456);
            this.Load += new System.EventHandler(this.SetupMinMove_Load);
            ((System.ComponentModel.ISupportInitialize)(this.minMoveNumUpDwn)).EndInit();
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.panel2.ResumeLayout(false);
            this.panel2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.picBox3)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider3)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label minMoveDescriptLabel;
        private System.Windows.Forms.NumericUpDown minMoveNumUpDwn;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.ErrorProvider errorProvider1;
        private System.Windows.Forms.PictureBox picBox3;
        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.Label gearValBlbl;
        private System.Windows.Forms.Label gearBlbl;
        private System.Windows.Forms.Label gearValAlbl;
        private System.Windows.Forms.Label gearAlbl;
        private System.Windows.Forms.Label motorResollbl;
        private System.Windows.Forms.Label motorSideFormulalbl;
        private System.Windows.Forms.Label motorSidelbl;
        private System.Windows.Forms.Label outResollbl;
        private System.Windows.Forms.Label outSidelbl;
        private System.Windows.Forms.Label ratioVallbl;
        private System.Windows.Forms.Label ratiolbl;
        private System.Windows.Forms.Label leadVallbl;
        private System.Windows.Forms.Label leadLbl;
        private System.Windows.Forms.Label equalLbl;
        private System.Windows.Forms.ErrorProvider errorProvider2;
        private System.Windows.Forms.ErrorProvider errorProvider3;
        private System.Windows.Forms.TextBox textBoxMeasures;
    }
}
