namespace IvyTemplate
{
    partial class frmPaneTemplateExplorer
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmPaneTemplateExplorer));
            this.tv1 = new BrightIdeasSoftware.TreeListView();
            this.olvColumn1 = new BrightIdeasSoftware.OLVColumn();
            this.olvColumn2 = new BrightIdeasSoftware.OLVColumn();
            this.olvColumn3 = new BrightIdeasSoftware.OLVColumn();
            this.imageList1 = new System.Windows.Forms.ImageList(this.components);
            this.toolStrip1 = new System.Windows.Forms.ToolStrip();
            this.cmdNewTemplate = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            this.cmdNewField = new System.Windows.Forms.ToolStripButton();
            ((System.ComponentModel.ISupportInitialize)(this.tv1)).BeginInit();
            this.toolStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // tv1
            // 
            this.tv1.AllColumns.Add(this.olvColumn1);
            this.tv1.AllColumns.Add(this.olvColumn2);
            this.tv1.AllColumns.Add(this.olvColumn3);
            this.tv1.CellEditUseWholeCell = false;
            this.tv1.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.olvColumn1,
            this.olvColumn2,
            this.olvColumn3});
            this.tv1.Cursor = System.Windows.Forms.Cursors.Default;
            this.tv1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tv1.Font = new System.Drawing.Font("Segoe UI", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.tv1.FullRowSelect = true;
            this.tv1.GridLines = true;
            this.tv1.HideSelection = false;
            this.tv1.IsSimpleDragSource = true;
            this.tv1.IsSimpleDropSink = true;
            this.tv1.Location = new System.Drawing.Point(0, 0);
            this.tv1.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.tv1.Name = "tv1";
            this.tv1.ShowGroups = false;
            this.tv1.Size = new System.Drawing.Size(419, 629);
            this.tv1.SmallImageList = this.imageList1;
            this.tv1.TabIndex = 0;
            this.tv1.UseCompatibleStateImageBehavior = false;
            this.tv1.View = System.Windows.Forms.View.Details;
            this.tv1.VirtualMode = true;
            this.tv1.ModelCanDrop += new System.EventHandler<BrightIdeasSoftware.ModelDropEventArgs>(this.tv1_ModelCanDrop);
            this.tv1.ModelDropped += new System.EventHandler<BrightIdeasSoftware.ModelDropEventArgs>(this.tv1_ModelDropped);
            this.tv1.SelectionChanged += new System.EventHandler(this.tv1_SelectionChanged);
            this.tv1.DoubleClick += new System.EventHandler(this.tv1_DoubleClick);
            this.tv1.KeyDown += new System.Windows.Forms.KeyEventHandler(this.tv1_KeyDown);
            // 
            // olvColumn1
            // 
            this.olvColumn1.AspectName = "Name";
            this.olvColumn1.ImageAspectName = "ImageNumber";
            this.olvColumn1.IsEditable = false;
            this.olvColumn1.MinimumWidth = 250;
            this.olvColumn1.Sortable = false;
            this.olvColumn1.Text = "Item";
            this.olvColumn1.Width = 290;
            // 
            // olvColumn2
            // 
            this.olvColumn2.AspectName = "";
            this.olvColumn2.ImageAspectName = "IncludeInOutput";
            this.olvColumn2.IsEditable = false;
            this.olvColumn2.Sortable = false;
            this.olvColumn2.Text = "Included";
            this.olvColumn2.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.olvColumn2.Width = 25;
            // 
            // olvColumn3
            // 
            this.olvColumn3.AspectName = "Description";
            this.olvColumn3.IsEditable = false;
            this.olvColumn3.Sortable = false;
            this.olvColumn3.Text = "Description";
            this.olvColumn3.Width = 200;
            // 
            // imageList1
            // 
            this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
            this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
            this.imageList1.Images.SetKeyName(0, "bullet_green.png");
            this.imageList1.Images.SetKeyName(1, "bullet_blue.png");
            this.imageList1.Images.SetKeyName(2, "bullet_yellow_alt.png");
            this.imageList1.Images.SetKeyName(3, "checkbox-blank-outline.png");
            this.imageList1.Images.SetKeyName(4, "checkbox-marked-outline (1).png");
            // 
            // toolStrip1
            // 
            this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.cmdNewTemplate,
            this.toolStripSeparator3,
            this.cmdNewField});
            this.toolStrip1.Location = new System.Drawing.Point(0, 0);
            this.toolStrip1.Name = "toolStrip1";
            this.toolStrip1.Size = new System.Drawing.Size(419, 25);
            this.toolStrip1.TabIndex = 1;
            this.toolStrip1.Text = "toolStrip1";
            // 
            // cmdNewTemplate
            // 
            this.cmdNewTemplate.Image = ((System.Drawing.Image)(resources.GetObject("cmdNewTemplate.Image")));
            this.cmdNewTemplate.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.cmdNewTemplate.Name = "cmdNewTemplate";
            this.cmdNewTemplate.Size = new System.Drawing.Size(104, 22);
            this.cmdNewTemplate.Text = "New Template";
            this.cmdNewTemplate.Click += new System.EventHandler(this.cmdNewTemplate_Click);
            // 
            // toolStripSeparator3
            // 
            this.toolStripSeparator3.Name = "toolStripSeparator3";
            this.toolStripSeparator3.Size = new System.Drawing.Size(6, 25);
            // 
            // cmdNewField
            // 
            this.cmdNewField.Image = ((System.Drawing.Image)(resources.GetObject("cmdNewField.Image")));
            this.cmdNewField.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.cmdNewField.Name = "cmdNewField";
            this.cmdNewField.Size = new System.Drawing.Size(79, 22);
            this.cmdNewField.Text = "New Field";
            this.cmdNewField.Click += new System.EventHandler(this.cmdNewField_Click);
            // 
            // frmPaneTemplateExplorer
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.ClientSize = new System.Drawing.Size(419, 629);
            this.Controls.Add(this.toolStrip1);
            this.Controls.Add(this.tv1);
            this.Font = new System.Drawing.Font("Segoe UI", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.Name = "frmPaneTemplateExplorer";
            this.Text = "Template Explorer";
            this.Load += new System.EventHandler(this.frmPaneTemplateExplorer_Load);
            ((System.ComponentModel.ISupportInitialize)(this.tv1)).EndInit();
            this.toolStrip1.ResumeLayout(false);
            this.toolStrip1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private BrightIdeasSoftware.OLVColumn olvColumn1;
        public BrightIdeasSoftware.TreeListView tv1;
        private System.Windows.Forms.ToolStrip toolStrip1;
        private System.Windows.Forms.ToolStripButton cmdNewTemplate;
        private System.Windows.Forms.ToolStripButton cmdNewField;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator3;
        private BrightIdeasSoftware.OLVColumn olvColumn2;
        private BrightIdeasSoftware.OLVColumn olvColumn3;
        public System.Windows.Forms.ImageList imageList1;
    }
}
