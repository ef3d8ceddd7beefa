namespace IvyTemplate
{
    using System;
    using System.ComponentModel;
    using System.Windows.Forms;
    using IvyTemplateLib;

    partial class frmMain
    {
        private OpenFileDialog openPdfDialog;
        private ImageList imageList1;
        private MenuStrip menuStrip1;
        private ToolStripMenuItem fileToolStripMenuItem;
        private ToolStripMenuItem openDocumentToolStripMenuItem;
        private ToolStripMenuItem exitToolStripMenuItem;
        private SaveFileDialog saveFileDialogT;
        private ToolStripSeparator toolStripSeparator2;
        private BindingSource bsFields;
        private OpenFileDialog openLibraryDialog;
        private SaveFileDialog saveLibraryDialog;
        private ToolStripMenuItem newLibraryToolStripMenuItem;
        private ToolStripMenuItem openLibraryToolStripMenuItem;
        private ToolStripMenuItem saveToolStripMenuItem;
        private ToolStripMenuItem saveAsToolStripMenuItem;
        private ToolStripSeparator toolStripSeparator1;
        private ToolStripMenuItem helpToolStripMenuItem;
        private ToolStripMenuItem aboutToolStripMenuItem;
        private ImageList imageList2;
        private ContextMenuStrip contextMenuStripToken;
        private ToolStripMenuItem menuItemFindThis;
        private ToolStripMenuItem menuItemFindAndTable;
        private ToolStripMenuItem menuItemAuto;
        private StatusStrip statusStrip1;
        private ToolTip toolTip1;
        private IContainer components = null;
        private DataGridViewImageColumn dataGridViewImageColumn1;
        private ToolStripStatusLabel lblLocation;
        private ToolStripMenuItem saveAsIPBToolStripMenuItem;
        private SaveFileDialog saveIpbDialog;
        public BindingSource bsTemplates;
        private ToolStripMenuItem viewHelpToolStripMenuItem;
        private ToolStrip toolStrip1;
        private ToolStripButton cmdNewLibrary;
        private ToolStripButton cmdOpenLibrary;
        private ToolStripButton cmdSaveLibrary;
        private ToolStripSeparator toolStripSeparator3;
        private ToolStripButton cmdOpenDocument;
        private ToolStripButton cmdSaveIpb;
        private ToolStripLabel toolStripLabel1;
        private ToolStripLabel toolStripLabel2;
        private ToolStripMenuItem toolsToolStripMenuItem;
        private ToolStripMenuItem bulkFileProcessingToolStripMenuItem;
        private ToolStripMenuItem optionsToolStripMenuItem;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null)) { this.components.Dispose(); }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmMain));
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            this.openPdfDialog = new System.Windows.Forms.OpenFileDialog();
            this.imageList1 = new System.Windows.Forms.ImageList(this.components);
            this.menuStrip1 = new System.Windows.Forms.MenuStrip();
            this.fileToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.newLibraryToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.openLibraryToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.saveToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.saveAsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.openDocumentToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.saveAsIPBToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.optionsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.exitToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.bulkFileProcessingToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.helpToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.viewHelpToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.aboutToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.saveFileDialogT = new System.Windows.Forms.SaveFileDialog();
            this.bsTemplates = new System.Windows.Forms.BindingSource(this.components);
            this.imageList2 = new System.Windows.Forms.ImageList(this.components);
            this.openLibraryDialog = new System.Windows.Forms.OpenFileDialog();
            this.saveLibraryDialog = new System.Windows.Forms.SaveFileDialog();
            this.contextMenuStripToken = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.menuItemFindThis = new System.Windows.Forms.ToolStripMenuItem();
            this.menuItemFindAndTable = new System.Windows.Forms.ToolStripMenuItem();
            this.menuItemAuto = new System.Windows.Forms.ToolStripMenuItem();
            this.statusStrip1 = new System.Windows.Forms.StatusStrip();
            this.lblLocation = new System.Windows.Forms.ToolStripStatusLabel();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.dataGridViewImageColumn1 = new System.Windows.Forms.DataGridViewImageColumn();
            this.bsFields = new System.Windows.Forms.BindingSource(this.components);
            this.saveIpbDialog = new System.Windows.Forms.SaveFileDialog();
            this.toolStrip1 = new System.Windows.Forms.ToolStrip();
            this.toolStripLabel1 = new System.Windows.Forms.ToolStripLabel();
            this.cmdNewLibrary = new System.Windows.Forms.ToolStripButton();
            this.cmdOpenLibrary = new System.Windows.Forms.ToolStripButton();
            this.cmdSaveLibrary = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripLabel2 = new System.Windows.Forms.ToolStripLabel();
            this.cmdOpenDocument = new System.Windows.Forms.ToolStripButton();
            this.cmdSaveIpb = new System.Windows.Forms.ToolStripButton();
            this.menuStrip1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.bsTemplates)).BeginInit();
            this.contextMenuStripToken.SuspendLayout();
            this.statusStrip1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.bsFields)).BeginInit();
            this.toolStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // openPdfDialog
            // 
            this.openPdfDialog.DefaultExt = "pdf";
            this.openPdfDialog.Filter = "PDF Documents|*.pdf;*.ipb;|Excel/CSV|*.xls;*.xlsx;*.xlsm;*.xlsb;*.csv|Text document" +
    "s|*.txt;*.htm;*.html;*.xml;*.json|All Files|*.*";
            this.openPdfDialog.Multiselect = true;
            // 
            // imageList1
            // 
            this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
            this.imageList1.TransparentColor = System.Drawing.Color.Fuchsia;
            this.imageList1.Images.SetKeyName(0, "Document.bmp");
            this.imageList1.Images.SetKeyName(1, "diagram_anchor_icon.png");
            this.imageList1.Images.SetKeyName(2, "Table.bmp");
            this.imageList1.Images.SetKeyName(3, "DataSet_TableView.bmp");
            this.imageList1.Images.SetKeyName(4, "Control_CheckedListBox.bmp");
            // 
            // menuStrip1
            // 
            this.menuStrip1.Font = new System.Drawing.Font("Segoe UI", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.menuStrip1.ImageScalingSize = new System.Drawing.Size(24, 24);
            this.menuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.fileToolStripMenuItem,
            this.toolsToolStripMenuItem,
            this.helpToolStripMenuItem});
            this.menuStrip1.Location = new System.Drawing.Point(0, 0);
            this.menuStrip1.Name = "menuStrip1";
            this.menuStrip1.Padding = new System.Windows.Forms.Padding(7, 3, 0, 3);
            this.menuStrip1.Size = new System.Drawing.Size(1184, 27);
            this.menuStrip1.TabIndex = 27;
            this.menuStrip1.Text = "menuStrip1";
            // 
            // fileToolStripMenuItem
            // 
            this.fileToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.newLibraryToolStripMenuItem,
            this.openLibraryToolStripMenuItem,
            this.saveToolStripMenuItem,
            this.saveAsToolStripMenuItem,
            this.toolStripSeparator2,
            this.openDocumentToolStripMenuItem,
            this.saveAsIPBToolStripMenuItem,
            this.optionsToolStripMenuItem,
            this.toolStripSeparator1,
            this.exitToolStripMenuItem});
            this.fileToolStripMenuItem.Name = "fileToolStripMenuItem";
            this.fileToolStripMenuItem.Size = new System.Drawing.Size(39, 21);
            this.fileToolStripMenuItem.Text = "File";
            // 
            // newLibraryToolStripMenuItem
            // 
            this.newLibraryToolStripMenuItem.Image = ((System.Drawing.Image)(resources.GetObject("newLibraryToolStripMenuItem.Image")));
            this.newLibraryToolStripMenuItem.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.newLibraryToolStripMenuItem.Name = "newLibraryToolStripMenuItem";
            this.newLibraryToolStripMenuItem.Size = new System.Drawing.Size(165, 24);
            this.newLibraryToolStripMenuItem.Text = "New";
            this.newLibraryToolStripMenuItem.Click += new System.EventHandler(this.newLibraryToolStripMenuItem_Click);
            // 
            // openLibraryToolStripMenuItem
            // 
            this.openLibraryToolStripMenuItem.Image = ((System.Drawing.Image)(resources.GetObject("openLibraryToolStripMenuItem.Image")));
            this.openLibraryToolStripMenuItem.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.openLibraryToolStripMenuItem.Name = "openLibraryToolStripMenuItem";
            this.openLibraryToolStripMenuItem.Size = new System.Drawing.Size(165, 24);
            this.openLibraryToolStripMenuItem.Text = "Open";
            this.openLibraryToolStripMenuItem.Click += new System.EventHandler(this.openLibraryToolStripMenuItem_Click);
            // 
            // saveToolStripMenuItem
            // 
            this.saveToolStripMenuItem.Image = ((System.Drawing.Image)(resources.GetObject("saveToolStripMenuItem.Image")));
            this.saveToolStripMenuItem.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.saveToolStripMenuItem.Name = "saveToolStripMenuItem";
            this.saveToolStripMenuItem.Size = new System.Drawing.Size(165, 24);
            this.saveToolStripMenuItem.Text = "Save ";
            this.saveToolStripMenuItem.Click += new System.EventHandler(this.saveToolStripMenuItem_Click);
            // 
            // saveAsToolStripMenuItem
            // 
            this.saveAsToolStripMenuItem.Name = "saveAsToolStripMenuItem";
            this.saveAsToolStripMenuItem.Size = new System.Drawing.Size(165, 24);
            this.saveAsToolStripMenuItem.Text = "Save As";
            this.saveAsToolStripMenuItem.Click += new System.EventHandler(this.saveAsToolStripMenuItem_Click);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            this.toolStripSeparator2.Size = new System.Drawing.Size(162, 6);
            // 
            // openDocumentToolStripMenuItem
            // 
            this.openDocumentToolStripMenuItem.Image = ((System.Drawing.Image)(resources.GetObject("openDocumentToolStripMenuItem.Image")));
            this.openDocumentToolStripMenuItem.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.openDocumentToolStripMenuItem.Name = "openDocumentToolStripMenuItem";
            this.openDocumentToolStripMenuItem.Size = new System.Drawing.Size(165, 24);
            this.openDocumentToolStripMenuItem.Text = "Open Pdf / Ipb";
            this.openDocumentToolStripMenuItem.Click += new System.EventHandler(this.openDocumentToolStripMenuItem_Click);
            // 
            // saveAsIPBToolStripMenuItem
            // 
            this.saveAsIPBToolStripMenuItem.Name = "saveAsIPBToolStripMenuItem";
            this.saveAsIPBToolStripMenuItem.Size = new System.Drawing.Size(165, 24);
            this.saveAsIPBToolStripMenuItem.Text = "Save As Ipb";
            this.saveAsIPBToolStripMenuItem.Click += new System.EventHandler(this.saveAsIPBToolStripMenuItem_Click);
            // 
            // optionsToolStripMenuItem
            // 
            this.optionsToolStripMenuItem.Name = "optionsToolStripMenuItem";
            this.optionsToolStripMenuItem.Size = new System.Drawing.Size(165, 24);
            this.optionsToolStripMenuItem.Text = "Options";
            this.optionsToolStripMenuItem.Click += new System.EventHandler(this.optionsToolStripMenuItem_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(162, 6);
            // 
            // exitToolStripMenuItem
            // 
            this.exitToolStripMenuItem.Image = ((System.Drawing.Image)(resources.GetObject("exitToolStripMenuItem.Image")));
            this.exitToolStripMenuItem.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.exitToolStripMenuItem.Name = "exitToolStripMenuItem";
            this.exitToolStripMenuItem.Size = new System.Drawing.Size(165, 24);
            this.exitToolStripMenuItem.Text = "Exit";
            this.exitToolStripMenuItem.Click += new System.EventHandler(this.exitToolStripMenuItem_Click);
            // 
            // toolsToolStripMenuItem
            // 
            this.toolsToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.bulkFileProcessingToolStripMenuItem});
            this.toolsToolStripMenuItem.Name = "toolsToolStripMenuItem";
            this.toolsToolStripMenuItem.Size = new System.Drawing.Size(52, 21);
            this.toolsToolStripMenuItem.Text = "Tools";
            // 
            // bulkFileProcessingToolStripMenuItem
            // 
            this.bulkFileProcessingToolStripMenuItem.Name = "bulkFileProcessingToolStripMenuItem";
            this.bulkFileProcessingToolStripMenuItem.Size = new System.Drawing.Size(189, 22);
            this.bulkFileProcessingToolStripMenuItem.Text = "Bulk File Processing";
            this.bulkFileProcessingToolStripMenuItem.Click += new System.EventHandler(this.bulkFileProcessingToolStripMenuItem_Click);
            // 
            // helpToolStripMenuItem
            // 
            this.helpToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.viewHelpToolStripMenuItem,
            this.aboutToolStripMenuItem});
            this.helpToolStripMenuItem.Name = "helpToolStripMenuItem";
            this.helpToolStripMenuItem.Size = new System.Drawing.Size(47, 21);
            this.helpToolStripMenuItem.Text = "Help";
            // 
            // viewHelpToolStripMenuItem
            // 
            this.viewHelpToolStripMenuItem.Name = "viewHelpToolStripMenuItem";
            this.viewHelpToolStripMenuItem.Size = new System.Drawing.Size(134, 22);
            this.viewHelpToolStripMenuItem.Text = "View Help";
            this.viewHelpToolStripMenuItem.Click += new System.EventHandler(this.viewHelpToolStripMenuItem_Click);
            // 
            // aboutToolStripMenuItem
            // 
            this.aboutToolStripMenuItem.Name = "aboutToolStripMenuItem";
            this.aboutToolStripMenuItem.Size = new System.Drawing.Size(134, 22);
            this.aboutToolStripMenuItem.Text = "About";
            this.aboutToolStripMenuItem.Click += new System.EventHandler(this.aboutToolStripMenuItem_Click);
            // 
            // saveFileDialogT
            // 
            this.saveFileDialogT.DefaultExt = "ptf";
            this.saveFileDialogT.Filter = "Template File|*.ptf";
            // 
            // imageList2
            // 
            this.imageList2.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList2.ImageStream")));
            this.imageList2.TransparentColor = System.Drawing.Color.Transparent;
            this.imageList2.Images.SetKeyName(0, "ic_label_outline_black_18dp.png");
            this.imageList2.Images.SetKeyName(1, "ic_label_black_18dp.png");
            // 
            // openLibraryDialog
            // 
            this.openLibraryDialog.DefaultExt = "tl";
            this.openLibraryDialog.Filter = "Template Library|*.tl|All Files|*.*";
            // 
            // saveLibraryDialog
            // 
            this.saveLibraryDialog.DefaultExt = "tl";
            this.saveLibraryDialog.FileName = "noname.tl";
            this.saveLibraryDialog.Filter = "Template Library|*.tl|All Files|*.*";
            // 
            // contextMenuStripToken
            // 
            this.contextMenuStripToken.ImageScalingSize = new System.Drawing.Size(24, 24);
            this.contextMenuStripToken.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.menuItemFindThis,
            this.menuItemFindAndTable,
            this.menuItemAuto});
            this.contextMenuStripToken.Name = "contextMenuStripToken";
            this.contextMenuStripToken.Size = new System.Drawing.Size(155, 70);
            this.contextMenuStripToken.ItemClicked += new System.Windows.Forms.ToolStripItemClickedEventHandler(this.contextMenuStripToken_ItemClicked);
            // 
            // menuItemFindThis
            // 
            this.menuItemFindThis.Name = "menuItemFindThis";
            this.menuItemFindThis.Size = new System.Drawing.Size(154, 22);
            this.menuItemFindThis.Text = "Find This Text";
            this.menuItemFindThis.Visible = false;
            // 
            // menuItemFindAndTable
            // 
            this.menuItemFindAndTable.Name = "menuItemFindAndTable";
            this.menuItemFindAndTable.Size = new System.Drawing.Size(154, 22);
            this.menuItemFindAndTable.Text = "Find And Table";
            this.menuItemFindAndTable.Visible = false;
            // 
            // menuItemAuto
            // 
            this.menuItemAuto.Name = "menuItemAuto";
            this.menuItemAuto.Size = new System.Drawing.Size(154, 22);
            this.menuItemAuto.Text = "Auto Suggest";
            // 
            // statusStrip1
            // 
            this.statusStrip1.ImageScalingSize = new System.Drawing.Size(24, 24);
            this.statusStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.lblLocation});
            this.statusStrip1.Location = new System.Drawing.Point(0, 720);
            this.statusStrip1.Name = "statusStrip1";
            this.statusStrip1.Size = new System.Drawing.Size(1184, 22);
            this.statusStrip1.TabIndex = 42;
            this.statusStrip1.Text = "statusStrip1";
            // 
            // lblLocation
            // 
            this.lblLocation.BackColor = System.Drawing.Color.Transparent;
            this.lblLocation.Name = "lblLocation";
            this.lblLocation.Size = new System.Drawing.Size(0, 17);
            // 
            // dataGridViewImageColumn1
            // 
            dataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            this.dataGridViewImageColumn1.DefaultCellStyle = dataGridViewCellStyle1;
            this.dataGridViewImageColumn1.HeaderText = "";
            this.dataGridViewImageColumn1.Image = ((System.Drawing.Image)(resources.GetObject("dataGridViewImageColumn1.Image")));
            this.dataGridViewImageColumn1.Name = "dataGridViewImageColumn1";
            this.dataGridViewImageColumn1.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            this.dataGridViewImageColumn1.Width = 25;
            // 
            // saveIpbDialog
            // 
            this.saveIpbDialog.DefaultExt = "ipb";
            this.saveIpbDialog.Filter = "Ivy IPB|*.ipb";
            // 
            // toolStrip1
            // 
            this.toolStrip1.ImageScalingSize = new System.Drawing.Size(24, 24);
            this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripLabel1,
            this.cmdNewLibrary,
            this.cmdOpenLibrary,
            this.cmdSaveLibrary,
            this.toolStripSeparator3,
            this.toolStripLabel2,
            this.cmdOpenDocument,
            this.cmdSaveIpb});
            this.toolStrip1.Location = new System.Drawing.Point(0, 27);
            this.toolStrip1.Name = "toolStrip1";
            this.toolStrip1.Size = new System.Drawing.Size(1184, 25);
            this.toolStrip1.TabIndex = 43;
            this.toolStrip1.Text = "toolStrip1";
            // 
            // toolStripLabel1
            // 
            this.toolStripLabel1.Name = "toolStripLabel1";
            this.toolStripLabel1.Size = new System.Drawing.Size(57, 22);
            this.toolStripLabel1.Text = "Template";
            // 
            // cmdNewLibrary
            // 
            this.cmdNewLibrary.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.cmdNewLibrary.Image = ((System.Drawing.Image)(resources.GetObject("cmdNewLibrary.Image")));
            this.cmdNewLibrary.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.cmdNewLibrary.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.cmdNewLibrary.Name = "cmdNewLibrary";
            this.cmdNewLibrary.Size = new System.Drawing.Size(23, 22);
            this.cmdNewLibrary.Text = "toolStripButton3";
            this.cmdNewLibrary.ToolTipText = "New Template Library";
            this.cmdNewLibrary.Click += new System.EventHandler(this.newLibraryToolStripMenuItem_Click);
            // 
            // cmdOpenLibrary
            // 
            this.cmdOpenLibrary.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.cmdOpenLibrary.Image = ((System.Drawing.Image)(resources.GetObject("cmdOpenLibrary.Image")));
            this.cmdOpenLibrary.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.cmdOpenLibrary.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.cmdOpenLibrary.Name = "cmdOpenLibrary";
            this.cmdOpenLibrary.Size = new System.Drawing.Size(23, 22);
            this.cmdOpenLibrary.Text = "toolStripButton1";
            this.cmdOpenLibrary.ToolTipText = "Open Template Library";
            this.cmdOpenLibrary.Click += new System.EventHandler(this.openLibraryToolStripMenuItem_Click);
            // 
            // cmdSaveLibrary
            // 
            this.cmdSaveLibrary.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.cmdSaveLibrary.Image = ((System.Drawing.Image)(resources.GetObject("cmdSaveLibrary.Image")));
            this.cmdSaveLibrary.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.cmdSaveLibrary.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.cmdSaveLibrary.Name = "cmdSaveLibrary";
            this.cmdSaveLibrary.Size = new System.Drawing.Size(23, 22);
            this.cmdSaveLibrary.Text = "toolStripButton4";
            this.cmdSaveLibrary.ToolTipText = "Save Template Library";
            this.cmdSaveLibrary.Click += new System.EventHandler(this.saveToolStripMenuItem_Click);
            // 
            // toolStripSeparator3
            // 
            this.toolStripSeparator3.Margin = new System.Windows.Forms.Padding(5, 0, 5, 0);
            this.toolStripSeparator3.Name = "toolStripSeparator3";
            this.toolStripSeparator3.Padding = new System.Windows.Forms.Padding(5, 5, 0, 0);
            this.toolStripSeparator3.Size = new System.Drawing.Size(6, 25);
            // 
            // toolStripLabel2
            // 
            this.toolStripLabel2.Name = "toolStripLabel2";
            this.toolStripLabel2.Size = new System.Drawing.Size(63, 22);
            this.toolStripLabel2.Text = "Document";
            // 
            // cmdOpenDocument
            // 
            this.cmdOpenDocument.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.cmdOpenDocument.Image = ((System.Drawing.Image)(resources.GetObject("cmdOpenDocument.Image")));
            this.cmdOpenDocument.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.cmdOpenDocument.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.cmdOpenDocument.Name = "cmdOpenDocument";
            this.cmdOpenDocument.Size = new System.Drawing.Size(23, 22);
            this.cmdOpenDocument.Text = "toolStripButton1";
            this.cmdOpenDocument.ToolTipText = "Open PDF or IPB file";
            this.cmdOpenDocument.Click += new System.EventHandler(this.openDocumentToolStripMenuItem_Click);
            // 
            // cmdSaveIpb
            // 
            this.cmdSaveIpb.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.cmdSaveIpb.Image = ((System.Drawing.Image)(resources.GetObject("cmdSaveIpb.Image")));
            this.cmdSaveIpb.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.cmdSaveIpb.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.cmdSaveIpb.Name = "cmdSaveIpb";
            this.cmdSaveIpb.Size = new System.Drawing.Size(23, 22);
            this.cmdSaveIpb.Text = "toolStripButton4";
            this.cmdSaveIpb.ToolTipText = "Save As IPB";
            this.cmdSaveIpb.Click += new System.EventHandler(this.saveAsIPBToolStripMenuItem_Click);
            // 
            // frmMain
            // 
            this.AllowDrop = true;
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackColor = System.Drawing.Color.DarkGray;
            this.ClientSize = new System.Drawing.Size(1184, 742);
            this.Controls.Add(this.toolStrip1);
            this.Controls.Add(this.statusStrip1);
            this.Controls.Add(this.menuStrip1);
            this.DoubleBuffered = true;
            this.Font = new System.Drawing.Font("Segoe UI", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.KeyPreview = true;
            this.MainMenuStrip = this.menuStrip1;
            this.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.Name = "frmMain";
            this.Text = "Ivy Template Editor";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.frmMain_FormClosing);
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.frmMain_FormClosed);
            this.Load += new System.EventHandler(this.frmMain_Load);
            this.DragDrop += new System.Windows.Forms.DragEventHandler(this.frmMain_DragDrop);
            this.DragEnter += new System.Windows.Forms.DragEventHandler(this.frmMain_DragEnter);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.frmMain_KeyDown);
            this.menuStrip1.ResumeLayout(false);
            this.menuStrip1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.bsTemplates)).EndInit();
            this.contextMenuStripToken.ResumeLayout(false);
            this.statusStrip1.ResumeLayout(false);
            this.statusStrip1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.bsFields)).EndInit();
            this.toolStrip1.ResumeLayout(false);
            this.toolStrip1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
