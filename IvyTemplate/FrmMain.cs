/*
 * Runs the main window of a template editor. On load it builds a docking layout of panes that all
 * share one EditorModel, routes template-tree selection to the properties, code and validation
 * panes, and docks a preview panel each time the model reports a newly opened document. Documents
 * arrive through the open dialog or by drag-and-drop, are routed by file extension to the
 * Open*File wrappers, and any error is either shown or rethrown depending on
 * Program.InteractiveMode. Library files go through AskToSave and then OpenLibrary, and the name
 * "noname.tl" marks a library that has no path yet. The unsaved-changes flag lives in the model;
 * it is cleared on load, on a successful save or open, and on New, and it is checked before a
 * library is replaced or the form closes.
 */
#region Using directives

using SytaNix;

using IvyTemplateLib;

using System.IO;
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Data;
using System.Windows.Forms;

using WeifenLuo.WinFormsUI.Docking;

#endregion

namespace IvyTemplate
{
    public partial class frmMain : Form
    {
        public PreviewPanel previewPanel;

        /// <summary>
        /// Docked panes created in frmMain_Load. All of them except tokenProperties receive the
        /// shared model; tokenProperties is instead refreshed through model.TokenSelected.
        /// </summary>
        public frmPaneTokenInfo tokenProperties;
        public frmPaneToolbox toolbox;
        public frmPaneTemplateExplorer templateTree;
        public frmPanePropertiesContainer templateProperties;
        public frmPaneFieldCode templatePropertiesCode;
        public frmPaneFieldValidation templatePropertiesValidation;

        /// <summary>
        /// Created in frmMain_Load rather than in the designer; it hosts every pane and every
        /// preview panel, which are shown as document tabs.
        /// </summary>
        private DockPanel dockPanel;

        /// <summary>
        /// The single model shared by this form and every pane for the form's whole life. New, Open
        /// and Load replace the library inside it, not the model itself.
        /// </summary>
        private EditorModel model = new EditorModel();
        /// <summary>
        /// Reads and writes the flag stored in the model, so any code holding the model sees and
        /// sets the same value that AskToSave checks.
        /// </summary>
        private bool templateChanged
        {
            get { return model.templateChanged; }
            set { model.templateChanged = value; }
        }

        public frmMain()
        {
            InitializeComponent();
            // The docking panel is added later, in frmMain_Load, once the model events are wired.
            IsMdiContainer = true;
        }

