/*
 * Edits preferences in a fixed dialog: a preview command line chosen from a list of known ones, an
 * FTP server path and user, and an auto-save flag. The caller fills the properties before showing
 * it and reads them afterward, since OK and Cancel only set the dialog result. Most properties
 * read and write their controls directly. The chosen command line is also kept in a field that
 * follows the combo box text.
 */
using System;
using System.Drawing;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

namespace xhtmledit
{
    public class PrefForm : Form
	{
        private Label label1;
        private ComboBox browserComboBox;
        private Button browseButton;
        private Button cancelButton;
        private Button okButton;
        private OpenFileDialog browseFileDialog;
        private Label label2;
        private TextBox ftpTextBox;
        private Label label3;
        private TextBox userTextBox;
        private CheckBox autosaveCheckBox;
        private Container components = null;

        private List<string> _browsers;
        /// <summary>
        /// Follows browserComboBox.Text through its TextChanged handler, so typing, picking and
        /// browsing all update it.
        /// </summary>
        private string _selBrowser;

		public PrefForm()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if( components != null )
					components.Dispose();
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            label1 = new Label();
            browseButton = new Button();
            okButton = new Button();
            cancelButton = new Button();
            browseFileDialog = new OpenFileDialog();
            browserComboBox = new ComboBox();
            label2 = new Label();
            ftpTextBox = new TextBox();
            label3 = new Label();
            userTextBox = new TextBox();
            autosaveCheckBox = new CheckBox();
            SuspendLayout();
            // 
            // label1
            // 
            label1.Location = new System.Drawing.Point(16, 16);
            label1.Name = "label1";
            label1.Size = new System.Drawing.Size(320, 16);
            label1.TabIndex = 0;
            label1.Text = "Preview Command Line (use %f to represent HTML file path)";
            // 
            // browseButton
            // 
            browseButton.Location = new System.Drawing.Point(360, 32);
            browseButton.Name = "browseButton";
            browseButton.Size = new System.Drawing.Size(75, 23);
            browseButton.TabIndex = 2;
            browseButton.Text = "Browse...";
            browseButton.Click += new EventHandler(browseButton_Click);
            // 
            // okButton
            // 
            okButton.DialogResult = DialogResult.OK;
            okButton.Location = new System.Drawing.Point(282, 130);
            okButton.Name = "okButton";
            okButton.Size = new System.Drawing.Size(75, 23);
            okButton.TabIndex = 10;
            okButton.Text = "OK";
            // 
            // cancelButton
            // 
            cancelButton.DialogResult = DialogResult.Cancel;
            cancelButton.Location = new System.Drawing.Point(363, 130);
            cancelButton.Name = "cancelButton";
            cancelButton.Size = new System.Drawing.Size(75, 23);
            cancelButton.TabIndex = 11;
            cancelButton.Text = "Cancel";
            // 
            // browserComboBox
            // 
            browserComboBox.Location = new System.Drawing.Point(16, 32);
            browserComboBox.Name = "browserComboBox";
            browserComboBox.Size = new System.Drawing.Size(328, 21);
            browserComboBox.TabIndex = 1;
            browserComboBox.TextChanged += new EventHandler(browserComboBox_TextChanged);
            // 
            // label2
            // 
            label2.Location = new System.Drawing.Point(12, 65);
            label2.Name = "label2";
            label2.Size = new System.Drawing.Size(92, 16);
            label2.TabIndex = 5;
            label2.Text = "FTP Server Path";
            // 
            // ftpTextBox
            // 
            ftpTextBox.Location = new System.Drawing.Point(110, 62);
            ftpTextBox.Name = "ftpTextBox";
            ftpTextBox.Size = new System.Drawing.Size(321, 20);
            ftpTextBox.TabIndex = 6;
            // 
            // label3
            // 
            label3.Location = new System.Drawing.Point(12, 94);
            label3.Name = "label3";
            label3.Size = new System.Drawing.Size(92, 16);
            label3.TabIndex = 7;
            label3.Text = "FTP User";
            // 
            // userTextBox
            // 
            userTextBox.Location = new System.Drawing.Point(110, 91);
            userTextBox.Name = "userTextBox";
            userTextBox.Size = new System.Drawing.Size(131, 20);
            userTextBox.TabIndex = 8;
            // 
            // autosaveCheckBox
            // 
            autosaveCheckBox.AutoSize = true;
            autosaveCheckBox.Location = new System.Drawing.Point(12, 122);
            autosaveCheckBox.Name = "autosaveCheckBox";
            autosaveCheckBox.Size = new System.Drawing.Size(133, 17);
            autosaveCheckBox.TabIndex = 9;
            autosaveCheckBox.Text = "Auto-save existing files";
            autosaveCheckBox.UseVisualStyleBackColor = true;
            // 
            // PrefForm
            // 
            AcceptButton = this.okButton;
            AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            CancelButton = this.cancelButton;
            ClientSize = new System.Drawing.Size(450, 165);
            Controls.Add(autosaveCheckBox);
            Controls.Add(userTextBox);
            Controls.Add(label3);
            Controls.Add(ftpTextBox);
            Controls.Add(label2);
            Controls.Add(browserComboBox);
            Controls.Add(cancelButton);
            Controls.Add(okButton);
            Controls.Add(browseButton);
            Controls.Add(label1);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "PrefForm";
            ShowIcon = false;
            ShowInTaskbar = false;
            SizeGripStyle = SizeGripStyle.Hide;
            StartPosition = FormStartPosition.CenterParent;
            Text = "Preferences";
            ResumeLayout(false);
            PerformLayout();
        }
		#endregion

        public string SelectedBrowser
        {
            get { return _selBrowser; }
            set
            {
                _selBrowser = value;
                browserComboBox.Text = _selBrowser;
            }
        }

        public List<string> BrowserCmdLine
        {
            get { return _browsers; }
            set
            {
                // Entries are appended without clearing, so setting the list twice shows each
                // entry twice; the getter returns the same list object that was set.
                _browsers = value;
                foreach (string b in _browsers)
                    browserComboBox.Items.Add(b);
            }
        }

        public string FTPServerPath
        {
            get
            {
                string path = ftpTextBox.Text;
                if (path.Length > 0 && path[path.Length - 1] == '/')
                    path = path.Substring(0, path.Length - 1);
                return path;
            }
            set { ftpTextBox.Text = value; }
        }

        public string FTPUser
        {
            get { return userTextBox.Text; }
            set { userTextBox.Text = value; }
        }

        public bool AutoSave
        {
            get { return autosaveCheckBox.Checked; }
            set { autosaveCheckBox.Checked = value; }
        }

        private void browseButton_Click(object sender, EventArgs e)
        {
            if (browseFileDialog.ShowDialog() == DialogResult.OK)
                browserComboBox.Text = browseFileDialog.FileName;
        }

        private void browserComboBox_TextChanged(object sender, EventArgs e)
        {
            _selBrowser = browserComboBox.Text;
        }
    }
}
