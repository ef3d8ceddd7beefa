namespace IvyTemplate
{
    partial class frmPaneToolbox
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmPaneToolbox));
            this.tabControl2 = new System.Windows.Forms.TabControl();
            this.tabPage1 = new System.Windows.Forms.TabPage();
            this.txtFind = new System.Windows.Forms.TextBox();
            this.cmdFind = new System.Windows.Forms.Button();
            this.cmdLeft = new System.Windows.Forms.Button();
            this.cmdLower = new System.Windows.Forms.Button();
            this.cmdReset = new System.Windows.Forms.Button();
            this.cmdHigher = new System.Windows.Forms.Button();
            this.cmdBelow = new System.Windows.Forms.Button();
            this.cmdAbove = new System.Windows.Forms.Button();
            this.cmdFindRegex = new System.Windows.Forms.Button();
            this.cmdRight = new System.Windows.Forms.Button();
            this.cmdFindPrev = new System.Windows.Forms.Button();
            this.tabPage3 = new System.Windows.Forms.TabPage();
            this.chkRowsSeparatedByLines = new System.Windows.Forms.CheckBox();
            this.label10 = new System.Windows.Forms.Label();
            this.txtMaxRowHeight = new System.Windows.Forms.TextBox();
            this.label9 = new System.Windows.Forms.Label();
            this.txtColumnBorders = new System.Windows.Forms.TextBox();
            this.chkIncludeUnmatchedCells = new System.Windows.Forms.CheckBox();
            this.chkHeaderSeparatedByLine = new System.Windows.Forms.CheckBox();
            this.chkColumnsSeparatedByLines = new System.Windows.Forms.CheckBox();
            this.label8 = new System.Windows.Forms.Label();
            this.chkMultPage = new System.Windows.Forms.CheckBox();
            this.txtWhiteSpaceLimit = new System.Windows.Forms.TextBox();
            this.cmdClearBorders = new System.Windows.Forms.Button();
            this.cmdGrid = new System.Windows.Forms.Button();
            this.cmdTable = new System.Windows.Forms.Button();
            this.tabPage2 = new System.Windows.Forms.TabPage();
            this.cmdClearFilter = new System.Windows.Forms.Button();
            this.cmdRange = new System.Windows.Forms.Button();
            this.cmdCOffset = new System.Windows.Forms.Button();
            this.cmdOffset = new System.Windows.Forms.Button();
            this.cmdCWindow = new System.Windows.Forms.Button();
            this.cmdRangeCancel = new System.Windows.Forms.Button();
            this.cmdWindow = new System.Windows.Forms.Button();
            this.tabPage4 = new System.Windows.Forms.TabPage();
            this.label12 = new System.Windows.Forms.Label();
            this.label11 = new System.Windows.Forms.Label();
            this.txtLineDeviation = new System.Windows.Forms.TextBox();
            this.chkRemoveBlankLines = new System.Windows.Forms.CheckBox();
            this.chkTrimSpaces = new System.Windows.Forms.CheckBox();
            this.radioGeometricSpaced = new System.Windows.Forms.RadioButton();
            this.radioTokenOrder = new System.Windows.Forms.RadioButton();
            this.radioGeometricCompact = new System.Windows.Forms.RadioButton();
            this.cmdText = new System.Windows.Forms.Button();
            this.tabPage5 = new System.Windows.Forms.TabPage();
            this.cmdSectionByFont = new System.Windows.Forms.Button();
            this.cmdClearSections = new System.Windows.Forms.Button();
            this.cmdViewSections = new System.Windows.Forms.Button();
            this.txtCode = new FastColoredTextBoxNS.FastColoredTextBox();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.cmdApplyToDefinition = new System.Windows.Forms.Button();
            this.chkKeepPosition = new System.Windows.Forms.CheckBox();
            this.tabControl2.SuspendLayout();
            this.tabPage1.SuspendLayout();
            this.tabPage3.SuspendLayout();
            this.tabPage2.SuspendLayout();
            this.tabPage4.SuspendLayout();
            this.tabPage5.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.txtCode)).BeginInit();
            this.SuspendLayout();
            // 
            // tabControl2
            // 
            this.tabControl2.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tabControl2.Controls.Add(this.tabPage1);
            this.tabControl2.Controls.Add(this.tabPage3);
            this.tabControl2.Controls.Add(this.tabPage2);
            this.tabControl2.Controls.Add(this.tabPage4);
            this.tabControl2.Controls.Add(this.tabPage5);
            this.tabControl2.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.tabControl2.ItemSize = new System.Drawing.Size(65, 20);
            this.tabControl2.Location = new System.Drawing.Point(-1, 1);
            this.tabControl2.Name = "tabControl2";
            this.tabControl2.SelectedIndex = 0;
            this.tabControl2.Size = new System.Drawing.Size(239, 311);
            this.tabControl2.SizeMode = System.Windows.Forms.TabSizeMode.Fixed;
            this.tabControl2.TabIndex = 1;
            // 
            // tabPage1
            // 
            this.tabPage1.Controls.Add(this.txtFind);
            this.tabPage1.Controls.Add(this.cmdFind);
            this.tabPage1.Controls.Add(this.cmdLeft);
            this.tabPage1.Controls.Add(this.cmdLower);
            this.tabPage1.Controls.Add(this.cmdReset);
            this.tabPage1.Controls.Add(this.cmdHigher);
            this.tabPage1.Controls.Add(this.cmdBelow);
            this.tabPage1.Controls.Add(this.cmdAbove);
            this.tabPage1.Controls.Add(this.cmdFindRegex);
            this.tabPage1.Controls.Add(this.cmdRight);
            this.tabPage1.Controls.Add(this.cmdFindPrev);
            this.tabPage1.Font = new System.Drawing.Font("Segoe UI", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.tabPage1.Location = new System.Drawing.Point(4, 24);
            this.tabPage1.Name = "tabPage1";
            this.tabPage1.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage1.Size = new System.Drawing.Size(231, 283);
            this.tabPage1.TabIndex = 0;
            this.tabPage1.Text = "Find/Move";
            this.tabPage1.UseVisualStyleBackColor = true;
            // 
            // txtFind
            // 
            this.txtFind.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtFind.BackColor = System.Drawing.Color.White;
            this.txtFind.Location = new System.Drawing.Point(6, 11);
            this.txtFind.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.txtFind.Name = "txtFind";
            this.txtFind.Size = new System.Drawing.Size(216, 25);
            this.txtFind.TabIndex = 0;
            this.txtFind.TabStop = false;
            // 
            // cmdFind
            // 
            this.cmdFind.FlatAppearance.BorderColor = System.Drawing.Color.Teal;
            this.cmdFind.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.cmdFind.Image = ((System.Drawing.Image)(resources.GetObject("cmdFind.Image")));
            this.cmdFind.ImageAlign = System.Drawing.ContentAlignment.TopCenter;
            this.cmdFind.Location = new System.Drawing.Point(6, 44);
            this.cmdFind.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.cmdFind.Name = "cmdFind";
            this.cmdFind.Size = new System.Drawing.Size(73, 27);
            this.cmdFind.TabIndex = 1;
            this.cmdFind.TabStop = false;
            this.cmdFind.Text = "Next";
            this.cmdFind.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.cmdFind.UseVisualStyleBackColor = true;
            this.cmdFind.Click += new System.EventHandler(this.cmdFind_Click);
            // 
            // cmdLeft
            // 
            this.cmdLeft.FlatAppearance.BorderColor = System.Drawing.Color.Teal;
            this.cmdLeft.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.cmdLeft.Image = ((System.Drawing.Image)(resources.GetObject("cmdLeft.Image")));
            this.cmdLeft.ImageAlign = System.Drawing.ContentAlignment.TopCenter;
            this.cmdLeft.Location = new System.Drawing.Point(6, 157);
            this.cmdLeft.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.cmdLeft.Name = "cmdLeft";
            this.cmdLeft.Size = new System.Drawing.Size(73, 27);
            this.cmdLeft.TabIndex = 6;
            this.cmdLeft.TabStop = false;
            this.cmdLeft.Text = "Left";
            this.cmdLeft.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.cmdLeft.UseVisualStyleBackColor = true;
            this.cmdLeft.Click += new System.EventHandler(this.cmdLeft_Click);
            // 
            // cmdLower
            // 
            this.cmdLower.FlatAppearance.BorderColor = System.Drawing.Color.Teal;
            this.cmdLower.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.cmdLower.Image = ((System.Drawing.Image)(resources.GetObject("cmdLower.Image")));
            this.cmdLower.ImageAlign = System.Drawing.ContentAlignment.TopCenter;
            this.cmdLower.Location = new System.Drawing.Point(6, 226);
            this.cmdLower.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.cmdLower.Name = "cmdLower";
            this.cmdLower.Size = new System.Drawing.Size(89, 27);
            this.cmdLower.TabIndex = 9;
            this.cmdLower.TabStop = false;
            this.cmdLower.Text = "Below";
            this.cmdLower.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.cmdLower.UseVisualStyleBackColor = true;
            this.cmdLower.Click += new System.EventHandler(this.cmdLower_Click);
            // 
            // cmdReset
            // 
            this.cmdReset.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.cmdReset.FlatAppearance.BorderColor = System.Drawing.Color.Teal;
            this.cmdReset.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.cmdReset.Image = ((System.Drawing.Image)(resources.GetObject("cmdReset.Image")));
            this.cmdReset.ImageAlign = System.Drawing.ContentAlignment.TopCenter;
            this.cmdReset.Location = new System.Drawing.Point(133, 226);
            this.cmdReset.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.cmdReset.Name = "cmdReset";
            this.cmdReset.Size = new System.Drawing.Size(89, 27);
            this.cmdReset.TabIndex = 10;
            this.cmdReset.TabStop = false;
            this.cmdReset.Text = "Reset";
            this.cmdReset.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.cmdReset.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.cmdReset.UseVisualStyleBackColor = true;
            this.cmdReset.Click += new System.EventHandler(this.cmdReset_Click);
            // 
            // cmdHigher
            // 
            this.cmdHigher.FlatAppearance.BorderColor = System.Drawing.Color.Teal;
            this.cmdHigher.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.cmdHigher.Image = ((System.Drawing.Image)(resources.GetObject("cmdHigher.Image")));
            this.cmdHigher.ImageAlign = System.Drawing.ContentAlignment.TopCenter;
            this.cmdHigher.Location = new System.Drawing.Point(6, 88);
            this.cmdHigher.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.cmdHigher.Name = "cmdHigher";
            this.cmdHigher.Size = new System.Drawing.Size(89, 27);
            this.cmdHigher.TabIndex = 4;
            this.cmdHigher.TabStop = false;
            this.cmdHigher.Text = "Above";
            this.cmdHigher.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.cmdHigher.UseVisualStyleBackColor = true;
            this.cmdHigher.Click += new System.EventHandler(this.cmdHigher_Click);
            // 
            // cmdBelow
            // 
            this.cmdBelow.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.cmdBelow.FlatAppearance.BorderColor = System.Drawing.Color.Teal;
            this.cmdBelow.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.cmdBelow.Image = ((System.Drawing.Image)(resources.GetObject("cmdBelow.Image")));
            this.cmdBelow.ImageAlign = System.Drawing.ContentAlignment.TopCenter;
            this.cmdBelow.Location = new System.Drawing.Point(83, 190);
            this.cmdBelow.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.cmdBelow.Name = "cmdBelow";
            this.cmdBelow.Size = new System.Drawing.Size(73, 27);
            this.cmdBelow.TabIndex = 8;
            this.cmdBelow.TabStop = false;
            this.cmdBelow.Text = "Down";
            this.cmdBelow.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.cmdBelow.UseVisualStyleBackColor = true;
            this.cmdBelow.Click += new System.EventHandler(this.cmdBelow_Click);
            // 
            // cmdAbove
            // 
            this.cmdAbove.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.cmdAbove.FlatAppearance.BorderColor = System.Drawing.Color.Teal;
            this.cmdAbove.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.cmdAbove.Image = ((System.Drawing.Image)(resources.GetObject("cmdAbove.Image")));
            this.cmdAbove.ImageAlign = System.Drawing.ContentAlignment.TopCenter;
            this.cmdAbove.Location = new System.Drawing.Point(83, 124);
            this.cmdAbove.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.cmdAbove.Name = "cmdAbove";
            this.cmdAbove.Size = new System.Drawing.Size(73, 27);
            this.cmdAbove.TabIndex = 5;
            this.cmdAbove.TabStop = false;
            this.cmdAbove.Text = "Up";
            this.cmdAbove.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.cmdAbove.UseVisualStyleBackColor = true;
            this.cmdAbove.Click += new System.EventHandler(this.cmdAbove_Click);
            // 
            // cmdFindRegex
            // 
            this.cmdFindRegex.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.cmdFindRegex.FlatAppearance.BorderColor = System.Drawing.Color.Teal;
            this.cmdFindRegex.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.cmdFindRegex.Image = ((System.Drawing.Image)(resources.GetObject("cmdFindRegex.Image")));
            this.cmdFindRegex.ImageAlign = System.Drawing.ContentAlignment.TopCenter;
            this.cmdFindRegex.Location = new System.Drawing.Point(150, 88);
            this.cmdFindRegex.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.cmdFindRegex.Name = "cmdFindRegex";
            this.cmdFindRegex.Size = new System.Drawing.Size(73, 27);
            this.cmdFindRegex.TabIndex = 3;
            this.cmdFindRegex.TabStop = false;
            this.cmdFindRegex.Text = "Regex";
            this.cmdFindRegex.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.cmdFindRegex.UseVisualStyleBackColor = true;
            this.cmdFindRegex.Click += new System.EventHandler(this.cmdFindRegex_Click);
            // 
            // cmdRight
            // 
            this.cmdRight.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.cmdRight.FlatAppearance.BorderColor = System.Drawing.Color.Teal;
            this.cmdRight.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.cmdRight.Image = ((System.Drawing.Image)(resources.GetObject("cmdRight.Image")));
            this.cmdRight.ImageAlign = System.Drawing.ContentAlignment.TopCenter;
            this.cmdRight.Location = new System.Drawing.Point(150, 157);
            this.cmdRight.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.cmdRight.Name = "cmdRight";
            this.cmdRight.Size = new System.Drawing.Size(73, 27);
            this.cmdRight.TabIndex = 7;
            this.cmdRight.TabStop = false;
            this.cmdRight.Text = "Right";
            this.cmdRight.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.cmdRight.UseVisualStyleBackColor = true;
            this.cmdRight.Click += new System.EventHandler(this.cmdRight_Click);
            // 
            // cmdFindPrev
            // 
            this.cmdFindPrev.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.cmdFindPrev.FlatAppearance.BorderColor = System.Drawing.Color.Teal;
            this.cmdFindPrev.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.cmdFindPrev.Image = ((System.Drawing.Image)(resources.GetObject("cmdFindPrev.Image")));
            this.cmdFindPrev.ImageAlign = System.Drawing.ContentAlignment.TopCenter;
            this.cmdFindPrev.Location = new System.Drawing.Point(150, 44);
            this.cmdFindPrev.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.cmdFindPrev.Name = "cmdFindPrev";
            this.cmdFindPrev.Size = new System.Drawing.Size(73, 27);
            this.cmdFindPrev.TabIndex = 2;
            this.cmdFindPrev.TabStop = false;
            this.cmdFindPrev.Text = "Prev";
            this.cmdFindPrev.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.cmdFindPrev.UseVisualStyleBackColor = true;
            this.cmdFindPrev.Click += new System.EventHandler(this.cmdFindPrev_Click);
            // 
            // tabPage3
            // 
            this.tabPage3.Controls.Add(this.chkKeepPosition);
            this.tabPage3.Controls.Add(this.chkRowsSeparatedByLines);
            this.tabPage3.Controls.Add(this.label10);
            this.tabPage3.Controls.Add(this.txtMaxRowHeight);
            this.tabPage3.Controls.Add(this.label9);
            this.tabPage3.Controls.Add(this.txtColumnBorders);
            this.tabPage3.Controls.Add(this.chkIncludeUnmatchedCells);
            this.tabPage3.Controls.Add(this.chkHeaderSeparatedByLine);
            this.tabPage3.Controls.Add(this.chkColumnsSeparatedByLines);
            this.tabPage3.Controls.Add(this.label8);
            this.tabPage3.Controls.Add(this.chkMultPage);
            this.tabPage3.Controls.Add(this.txtWhiteSpaceLimit);
            this.tabPage3.Controls.Add(this.cmdClearBorders);
            this.tabPage3.Controls.Add(this.cmdGrid);
            this.tabPage3.Controls.Add(this.cmdTable);
            this.tabPage3.Font = new System.Drawing.Font("Segoe UI", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.tabPage3.Location = new System.Drawing.Point(4, 24);
            this.tabPage3.Name = "tabPage3";
            this.tabPage3.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage3.Size = new System.Drawing.Size(231, 283);
            this.tabPage3.TabIndex = 2;
            this.tabPage3.Text = "Tables";
            this.tabPage3.UseVisualStyleBackColor = true;
            // 
            // chkRowsSeparatedByLines
            // 
            this.chkRowsSeparatedByLines.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.chkRowsSeparatedByLines.AutoSize = true;
            this.chkRowsSeparatedByLines.Location = new System.Drawing.Point(33, 135);
            this.chkRowsSeparatedByLines.Name = "chkRowsSeparatedByLines";
            this.chkRowsSeparatedByLines.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.chkRowsSeparatedByLines.Size = new System.Drawing.Size(172, 21);
            this.chkRowsSeparatedByLines.TabIndex = 4;
            this.chkRowsSeparatedByLines.Text = "Rows Separated By Lines";
            this.toolTip1.SetToolTip(this.chkRowsSeparatedByLines, "Rows have lines between them");
            this.chkRowsSeparatedByLines.UseVisualStyleBackColor = true;
            // 
            // label10
            // 
            this.label10.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.label10.AutoSize = true;
            this.label10.Location = new System.Drawing.Point(27, 38);
            this.label10.Name = "label10";
            this.label10.Size = new System.Drawing.Size(107, 17);
            this.label10.TabIndex = 65;
            this.label10.Text = "Max Row Height:";
            // 
            // txtMaxRowHeight
            // 
            this.txtMaxRowHeight.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.txtMaxRowHeight.Location = new System.Drawing.Point(140, 35);
            this.txtMaxRowHeight.Multiline = true;
            this.txtMaxRowHeight.Name = "txtMaxRowHeight";
            this.txtMaxRowHeight.Size = new System.Drawing.Size(64, 25);
            this.txtMaxRowHeight.TabIndex = 1;
            this.toolTip1.SetToolTip(this.txtMaxRowHeight, "When row height extends this limit the table ends");
            // 
            // label9
            // 
            this.label9.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.label9.AutoSize = true;
            this.label9.Location = new System.Drawing.Point(9, 172);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(158, 17);
            this.label9.TabIndex = 63;
            this.label9.Text = "Column Border Locations:";
            // 
            // txtColumnBorders
            // 
            this.txtColumnBorders.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtColumnBorders.Location = new System.Drawing.Point(7, 194);
            this.txtColumnBorders.Multiline = true;
            this.txtColumnBorders.Name = "txtColumnBorders";
            this.txtColumnBorders.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.txtColumnBorders.Size = new System.Drawing.Size(188, 48);
            this.txtColumnBorders.TabIndex = 7;
            this.toolTip1.SetToolTip(this.txtColumnBorders, "Exact location of every column border");
            // 
            // chkIncludeUnmatchedCells
            // 
            this.chkIncludeUnmatchedCells.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.chkIncludeUnmatchedCells.AutoSize = true;
            this.chkIncludeUnmatchedCells.Checked = true;
            this.chkIncludeUnmatchedCells.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkIncludeUnmatchedCells.Location = new System.Drawing.Point(36, 81);
            this.chkIncludeUnmatchedCells.Name = "chkIncludeUnmatchedCells";
            this.chkIncludeUnmatchedCells.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.chkIncludeUnmatchedCells.Size = new System.Drawing.Size(169, 21);
            this.chkIncludeUnmatchedCells.TabIndex = 6;
            this.chkIncludeUnmatchedCells.Text = "Include Unmatched Cells";
            this.toolTip1.SetToolTip(this.chkIncludeUnmatchedCells, "Include cells that do not match to any column header position");
            this.chkIncludeUnmatchedCells.UseVisualStyleBackColor = true;
            // 
            // chkHeaderSeparatedByLine
            // 
            this.chkHeaderSeparatedByLine.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.chkHeaderSeparatedByLine.AutoSize = true;
            this.chkHeaderSeparatedByLine.Location = new System.Drawing.Point(27, 99);
            this.chkHeaderSeparatedByLine.Name = "chkHeaderSeparatedByLine";
            this.chkHeaderSeparatedByLine.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.chkHeaderSeparatedByLine.Size = new System.Drawing.Size(178, 21);
            this.chkHeaderSeparatedByLine.TabIndex = 2;
            this.chkHeaderSeparatedByLine.Text = "Header Separated By Line";
            this.toolTip1.SetToolTip(this.chkHeaderSeparatedByLine, "Header is separated by line from the rest of the table");
            this.chkHeaderSeparatedByLine.UseVisualStyleBackColor = true;
            // 
            // chkColumnsSeparatedByLines
            // 
            this.chkColumnsSeparatedByLines.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.chkColumnsSeparatedByLines.AutoSize = true;
            this.chkColumnsSeparatedByLines.Location = new System.Drawing.Point(14, 117);
            this.chkColumnsSeparatedByLines.Name = "chkColumnsSeparatedByLines";
            this.chkColumnsSeparatedByLines.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.chkColumnsSeparatedByLines.Size = new System.Drawing.Size(191, 21);
            this.chkColumnsSeparatedByLines.TabIndex = 3;
            this.chkColumnsSeparatedByLines.Text = "Columns Separated By Lines";
            this.toolTip1.SetToolTip(this.chkColumnsSeparatedByLines, "Columns have lines between them");
            this.chkColumnsSeparatedByLines.UseVisualStyleBackColor = true;
            // 
            // label8
            // 
            this.label8.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.label8.AutoSize = true;
            this.label8.Location = new System.Drawing.Point(17, 10);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(114, 17);
            this.label8.TabIndex = 57;
            this.label8.Text = "White Space Limit:";
            // 
            // chkMultPage
            // 
            this.chkMultPage.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.chkMultPage.AutoSize = true;
            this.chkMultPage.Checked = true;
            this.chkMultPage.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkMultPage.Location = new System.Drawing.Point(115, 63);
            this.chkMultPage.Name = "chkMultPage";
            this.chkMultPage.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.chkMultPage.Size = new System.Drawing.Size(90, 21);
            this.chkMultPage.TabIndex = 5;
            this.chkMultPage.Text = "Multi-Page";
            this.chkMultPage.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.toolTip1.SetToolTip(this.chkMultPage, "Table extends on multiple pages and have identical header on each one");
            this.chkMultPage.UseVisualStyleBackColor = true;
            // 
            // txtWhiteSpaceLimit
            // 
            this.txtWhiteSpaceLimit.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.txtWhiteSpaceLimit.Location = new System.Drawing.Point(140, 7);
            this.txtWhiteSpaceLimit.Multiline = true;
            this.txtWhiteSpaceLimit.Name = "txtWhiteSpaceLimit";
            this.txtWhiteSpaceLimit.Size = new System.Drawing.Size(64, 25);
            this.txtWhiteSpaceLimit.TabIndex = 0;
            this.txtWhiteSpaceLimit.Text = "2.5";
            this.toolTip1.SetToolTip(this.txtWhiteSpaceLimit, "Amount of whitespace that identifies table end");
            // 
            // cmdClearBorders
            // 
            this.cmdClearBorders.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.cmdClearBorders.FlatAppearance.BorderColor = System.Drawing.Color.Teal;
            this.cmdClearBorders.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.cmdClearBorders.Image = ((System.Drawing.Image)(resources.GetObject("cmdClearBorders.Image")));
            this.cmdClearBorders.Location = new System.Drawing.Point(199, 195);
            this.cmdClearBorders.Name = "cmdClearBorders";
            this.cmdClearBorders.Size = new System.Drawing.Size(25, 28);
            this.cmdClearBorders.TabIndex = 8;
            this.cmdClearBorders.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.cmdClearBorders.UseVisualStyleBackColor = true;
            this.cmdClearBorders.Click += new System.EventHandler(this.cmdClearBorders_Click);
            // 
            // cmdGrid
            // 
            this.cmdGrid.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.cmdGrid.FlatAppearance.BorderColor = System.Drawing.Color.Teal;
            this.cmdGrid.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.cmdGrid.Image = ((System.Drawing.Image)(resources.GetObject("cmdGrid.Image")));
            this.cmdGrid.ImageAlign = System.Drawing.ContentAlignment.TopCenter;
            this.cmdGrid.Location = new System.Drawing.Point(114, 249);
            this.cmdGrid.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.cmdGrid.Name = "cmdGrid";
            this.cmdGrid.Size = new System.Drawing.Size(73, 27);
            this.cmdGrid.TabIndex = 10;
            this.cmdGrid.TabStop = false;
            this.cmdGrid.Text = "Grid";
            this.cmdGrid.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.cmdGrid.UseVisualStyleBackColor = true;
            this.cmdGrid.Click += new System.EventHandler(this.cmdGrid_Click);
            // 
            // cmdTable
            // 
            this.cmdTable.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.cmdTable.FlatAppearance.BorderColor = System.Drawing.Color.Teal;
            this.cmdTable.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.cmdTable.Image = ((System.Drawing.Image)(resources.GetObject("cmdTable.Image")));
            this.cmdTable.ImageAlign = System.Drawing.ContentAlignment.TopCenter;
            this.cmdTable.Location = new System.Drawing.Point(35, 249);
            this.cmdTable.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.cmdTable.Name = "cmdTable";
            this.cmdTable.Size = new System.Drawing.Size(73, 27);
            this.cmdTable.TabIndex = 9;
            this.cmdTable.TabStop = false;
            this.cmdTable.Text = "Table";
            this.cmdTable.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.cmdTable.UseVisualStyleBackColor = true;
            this.cmdTable.Click += new System.EventHandler(this.cmdTable_Click);
            // 
            // tabPage2
            // 
            this.tabPage2.Controls.Add(this.cmdClearFilter);
            this.tabPage2.Controls.Add(this.cmdRange);
            this.tabPage2.Controls.Add(this.cmdCOffset);
            this.tabPage2.Controls.Add(this.cmdOffset);
            this.tabPage2.Controls.Add(this.cmdCWindow);
            this.tabPage2.Controls.Add(this.cmdRangeCancel);
            this.tabPage2.Controls.Add(this.cmdWindow);
            this.tabPage2.Font = new System.Drawing.Font("Segoe UI", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.tabPage2.Location = new System.Drawing.Point(4, 24);
            this.tabPage2.Name = "tabPage2";
            this.tabPage2.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage2.Size = new System.Drawing.Size(231, 283);
            this.tabPage2.TabIndex = 1;
            this.tabPage2.Text = "Filter";
            this.tabPage2.UseVisualStyleBackColor = true;
            // 
            // cmdClearFilter
            // 
            this.cmdClearFilter.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.cmdClearFilter.BackColor = System.Drawing.Color.Transparent;
            this.cmdClearFilter.FlatAppearance.BorderColor = System.Drawing.Color.Teal;
            this.cmdClearFilter.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.cmdClearFilter.Font = new System.Drawing.Font("Segoe UI", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.cmdClearFilter.Image = ((System.Drawing.Image)(resources.GetObject("cmdClearFilter.Image")));
            this.cmdClearFilter.ImageAlign = System.Drawing.ContentAlignment.TopCenter;
            this.cmdClearFilter.Location = new System.Drawing.Point(123, 117);
            this.cmdClearFilter.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.cmdClearFilter.Name = "cmdClearFilter";
            this.cmdClearFilter.Size = new System.Drawing.Size(99, 27);
            this.cmdClearFilter.TabIndex = 2;
            this.cmdClearFilter.TabStop = false;
            this.cmdClearFilter.Tag = "";
            this.cmdClearFilter.Text = "Clear Filter";
            this.cmdClearFilter.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.cmdClearFilter.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.cmdClearFilter.UseVisualStyleBackColor = false;
            this.cmdClearFilter.Click += new System.EventHandler(this.cmdClearFilter_Click);
            // 
            // cmdRange
            // 
            this.cmdRange.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.cmdRange.FlatAppearance.BorderColor = System.Drawing.Color.Teal;
            this.cmdRange.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.cmdRange.Image = ((System.Drawing.Image)(resources.GetObject("cmdRange.Image")));
            this.cmdRange.ImageAlign = System.Drawing.ContentAlignment.TopCenter;
            this.cmdRange.Location = new System.Drawing.Point(6, 26);
            this.cmdRange.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.cmdRange.Name = "cmdRange";
            this.cmdRange.Size = new System.Drawing.Size(217, 27);
            this.cmdRange.TabIndex = 0;
            this.cmdRange.TabStop = false;
            this.cmdRange.Text = "Start Selection";
            this.cmdRange.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.cmdRange.UseVisualStyleBackColor = true;
            this.cmdRange.Click += new System.EventHandler(this.cmdRange_Click);
            // 
            // cmdCOffset
            // 
            this.cmdCOffset.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.cmdCOffset.FlatAppearance.BorderColor = System.Drawing.Color.Teal;
            this.cmdCOffset.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.cmdCOffset.Image = ((System.Drawing.Image)(resources.GetObject("cmdCOffset.Image")));
            this.cmdCOffset.ImageAlign = System.Drawing.ContentAlignment.TopCenter;
            this.cmdCOffset.Location = new System.Drawing.Point(123, 208);
            this.cmdCOffset.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.cmdCOffset.Name = "cmdCOffset";
            this.cmdCOffset.Size = new System.Drawing.Size(100, 27);
            this.cmdCOffset.TabIndex = 6;
            this.cmdCOffset.TabStop = false;
            this.cmdCOffset.Text = "COffset";
            this.cmdCOffset.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.cmdCOffset.UseVisualStyleBackColor = true;
            this.cmdCOffset.Click += new System.EventHandler(this.cmdCOffset_Click);
            // 
            // cmdOffset
            // 
            this.cmdOffset.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.cmdOffset.FlatAppearance.BorderColor = System.Drawing.Color.Teal;
            this.cmdOffset.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.cmdOffset.Image = ((System.Drawing.Image)(resources.GetObject("cmdOffset.Image")));
            this.cmdOffset.ImageAlign = System.Drawing.ContentAlignment.TopCenter;
            this.cmdOffset.Location = new System.Drawing.Point(123, 167);
            this.cmdOffset.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.cmdOffset.Name = "cmdOffset";
            this.cmdOffset.Size = new System.Drawing.Size(100, 27);
            this.cmdOffset.TabIndex = 4;
            this.cmdOffset.TabStop = false;
            this.cmdOffset.Text = "Offset";
            this.cmdOffset.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.cmdOffset.UseVisualStyleBackColor = true;
            this.cmdOffset.Click += new System.EventHandler(this.cmdOffset_Click);
            // 
            // cmdCWindow
            // 
            this.cmdCWindow.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.cmdCWindow.FlatAppearance.BorderColor = System.Drawing.Color.Teal;
            this.cmdCWindow.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.cmdCWindow.Image = ((System.Drawing.Image)(resources.GetObject("cmdCWindow.Image")));
            this.cmdCWindow.ImageAlign = System.Drawing.ContentAlignment.TopCenter;
            this.cmdCWindow.Location = new System.Drawing.Point(6, 208);
            this.cmdCWindow.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.cmdCWindow.Name = "cmdCWindow";
            this.cmdCWindow.Size = new System.Drawing.Size(100, 27);
            this.cmdCWindow.TabIndex = 5;
            this.cmdCWindow.TabStop = false;
            this.cmdCWindow.Text = "CWindow";
            this.cmdCWindow.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.cmdCWindow.UseVisualStyleBackColor = true;
            this.cmdCWindow.Click += new System.EventHandler(this.cmdCWindow_Click);
            // 
            // cmdRangeCancel
            // 
            this.cmdRangeCancel.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.cmdRangeCancel.FlatAppearance.BorderColor = System.Drawing.Color.Teal;
            this.cmdRangeCancel.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.cmdRangeCancel.Image = ((System.Drawing.Image)(resources.GetObject("cmdRangeCancel.Image")));
            this.cmdRangeCancel.ImageAlign = System.Drawing.ContentAlignment.TopCenter;
            this.cmdRangeCancel.Location = new System.Drawing.Point(6, 68);
            this.cmdRangeCancel.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.cmdRangeCancel.Name = "cmdRangeCancel";
            this.cmdRangeCancel.Size = new System.Drawing.Size(217, 27);
            this.cmdRangeCancel.TabIndex = 1;
            this.cmdRangeCancel.TabStop = false;
            this.cmdRangeCancel.Text = "Cancel Selection";
            this.cmdRangeCancel.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.cmdRangeCancel.UseVisualStyleBackColor = true;
            this.cmdRangeCancel.Visible = false;
            this.cmdRangeCancel.Click += new System.EventHandler(this.cmdRangeCancel_Click);
            // 
            // cmdWindow
            // 
            this.cmdWindow.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.cmdWindow.FlatAppearance.BorderColor = System.Drawing.Color.Teal;
            this.cmdWindow.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.cmdWindow.Image = ((System.Drawing.Image)(resources.GetObject("cmdWindow.Image")));
            this.cmdWindow.ImageAlign = System.Drawing.ContentAlignment.TopCenter;
            this.cmdWindow.Location = new System.Drawing.Point(6, 167);
            this.cmdWindow.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.cmdWindow.Name = "cmdWindow";
            this.cmdWindow.Size = new System.Drawing.Size(100, 27);
            this.cmdWindow.TabIndex = 3;
            this.cmdWindow.TabStop = false;
            this.cmdWindow.Text = "Window";
            this.cmdWindow.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.cmdWindow.UseVisualStyleBackColor = true;
            this.cmdWindow.Click += new System.EventHandler(this.cmdWindow_Click);
            // 
            // tabPage4
            // 
            this.tabPage4.Controls.Add(this.label12);
            this.tabPage4.Controls.Add(this.label11);
            this.tabPage4.Controls.Add(this.txtLineDeviation);
            this.tabPage4.Controls.Add(this.chkRemoveBlankLines);
            this.tabPage4.Controls.Add(this.chkTrimSpaces);
            this.tabPage4.Controls.Add(this.radioGeometricSpaced);
            this.tabPage4.Controls.Add(this.radioTokenOrder);
            this.tabPage4.Controls.Add(this.radioGeometricCompact);
            this.tabPage4.Controls.Add(this.cmdText);
            this.tabPage4.Font = new System.Drawing.Font("Segoe UI", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.tabPage4.Location = new System.Drawing.Point(4, 24);
            this.tabPage4.Name = "tabPage4";
            this.tabPage4.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage4.Size = new System.Drawing.Size(231, 283);
            this.tabPage4.TabIndex = 3;
            this.tabPage4.Text = "Text";
            this.tabPage4.UseVisualStyleBackColor = true;
            // 
            // label12
            // 
            this.label12.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.label12.AutoSize = true;
            this.label12.Location = new System.Drawing.Point(9, 18);
            this.label12.Name = "label12";
            this.label12.Size = new System.Drawing.Size(85, 17);
            this.label12.TabIndex = 0;
            this.label12.Text = "Text Position:";
            // 
            // label11
            // 
            this.label11.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.label11.AutoSize = true;
            this.label11.Location = new System.Drawing.Point(44, 171);
            this.label11.Name = "label11";
            this.label11.Size = new System.Drawing.Size(92, 17);
            this.label11.TabIndex = 63;
            this.label11.Text = "Line Deviation:";
            // 
            // txtLineDeviation
            // 
            this.txtLineDeviation.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.txtLineDeviation.Location = new System.Drawing.Point(140, 168);
            this.txtLineDeviation.Multiline = true;
            this.txtLineDeviation.Name = "txtLineDeviation";
            this.txtLineDeviation.Size = new System.Drawing.Size(64, 25);
            this.txtLineDeviation.TabIndex = 6;
            this.txtLineDeviation.Text = "5";
            // 
            // chkRemoveBlankLines
            // 
            this.chkRemoveBlankLines.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.chkRemoveBlankLines.AutoSize = true;
            this.chkRemoveBlankLines.Checked = true;
            this.chkRemoveBlankLines.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkRemoveBlankLines.Location = new System.Drawing.Point(13, 117);
            this.chkRemoveBlankLines.Name = "chkRemoveBlankLines";
            this.chkRemoveBlankLines.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.chkRemoveBlankLines.Size = new System.Drawing.Size(141, 21);
            this.chkRemoveBlankLines.TabIndex = 4;
            this.chkRemoveBlankLines.Text = "Remove Blank Lines";
            this.chkRemoveBlankLines.UseVisualStyleBackColor = true;
            // 
            // chkTrimSpaces
            // 
            this.chkTrimSpaces.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.chkTrimSpaces.AutoSize = true;
            this.chkTrimSpaces.Checked = true;
            this.chkTrimSpaces.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkTrimSpaces.Location = new System.Drawing.Point(57, 140);
            this.chkTrimSpaces.Name = "chkTrimSpaces";
            this.chkTrimSpaces.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.chkTrimSpaces.Size = new System.Drawing.Size(98, 21);
            this.chkTrimSpaces.TabIndex = 5;
            this.chkTrimSpaces.Text = "Trim Spaces";
            this.chkTrimSpaces.UseVisualStyleBackColor = true;
            // 
            // radioGeometricSpaced
            // 
            this.radioGeometricSpaced.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.radioGeometricSpaced.AutoSize = true;
            this.radioGeometricSpaced.Location = new System.Drawing.Point(68, 62);
            this.radioGeometricSpaced.Name = "radioGeometricSpaced";
            this.radioGeometricSpaced.Size = new System.Drawing.Size(138, 21);
            this.radioGeometricSpaced.TabIndex = 2;
            this.radioGeometricSpaced.Text = "Geometric- Spaced";
            this.radioGeometricSpaced.UseVisualStyleBackColor = true;
            // 
            // radioTokenOrder
            // 
            this.radioTokenOrder.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.radioTokenOrder.AutoSize = true;
            this.radioTokenOrder.Location = new System.Drawing.Point(68, 85);
            this.radioTokenOrder.Name = "radioTokenOrder";
            this.radioTokenOrder.Size = new System.Drawing.Size(100, 21);
            this.radioTokenOrder.TabIndex = 3;
            this.radioTokenOrder.Text = "Token Order";
            this.radioTokenOrder.UseVisualStyleBackColor = true;
            // 
            // radioGeometricCompact
            // 
            this.radioGeometricCompact.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.radioGeometricCompact.AutoSize = true;
            this.radioGeometricCompact.Checked = true;
            this.radioGeometricCompact.Location = new System.Drawing.Point(68, 39);
            this.radioGeometricCompact.Name = "radioGeometricCompact";
            this.radioGeometricCompact.Size = new System.Drawing.Size(151, 21);
            this.radioGeometricCompact.TabIndex = 1;
            this.radioGeometricCompact.TabStop = true;
            this.radioGeometricCompact.Text = "Geometric - Compact";
            this.radioGeometricCompact.UseVisualStyleBackColor = true;
            // 
            // cmdText
            // 
            this.cmdText.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.cmdText.FlatAppearance.BorderColor = System.Drawing.Color.Teal;
            this.cmdText.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.cmdText.Image = ((System.Drawing.Image)(resources.GetObject("cmdText.Image")));
            this.cmdText.ImageAlign = System.Drawing.ContentAlignment.TopCenter;
            this.cmdText.Location = new System.Drawing.Point(60, 218);
            this.cmdText.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.cmdText.Name = "cmdText";
            this.cmdText.Size = new System.Drawing.Size(114, 27);
            this.cmdText.TabIndex = 7;
            this.cmdText.TabStop = false;
            this.cmdText.Text = "  Extract Text";
            this.cmdText.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.cmdText.UseVisualStyleBackColor = true;
            this.cmdText.Click += new System.EventHandler(this.cmdText_Click);
            // 
            // tabPage5
            // 
            this.tabPage5.Controls.Add(this.cmdSectionByFont);
            this.tabPage5.Controls.Add(this.cmdClearSections);
            this.tabPage5.Controls.Add(this.cmdViewSections);
            this.tabPage5.Location = new System.Drawing.Point(4, 24);
            this.tabPage5.Name = "tabPage5";
            this.tabPage5.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage5.Size = new System.Drawing.Size(231, 283);
            this.tabPage5.TabIndex = 4;
            this.tabPage5.Text = "Sections";
            this.tabPage5.UseVisualStyleBackColor = true;
            // 
            // cmdSectionByFont
            // 
            this.cmdSectionByFont.FlatAppearance.BorderColor = System.Drawing.Color.Teal;
            this.cmdSectionByFont.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.cmdSectionByFont.Font = new System.Drawing.Font("Segoe UI", 9.75F);
            this.cmdSectionByFont.Image = ((System.Drawing.Image)(resources.GetObject("cmdSectionByFont.Image")));
            this.cmdSectionByFont.ImageAlign = System.Drawing.ContentAlignment.TopCenter;
            this.cmdSectionByFont.Location = new System.Drawing.Point(34, 120);
            this.cmdSectionByFont.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.cmdSectionByFont.Name = "cmdSectionByFont";
            this.cmdSectionByFont.Size = new System.Drawing.Size(138, 27);
            this.cmdSectionByFont.TabIndex = 1;
            this.cmdSectionByFont.TabStop = false;
            this.cmdSectionByFont.Text = "Split (Default)";
            this.cmdSectionByFont.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.cmdSectionByFont.UseVisualStyleBackColor = true;
            this.cmdSectionByFont.Click += new System.EventHandler(this.cmdSectionByFont_Click);
            // 
            // cmdClearSections
            // 
            this.cmdClearSections.BackColor = System.Drawing.Color.Transparent;
            this.cmdClearSections.FlatAppearance.BorderColor = System.Drawing.Color.Teal;
            this.cmdClearSections.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.cmdClearSections.Font = new System.Drawing.Font("Segoe UI", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.cmdClearSections.Image = ((System.Drawing.Image)(resources.GetObject("cmdClearSections.Image")));
            this.cmdClearSections.ImageAlign = System.Drawing.ContentAlignment.TopCenter;
            this.cmdClearSections.Location = new System.Drawing.Point(34, 166);
            this.cmdClearSections.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.cmdClearSections.Name = "cmdClearSections";
            this.cmdClearSections.Size = new System.Drawing.Size(138, 27);
            this.cmdClearSections.TabIndex = 2;
            this.cmdClearSections.TabStop = false;
            this.cmdClearSections.Tag = "";
            this.cmdClearSections.Text = "Clear Sections";
            this.cmdClearSections.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.cmdClearSections.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.cmdClearSections.UseVisualStyleBackColor = false;
            this.cmdClearSections.Click += new System.EventHandler(this.cmdClearSections_Click);
            // 
            // cmdViewSections
            // 
            this.cmdViewSections.FlatAppearance.BorderColor = System.Drawing.Color.Teal;
            this.cmdViewSections.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.cmdViewSections.Font = new System.Drawing.Font("Segoe UI", 9.75F);
            this.cmdViewSections.Image = ((System.Drawing.Image)(resources.GetObject("cmdViewSections.Image")));
            this.cmdViewSections.ImageAlign = System.Drawing.ContentAlignment.TopCenter;
            this.cmdViewSections.Location = new System.Drawing.Point(34, 39);
            this.cmdViewSections.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.cmdViewSections.Name = "cmdViewSections";
            this.cmdViewSections.Size = new System.Drawing.Size(138, 27);
            this.cmdViewSections.TabIndex = 0;
            this.cmdViewSections.TabStop = false;
            this.cmdViewSections.Text = "View Sections List";
            this.cmdViewSections.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.cmdViewSections.UseVisualStyleBackColor = true;
            this.cmdViewSections.Click += new System.EventHandler(this.cmdViewSections_Click);
            // 
            // txtCode
            // 
            this.txtCode.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtCode.AutoCompleteBracketsList = new char[] {
        '(',
        ')',
        '{',
        '}',
        '[',
        ']',
        '\"',
        '\"',
        '\'',
        '\''};
            this.txtCode.AutoIndentCharsPatterns = "\r\n^\\s*[\\w\\.]+(\\s\\w+)?\\s*(?<range>=)\\s*(?<range>[^;]+);\r\n^\\s*(case|default)\\s*[^:]*(?<range>:)\\s*(?<range>[^;]+);\r\n";
            this.txtCode.AutoScrollMinSize = new System.Drawing.Size(0, 17);
            this.txtCode.BackBrush = null;
            this.txtCode.BracketsHighlightStrategy = FastColoredTextBoxNS.BracketsHighlightStrategy.Strategy2;
            this.txtCode.CharHeight = 17;
            this.txtCode.CharWidth = 8;
            this.txtCode.Cursor = System.Windows.Forms.Cursors.IBeam;
            this.txtCode.DisabledColor = System.Drawing.Color.FromArgb(((int)(((byte)(100)))), ((int)(((byte)(180)))), ((int)(((byte)(180)))), ((int)(((byte)(180)))));
            this.txtCode.Font = new System.Drawing.Font("Consolas", 11.25F);
            this.txtCode.IsReplaceMode = false;
            this.txtCode.Language = FastColoredTextBoxNS.Language.CSharp;
            this.txtCode.LeftBracket = '(';
            this.txtCode.LeftBracket2 = '{';
            this.txtCode.Location = new System.Drawing.Point(0, 312);
            this.txtCode.Name = "txtCode";
            this.txtCode.Paddings = new System.Windows.Forms.Padding(0);
            this.txtCode.RightBracket = ')';
            this.txtCode.RightBracket2 = '}';
            this.txtCode.SelectionColor = System.Drawing.Color.FromArgb(((int)(((byte)(60)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(255)))));
            this.txtCode.ServiceColors = ((FastColoredTextBoxNS.ServiceColors)(resources.GetObject("txtCode.ServiceColors")));
            this.txtCode.ShowLineNumbers = false;
            this.txtCode.Size = new System.Drawing.Size(237, 83);
            this.txtCode.TabIndex = 0;
            this.txtCode.WordWrap = true;
            this.txtCode.WordWrapIndent = 2;
            this.txtCode.Zoom = 100;
            // 
            // cmdApplyToDefinition
            // 
            this.cmdApplyToDefinition.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.cmdApplyToDefinition.FlatAppearance.BorderColor = System.Drawing.Color.Teal;
            this.cmdApplyToDefinition.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.cmdApplyToDefinition.Image = ((System.Drawing.Image)(resources.GetObject("cmdApplyToDefinition.Image")));
            this.cmdApplyToDefinition.ImageAlign = System.Drawing.ContentAlignment.TopCenter;
            this.cmdApplyToDefinition.Location = new System.Drawing.Point(37, 404);
            this.cmdApplyToDefinition.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.cmdApplyToDefinition.Name = "cmdApplyToDefinition";
            this.cmdApplyToDefinition.Size = new System.Drawing.Size(164, 30);
            this.cmdApplyToDefinition.TabIndex = 0;
            this.cmdApplyToDefinition.TabStop = false;
            this.cmdApplyToDefinition.Text = "Insert into definition";
            this.cmdApplyToDefinition.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.cmdApplyToDefinition.UseVisualStyleBackColor = true;
            this.cmdApplyToDefinition.Click += new System.EventHandler(this.cmdApplyToDefinition_Click);
            // 
            // chkKeepPosition
            // 
            this.chkKeepPosition.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.chkKeepPosition.AutoSize = true;
            this.chkKeepPosition.Checked = true;
            this.chkKeepPosition.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkKeepPosition.Location = new System.Drawing.Point(98, 153);
            this.chkKeepPosition.Name = "chkKeepPosition";
            this.chkKeepPosition.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.chkKeepPosition.Size = new System.Drawing.Size(107, 21);
            this.chkKeepPosition.TabIndex = 66;
            this.chkKeepPosition.Text = "Keep Position";
            this.chkKeepPosition.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.toolTip1.SetToolTip(this.chkKeepPosition, "Table extends on multiple pages and have identical header on each one");
            this.chkKeepPosition.UseVisualStyleBackColor = true;
            // 
            // frmPaneToolbox
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(237, 437);
            this.Controls.Add(this.txtCode);
            this.Controls.Add(this.cmdApplyToDefinition);
            this.Controls.Add(this.tabControl2);
            this.Font = new System.Drawing.Font("Segoe UI", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Name = "frmPaneToolbox";
            this.Text = "Toolbox";
            this.Load += new System.EventHandler(this.frmPaneToolbox_Load);
            this.tabControl2.ResumeLayout(false);
            this.tabPage1.ResumeLayout(false);
            this.tabPage1.PerformLayout();
            this.tabPage3.ResumeLayout(false);
            this.tabPage3.PerformLayout();
            this.tabPage2.ResumeLayout(false);
            this.tabPage4.ResumeLayout(false);
            this.tabPage4.PerformLayout();
            this.tabPage5.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.txtCode)).EndInit();
            this.ResumeLayout(false);

        }

        private System.Windows.Forms.TabPage tabPage1;
        private System.Windows.Forms.TextBox txtFind;
        private System.Windows.Forms.Button cmdFind;
        private System.Windows.Forms.Button cmdLeft;
        private System.Windows.Forms.Button cmdLower;
        private System.Windows.Forms.Button cmdReset;
        private System.Windows.Forms.Button cmdHigher;
        private System.Windows.Forms.Button cmdBelow;
        private System.Windows.Forms.Button cmdAbove;
        private System.Windows.Forms.Button cmdFindRegex;
        private System.Windows.Forms.Button cmdRight;
        private System.Windows.Forms.Button cmdFindPrev;
        private System.Windows.Forms.TabPage tabPage3;
        private System.Windows.Forms.Button cmdClearBorders;
        private System.Windows.Forms.Label label10;
        private System.Windows.Forms.TextBox txtMaxRowHeight;
        private System.Windows.Forms.Label label9;
        private System.Windows.Forms.CheckBox chkIncludeUnmatchedCells;
        private System.Windows.Forms.CheckBox chkHeaderSeparatedByLine;
        private System.Windows.Forms.CheckBox chkColumnsSeparatedByLines;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.CheckBox chkMultPage;
        private System.Windows.Forms.TextBox txtWhiteSpaceLimit;
        private System.Windows.Forms.Button cmdGrid;
        private System.Windows.Forms.Button cmdTable;
        private System.Windows.Forms.TabPage tabPage2;
        private System.Windows.Forms.Button cmdClearFilter;
        private System.Windows.Forms.Button cmdRange;
        private System.Windows.Forms.Button cmdCOffset;
        private System.Windows.Forms.Button cmdOffset;
        private System.Windows.Forms.Button cmdCWindow;
        private System.Windows.Forms.Button cmdRangeCancel;
        private System.Windows.Forms.Button cmdWindow;
        private System.Windows.Forms.TabPage tabPage4;
        private System.Windows.Forms.Label label12;
        private System.Windows.Forms.Label label11;
        private System.Windows.Forms.TextBox txtLineDeviation;
        private System.Windows.Forms.CheckBox chkRemoveBlankLines;
        private System.Windows.Forms.CheckBox chkTrimSpaces;
        private System.Windows.Forms.RadioButton radioGeometricSpaced;
        private System.Windows.Forms.RadioButton radioTokenOrder;
        private System.Windows.Forms.RadioButton radioGeometricCompact;
        private System.Windows.Forms.Button cmdText;
        private FastColoredTextBoxNS.FastColoredTextBox txtCode;
        private System.Windows.Forms.Button cmdApplyToDefinition;
        public System.Windows.Forms.TabControl tabControl2;
        public System.Windows.Forms.TextBox txtColumnBorders;
        private System.Windows.Forms.CheckBox chkRowsSeparatedByLines;
        private System.Windows.Forms.ToolTip toolTip1;
        private System.Windows.Forms.TabPage tabPage5;
        private System.Windows.Forms.Button cmdViewSections;
        private System.Windows.Forms.Button cmdClearSections;
        private System.Windows.Forms.Button cmdSectionByFont;
        private System.Windows.Forms.CheckBox chkKeepPosition;
    }
}