        private void frmMain_Load(object sender, EventArgs e)
        {
            TemplateLibrary.Warmup();

            WindowState = FormWindowState.Maximized;
            // Subscribed before any document can be opened. Each of the three preview panel kinds
            // raises its own event and has its own handler below.
            model.DocumentAdded += new EditorModel.DocumentAddedHandler(model_DocumentAdded);
            model.DocumentAddedDs += new EditorModel.DocumentAddedHandlerDs(model_DocumentAddedDs);
            model.DocumentAddedString += new EditorModel.DocumentAddedHandlerString(model_DocumentAddedString);
            templateChanged=false;
            dockPanel = new DockPanel()
            {
                Dock = DockStyle.Fill
            };
            Controls.Add(dockPanel);
            // Docking lays out the front-most control last, so bringing the Fill control to the
            // front makes it take only the space left by the menu, tool and status strips instead
            // of covering them.
            dockPanel.BringToFront();
            dockPanel.Theme = new VS2015BlueTheme();
            dockPanel.Theme.Extender.FloatWindowFactory = new CustomFloatWindowFactory();

            // No pane in this layout can be closed by the user, because each one sets both
            // close-button properties to false.
            templateTree = new frmPaneTemplateExplorer()
            {
                model = model,
                CloseButton = false,
                CloseButtonVisible = false
            };

            templateProperties = new frmPanePropertiesContainer();
            templateProperties.model = model;
            // A single selection change in the tree fans out to the properties, code and
            // validation panes. In the other direction, an ItemChanged in the properties pane
            // refreshes the tree.
            templateTree.tv1.SelectionChanged += new EventHandler(templateProperties.tv1_SelectionChanged);
            templateProperties.ItemChanged += new frmPanePropertiesContainer.ItemChangedHandler(templateTree.Refresh);
            templateProperties.CloseButton = false;
            templateProperties.CloseButtonVisible = false;

            templatePropertiesCode = new frmPaneFieldCode()
            {
                model = model
            };
            templateTree.tv1.SelectionChanged += new EventHandler(templatePropertiesCode.tv1_SelectionChanged);

            templatePropertiesCode.CloseButton = false;
            templatePropertiesCode.CloseButtonVisible = false;


            templatePropertiesValidation = new frmPaneFieldValidation()
            {
                model = model
            };
            templateTree.tv1.SelectionChanged += new EventHandler(templatePropertiesValidation.tv1_SelectionChanged);

            templatePropertiesValidation.CloseButton = false;
            templatePropertiesValidation.CloseButtonVisible = false;

            toolbox = new frmPaneToolbox()
            {
                model = model
            };
            model.PreviewPanelSelected += Model_PreviewPanelSelected;
            model.PreviewPanelDsSelected += Model_PreviewPanelDsSelected;
            model.PreviewPanelStringSelected += Model_PreviewPanelStringSelected;
            toolbox.CloseButton = false;
            toolbox.CloseButtonVisible = false;
            // Definitions inserted from the toolbox go into the code pane, so the code pane must
            // exist before this subscription is made.
            toolbox.DefinitionInsert += new frmPaneToolbox.DefinitionInsertEventHandler(templatePropertiesCode.InsertDefinition);

            tokenProperties = new frmPaneTokenInfo();
            model.TokenSelected += new EditorModel.TokenEventHandler(tokenProperties.RefreshProperties);
            tokenProperties.CloseButton = false;
            tokenProperties.CloseButtonVisible = false;

            // The docking library reads values above 1 as pixel sizes, so the left dock is 350
            // wide, the right dock is 270 wide and the bottom dock is 65 high.
            dockPanel.DockLeftPortion = 350;
            dockPanel.DockRightPortion = 270;
            dockPanel.DockBottomPortion = 65;
            dockPanel.UpdateDockWindowZOrder(DockStyle.Bottom, false);

            // Every Show call that takes a Pane splits that pane, so the order matters. Validation
            // and code share the left dock. The tree is split off the top half of the code pane,
            // and the properties pane is split off the bottom 30% of the tree pane.
            templatePropertiesValidation.Show(dockPanel, DockState.DockLeft);
            templatePropertiesCode.Show(dockPanel, DockState.DockLeft);
            templateTree.Show(templatePropertiesCode.Pane, DockAlignment.Top, 0.5);
            templateProperties.Show(templateTree.Pane, DockAlignment.Bottom, 0.3);
            templatePropertiesCode.Pane.SetNestedDockingProportion(0.1);

            // The right-hand panes are placed first so that their layout exists, and then hidden.
            // Model_PreviewPanelSelected shows them again in the same place.
            tokenProperties.Show(dockPanel, DockState.DockRight);
            toolbox.Show(tokenProperties.Pane, DockAlignment.Bottom, 0.675);
            tokenProperties.Hide();
            toolbox.Hide();

            // Rebinds bsTemplates whenever the model's library is replaced. It is wired before
            // initTemplates so that the first library is bound as well.
            model.TemplateLibraryChanged += () => bsTemplates.DataSource = model.templateLibrary.Templates;
            bsTemplates.PositionChanged += bsTemplates_PositionChanged;
            initTemplates();
        }

        /// <summary>
        /// Selects in the template explorer the template that bsTemplates points at.
        /// </summary>
        private void bsTemplates_PositionChanged(object sender, EventArgs e)
        {
            // Position is -1 when the list is empty, and in that case nothing is selected.
            if (bsTemplates.Position < 0 || bsTemplates.Position >= bsTemplates.Count)
            {
                return;
            }
            // Rows are matched by reference to the bound template. With no break in the loop, the
            // last matching row becomes the one selected.
            for (int i = 0; i < templateTree.tv1.Items.Count; i++)
            {
                var item = ((BrightIdeasSoftware.OLVListItem)templateTree.tv1.Items[i]).RowObject as TreeItem;
                if (item != null && item.ItemType == TreeItemType.Template && item.Template == bsTemplates[bsTemplates.Position])
                {
                    templateTree.tv1.SelectedIndex = i;
                }
            }
        }

