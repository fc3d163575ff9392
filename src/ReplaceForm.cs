/*
 * Drives find-and-replace in the parent MainForm, which does the actual searching and replacing.
 * The constructor loads the search text, replacement, case option and direction from the parent.
 * Each button first copies the dialog's current values back to the parent and then calls the
 * matching parent method. The parent's RegEx option is never set here, so it keeps whatever value
 * it had.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace xhtmledit
{
    public class ReplaceForm : Form
    {
        private Container components = null;

        private Button cancelButton;
        private CheckBox caseCheckBox;
        private Button findNextButton;
        private TextBox findTextBox;
        private Label label1;
        private Button replaceButton;
        private Label label2;
        private TextBox replaceTextBox;
        private RadioButton upRadioButton;
        private RadioButton downRadioButton;
        private GroupBox dirGroupBox;
        private Button replaceAllButton;
        /// <summary>
        /// Holds the shared search settings and carries out SearchAgain, Replace and ReplaceAll.
        /// </summary>
        private MainForm m_parent;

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
            cancelButton = new Button();
            caseCheckBox = new CheckBox();
            findNextButton = new Button();
            findTextBox = new TextBox();
            label1 = new Label();
            replaceButton = new Button();
            label2 = new Label();
            replaceTextBox = new TextBox();
            upRadioButton = new RadioButton();
            downRadioButton = new RadioButton();
            dirGroupBox = new GroupBox();
            replaceAllButton = new Button();
            dirGroupBox.SuspendLayout();
            SuspendLayout();
            // 
            // cancelButton
            // 
            cancelButton.DialogResult = DialogResult.Cancel;
            cancelButton.Location = new System.Drawing.Point(295, 99);
            cancelButton.Name = "cancelButton";
            cancelButton.Size = new System.Drawing.Size(75, 23);
            cancelButton.TabIndex = 9;
            cancelButton.Text = "Cancel";
            cancelButton.UseVisualStyleBackColor = true;
            // 
            // caseCheckBox
            // 
            caseCheckBox.AutoSize = true;
            caseCheckBox.Location = new System.Drawing.Point(14, 89);
            caseCheckBox.Name = "caseCheckBox";
            caseCheckBox.Size = new System.Drawing.Size(82, 17);
            caseCheckBox.TabIndex = 4;
            caseCheckBox.Text = "Match &case";
            caseCheckBox.UseVisualStyleBackColor = true;
            // 
            // findNextButton
            // 
            findNextButton.Location = new System.Drawing.Point(295, 12);
            findNextButton.Name = "findNextButton";
            findNextButton.Size = new System.Drawing.Size(75, 23);
            findNextButton.TabIndex = 6;
            findNextButton.Text = "&Find Next";
            findNextButton.UseVisualStyleBackColor = true;
            findNextButton.Click += new EventHandler(findNextButton_Click);
            // 
            // findTextBox
            // 
            findTextBox.Location = new System.Drawing.Point(90, 12);
            findTextBox.Name = "findTextBox";
            findTextBox.Size = new System.Drawing.Size(190, 20);
            findTextBox.TabIndex = 1;
            findTextBox.TextChanged += new EventHandler(findTextBox_TextChanged);
            // 
            // label1
            // 
            label1.AutoSize = true;
            label1.Location = new System.Drawing.Point(11, 15);
            label1.Name = "label1";
            label1.Size = new System.Drawing.Size(56, 13);
            label1.TabIndex = 0;
            label1.Text = "Fi&nd what:";
            // 
            // replaceButton
            // 
            replaceButton.Location = new System.Drawing.Point(295, 41);
            replaceButton.Name = "replaceButton";
            replaceButton.Size = new System.Drawing.Size(75, 23);
            replaceButton.TabIndex = 7;
            replaceButton.Text = "&Replace";
            replaceButton.UseVisualStyleBackColor = true;
            replaceButton.Click += new EventHandler(replaceButton_Click);
            // 
            // label2
            // 
            label2.AutoSize = true;
            label2.Location = new System.Drawing.Point(12, 41);
            label2.Name = "label2";
            label2.Size = new System.Drawing.Size(72, 13);
            label2.TabIndex = 2;
            label2.Text = "Re&place with:";
            // 
            // replaceTextBox
            // 
            replaceTextBox.Location = new System.Drawing.Point(90, 38);
            replaceTextBox.Name = "replaceTextBox";
            replaceTextBox.Size = new System.Drawing.Size(190, 20);
            replaceTextBox.TabIndex = 3;
            // 
            // upRadioButton
            // 
            upRadioButton.AutoSize = true;
            upRadioButton.Location = new System.Drawing.Point(6, 19);
            upRadioButton.Name = "upRadioButton";
            upRadioButton.Size = new System.Drawing.Size(39, 17);
            upRadioButton.TabIndex = 0;
            upRadioButton.TabStop = true;
            upRadioButton.Text = "&Up";
            upRadioButton.UseVisualStyleBackColor = true;
            // 
            // downRadioButton
            // 
            downRadioButton.AutoSize = true;
            downRadioButton.Location = new System.Drawing.Point(43, 19);
            downRadioButton.Name = "downRadioButton";
            downRadioButton.Size = new System.Drawing.Size(53, 17);
            downRadioButton.TabIndex = 1;
            downRadioButton.TabStop = true;
            downRadioButton.Text = "&Down";
            downRadioButton.UseVisualStyleBackColor = true;
            // 
            // dirGroupBox
            // 
            dirGroupBox.Controls.Add(downRadioButton);
            dirGroupBox.Controls.Add(upRadioButton);
            dirGroupBox.Location = new System.Drawing.Point(172, 64);
            dirGroupBox.Name = "dirGroupBox";
            dirGroupBox.Size = new System.Drawing.Size(108, 42);
            dirGroupBox.TabIndex = 5;
            dirGroupBox.TabStop = false;
            dirGroupBox.Text = "Direction";
            // 
            // replaceAllButton
            // 
            replaceAllButton.Location = new System.Drawing.Point(295, 70);
            replaceAllButton.Name = "replaceAllButton";
            replaceAllButton.Size = new System.Drawing.Size(75, 23);
            replaceAllButton.TabIndex = 8;
            replaceAllButton.Text = "Replace &All";
            replaceAllButton.UseVisualStyleBackColor = true;
            replaceAllButton.Click += new EventHandler(replaceAllButton_Click);
            // 
            // ReplaceForm
            // 
            AcceptButton = findNextButton;
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            CancelButton = cancelButton;
            ClientSize = new System.Drawing.Size(388, 140);
            Controls.Add(replaceAllButton);
            Controls.Add(replaceTextBox);
            Controls.Add(label2);
            Controls.Add(replaceButton);
            Controls.Add(cancelButton);
            Controls.Add(dirGroupBox);
            Controls.Add(caseCheckBox);
            Controls.Add(findNextButton);
            Controls.Add(findTextBox);
            Controls.Add(label1);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "ReplaceForm";
            ShowIcon = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            Text = "Replace";
            dirGroupBox.ResumeLayout(false);
            dirGroupBox.PerformLayout();
            ResumeLayout(false);
            PerformLayout();
        }
        #endregion

        public ReplaceForm(MainForm parent)
        {
            InitializeComponent();

            m_parent = parent;
            findTextBox.Text = m_parent.FindWhat;
            // Find Next is enabled only while there is search text.
            findNextButton.Enabled = findTextBox.Text.Length > 0;
            replaceTextBox.Text = m_parent.ReplaceWith;
            caseCheckBox.Checked = m_parent.MatchCase;

            // Direction is stored as one flag, so exactly one radio button ends up checked.
            if (m_parent.SearchDown)
                downRadioButton.Checked = true;
            else
                upRadioButton.Checked = true;
        }

        private void findNextButton_Click(object sender, EventArgs e)
        {
            m_parent.FindWhat = findTextBox.Text;
            m_parent.MatchCase = caseCheckBox.Checked;
            m_parent.SearchDown = downRadioButton.Checked;

            m_parent.SearchAgain();
        }

        private void findTextBox_TextChanged(object sender, EventArgs e)
        {
            findNextButton.Enabled = findTextBox.Text.Length > 0;
        }

        private void replaceButton_Click(object sender, EventArgs e)
        {
            m_parent.FindWhat = findTextBox.Text;
            m_parent.ReplaceWith = replaceTextBox.Text;
            m_parent.MatchCase = caseCheckBox.Checked;
            m_parent.SearchDown = downRadioButton.Checked;

            m_parent.Replace();

            // After the first replace, Enter triggers Replace instead of Find Next for the rest of
            // the dialog's life.
            AcceptButton = replaceButton;
        }

        private void replaceAllButton_Click(object sender, EventArgs e)
        {
            m_parent.FindWhat = findTextBox.Text;
            m_parent.ReplaceWith = replaceTextBox.Text;
            m_parent.MatchCase = caseCheckBox.Checked;
            m_parent.SearchDown = downRadioButton.Checked;

            m_parent.ReplaceAll();
        }
    }
}
