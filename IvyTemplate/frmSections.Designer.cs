using System;
using BrightIdeasSoftware;

namespace IvyTemplate
{
    partial class frmSections
    {
        private System.ComponentModel.IContainer components = null;

        public BrightIdeasSoftware.TreeListView tv1;

        private BrightIdeasSoftware.OLVColumn olvColumn1;
        private BrightIdeasSoftware.OLVColumn olvColumn3;
        private BrightIdeasSoftware.OLVColumn olvColumn2;
        private BrightIdeasSoftware.OLVColumn olvColumn4;
        private BrightIdeasSoftware.OLVColumn olvColumn5;
        private OLVColumn olvColumn6;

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
            this.tv1 = new BrightIdeasSoftware.TreeListView();
            this.olvColumn1 = new BrightIdeasSoftware.OLVColumn();
            this.olvColumn4 = new BrightIdeasSoftware.OLVColumn();
            this.olvColumn3 = new BrightIdeasSoftware.OLVColumn();
            this.olvColumn2 = new BrightIdeasSoftware.OLVColumn();
            this.olvColumn5 = new BrightIdeasSoftware.OLVColumn();
            this.olvColumn6 = new BrightIdeasSoftware.OLVColumn();
            ((System.ComponentModel.ISupportInitialize)(this.tv1)).BeginInit();
            this.SuspendLayout();
            // 
            // tv1
            // 
            this.tv1.AllColumns.Add(this.olvColumn1);
            this.tv1.AllColumns.Add(this.olvColumn4);
            this.tv1.AllColumns.Add(this.olvColumn3);
            this.tv1.AllColumns.Add(this.olvColumn2);
            this.tv1.AllColumns.Add(this.olvColumn5);
            this.tv1.AllColumns.Add(this.olvColumn6);
            this.tv1.CellEditUseWholeCell = false;
            this.tv1.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.olvColumn1,
            this.olvColumn4,
            this.olvColumn3,
            this.olvColumn2,
            this.olvColumn5,
            this.olvColumn6});
            this.tv1.Cursor = System.Windows.Forms.Cursors.Default;
            this.tv1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tv1.Font = new System.Drawing.Font("Segoe UI", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            this.tv1.FullRowSelect = true;
            this.tv1.GridLines = true;
            this.tv1.HideSelection = false;
            this.tv1.IsSimpleDragSource = true;
            this.tv1.IsSimpleDropSink = true;
            this.tv1.Location = new System.Drawing.Point(0, 0);
            this.tv1.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.tv1.Name = "tv1";
            this.tv1.ShowGroups = false;
            this.tv1.Size = new System.Drawing.Size(1011, 457);
            this.tv1.TabIndex = 1;
            this.tv1.UseCompatibleStateImageBehavior = false;
            this.tv1.View = System.Windows.Forms.View.Details;
            this.tv1.VirtualMode = true;
            this.tv1.SelectionChanged += new System.EventHandler(this.tv1_SelectionChanged);
            this.tv1.SelectedIndexChanged += new System.EventHandler(this.tv1_SelectedIndexChanged);
            this.tv1.Click += new EventHandler(tv1_Click);
            // 
            // olvColumn1
            // 
            this.olvColumn1.AspectName = "Text";
            this.olvColumn1.ImageAspectName = "ImageNumber";
            this.olvColumn1.IsEditable = false;
            this.olvColumn1.MinimumWidth = 250;
            this.olvColumn1.Sortable = false;
            this.olvColumn1.Text = "Text";
            this.olvColumn1.Width = 600;
            // 
            // olvColumn4
            // 
            this.olvColumn4.AspectName = "ID";
            this.olvColumn4.Text = "#";
            // 
            // olvColumn3
            // 
            this.olvColumn3.AspectName = "Level";
            this.olvColumn3.IsEditable = false;
            this.olvColumn3.Sortable = false;
            this.olvColumn3.Text = "Level";
            // 
            // olvColumn2
            // 
            this.olvColumn2.AspectName = "Page";
            this.olvColumn2.Text = "Page";
            // 
            // olvColumn5
            // 
            this.olvColumn5.AspectName = "StartIndex";
            this.olvColumn5.Text = "Start Index";
            this.olvColumn5.Width = 100;
            // 
            // olvColumn6
            // 
            this.olvColumn6.AspectName = "EndIndex";
            this.olvColumn6.Text = "End Index";
            this.olvColumn6.Width = 100;
            // 
            // frmSections
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1011, 457);
            this.Controls.Add(this.tv1);
            this.Name = "frmSections";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Sections";
            this.Load += new System.EventHandler(this.frmSections_Load);
            ((System.ComponentModel.ISupportInitialize)(this.tv1)).EndInit();
            this.ResumeLayout(false);

        }
    }
}
