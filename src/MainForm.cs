/*
 * Runs the editor window: a monospaced text box, a side panel of tag, attribute, style and script
 * lists filled from TagList, and menus for files, search, inserts and preferences. Settings are
 * read from XhtmlConfig at construction, LastDir changes on every successful load or save, and the
 * config is written after Preferences is confirmed and again when the form closes. The find
 * dialogs are constructed with this form, and they drive the search fields and methods exposed
 * here. Every search and replace builds its Regex through MakeRegex, so plain text and regular
 * expressions follow one path.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace xhtmledit
{
    /// <summary>
    /// The editor window. It keeps the last search, which the find dialogs read and set before
    /// they ask it to search, replace or open a file.
    /// </summary>
    public class MainForm : Form
    {
        /// <summary>
        /// Nothing here assigns it, so Dispose skips it while it is null.
        /// </summary>
        private Container components = null;

        private MenuStrip menuStrip;
        private ToolStripMenuItem fileMenu;
        private ToolStripMenuItem openMenuItem;
        private ToolStripMenuItem saveMenuItem;
        private ToolStripMenuItem saveAsMenuItem;
        private ToolStripMenuItem previewMenuItem;
        private ToolStripMenuItem exitMenuItem;
        private ToolStripMenuItem editMenu;
        private ToolStripMenuItem replaceMenuItem;
        private ToolStripMenuItem findNextMenuItem;
        private ToolStripMenuItem findInFilesMenuItem;
        private ToolStripMenuItem insertMenu;
        private ToolStripMenuItem borderMenuItem;
        private ToolStripMenuItem buttonMenuItem;
        private ToolStripMenuItem toolsMenu;
        private ToolStripMenuItem prefMenuItem;
        private TextBox editTextBox;
        private TableLayoutPanel tagPanel;
        private Label tagLabel;
        private ListBox tagListBox;
        private Label attrLabel;
        private ListBox attrListBox;
        private Label styleLabel;
        private ListBox styleListBox;
        private Label scriptLabel;
        private ListBox scriptListBox;
        private StatusStrip statusStrip;
        private ToolStripStatusLabel statusLabel;
        private OpenFileDialog openFileDialog;
        private SaveFileDialog saveFileDialog;
        private OpenFileDialog imageFileDialog;

        /// <summary>
        /// Read once in the constructor and written back by WriteConfig; LastDir seeds the open and
        /// save dialogs.
        /// </summary>
        private XhtmlConfig _config;
        private TagList _tagList;
        /// <summary>
        /// Null until a file is loaded or saved; while null, Save acts as Save As, Preview saves
        /// first, and the title shows no file name.
        /// </summary>
        private string _fileName;
        /// <summary>
        /// An empty value makes Replace and ReplaceAll return at once.
        /// </summary>
        private string _findWhat = "";
        private string _findWhere = "";
        private string _replaceWith = "";
        private bool _matchCase;
        private bool _regEx;
        /// <summary>
        /// False makes Find build a right-to-left Regex.
        /// </summary>
        private bool _searchDown = true;

        public MainForm()
        {
            InitializeComponent();

            // Read before the menus can use LastDir or the browser settings.
            _config = new XhtmlConfig();
            _config.Read();

            // Must exist before UpdateTitle, which reads its Try flag.
            _tagList = new TagList();
            tagListBox.Items.AddRange(_tagList.GetTags());
            styleListBox.Items.AddRange(_tagList.GetStyleProps());
            scriptListBox.Items.AddRange(_tagList.GetScripts());
            UpdateTitle();
        }

        protected override void Dispose( bool disposing )
        {
            if( disposing )
                if (components != null) 
                    components.Dispose();
            base.Dispose( disposing );
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Each menu item gets its own Click handler. The tag, attribute and style lists share
        /// listBox_DoubleClick, and the script list has its own.
        /// </summary>
        private void InitializeComponent()
        {
            menuStrip = new MenuStrip();
            fileMenu = new ToolStripMenuItem();
            openMenuItem = new ToolStripMenuItem();
            saveMenuItem = new ToolStripMenuItem();
            saveAsMenuItem = new ToolStripMenuItem();
            previewMenuItem = new ToolStripMenuItem();
            exitMenuItem = new ToolStripMenuItem();
            editMenu = new ToolStripMenuItem();
            replaceMenuItem = new ToolStripMenuItem();
            findNextMenuItem = new ToolStripMenuItem();
            findInFilesMenuItem = new ToolStripMenuItem();
            insertMenu = new ToolStripMenuItem();
            borderMenuItem = new ToolStripMenuItem();
            buttonMenuItem = new ToolStripMenuItem();
            toolsMenu = new ToolStripMenuItem();
            prefMenuItem = new ToolStripMenuItem();
            editTextBox = new TextBox();
            tagPanel = new TableLayoutPanel();
            tagLabel = new Label();
            tagListBox = new ListBox();
            attrLabel = new Label();
            attrListBox = new ListBox();
            styleLabel = new Label();
            styleListBox = new ListBox();
            scriptLabel = new Label();
            scriptListBox = new ListBox();
            statusStrip = new StatusStrip();
            statusLabel = new ToolStripStatusLabel();
            openFileDialog = new OpenFileDialog();
            saveFileDialog = new SaveFileDialog();
            imageFileDialog = new OpenFileDialog();
            menuStrip.SuspendLayout();
            tagPanel.SuspendLayout();
            statusStrip.SuspendLayout();
            SuspendLayout();
            // 
            // menuStrip
            // 
            menuStrip.Items.AddRange(new ToolStripItem[] { fileMenu, editMenu, insertMenu, toolsMenu });
            menuStrip.Location = new System.Drawing.Point(0, 0);
            menuStrip.Name = "menuStrip";
            menuStrip.Size = new System.Drawing.Size(784, 24);
            menuStrip.TabIndex = 0;
            // 
            // fileMenu
            // 
            fileMenu.DropDownItems.AddRange(new ToolStripItem[] { openMenuItem, saveMenuItem, saveAsMenuItem, previewMenuItem, exitMenuItem });
            fileMenu.Name = "fileMenu";
            fileMenu.Text = "&File";
            // 
            // openMenuItem
            // 
            openMenuItem.Name = "openMenuItem";
            openMenuItem.Text = "&Open...";
            openMenuItem.Click += new EventHandler(openMenuItem_Click);
            // 
            // saveMenuItem
            // 
            saveMenuItem.Name = "saveMenuItem";
            saveMenuItem.Text = "&Save";
            saveMenuItem.Click += new EventHandler(saveMenuItem_Click);
            // 
            // saveAsMenuItem
            // 
            saveAsMenuItem.Name = "saveAsMenuItem";
            saveAsMenuItem.Text = "Save &As...";
            saveAsMenuItem.Click += new EventHandler(saveAsMenuItem_Click);
            // 
            // previewMenuItem
            // 
            previewMenuItem.Name = "previewMenuItem";
            previewMenuItem.Text = "Pre&view";
            previewMenuItem.Click += new EventHandler(previewMenuItem_Click);
            // 
            // exitMenuItem
            // 
            exitMenuItem.Name = "exitMenuItem";
            exitMenuItem.Text = "E&xit";
            exitMenuItem.Click += new EventHandler(exitMenuItem_Click);
            // 
            // editMenu
            // 
            editMenu.DropDownItems.AddRange(new ToolStripItem[] { replaceMenuItem, findNextMenuItem, findInFilesMenuItem });
            editMenu.Name = "editMenu";
            editMenu.Text = "&Edit";
            // 
            // replaceMenuItem
            // 
            replaceMenuItem.Name = "replaceMenuItem";
            replaceMenuItem.Text = "&Replace...";
            replaceMenuItem.Click += new EventHandler(replaceMenuItem_Click);
            // 
            // findNextMenuItem
            // 
            findNextMenuItem.Name = "findNextMenuItem";
            findNextMenuItem.ShortcutKeys = Keys.F3;
            findNextMenuItem.Text = "Find &Next";
            findNextMenuItem.Click += new EventHandler(findNextMenuItem_Click);
            // 
            // findInFilesMenuItem
            // 
            findInFilesMenuItem.Name = "findInFilesMenuItem";
            findInFilesMenuItem.Text = "Find in &Files...";
            findInFilesMenuItem.Click += new EventHandler(findInFilesMenuItem_Click);
            // 
            // insertMenu
            // 
            insertMenu.DropDownItems.AddRange(new ToolStripItem[] { borderMenuItem, buttonMenuItem });
            insertMenu.Name = "insertMenu";
            insertMenu.Text = "&Insert";
            // 
            // borderMenuItem
            // 
            borderMenuItem.Name = "borderMenuItem";
            borderMenuItem.Text = "Rounded &Border...";
            borderMenuItem.Click += new EventHandler(borderMenuItem_Click);
            // 
            // buttonMenuItem
            // 
            buttonMenuItem.Name = "buttonMenuItem";
            buttonMenuItem.Text = "B&utton Builder...";
            buttonMenuItem.Click += new EventHandler(buttonMenuItem_Click);
            // 
            // toolsMenu
            // 
            toolsMenu.DropDownItems.AddRange(new ToolStripItem[] { prefMenuItem });
            toolsMenu.Name = "toolsMenu";
            toolsMenu.Text = "&Tools";
            // 
            // prefMenuItem
            // 
            prefMenuItem.Name = "prefMenuItem";
            prefMenuItem.Text = "&Preferences...";
            prefMenuItem.Click += new EventHandler(prefMenuItem_Click);
            // 
            // editTextBox
            // 
            editTextBox.AcceptsTab = true;
            editTextBox.Dock = DockStyle.Fill;
            editTextBox.Font = new System.Drawing.Font(FontFamily.GenericMonospace, 10F);
            editTextBox.HideSelection = false;
            editTextBox.Location = new System.Drawing.Point(0, 24);
            editTextBox.MaxLength = 0;
            editTextBox.Multiline = true;
            editTextBox.Name = "editTextBox";
            editTextBox.ScrollBars = ScrollBars.Both;
            editTextBox.Size = new System.Drawing.Size(584, 515);
            editTextBox.TabIndex = 1;
            editTextBox.WordWrap = false;
            // 
            // tagPanel
            // 
            tagPanel.ColumnCount = 1;
            tagPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            tagPanel.Controls.Add(tagLabel, 0, 0);
            tagPanel.Controls.Add(tagListBox, 0, 1);
            tagPanel.Controls.Add(attrLabel, 0, 2);
            tagPanel.Controls.Add(attrListBox, 0, 3);
            tagPanel.Controls.Add(styleLabel, 0, 4);
            tagPanel.Controls.Add(styleListBox, 0, 5);
            tagPanel.Controls.Add(scriptLabel, 0, 6);
            tagPanel.Controls.Add(scriptListBox, 0, 7);
            tagPanel.Dock = DockStyle.Right;
            tagPanel.Location = new System.Drawing.Point(584, 24);
            tagPanel.Name = "tagPanel";
            tagPanel.RowCount = 8;
            tagPanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 18F));
            tagPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 35F));
            tagPanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 18F));
            tagPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 25F));
            tagPanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 18F));
            tagPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 25F));
            tagPanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 18F));
            tagPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 15F));
            tagPanel.Size = new System.Drawing.Size(200, 515);
            tagPanel.TabIndex = 3;
            // 
            // tagLabel
            // 
            tagLabel.Dock = DockStyle.Fill;
            tagLabel.Name = "tagLabel";
            tagLabel.Text = "Tags";
            tagLabel.TextAlign = ContentAlignment.BottomLeft;
            // 
            // tagListBox
            // 
            tagListBox.Dock = DockStyle.Fill;
            tagListBox.IntegralHeight = false;
            tagListBox.Name = "tagListBox";
            tagListBox.TabIndex = 0;
            tagListBox.SelectedIndexChanged += new EventHandler(tagListBox_SelectedIndexChanged);
            tagListBox.DoubleClick += new EventHandler(listBox_DoubleClick);
            // 
            // attrLabel
            // 
            attrLabel.Dock = DockStyle.Fill;
            attrLabel.Name = "attrLabel";
            attrLabel.Text = "Attributes";
            attrLabel.TextAlign = ContentAlignment.BottomLeft;
            // 
            // attrListBox
            // 
            attrListBox.Dock = DockStyle.Fill;
            attrListBox.IntegralHeight = false;
            attrListBox.Name = "attrListBox";
            attrListBox.TabIndex = 1;
            attrListBox.DoubleClick += new EventHandler(listBox_DoubleClick);
            // 
            // styleLabel
            // 
            styleLabel.Dock = DockStyle.Fill;
            styleLabel.Name = "styleLabel";
            styleLabel.Text = "Styles";
            styleLabel.TextAlign = ContentAlignment.BottomLeft;
            // 
            // styleListBox
            // 
            styleListBox.Dock = DockStyle.Fill;
            styleListBox.IntegralHeight = false;
            styleListBox.Name = "styleListBox";
            styleListBox.TabIndex = 2;
            styleListBox.SelectedIndexChanged += new EventHandler(styleListBox_SelectedIndexChanged);
            styleListBox.DoubleClick += new EventHandler(listBox_DoubleClick);
            // 
            // scriptLabel
            // 
            scriptLabel.Dock = DockStyle.Fill;
            scriptLabel.Name = "scriptLabel";
            scriptLabel.Text = "Scripts";
            scriptLabel.TextAlign = ContentAlignment.BottomLeft;
            // 
            // scriptListBox
            // 
            scriptListBox.Dock = DockStyle.Fill;
            scriptListBox.IntegralHeight = false;
            scriptListBox.Name = "scriptListBox";
            scriptListBox.TabIndex = 3;
            scriptListBox.DoubleClick += new EventHandler(scriptListBox_DoubleClick);
            // 
            // statusStrip
            // 
            statusStrip.AutoSize = false;
            statusStrip.Items.AddRange(new ToolStripItem[] { statusLabel });
            statusStrip.Location = new System.Drawing.Point(0, 539);
            statusStrip.Name = "statusStrip";
            statusStrip.Size = new System.Drawing.Size(784, 22);
            statusStrip.TabIndex = 2;
            // 
            // statusLabel
            // 
            statusLabel.Name = "statusLabel";
            statusLabel.Size = new System.Drawing.Size(769, 17);
            statusLabel.Spring = true;
            statusLabel.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // openFileDialog
            // 
            openFileDialog.Filter = "XHTML files|*.htm;*.html;*.xhtml|All files|*.*";
            // 
            // saveFileDialog
            // 
            saveFileDialog.Filter = "XHTML files|*.htm;*.html;*.xhtml|All files|*.*";
            // 
            // imageFileDialog
            // 
            imageFileDialog.Filter = "Image files|*.gif;*.jpg;*.png;*.bmp|All files|*.*";
            imageFileDialog.Title = "Base Button Image";
            // 
            // MainForm
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new System.Drawing.Size(784, 561);
            Controls.Add(editTextBox);
            Controls.Add(tagPanel);
            Controls.Add(statusStrip);
            Controls.Add(menuStrip);
            MainMenuStrip = menuStrip;
            Name = "MainForm";
            StartPosition = FormStartPosition.CenterScreen;
            FormClosed += new FormClosedEventHandler(MainForm_FormClosed);
            menuStrip.ResumeLayout(false);
            menuStrip.PerformLayout();
            tagPanel.ResumeLayout(false);
            statusStrip.ResumeLayout(false);
            statusStrip.PerformLayout();
            ResumeLayout(false);
            PerformLayout();
        }
        #endregion

        /// <summary>
        /// MakeRegex reads this on every call, so a change takes effect on the next search.
        /// </summary>
        public string FindWhat
        {
            get { return _findWhat; }
            set { _findWhat = value; }
        }

        /// <summary>
        /// The folder and file pattern of Find in Files, e.g. "/home/me/site/*.html".
        /// </summary>
        public string FindWhere
        {
            get { return _findWhere; }
            set { _findWhere = value; }
        }

        /// <summary>
        /// Passed through Replacement before it is used, so plain mode and RegEx mode treat $
        /// differently.
        /// </summary>
        public string ReplaceWith
        {
            get { return _replaceWith; }
            set { _replaceWith = value; }
        }

        /// <summary>
        /// False adds IgnoreCase.
        /// </summary>
        public bool MatchCase
        {
            get { return _matchCase; }
            set { _matchCase = value; }
        }

        /// <summary>
        /// True uses FindWhat as a pattern; false escapes it.
        /// </summary>
        public bool RegEx
        {
            get { return _regEx; }
            set { _regEx = value; }
        }

        /// <summary>
        /// Decides both the start point and the scan direction of Search and SearchAgain.
        /// </summary>
        public bool SearchDown
        {
            get { return _searchDown; }
            set { _searchDown = value; }
        }

        /// <summary>
        /// Reads the file into the editor and makes it the current file. A file that can't be
        /// read leaves the editor as it was.
        /// </summary>
        public bool LoadFile(string fileName)
        {
            try
            {
                editTextBox.Text = File.ReadAllText(fileName);
            }
            catch (Exception ex)
            {
                // The text box is assigned only after the read succeeds, so a failure leaves the
                // editor unchanged.
                MessageBox.Show(this, ex.Message, "Open");
                return false;
            }
            // Puts the caret at the top, so a following SearchAgain downward starts at 0.
            editTextBox.Select(0, 0);
            SetFileName(fileName);
            return true;
        }

        /// <summary>
        /// Searches the whole text: from the top, or from the bottom when searching up.
        /// </summary>
        public void Search()
        {
            // With 100 characters, searching up starts at 100, and the right-to-left scan finds
            // the last match.
            Find(_searchDown ? 0 : editTextBox.Text.Length);
        }

        /// <summary>
        /// Searches on from the selection: after it when searching down, before it when up.
        /// </summary>
        public void SearchAgain()
        {
            // With a selection at 10 of length 5, searching down starts at 15 and searching up at
            // 10, so the selected match is not found again.
            Find(_searchDown ? editTextBox.SelectionStart + editTextBox.SelectionLength : editTextBox.SelectionStart);
        }

        /// <summary>
        /// Replaces the selection only when it is a match, then selects the next match. Nothing
        /// to find replaces nothing: ReplaceForm leaves Replace enabled with an empty box.
        /// </summary>
        public void Replace()
        {
            if (_findWhat.Length == 0)
                return;
            // Always left to right, because the test below needs a match that starts at the
            // selection.
            Regex regex = MakeRegex(false);
            if (regex == null)
                return;
            Match m = regex.Match(editTextBox.Text, editTextBox.SelectionStart);
            // The selection is replaced only if the first match from its start begins there and
            // has its length. For example, "cat" selected at 20 and matched at 20 with length 3 is
            // replaced.
            if (m.Success && m.Index == editTextBox.SelectionStart && m.Length == editTextBox.SelectionLength)
            {
                // Result expands $ substitutions against this match.
                string replacement = m.Result(Replacement());
                editTextBox.SelectedText = replacement;
                // Selecting the new text makes the next search down start after it, so the
                // replacement itself is not searched.
                editTextBox.Select(m.Index, replacement.Length);
            }
            // Runs whether or not anything was replaced, so the first Replace with no match
            // selected only finds.
            SearchAgain();
        }

        public void ReplaceAll()
        {
            if (_findWhat.Length == 0)
                return;
            Regex regex = MakeRegex(false);
            if (regex == null)
                return;
            int count = 0;
            // Ignores the selection and direction and rewrites the whole text; the delegate counts
            // each match as it is replaced.
            editTextBox.Text = regex.Replace(editTextBox.Text, delegate(Match m) { count++; return m.Result(Replacement()); });
            statusLabel.Text = count + " replaced.";
        }

        private void Find(int start)
        {
            // Searching up scans right to left, so a match ends at or before start.
            Regex regex = MakeRegex(!_searchDown);
            if (regex == null)
                return;
            Match m = regex.Match(editTextBox.Text, start);
            if (m.Success)
            {
                // Selecting and scrolling show the match; HideSelection is off, so it stays
                // visible while a dialog has focus.
                editTextBox.Select(m.Index, m.Length);
                editTextBox.ScrollToCaret();
                statusLabel.Text = "";
            }
            else
                statusLabel.Text = "\"" + _findWhat + "\" not found.";
        }

        /// <summary>
        /// Plain text is searched as an escaped pattern, so one search serves both modes. Searching
        /// up runs right to left, and a match then ends at or before the start. A pattern that is
        /// no regular expression gives its message and null.
        /// </summary>
        private Regex MakeRegex(bool rightToLeft)
        {
            // A case-sensitive search sets no option.
            RegexOptions options = _matchCase ? RegexOptions.None : RegexOptions.IgnoreCase;
            if (rightToLeft)
                options |= RegexOptions.RightToLeft;
            try
            {
                // Plain "a.b" becomes the pattern "a\.b", so its dot matches only a dot.
                return new Regex(_regEx ? _findWhat : Regex.Escape(_findWhat), options);
            }
            catch (ArgumentException ex)
            {
                // Callers treat null as "stop quietly" after this message.
                MessageBox.Show(this, ex.Message, "Find");
                return null;
            }
        }

        /// <summary>
        /// With RegEx, $1 and the like name groups; plain text is taken as it is.
        /// </summary>
        private string Replacement()
        {
            // Plain "$5" becomes "$$5", which Result turns back into "$5".
            return _regEx ? _replaceWith : _replaceWith.Replace("$", "$$");
        }

        private void SetFileName(string fileName)
        {
            _fileName = fileName;
            // "C:\site\index.html" gives "C:\site" for the next dialog.
            _config.LastDir = Path.GetDirectoryName(fileName);
            UpdateTitle();
        }

        private void UpdateTitle()
        {
            // For example "index.html - XHTML Editor", with the trial suffix when TagList reports
            // Try.
            Text = (_fileName == null ? "" : Path.GetFileName(_fileName) + " - ") + "XHTML Editor" + (_tagList.Try ? " (trial copy)" : "");
        }

        private bool SaveFile(string fileName)
        {
            try
            {
                // SetFileName runs only after a successful write, so a failed Save As keeps the
                // old name.
                File.WriteAllText(fileName, editTextBox.Text);
            }
            catch (Exception ex)
            {
                MessageBox.Show(this, ex.Message, "Save");
                return false;
            }
            SetFileName(fileName);
            statusLabel.Text = "Saved " + fileName;
            return true;
        }

        private bool SaveAs()
        {
            saveFileDialog.InitialDirectory = _config.LastDir;
            // A cancelled dialog returns false without touching the file or the name.
            return saveFileDialog.ShowDialog(this) == DialogResult.OK && SaveFile(saveFileDialog.FileName);
        }

        private void WriteConfig()
        {
            // A failed write is reported but not thrown, which matters on close.
            try
            {
                _config.Write();
            }
            catch (Exception ex)
            {
                MessageBox.Show(this, "The settings could not be saved: " + ex.Message);
            }
        }

        private void openMenuItem_Click(object sender, EventArgs e)
        {
            openFileDialog.InitialDirectory = _config.LastDir;
            if (openFileDialog.ShowDialog(this) == DialogResult.OK)
                LoadFile(openFileDialog.FileName);
        }

        private void saveMenuItem_Click(object sender, EventArgs e)
        {
            // An unnamed document goes through Save As.
            if (_fileName == null)
                SaveAs();
            else
                SaveFile(_fileName);
        }

        private void saveAsMenuItem_Click(object sender, EventArgs e)
        {
            SaveAs();
        }

        /// <summary>
        /// Shows the file in the selected browser. A new file is saved first, a named one only
        /// with Auto-save on.
        /// </summary>
        private void previewMenuItem_Click(object sender, EventArgs e)
        {
            // A new file must be saved, or Preview stops. A named file is saved only with
            // AutoSave, and without it the browser shows the file as it is on disk.
            if (_fileName == null ? !SaveAs() : _config.AutoSave && !SaveFile(_fileName))
                return;

            string cmdLine = _config.SelectedBrowser;
            // An empty setting has nothing to run.
            if (cmdLine.Length == 0)
            {
                MessageBox.Show(this, "Set a preview command line in Tools > Preferences.");
                return;
            }
            // Split as XhtmlConfig.Write splits it: a quoted program, else up to the first space,
            // else the whole line. %f in the rest stands for the file.
            int end = cmdLine[0] == '"' ? cmdLine.IndexOf('"', 1) : cmdLine.IndexOf(' ');
            // A command with no space, or a quote that is never closed, is all program and has no
            // arguments.
            if (end < 0)
                end = cmdLine.Length;
            string program = cmdLine[0] == '"' ? cmdLine.Substring(1, end - 1) : cmdLine.Substring(0, end);
            // For "browser %f", end is 7, the program is "browser" and the arguments are the
            // file's full path; a rest without %f does not pass the file.
            string arguments = end < cmdLine.Length ? cmdLine.Substring(end + 1).Replace("%f", Path.GetFullPath(_fileName)) : "";
            try
            {
                // A failed start names the program in its message.
                Process.Start(program, arguments);
            }
            catch (Exception ex)
            {
                MessageBox.Show(this, program + ": " + ex.Message, "Preview");
            }
        }

        private void exitMenuItem_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void replaceMenuItem_Click(object sender, EventArgs e)
        {
            // Modal, and given this form so it can set the search fields and call Search, Replace
            // and ReplaceAll.
            using (ReplaceForm replaceForm = new ReplaceForm(this))
                replaceForm.ShowDialog(this);
        }

        private void findNextMenuItem_Click(object sender, EventArgs e)
        {
            SearchAgain();
        }

        private void findInFilesMenuItem_Click(object sender, EventArgs e)
        {
            // Given this form so it can set FindWhere and the search fields and call LoadFile.
            using (FileFindForm fileFindForm = new FileFindForm(this))
                fileFindForm.ShowDialog(this);
        }

        /// <summary>
        /// The table's lines after the first are indented like the caret's line.
        /// </summary>
        private void borderMenuItem_Click(object sender, EventArgs e)
        {
            string text = editTextBox.Text;
            // For "ab\n  <p>" with the caret at 7, the last newline before 7 is at 2, so lineStart
            // is 3. The loop then stops at 5, and Tabs is two spaces. With no newline, LastIndexOf
            // gives -1 and lineStart is 0. A caret at 0 is handled first, because searching from
            // -1 would throw.
            int lineStart = editTextBox.SelectionStart == 0 ? 0 : text.LastIndexOf('\n', editTextBox.SelectionStart - 1) + 1;
            int indentEnd = lineStart;
            while (indentEnd < text.Length && (text[indentEnd] == ' ' || text[indentEnd] == '\t'))
                indentEnd++;
            using (BorderForm borderForm = new BorderForm())
            {
                borderForm.Tabs = text.Substring(lineStart, indentEnd - lineStart);
                // The table code goes in only on OK.
                if (borderForm.ShowDialog(this) == DialogResult.OK)
                    InsertText(borderForm.TableCode);
            }
        }

        private void buttonMenuItem_Click(object sender, EventArgs e)
        {
            // Cancelling the image choice skips the builder.
            if (imageFileDialog.ShowDialog(this) != DialogResult.OK)
                return;
            using (ButtonBuilder buttonBuilder = new ButtonBuilder())
            {
                buttonBuilder.BaseButtonImage = imageFileDialog.FileName;
                buttonBuilder.ShowDialog(this);
            }
        }

        private void prefMenuItem_Click(object sender, EventArgs e)
        {
            using (PrefForm prefForm = new PrefForm())
            {
                // The settings are copied in, and copied back only on OK, so Cancel leaves the
                // config untouched.
                prefForm.BrowserCmdLine = _config.BrowserCmdLine;
                prefForm.SelectedBrowser = _config.SelectedBrowser;
                prefForm.FTPServerPath = _config.FTPServerPath;
                prefForm.FTPUser = _config.FTPUser;
                prefForm.AutoSave = _config.AutoSave;
                if (prefForm.ShowDialog(this) == DialogResult.OK)
                {
                    _config.BrowserCmdLine = prefForm.BrowserCmdLine;
                    _config.SelectedBrowser = prefForm.SelectedBrowser;
                    _config.FTPServerPath = prefForm.FTPServerPath;
                    _config.FTPUser = prefForm.FTPUser;
                    _config.AutoSave = prefForm.AutoSave;
                    // Confirmed settings are written at once as well as on close.
                    WriteConfig();
                }
            }
        }

        /// <summary>
        /// Replaces the selection, so with none the text goes in at the caret.
        /// </summary>
        private void InsertText(string text)
        {
            // Replaces any selection; Focus takes focus back from the list that was
            // double-clicked.
            editTextBox.SelectedText = text;
            editTextBox.Focus();
        }

        /// <summary>
        /// Shows the tag's help and the attributes of its start, e.g. "<a" for "<a></a>".
        /// </summary>
        private void tagListBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            string tag = (string)tagListBox.SelectedItem;
            // SelectedItem is null when the selection is cleared.
            if (tag == null)
                return;
            statusLabel.Text = _tagList.GetTagHelp(tag);
            attrListBox.Items.Clear();
            // The name is cut at the first space, ">" or "/": "<a></a>" gives "<a" and "<br />"
            // gives "<br". With a null result the cleared list stays empty.
            string[] attributes = _tagList.GetAttributes(tag.Substring(0, tag.IndexOfAny(" >/".ToCharArray())));
            if (attributes != null)
                attrListBox.Items.AddRange(attributes);
        }

        private void styleListBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (styleListBox.SelectedItem != null)
                statusLabel.Text = _tagList.GetStyleHelp((string)styleListBox.SelectedItem);
        }

        /// <summary>
        /// Tags, attributes and styles go in as the list shows them.
        /// </summary>
        private void listBox_DoubleClick(object sender, EventArgs e)
        {
            // Shared by the tag, attribute and style lists, so the sender tells which one.
            ListBox list = (ListBox)sender;
            if (list.SelectedItem != null)
                InsertText((string)list.SelectedItem);
        }

        private void scriptListBox_DoubleClick(object sender, EventArgs e)
        {
            // Inserts the code TagList returns for the name, not the name itself.
            if (scriptListBox.SelectedItem != null)
                InsertText(_tagList.GetCode((string)scriptListBox.SelectedItem));
        }

        private void MainForm_FormClosed(object sender, FormClosedEventArgs e)
        {
            // Writing on close keeps the LastDir set by the latest load or save.
            WriteConfig();
        }
    }
}