        private void Model_PreviewPanelSelected(PreviewPanel previewPanel)
        {
            // Only the PreviewPanel kind brings back the token and toolbox panes. The data-set and
            // string kinds hide them.
            tokenProperties.Show();
            toolbox.Show();
            toolbox.RefreshHistory();
        }

        private void Model_PreviewPanelDsSelected(PreviewPanelDs previewPanel)
        {
            tokenProperties.Hide();
            toolbox.Hide();
        }

        private void Model_PreviewPanelStringSelected(PreviewPanelString previewPanel)
        {
            tokenProperties.Hide();
            toolbox.Hide();
        }


        public void OpenPdfFile(string filename)
        {
            // The cursor is restored in finally, both after success and after a rethrow. In
            // interactive mode the error becomes a message box and the caller carries on;
            // otherwise the exception propagates to the caller.
            this.Cursor = Cursors.WaitCursor;
            try
            {
                model.OpenPdfFile(filename);
            }
            catch (Exception ex)
            {
                if (Program.InteractiveMode)
                {
                    MessageBox.Show("Error: " + ex.Message);
                }
                else
                {
                    throw;
                }
            }
            finally
            {
                this.Cursor = Cursors.Default;
            }
        }

        public void OpenIpbFile(string filename)
        {
            // Uses the same error pattern as OpenPdfFile, but for .ipb files.
            this.Cursor = Cursors.WaitCursor;
            try
            {
                model.OpenIpbFile(filename);
            }
            catch (Exception ex)
            {
                if (Program.InteractiveMode)
                {
                    MessageBox.Show("Error: " + ex.Message);
                }
                else
                {
                    throw;
                }
            }
            finally
            {
                this.Cursor = Cursors.Default;
            }
        }

        public void OpenXlFile(string filename)
        {
            // Uses the same error pattern as OpenPdfFile, and is used for spreadsheet and CSV
            // extensions.
            this.Cursor = Cursors.WaitCursor;
            try
            {
                model.OpenXlFile(filename);
            }
            catch (Exception ex)
            {
                if (Program.InteractiveMode)
                {
                    MessageBox.Show("Error: " + ex.Message);
                }
                else
                {
                    throw;
                }
            }
            finally
            {
                this.Cursor = Cursors.Default;
            }
        }

        public void OpenTextFile(string filename)
        {
            // Uses the same error pattern as OpenPdfFile, and is used for text, markup and JSON
            // extensions.
            this.Cursor = Cursors.WaitCursor;
            try
            {
                model.OpenTextFile(filename);
             
             }
            catch (Exception ex)
            {
                if (Program.InteractiveMode)
                {
                    MessageBox.Show("Error: " + ex.Message);
                }
                else
                {
                    throw;
                }
            }
            finally
            {
                this.Cursor = Cursors.Default;
            }
        }

        private void exitToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Shared by the Exit menu item. Closing the main form also ends the application
            // through frmMain_FormClosed.
            Application.Exit();
        }

        private void frmMain_FormClosed(object sender, FormClosedEventArgs e)
        {
            Application.Exit();
        }

