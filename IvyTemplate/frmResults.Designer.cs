namespace IvyTemplate
{
    partial class frmResults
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmResults));
            tabControl1 = new System.Windows.Forms.TabControl();
            cmdClose = new System.Windows.Forms.Button();
            SuspendLayout();
            // 
            // tabControl1
            // 
            tabControl1.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            tabControl1.Font = new System.Drawing.Font("Segoe UI", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            tabControl1.Location = new System.Drawing.Point(10, 15);
            tabControl1.Name = "tabControl1";
            tabControl1.SelectedIndex = 0;
            tabControl1.Size = new System.Drawing.Size(831, 443);
            tabControl1.TabIndex = 0;
            // 
            // cmdClose
            // 
            cmdClose.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
            cmdClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            cmdClose.FlatAppearance.BorderColor = System.Drawing.Color.Teal;
            cmdClose.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            cmdClose.Font = new System.Drawing.Font("Segoe UI", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            cmdClose.Image = (System.Drawing.Image)resources.GetObject("cmdClose.Image");
            cmdClose.Location = new System.Drawing.Point(666, 471);
            cmdClose.Margin = new System.Windows.Forms.Padding(3, 6, 3, 6);
            cmdClose.Name = "cmdClose";
            cmdClose.Size = new System.Drawing.Size(145, 44);
            cmdClose.TabIndex = 3;
            cmdClose.Text = " Close";
            cmdClose.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            cmdClose.UseVisualStyleBackColor = true;
            cmdClose.Click += cmdClose_Click;
            // 
            // frmResults
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(7F, 17F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            CancelButton = cmdClose;
            ClientSize = new System.Drawing.Size(854, 527);
            Controls.Add(cmdClose);
            Controls.Add(tabControl1);
            Font = new System.Drawing.Font("Segoe UI", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            KeyPreview = true;
            Name = "frmResults";
            SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
            StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "frmResults";
            Load += frmResults_Load;
            KeyDown += frmResults_KeyDown;
            ResumeLayout(false);
        }

        private System.Windows.Forms.TabControl tabControl1;
        public System.Windows.Forms.Button cmdClose;
    }
}
