namespace EditLib
{
    partial class GridEditView
    {
        /// <summary> 
        /// 必要なデザイナ変数です。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// 使用中のリソースをすべてクリーンアップします。
        /// </summary>
        /// <param name="disposing">マネージ リソースが破棄される場合 true、破棄されない場合は false です。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region コンポーネント デザイナで生成されたコード

        /// <summary> 
        /// デザイナ サポートに必要なメソッドです。このメソッドの内容を 
        /// コード エディタで変更しないでください。
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(GridEditView));
            this.axMSFlexGrid1 = new AxMSFlexGridLib.AxMSFlexGrid();
            ((System.ComponentModel.ISupportInitialize)(this.axMSFlexGrid1)).BeginInit();
            this.SuspendLayout();
            // 
            // axMSFlexGrid1
            // 
            this.axMSFlexGrid1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.axMSFlexGrid1.Location = new System.Drawing.Point(0, 0);
            this.axMSFlexGrid1.Name = "axMSFlexGrid1";
            this.axMSFlexGrid1.OcxState = ((System.Windows.Forms.AxHost.State)(resources.GetObject("axMSFlexGrid1.OcxState")));
            this.axMSFlexGrid1.Size = new System.Drawing.Size(150, 150);
            this.axMSFlexGrid1.TabIndex = 0;
            this.axMSFlexGrid1.KeyDownEvent += new AxMSFlexGridLib.DMSFlexGridEvents_KeyDownEventHandler(this.OnAxMSFlexGrid1KeyDownEvent);
            this.axMSFlexGrid1.DblClick += new System.EventHandler(this.OnAxMSFlexGrid1DblClick);
            this.axMSFlexGrid1.MouseDownEvent += new AxMSFlexGridLib.DMSFlexGridEvents_MouseDownEventHandler(this.OnMouseClicked);
            this.axMSFlexGrid1.MouseMoveEvent += new AxMSFlexGridLib.DMSFlexGridEvents_MouseMoveEventHandler(this.OnMouseMoved);
            this.axMSFlexGrid1.RowColChange += new System.EventHandler(this.OnAxMSFlexGrid1RowColChange);
            this.axMSFlexGrid1.Scroll += new System.EventHandler(this.OnAxMSFlexGrid1Scroll);
            this.axMSFlexGrid1.Enter += new System.EventHandler(this.OnAxMSFlexGrid1Enter);
            this.axMSFlexGrid1.Leave += new System.EventHandler(this.OnAxMSFlexGrid1Leave);
            this.axMSFlexGrid1.Resize += new System.EventHandler(this.OnAxMSFlexGrid1Resize);
            // 
            // GridEditView
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.axMSFlexGrid1);
            this.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Name = "GridEditView";
            this.Scroll += new System.Windows.Forms.ScrollEventHandler(this.OnScroll);
            this.ParentChanged += new System.EventHandler(this.OnParentChanged);
            ((System.ComponentModel.ISupportInitialize)(this.axMSFlexGrid1)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        protected AxMSFlexGridLib.AxMSFlexGrid axMSFlexGrid1;
    }
}