        private void openDocumentToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Cursor = Cursors.WaitCursor;
            // Lets the wait cursor paint before the modal dialog opens.
            Application.DoEvents();
            try
            {

                DialogResult res = openPdfDialog.ShowDialog();
                if (res != DialogResult.Cancel)
                {
                    // The dialog allows multiple selection, so several files of mixed types can be
                    // opened in one go, in the order the dialog returns them.
                    foreach (string filename in openPdfDialog.FileNames)
                    {
                        // Extensions are compared in lower case, so ".PDF" also matches. The first
                        // branch that matches wins, and a library file (.tl) is not accepted on
                        // this path.
                        if (filename.ToLower().EndsWith(".pdf"))
                        {
                            OpenPdfFile(filename);
                        }
                        else if (filename.ToLower().EndsWith(".ipb"))
                        {
                            OpenIpbFile(filename);
                        }
                        else if (filename.ToLower().EndsWith(".xls") || filename.ToLower().EndsWith(".xlsx") || filename.ToLower().EndsWith(".xlsb") || filename.ToLower().EndsWith(".xlsm") || filename.ToLower().EndsWith(".csv"))
                        {
                            OpenXlFile(filename);
                        }
                        else if (filename.ToLower().EndsWith(".txt") || filename.ToLower().EndsWith(".htm") || filename.ToLower().EndsWith(".html") || filename.ToLower().EndsWith(".xml") || filename.ToLower().EndsWith(".json"))
                        {
                            OpenTextFile(filename);
                        }
                        else
                        {
                            // An unknown type is only written to the console, and the loop moves
                            // on to the next file.
                            Console.WriteLine("Error: Unrecognized input file type");
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // This catch is reached in non-interactive mode, when an Open*File call rethrows.
                // For example, a bad second PDF out of three stops the loop, shows its message,
                // and the third file is never opened.
                MessageBox.Show("Error: " + ex.Message);
            }
            finally
            {
                Cursor = Cursors.Default;
            }
        }

        private void initTemplates()
        {
            // Builds a fresh library holding one template named "Template1" with SortOrder 1, and
            // then puts it in place of the model's current library.
            TemplateLibrary templateLibrary = new TemplateLibrary(true);
            Template template = new Template();
            template.TemplateName = "Template1";
            template.SortOrder = 1;
            templateLibrary.Templates.Add(template);

            model.templateLibrary = templateLibrary;
        }

        private void model_DocumentAdded(PreviewPanel previewPanel)
        {
            previewPanel.Text = previewPanel.FileName;
            // Each opened document becomes a tab titled with its file name.
            previewPanel.Show(dockPanel, DockState.Document);
            previewPanel.DockStateChanged += new EventHandler(PreviewPanel_DockStateChanged);
            previewPanel.CursorLocationChanged += new PreviewPanel.CursorLocationEventHandler(previewPanel_CursorLocationChanged);
            // Every PDF-style panel shares this form's single context menu, so a click on a token
            // menu item in any panel lands in contextMenuStripToken_ItemClicked.
            previewPanel.contextMenuStripToken = this.contextMenuStripToken;

            // Only this panel kind reports column border changes to the toolbox.
            previewPanel.ColumnBordersChanged += new PreviewPanel.ColumnBordersChangedHandler(toolbox.ColumnBordersChanged);
        }

        private void model_DocumentAddedDs(PreviewPanelDs previewPanel)
        {
            previewPanel.Text = previewPanel.FileName;
            previewPanel.Show(dockPanel, DockState.Document);
            previewPanel.DockStateChanged += new EventHandler(PreviewPanel_DockStateChanged);
            previewPanel.CursorLocationChanged += new PreviewPanelDs.CursorLocationEventHandler(previewPanel_CursorLocationChanged);
            // The data-set panel gets the shared context menu but has no column-border link to the
            // toolbox.
            previewPanel.contextMenuStripToken = this.contextMenuStripToken;
        }

        private void model_DocumentAddedString(PreviewPanelString previewPanel)
        {
            // The string panel gets neither the context menu nor a column-border link; it only
            // reports the cursor location.
            previewPanel.Text = previewPanel.FileName;
            previewPanel.Show(dockPanel, DockState.Document);
            previewPanel.DockStateChanged += new EventHandler(PreviewPanel_DockStateChanged);
            previewPanel.CursorLocationChanged += new PreviewPanelString.CursorLocationEventHandler(previewPanel_CursorLocationChanged);
        }

        private void PreviewPanel_DockStateChanged(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// False when the file dialog is cancelled or the save fails.
        /// </summary>
        private bool SaveLibrary()
        {
            // "noname.tl" is also the default name in saveLibraryDialog, and it means no path has
            // been chosen yet. After the dialog, Filename holds a full path, so it no longer
            // equals the marker and later saves go straight to disk.
            if (model.Filename == "noname.tl")
            {
                DialogResult res = saveLibraryDialog.ShowDialog();
                if (res != DialogResult.OK)
                {
                    return false;
                }
                model.Filename = saveLibraryDialog.FileName;
            }

            try
            {
                TemplateLibrary.SaveTemplateLibrary(model.templateLibrary, model.Filename);
                // On success the title and the flag are updated. On an exception the message is
                // shown, the flag stays set and false is returned, so callers such as AskToSave
                // stop.
                this.Text = Path.GetFileName(model.Filename) + " - Ivy Template Editor";
                templateChanged = false;
                return true;
            }
            catch (Exception ex) { MessageBox.Show(ex.Message); return false; }
        }


        private void openLibraryToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // A refused or failed save leaves the current library open.
            if (!AskToSave())
            {
                return;
            }
            if (model.Filename == "noname.tl")
            {
                // Pre-fills the dialog with only the name of the current file, never its folder.
                // It is left blank for a library that has never been saved.
                openLibraryDialog.FileName = "";
            }
            else
            {
                openLibraryDialog.FileName = Path.GetFileName(model.Filename);
            }
            DialogResult res = openLibraryDialog.ShowDialog();
            if (res == DialogResult.OK)
            {
                OpenLibrary(openLibraryDialog.FileName);
            }
        }

        public void OpenLibrary(string filename)
        {
            try
            {
                // Loaded first, so a file that fails to load leaves the open library's name.
                model.templateLibrary = TemplateLibrary.LoadTemplateLibrary(filename);
                // Filename, the title and the flag are only updated after the load succeeds.
                model.Filename = filename;
                this.Text = Path.GetFileName(filename) + " - Ivy Template Editor";
                templateChanged = false;
            }
            catch (Exception ex)
            {
                if (Program.InteractiveMode)
                {
                    MessageBox.Show("Error: " + ex.Message);
                }
                else
                {
                    // Non-interactive callers receive the load error. For example, in
                    // drag-and-drop it reaches that handler's own catch.
                    throw;
                }
            }
        }

        private void saveToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // The same handler serves the Save menu item and the save toolbar button, and it only
            // prompts for a path while the library is unnamed.
            SaveLibrary();
        }

        private void saveAsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            saveLibraryDialog.FileName = Path.GetFileName(model.Filename);
            DialogResult res = saveLibraryDialog.ShowDialog();
            if (res != DialogResult.OK)
            {
                return;
            }
            // Setting Filename first makes SaveLibrary skip its own prompt. If the save then
            // fails, Filename still holds the newly chosen path.
            model.Filename = saveLibraryDialog.FileName;

            SaveLibrary();
        }


