/*
 * Searches the files of a folder for text, lists the matching paths and opens a chosen one in the
 * parent MainForm. The constructor fills the search text, folder pattern and option boxes from the
 * parent, and closing the form writes them back, so the values carry over between uses. The Files
 * box holds a folder path followed by a file pattern, which the find button splits apart and which
 * browsing fills in the same shape. Opening a listed file passes the current search settings to
 * the parent and starts its search there.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.IO;
using System.Text.RegularExpressions;

namespace xhtmledit
{
    public class FileFindForm : Form
    {
        private Container components = null;

        private TableLayoutPanel tableLayoutPanel1;
        private Label label1;
        private Label label2;
        private TextBox findTextBox;
        private TextBox dirTextBox;
        private Button findButton;
        private Button browseButton;
        private Panel panel1;
        private CheckBox caseCheckBox;
        private ListBox fileListBox;
        private Button openButton;
        private Button closeButton;
        private CheckBox regexCheckBox;
        private FolderBrowserDialog folderBrowserDialog;
        private CheckBox subCheckBox;
        /// <summary>
        /// Owner whose search settings this form reads and writes, and which loads the chosen file.
        /// </summary>
        private MainForm _parent;

        protected override void Dispose( bool disposing )
        {
            if( disposing )
                if (components != null) 
                    components.Dispose();
            base.Dispose( disposing );
        }

        #region Windows Form Designer generated code
        private void InitializeComponent()
        {
            tableLayoutPanel1 = new TableLayoutPanel();
            label1 = new Label();
            label2 = new Label();
            findTextBox = new TextBox();
            dirTextBox = new TextBox();
            findButton = new Button();
            browseButton = new Button();
            panel1 = new Panel();
            subCheckBox = new CheckBox();
            regexCheckBox = new CheckBox();
            caseCheckBox = new CheckBox();
            fileListBox = new ListBox();
            openButton = new Button();
            closeButton = new Button();
            folderBrowserDialog = new FolderBrowserDialog();
            tableLayoutPanel1.SuspendLayout();
            panel1.SuspendLayout();
            SuspendLayout();
            // 
            // tableLayoutPanel1
            // 
            tableLayoutPanel1.ColumnCount = 3;
            tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 56F));
            tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 88F));
            tableLayoutPanel1.Controls.Add(label1, 0, 0);
            tableLayoutPanel1.Controls.Add(label2, 0, 1);
            tableLayoutPanel1.Controls.Add(findTextBox, 1, 0);
            tableLayoutPanel1.Controls.Add(dirTextBox, 1, 1);
            tableLayoutPanel1.Controls.Add(findButton, 2, 0);
            tableLayoutPanel1.Controls.Add(browseButton, 2, 1);
            tableLayoutPanel1.Controls.Add(panel1, 1, 2);
            tableLayoutPanel1.Controls.Add(fileListBox, 0, 3);
            tableLayoutPanel1.Controls.Add(openButton, 2, 3);
            tableLayoutPanel1.Controls.Add(closeButton, 2, 2);
            tableLayoutPanel1.Dock = DockStyle.Fill;
            tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            tableLayoutPanel1.Name = "tableLayoutPanel1";
            tableLayoutPanel1.RowCount = 4;
            tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Absolute, 32F));
            tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Absolute, 32F));
            tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Absolute, 48F));
            tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            tableLayoutPanel1.Size = new System.Drawing.Size(391, 278);
            tableLayoutPanel1.TabIndex = 0;
            // 
            // label1
            // 
            label1.AutoSize = true;
            label1.Dock = DockStyle.Fill;
            label1.Location = new System.Drawing.Point(3, 0);
            label1.Name = "label1";
            label1.Size = new System.Drawing.Size(50, 32);
            label1.TabIndex = 0;
            label1.Text = "Search";
            label1.TextAlign = ContentAlignment.MiddleRight;
            // 
            // label2
            // 
            label2.AutoSize = true;
            label2.Dock = DockStyle.Fill;
            label2.Location = new System.Drawing.Point(3, 32);
            label2.Name = "label2";
            label2.Size = new System.Drawing.Size(50, 32);
            label2.TabIndex = 2;
            label2.Text = "Files";
            label2.TextAlign = ContentAlignment.MiddleRight;
            // 
            // findTextBox
            // 
            findTextBox.Anchor = ((AnchorStyles)((AnchorStyles.Left | AnchorStyles.Right)));
            findTextBox.Location = new System.Drawing.Point(59, 6);
            findTextBox.Name = "findTextBox";
            findTextBox.Size = new System.Drawing.Size(241, 20);
            findTextBox.TabIndex = 1;
            findTextBox.TextChanged += new EventHandler(findTextBox_TextChanged);
            // 
            // dirTextBox
            // 
            dirTextBox.Anchor = ((AnchorStyles)((AnchorStyles.Left | AnchorStyles.Right)));
            dirTextBox.Location = new System.Drawing.Point(59, 38);
            dirTextBox.Name = "dirTextBox";
            dirTextBox.Size = new System.Drawing.Size(241, 20);
            dirTextBox.TabIndex = 3;
            dirTextBox.TextChanged += new EventHandler(dirTextBox_TextChanged);
            // 
            // findButton
            // 
            findButton.Anchor = AnchorStyles.Left;
            findButton.Location = new System.Drawing.Point(306, 4);
            findButton.Name = "findButton";
            findButton.Size = new System.Drawing.Size(75, 23);
            findButton.TabIndex = 8;
            findButton.Text = "&Find All";
            findButton.UseVisualStyleBackColor = true;
            findButton.Click += new EventHandler(findButton_Click);
            // 
            // browseButton
            // 
            browseButton.Anchor = AnchorStyles.Left;
            browseButton.Location = new System.Drawing.Point(306, 36);
            browseButton.Name = "browseButton";
            browseButton.Size = new System.Drawing.Size(75, 23);
            browseButton.TabIndex = 4;
            browseButton.Text = "&Browse...";
            browseButton.UseVisualStyleBackColor = true;
            browseButton.Click += new EventHandler(browseButton_Click);
            // 
            // panel1
            // 
            panel1.Controls.Add(subCheckBox);
            panel1.Controls.Add(regexCheckBox);
            panel1.Controls.Add(caseCheckBox);
            panel1.Dock = DockStyle.Fill;
            panel1.Location = new System.Drawing.Point(59, 67);
            panel1.Name = "panel1";
            panel1.Size = new System.Drawing.Size(241, 42);
            panel1.TabIndex = 5;
            // 
            // subCheckBox
            // 
            subCheckBox.AutoSize = true;
            subCheckBox.Location = new System.Drawing.Point(145, 4);
            subCheckBox.Name = "subCheckBox";
            subCheckBox.Size = new System.Drawing.Size(93, 17);
            subCheckBox.TabIndex = 2;
            subCheckBox.Text = "&Subdirectories";
            subCheckBox.UseVisualStyleBackColor = true;
            // 
            // regexCheckBox
            // 
            regexCheckBox.AutoSize = true;
            regexCheckBox.Location = new System.Drawing.Point(4, 22);
            regexCheckBox.Name = "regexCheckBox";
            regexCheckBox.Size = new System.Drawing.Size(116, 17);
            regexCheckBox.TabIndex = 1;
            regexCheckBox.Text = "&Regular expression";
            regexCheckBox.UseVisualStyleBackColor = true;
            // 
            // caseCheckBox
            // 
            caseCheckBox.AutoSize = true;
            caseCheckBox.Location = new System.Drawing.Point(4, 4);
            caseCheckBox.Name = "caseCheckBox";
            caseCheckBox.Size = new System.Drawing.Size(82, 17);
            caseCheckBox.TabIndex = 0;
            caseCheckBox.Text = "Match &case";
            caseCheckBox.UseVisualStyleBackColor = true;
            // 
            // fileListBox
            // 
            tableLayoutPanel1.SetColumnSpan(fileListBox, 2);
            fileListBox.Dock = DockStyle.Fill;
            fileListBox.FormattingEnabled = true;
            fileListBox.Location = new System.Drawing.Point(3, 115);
            fileListBox.Name = "fileListBox";
            fileListBox.Size = new System.Drawing.Size(297, 160);
            fileListBox.TabIndex = 6;
            fileListBox.DoubleClick += new EventHandler(fileListBox_DoubleClick);
            // 
            // openButton
            // 
            openButton.Anchor = AnchorStyles.Left;
            openButton.Enabled = false;
            openButton.Location = new System.Drawing.Point(306, 183);
            openButton.Name = "openButton";
            openButton.Size = new System.Drawing.Size(75, 23);
            openButton.TabIndex = 7;
            openButton.Text = "&Open";
            openButton.UseVisualStyleBackColor = true;
            openButton.Click += new EventHandler(openButton_Click);
            // 
            // closeButton
            // 
            closeButton.Anchor = AnchorStyles.Left;
            closeButton.DialogResult = DialogResult.Cancel;
            closeButton.Location = new System.Drawing.Point(306, 76);
            closeButton.Name = "closeButton";
            closeButton.Size = new System.Drawing.Size(75, 23);
            closeButton.TabIndex = 9;
            closeButton.Text = "Close";
            closeButton.UseVisualStyleBackColor = true;
            closeButton.Click += new EventHandler(closeButton_Click);
            // 
            // folderBrowserDialog
            // 
            folderBrowserDialog.RootFolder = System.Environment.SpecialFolder.MyComputer;
            folderBrowserDialog.ShowNewFolderButton = false;
            // 
            // FileFindForm
            // 
            AcceptButton = findButton;
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            CancelButton = closeButton;
            ClientSize = new System.Drawing.Size(391, 278);
            Controls.Add(tableLayoutPanel1);
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "FileFindForm";
            ShowIcon = false;
            ShowInTaskbar = false;
            Text = "Find in Files";
            FormClosing += new FormClosingEventHandler(FileFindForm_FormClosing);
            tableLayoutPanel1.ResumeLayout(false);
            tableLayoutPanel1.PerformLayout();
            panel1.ResumeLayout(false);
            panel1.PerformLayout();
            ResumeLayout(false);
        }
        #endregion

        public FileFindForm(MainForm parent)
        {
            InitializeComponent();

            _parent = parent;
            // Subdirectories is neither restored from the parent nor saved on closing, so it
            // starts unchecked each time the form is built.
            findTextBox.Text = _parent.FindWhat;
            dirTextBox.Text = _parent.FindWhere;
            caseCheckBox.Checked = _parent.MatchCase;
            regexCheckBox.Checked = _parent.RegEx;
            findButton.Enabled = findTextBox.Text.Length > 0 && dirTextBox.Text.Length > 0;
        }

        private void findButton_Click(object sender, EventArgs e)
        {
            // A path such as C:\web\*.htm splits into folder C:\web and pattern *.htm. A bare
            // C:\web splits into folder C:\ and pattern web. A trailing backslash leaves an empty
            // pattern, which becomes *.*.
            string dir = Path.GetDirectoryName(dirTextBox.Text);
            string fileSearch = Path.GetFileName(dirTextBox.Text);
            if (string.IsNullOrEmpty(fileSearch))
                fileSearch = "*.*";

            fileListBox.Items.Clear();
            // A folder that can't be read, a file that can't be opened or a pattern that is no
            // regular expression ends the search with its message.
            try
            {
                string[] files = Directory.GetFiles(dir, fileSearch, subCheckBox.Checked ? SearchOption.AllDirectories : SearchOption.TopDirectoryOnly);

                string content;
                foreach (string file in files)
                {
                    content = File.ReadAllText(file);
                    // Without regex, a file is kept when the text occurs in it, compared exactly
                    // when Match case is on and in lower case otherwise; with regex, every file
                    // goes to the inner test. For example, searching Div in a file holding <div>
                    // keeps the file unless Match case is on, where IndexOf finds nothing and the
                    // inner test fails because regex is off.
                    if ((regexCheckBox.Checked) ||
                        (caseCheckBox.Checked && content.IndexOf(findTextBox.Text) < 0) ||
                        (content.ToLower().IndexOf(findTextBox.Text.ToLower()) < 0))
                    {
                        if (regexCheckBox.Checked &&
                            Regex.IsMatch(content, findTextBox.Text, caseCheckBox.Checked ? RegexOptions.None : RegexOptions.IgnoreCase))
                            fileListBox.Items.Add(file);
                    }
                    else
                        fileListBox.Items.Add(file);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(this, ex.Message, Text);
            }

            // After an exception the list still holds the files matched before it, and the first
            // of those is selected.
            if (fileListBox.Items.Count > 0)
                fileListBox.SelectedIndex = 0;
            openButton.Enabled = fileListBox.SelectedIndex >= 0;
        }

        private void browseButton_Click(object sender, EventArgs e)
        {
            if (folderBrowserDialog.ShowDialog(this) == DialogResult.OK)
                dirTextBox.Text = folderBrowserDialog.SelectedPath + "\\*.*";
        }

        private void findTextBox_TextChanged(object sender, EventArgs e)
        {
            findButton.Enabled = findTextBox.Text.Length > 0 && dirTextBox.Text.Length > 0;
        }

        private void dirTextBox_TextChanged(object sender, EventArgs e)
        {
            findButton.Enabled = findTextBox.Text.Length > 0 && dirTextBox.Text.Length > 0;
        }

        private void openButton_Click(object sender, EventArgs e)
        {
            // Settings go to the parent only after LoadFile reports success, and then its Search
            // runs with SearchDown forced on.
            if (_parent.LoadFile((string)fileListBox.SelectedItem))
            {
                _parent.FindWhat = findTextBox.Text;
                _parent.MatchCase = caseCheckBox.Checked;
                _parent.RegEx = regexCheckBox.Checked;
                _parent.SearchDown = true;

                _parent.Search();
            }
        }

        private void fileListBox_DoubleClick(object sender, EventArgs e)
        {
            // A double-click can leave nothing selected, and openButton_Click casts SelectedItem
            // without checking it.
            if (fileListBox.SelectedIndex >= 0)
                openButton_Click(sender, e);
        }

        private void closeButton_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void FileFindForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Runs however the form closes: by Close, the Cancel key or the window frame.
            _parent.FindWhat = findTextBox.Text;
            _parent.FindWhere = dirTextBox.Text;
            _parent.MatchCase = caseCheckBox.Checked;
            _parent.RegEx = regexCheckBox.Checked;
        }
    }
}