        private void contextMenuStripToken_ItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {
            // Items are told apart by their designer Name, so renaming a menu item breaks the
            // match without any error.
            if (e.ClickedItem.Name == "menuItemFindThis")
            {
                toolbox.FindThis();
            }
            if (e.ClickedItem.Name == "menuItemAuto")
            {
                toolbox.SuggestDefinition();
            }
        }

        private void aboutToolStripMenuItem_Click(object sender, EventArgs e)
        {
            using (frmAbout ab = new frmAbout())
            {
                ab.ShowDialog();
            }
        }

        private void newLibraryToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (!AskToSave())
            {
                return;
            }
            initTemplates();
            // Resets the marker name so that the next Save asks for a path.
            model.Filename = "noname.tl";
            this.Text = Path.GetFileName(model.Filename) + " - Ivy Template Editor";
            templateChanged=false;
        }

        private void frmMain_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Closing is cancelled only when the user chose to save and the save was cancelled or
            // failed. Answering No closes the form and discards the changes.
            e.Cancel = !AskToSave();
        }

        /// <summary>
        /// False when the changes were to be saved and were not, so the caller stops.
        /// </summary>
        private bool AskToSave()
        {
            // For example: with no changes it returns true; with changes and No it returns true
            // and discards them; with changes and Yes it returns whatever SaveLibrary returns.
            if (templateChanged)
            {
                if (MessageBox.Show("Save Changes?", "Save", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1) == DialogResult.Yes)
                {
                    return SaveLibrary();
                }
            }
            return true;
        }


        private void previewPanel_CursorLocationChanged(float X, float Y, string message)
        {
            // All three preview kinds route here, and only the message text is shown. The
            // coordinates are not used.
            lblLocation.Text = message;
        }

        private void saveAsIPBToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // An IPB is written from the parser's document, so only the Pdf parser type is
            // accepted.
            if (model.currentParserType != ParserType.Pdf)
            {
                MessageBox.Show("Only PDF files can be saved as IPB");
                return;
            }
            const IvyDocument.IpbType saveType = IvyDocument.IpbType.Version2;
            // The default name is the previewed file with its extension changed. For example,
            // "a/inv.pdf" becomes "a/inv.ipb".
            saveIpbDialog.FileName = Path.ChangeExtension(model.previewPanel.FileName, ".ipb");
            // The overwrite question is asked only in interactive mode.
            saveIpbDialog.OverwritePrompt = Program.InteractiveMode;
            DialogResult res = saveIpbDialog.ShowDialog();
            if (res != DialogResult.OK)
            {
                return;
            }
            string filename = saveIpbDialog.FileName;
            model.parser.IvyDocument.SaveIpb(filename, saveType);
        }

        private void frmMain_DragDrop(object sender, DragEventArgs e)
        {
            this.Cursor = Cursors.WaitCursor;
            Application.DoEvents();
            try
            {
                string[] files = (string[])e.Data.GetData(DataFormats.FileDrop);
                foreach (string filename in files)
                {
                    // The checks are separate ifs rather than else-ifs, but no two extensions
                    // overlap. For example, "x.html" does not end with ".htm", so at most one
                    // branch runs for each file.
                    if (filename.ToLower().EndsWith(".ipb"))
                    {
                        OpenIpbFile(filename);
                    }
                    if (filename.ToLower().EndsWith(".pdf"))
                    {
                        OpenPdfFile(filename);
                    }
                    if (filename.ToLower().EndsWith(".xls") || filename.ToLower().EndsWith(".xlsx") || filename.ToLower().EndsWith(".xlsb") || filename.ToLower().EndsWith(".xlsm") || filename.ToLower().EndsWith(".csv"))
                    {
                        OpenXlFile(filename);
                    }
                    if (filename.ToLower().EndsWith(".txt") || filename.ToLower().EndsWith(".htm") || filename.ToLower().EndsWith(".html") || filename.ToLower().EndsWith(".xml") || filename.ToLower().EndsWith(".json"))
                    {
                        OpenTextFile(filename);
                    }
                    // AskToSave runs only for files that end in .tl, because && short-circuits.
                    // Dropping two libraries opens each one in turn, and the last one stays open.
                    if (filename.ToLower().EndsWith(".tl") && AskToSave())
                    {
                        OpenLibrary(filename);
                    }
                }
            }
            catch (Exception ex)
            {
                if (Program.InteractiveMode)
                {
                    MessageBox.Show("Error: " + ex.Message);
                }
                else
                {
                    throw;
                }
            }
            finally
            {
                this.Cursor = Cursors.Default;
            }
        }

        private void frmMain_DragEnter(object sender, DragEventArgs e)
        {
            // Only file drops get the Copy effect. For any other data the effect stays None and
            // the drop is refused.
            if (e.Data.GetDataPresent(DataFormats.FileDrop))
                e.Effect = DragDropEffects.Copy;
        }

        private void viewHelpToolStripMenuItem_Click(object sender, EventArgs e)
        {
            const string url = "http://www.template-help.example/faq.html#api";
            try
            {
                // The second launch is tried only when the first failure is not a Win32Exception,
                // and any failure of that second launch is ignored.
                Process.Start("explorer", url);
            }
            catch (Exception ex2)
            {
                if (ex2.GetType().ToString() != "System.ComponentModel.Win32Exception")
                {
                    try
                    {
                        Process.Start(new ProcessStartInfo("IExplore.exe", url));
                    }
                    catch (Exception)
                    {
                    }
                }
            }
        }

        private void frmMain_KeyDown(object sender, KeyEventArgs e)
        {
            // KeyPreview is on in the designer, so Ctrl+F reaches this handler even while a docked
            // pane has focus. It acts only on the model's current preview panel.
            if (e.Control && e.KeyCode == Keys.F)
            {
                if (model.previewPanel!=null)
                {
                    model.previewPanel.ShowFindPanel();
                }
            }
        }

        private void bulkFileProcessingToolStripMenuItem_Click(object sender, EventArgs e)
        {
            RunTemplate run = new RunTemplate();
            // The bulk-processing window receives the library object that is currently in the
            // model.
            run.templateLibrary = model.templateLibrary;
            Helper.ShowAtScreenCenter(this, run);
        }

        private void optionsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            using (frmOptions options = new frmOptions())
            {
                // Every setting is copied into the dialog, and values are written back only when
                // the dialog returns OK; Cancel leaves pdfReadOptions untouched.
                var pdfReadOptions = model.PdfReadOptions;
                options.chkReadLines.Checked = pdfReadOptions.ReadLines;
                options.chkReadCurves.Checked = pdfReadOptions.ReadCurves;
                options.chkRemoveShadows.Checked = pdfReadOptions.RemoveShadows;
                options.chkReadAnnotations.Checked = pdfReadOptions.ReadAnnotations;
                options.chkReadImages.Checked = pdfReadOptions.ReadImages;
                options.chkSplitTokensByLines.Checked = pdfReadOptions.SplitTokensByLines;
                options.nuTokenMergeTolerance.Value = pdfReadOptions.TokenMergeTolerance;

                // Only the radio button matching the current layout type is checked. If the value
                // matches none of the four, the code checks no radio button.
                if (pdfReadOptions.TokenLayoutType == TokenLayoutType.UseWhitespaceTokens)
                {
                    options.radioUseWhitespace.Checked = true;
                }

                if (pdfReadOptions.TokenLayoutType == TokenLayoutType.IgnoreWhitespaceTokens)
                {
                    options.radioIgnoreWhitespace.Checked = true;
                }

                if (pdfReadOptions.TokenLayoutType == TokenLayoutType.FollowPdfSequence)
                {
                    options.radioFollowPdf.Checked = true;
                }

                if (pdfReadOptions.TokenLayoutType == TokenLayoutType.None)
                {
                    options.radioNone.Checked = true;
                }

                options.chkRunOcr.Checked = pdfReadOptions.OCR;
                options.txtTesseractDataFolder.Text = pdfReadOptions.TesseractDataFolder;
                options.txtTesseractLanguage.Text = pdfReadOptions.TesseractLanguage;

                if (pdfReadOptions.OcrMode == OcrMode.Always)
                {
                    options.radioAlways.Checked = true;
                }

                if (pdfReadOptions.OcrMode == OcrMode.WhenNoText)
                {
                    options.radioWhenNoText.Checked = true;
                }

                if (pdfReadOptions.OcrMode == OcrMode.WhenNoOverlappingText)
                {
                    options.radioWhenNoOverlap.Checked = true;
                }

               
                if (options.ShowDialog() == DialogResult.OK)
                {
                    pdfReadOptions.ReadLines = options.chkReadLines.Checked;
                    pdfReadOptions.ReadCurves = options.chkReadCurves.Checked;
                    pdfReadOptions.ReadAnnotations = options.chkReadAnnotations.Checked;
                    pdfReadOptions.ReadImages = options.chkReadImages.Checked;
                    pdfReadOptions.RemoveShadows = options.chkRemoveShadows.Checked;
                    pdfReadOptions.SplitTokensByLines = options.chkSplitTokensByLines.Checked;
                    pdfReadOptions.TokenMergeTolerance = options.nuTokenMergeTolerance.Value;
                    // The checks run in sequence and a later checked radio button would win. If
                    // none is checked, the previous TokenLayoutType is kept.
                    if (options.radioUseWhitespace.Checked)
                    {
                        pdfReadOptions.TokenLayoutType = TokenLayoutType.UseWhitespaceTokens;
                    }

                    if (options.radioIgnoreWhitespace.Checked)
                    {
                        pdfReadOptions.TokenLayoutType = TokenLayoutType.IgnoreWhitespaceTokens;
                    }

                    if (options.radioFollowPdf.Checked)
                    {
                        pdfReadOptions.TokenLayoutType = TokenLayoutType.FollowPdfSequence;
                    }

                    if (options.radioNone.Checked)
                    {
                        pdfReadOptions.TokenLayoutType = TokenLayoutType.None;
                    }

                    pdfReadOptions.OCR = options.chkRunOcr.Checked;
                    pdfReadOptions.TesseractDataFolder = options.txtTesseractDataFolder.Text;
                    pdfReadOptions.TesseractLanguage = options.txtTesseractLanguage.Text;

                    // This works the same way as the layout type: if none of the three OCR radio
                    // buttons is checked, OcrMode keeps its earlier value.
                    if (options.radioAlways .Checked)
                    {
                        pdfReadOptions.OcrMode = OcrMode.Always;
                    }

                    if (options.radioWhenNoText.Checked)
                    {
                        pdfReadOptions.OcrMode = OcrMode.WhenNoText;
                    }

                    if (options.radioWhenNoOverlap.Checked)
                    {
                        pdfReadOptions.OcrMode = OcrMode.WhenNoOverlappingText;
                    }

                }
            }
        }
    }
}
