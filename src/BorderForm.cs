/*
 * Builds an HTML table that frames a grid of content cells with rounded-corner border tiles, in a
 * fixed dialog. On OK, okButton_Click checks the row and column counts and takes a base image name
 * from a chosen file. For "New" it first draws eleven GIF tiles in the chosen style and colors;
 * "Existing" reuses tiles already on disk. It then writes the table markup into m_tableCode, which
 * the caller reads through TableCode once the dialog closes. Tabs should be set before OK, because
 * every line after the opening table tag starts with that prefix.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
using System.ComponentModel;
using System.Windows.Forms;
using System.IO;

namespace xhtmledit
{
/// <summary>
/// Modal dialog whose colors live only in the BackColor of fgPanel and bgPanel, and whose result
/// lives in m_tableCode.
/// </summary>
public class BorderForm : System.Windows.Forms.Form
{

private System.ComponentModel.IContainer components;

private System.Windows.Forms.Button okButton;
private System.Windows.Forms.Button cancelButton;
private System.Windows.Forms.OpenFileDialog imageFileDialog;
private System.Windows.Forms.Label label1;
private System.Windows.Forms.TextBox rowsTextBox;
private System.Windows.Forms.TextBox columnsTextBox;
private System.Windows.Forms.Label label2;
private System.Windows.Forms.GroupBox groupBox1;
private System.Windows.Forms.RadioButton selectRadioButton;
private System.Windows.Forms.RadioButton createRadioButton;
private System.Windows.Forms.ColorDialog colorDialog;
private System.Windows.Forms.SaveFileDialog saveFileDialog;
private System.Windows.Forms.ComboBox styleComboBox;
private System.Windows.Forms.Panel bgPanel;
private System.Windows.Forms.Label label4;
private System.Windows.Forms.Panel fgPanel;
private System.Windows.Forms.Label label3;

/// <summary>
/// Generated markup; it stays null unless OK reaches the end of okButton_Click.
/// </summary>
string m_tableCode;
/// <summary>
/// Prefix placed before every line after the first one of the generated markup; the constructor
/// sets it to empty.
/// </summary>
string m_tabs;

/// <summary>
/// Disposes the designer container only when disposing and when it exists, then lets the base form
/// release its own resources.
/// </summary>
protected override void Dispose(bool disposing)
{
if (disposing && components != null)
{
components.Dispose();
}
base.Dispose(disposing);
}

#region Windows Form Designer generated code

/// <summary>
/// Designer layout. OK and Cancel carry DialogResult values, "Existing" starts checked, and both
/// file dialogs share one image filter. The order of the style list matters, because okButton_Click
/// picks its style from SelectedIndex.
/// </summary>
private void InitializeComponent()
{
this.okButton = new System.Windows.Forms.Button();
this.cancelButton = new System.Windows.Forms.Button();
this.imageFileDialog = new System.Windows.Forms.OpenFileDialog();
this.label1 = new System.Windows.Forms.Label();
this.rowsTextBox = new System.Windows.Forms.TextBox();
this.columnsTextBox = new System.Windows.Forms.TextBox();
this.label2 = new System.Windows.Forms.Label();
this.groupBox1 = new System.Windows.Forms.GroupBox();
this.bgPanel = new System.Windows.Forms.Panel();
this.label4 = new System.Windows.Forms.Label();
this.fgPanel = new System.Windows.Forms.Panel();
this.label3 = new System.Windows.Forms.Label();
this.styleComboBox = new System.Windows.Forms.ComboBox();
this.selectRadioButton = new System.Windows.Forms.RadioButton();
this.createRadioButton = new System.Windows.Forms.RadioButton();
this.colorDialog = new System.Windows.Forms.ColorDialog();
this.saveFileDialog = new System.Windows.Forms.SaveFileDialog();
this.groupBox1.SuspendLayout();
this.SuspendLayout();
// 
// okButton
// 
this.okButton.Anchor = (System.Windows.Forms.AnchorStyles) (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right);
this.okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
this.okButton.Location = new System.Drawing.Point(178, 113);
this.okButton.Name = "okButton";
this.okButton.Size = new System.Drawing.Size(75, 23);
this.okButton.TabIndex = 5;
this.okButton.Text = "OK";
this.okButton.UseVisualStyleBackColor = true;
this.okButton.Click += new System.EventHandler(this.okButton_Click);
// 
// cancelButton
// 
this.cancelButton.Anchor = (System.Windows.Forms.AnchorStyles) (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right);
this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
this.cancelButton.Location = new System.Drawing.Point(259, 113);
this.cancelButton.Name = "cancelButton";
this.cancelButton.Size = new System.Drawing.Size(75, 23);
this.cancelButton.TabIndex = 6;
this.cancelButton.Text = "Cancel";
this.cancelButton.UseVisualStyleBackColor = true;
// 
// imageFileDialog
// 
this.imageFileDialog.Filter = "Image files|*.jpg;*.gif;*.png|All files|*.*";
// 
// label1
// 
this.label1.AutoSize = true;
this.label1.Location = new System.Drawing.Point(7, 14);
this.label1.Name = "label1";
this.label1.Size = new System.Drawing.Size(37, 13);
this.label1.TabIndex = 0;
this.label1.Text = "Rows:";
// 
// rowsTextBox
// 
this.rowsTextBox.Location = new System.Drawing.Point(50, 11);
this.rowsTextBox.Name = "rowsTextBox";
this.rowsTextBox.Size = new System.Drawing.Size(42, 20);
this.rowsTextBox.TabIndex = 1;
this.rowsTextBox.Text = "1";
// 
// columnsTextBox
// 
this.columnsTextBox.Location = new System.Drawing.Point(160, 11);
this.columnsTextBox.Name = "columnsTextBox";
this.columnsTextBox.Size = new System.Drawing.Size(42, 20);
this.columnsTextBox.TabIndex = 3;
this.columnsTextBox.Text = "1";
// 
// label2
// 
this.label2.AutoSize = true;
this.label2.Location = new System.Drawing.Point(104, 14);
this.label2.Name = "label2";
this.label2.Size = new System.Drawing.Size(50, 13);
this.label2.TabIndex = 2;
this.label2.Text = "Columns:";
// 
// groupBox1
// 
this.groupBox1.Controls.Add(this.bgPanel);
this.groupBox1.Controls.Add(this.label4);
this.groupBox1.Controls.Add(this.fgPanel);
this.groupBox1.Controls.Add(this.label3);
this.groupBox1.Controls.Add(this.styleComboBox);
this.groupBox1.Controls.Add(this.selectRadioButton);
this.groupBox1.Controls.Add(this.createRadioButton);
this.groupBox1.Location = new System.Drawing.Point(10, 37);
this.groupBox1.Name = "groupBox1";
this.groupBox1.Size = new System.Drawing.Size(324, 64);
this.groupBox1.TabIndex = 4;
this.groupBox1.TabStop = false;
this.groupBox1.Text = "Border Style";
// 
// bgPanel
// 
this.bgPanel.BackColor = System.Drawing.Color.White;
this.bgPanel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
this.bgPanel.Location = new System.Drawing.Point(291, 16);
this.bgPanel.Name = "bgPanel";
this.bgPanel.Size = new System.Drawing.Size(19, 21);
this.bgPanel.TabIndex = 6;
this.bgPanel.Click += new System.EventHandler(this.bgPanel_Click);
// 
// label4
// 
this.label4.AutoSize = true;
this.label4.Location = new System.Drawing.Point(261, 21);
this.label4.Name = "label4";
this.label4.Size = new System.Drawing.Size(25, 13);
this.label4.TabIndex = 5;
this.label4.Text = "BG:";
// 
// fgPanel
// 
this.fgPanel.BackColor = System.Drawing.Color.Black;
this.fgPanel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
this.fgPanel.Location = new System.Drawing.Point(236, 16);
this.fgPanel.Name = "fgPanel";
this.fgPanel.Size = new System.Drawing.Size(19, 21);
this.fgPanel.TabIndex = 4;
this.fgPanel.Click += new System.EventHandler(this.fgPanel_Click);
// 
// label3
// 
this.label3.AutoSize = true;
this.label3.Location = new System.Drawing.Point(206, 21);
this.label3.Name = "label3";
this.label3.Size = new System.Drawing.Size(24, 13);
this.label3.TabIndex = 3;
this.label3.Text = "FG:";
// 
// styleComboBox
// 
this.styleComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
this.styleComboBox.FormattingEnabled = true;
this.styleComboBox.Items.AddRange(new object[] {
    "Thin",
    "Thick",
    "Dotted Thin",
    "Dotted Thick",
    "Dashed Thin",
    "Dashed Thick"});
this.styleComboBox.Location = new System.Drawing.Point(68, 18);
this.styleComboBox.Name = "styleComboBox";
this.styleComboBox.Size = new System.Drawing.Size(132, 21);
this.styleComboBox.TabIndex = 2;
// 
// selectRadioButton
// 
this.selectRadioButton.AutoSize = true;
this.selectRadioButton.Checked = true;
this.selectRadioButton.Location = new System.Drawing.Point(15, 42);
this.selectRadioButton.Name = "selectRadioButton";
this.selectRadioButton.Size = new System.Drawing.Size(61, 17);
this.selectRadioButton.TabIndex = 1;
this.selectRadioButton.TabStop = true;
this.selectRadioButton.Text = "Existing";
this.selectRadioButton.UseVisualStyleBackColor = true;
// 
// createRadioButton
// 
this.createRadioButton.AutoSize = true;
this.createRadioButton.Location = new System.Drawing.Point(15, 19);
this.createRadioButton.Name = "createRadioButton";
this.createRadioButton.Size = new System.Drawing.Size(47, 17);
this.createRadioButton.TabIndex = 0;
this.createRadioButton.TabStop = true;
this.createRadioButton.Text = "New";
this.createRadioButton.UseVisualStyleBackColor = true;
// 
// saveFileDialog
// 
this.saveFileDialog.Filter = "Image files|*.jpg;*.gif;*.png|All files|*.*";
// 
// BorderForm
// 
this.AcceptButton = this.okButton;
this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
this.CancelButton = this.cancelButton;
this.ClientSize = new System.Drawing.Size(341, 143);
this.Controls.Add(this.groupBox1);
this.Controls.Add(this.columnsTextBox);
this.Controls.Add(this.label2);
this.Controls.Add(this.rowsTextBox);
this.Controls.Add(this.label1);
this.Controls.Add(this.cancelButton);
this.Controls.Add(this.okButton);
this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
this.MaximizeBox = false;
this.MinimizeBox = false;
this.Name = "BorderForm";
this.Padding = new System.Windows.Forms.Padding(4);
this.ShowIcon = false;
this.ShowInTaskbar = false;
this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
this.Text = "Rounded Border";
this.groupBox1.ResumeLayout(false);
this.groupBox1.PerformLayout();
this.ResumeLayout(false);
this.PerformLayout();

}

#endregion

public BorderForm()
{
InitializeComponent();

// Selects "Thin" so okButton_Click always sees a valid style index.
styleComboBox.SelectedIndex = 0;

m_tabs = "";

}

public string TableCode
{
get {return m_tableCode;}
}

public string Tabs
{
set {m_tabs = value;}
}

/// <summary>
/// Runs the whole generation on OK. On any failure or cancelled file dialog it sets DialogResult to
/// Cancel, which overrides the button's OK result and closes the modal form without producing
/// markup.
/// </summary>
private void okButton_Click(object sender, System.EventArgs e)
{
int rows;
int cols;

// TryParse fails on empty or non-numeric text, and values below 1 are rejected. So a grid always
// has at least one row and one column.
if(!int.TryParse(rowsTextBox.Text, out rows) || !int.TryParse(columnsTextBox.Text, out cols) || rows < 1 || cols < 1)
{
MessageBox.Show("Rows and columns must be greater than zero.");
this.DialogResult = DialogResult.Cancel;
return;
}

// Base name shared by all eleven tile files, for example "frame" for "frame_top_left.gif".
string imageName = null;


if(createRadioButton.Checked)
{
if(saveFileDialog.ShowDialog() == DialogResult.OK)
{
var fileName = Path.GetFileNameWithoutExtension(saveFileDialog.FileName);
// Strips a known tile suffix so the user can pick any tile of a set. For example, "frame_cross"
// gives "frame". A name with no suffix is used whole as the base for the new set.
if(fileName.EndsWith("_top_left"))
imageName = fileName.Substring(0, fileName.IndexOf("_top_left"));
else if(fileName.EndsWith("_top_right"))
imageName = fileName.Substring(0, fileName.IndexOf("_top_right"));
else if(fileName.EndsWith("_bottom_left"))
imageName = fileName.Substring(0, fileName.IndexOf("_bottom_left"));
else if(fileName.EndsWith("_bottom_right"))
imageName = fileName.Substring(0, fileName.IndexOf("_bottom_right"));
else if(fileName.EndsWith("_top_div"))
imageName = fileName.Substring(0, fileName.IndexOf("_top_div"));
else if(fileName.EndsWith("_left_div"))
imageName = fileName.Substring(0, fileName.IndexOf("_left_div"));
else if(fileName.EndsWith("_bottom_div"))
imageName = fileName.Substring(0, fileName.IndexOf("_bottom_div"));
else if(fileName.EndsWith("_right_div"))
imageName = fileName.Substring(0, fileName.IndexOf("_right_div"));
else if(fileName.EndsWith("_vert"))
imageName = fileName.Substring(0, fileName.IndexOf("_vert"));
else if(fileName.EndsWith("_horz"))
imageName = fileName.Substring(0, fileName.IndexOf("_horz"));
else if(fileName.EndsWith("_cross"))
imageName = fileName.Substring(0, fileName.IndexOf("_cross"));
else
imageName = fileName;
// Every tile goes in the folder chosen in the save dialog and always gets a .gif extension,
// whatever extension was typed.
var borderTopLeftFileName = Path.GetDirectoryName(saveFileDialog.FileName) + Path.DirectorySeparatorChar + imageName + "_top_left.gif";
var borderTopRightFileName = Path.GetDirectoryName(saveFileDialog.FileName) + Path.DirectorySeparatorChar + imageName + "_top_right.gif";
var borderBottomLeftFileName = Path.GetDirectoryName(saveFileDialog.FileName) + Path.DirectorySeparatorChar + imageName + "_bottom_left.gif";
var borderBottomRightFileName = Path.GetDirectoryName(saveFileDialog.FileName) + Path.DirectorySeparatorChar + imageName + "_bottom_right.gif";
var borderTopDivFileName = Path.GetDirectoryName(saveFileDialog.FileName) + Path.DirectorySeparatorChar + imageName + "_top_div.gif";
var borderLeftDivFileName = Path.GetDirectoryName(saveFileDialog.FileName) + Path.DirectorySeparatorChar + imageName + "_left_div.gif";
var borderBottomDivFileName = Path.GetDirectoryName(saveFileDialog.FileName) + Path.DirectorySeparatorChar + imageName + "_bottom_div.gif";
var borderRightDivFileName = Path.GetDirectoryName(saveFileDialog.FileName) + Path.DirectorySeparatorChar + imageName + "_right_div.gif";
var borderVertFileName = Path.GetDirectoryName(saveFileDialog.FileName) + Path.DirectorySeparatorChar + imageName + "_vert.gif";
var borderHorzFileName = Path.GetDirectoryName(saveFileDialog.FileName) + Path.DirectorySeparatorChar + imageName + "_horz.gif";
var borderCrossFileName = Path.GetDirectoryName(saveFileDialog.FileName) + Path.DirectorySeparatorChar + imageName + "_cross.gif";

// Defaults for Thin: a 12×12 tile, a 1-pixel pen, and solid lines extended 1 pixel past each tile
// edge.
var borderSize = 12;
var borderThickness = 1;
var margin = 1;
float[] dashPattern = null;

// Odd indices (Thick, Dotted Thick, Dashed Thick) enlarge the tile to 18 and the pen to 3 pixels.
if(styleComboBox.SelectedIndex % 2 == 1)
{
borderSize = 18;
borderThickness = 3;
}

if(styleComboBox.SelectedIndex == 2 || styleComboBox.SelectedIndex == 3)
{
// GDI+ scales DashPattern by pen width. Thin dotted gives 1-pixel dots with 3-pixel gaps, and
// thick {1,1} gives 3-pixel dots with 3-pixel gaps.
dashPattern = borderThickness == 1 ? new float[] {1, 3} : new float[] {1, 1};
}

if(styleComboBox.SelectedIndex == 4 || styleComboBox.SelectedIndex == 5)
{
// Dashed gives 3-on, 3-off for a thin pen and 9-on, 9-off for a thick one.
dashPattern = new float[] {3, 3};
}

Graphics graphics = null;
var pen = new Pen(fgPanel.BackColor, borderThickness);
if(dashPattern != null)
{
pen.DashStyle = DashStyle.Custom;
pen.DashPattern = dashPattern;
// With a dash pattern, lines start exactly at the tile edge instead of 1 pixel outside it.
margin = 0;
}
// One pen and one brush are shared by all eleven tiles and disposed after the last one is saved.
var bkgdBrush = new SolidBrush(bgPanel.BackColor);

var borderTopLeft = new Bitmap(borderSize, borderSize);
graphics = Graphics.FromImage(borderTopLeft);
// Anti-aliasing is used only for solid styles; dashed and dotted tiles keep hard pixels.
if(dashPattern == null)
{
graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
}
graphics.FillRectangle(bkgdBrush, 0, 0, borderSize, borderSize);
// For a 12-pixel tile, the circle's bounding box is at (6,6) with size 12, so its centre is the
// tile's bottom-right corner (12,12) and its radius is 6. The 170°–280° sweep covers 180° (point
// 6,12) to 270° (point 12,6), with 10° of overlap at each end. These points meet the middle lines
// drawn in the straight tiles.
graphics.DrawArc(pen, borderSize / 2, borderSize / 2, borderSize, borderSize, 170, 110);
borderTopLeft.Save(borderTopLeftFileName, ImageFormat.Gif);

var borderTopRight = new Bitmap(borderSize, borderSize);
graphics = Graphics.FromImage(borderTopRight);
if(dashPattern == null)
{
graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
}
graphics.FillRectangle(bkgdBrush, 0, 0, borderSize, borderSize);
// The centre is at the bottom-left corner (0,12). The sweep runs from 270° (point 0,6) to 360°
// (point 6,12).
graphics.DrawArc(pen, -borderSize / 2, borderSize / 2, borderSize, borderSize, 260, 110);
borderTopRight.Save(borderTopRightFileName, ImageFormat.Gif);

var borderBottomLeft = new Bitmap(borderSize, borderSize);
graphics = Graphics.FromImage(borderBottomLeft);
if(dashPattern == null)
{
graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
}
graphics.FillRectangle(bkgdBrush, 0, 0, borderSize, borderSize);
// The centre is at the top-right corner (12,0). The sweep runs from 90° (point 12,6) to 180°
// (point 6,0).
graphics.DrawArc(pen, borderSize / 2, -borderSize / 2, borderSize, borderSize, 80, 110);
borderBottomLeft.Save(borderBottomLeftFileName, ImageFormat.Gif);

var borderBottomRight = new Bitmap(borderSize, borderSize);
graphics = Graphics.FromImage(borderBottomRight);
if(dashPattern == null)
{
graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
}
graphics.FillRectangle(bkgdBrush, 0, 0, borderSize, borderSize);
// The centre is at the top-left corner (0,0). The sweep of 350°–460° covers 0° (point 6,0) to 90°
// (point 0,6).
graphics.DrawArc(pen, -borderSize / 2, -borderSize / 2, borderSize, borderSize, 350, 110);
borderBottomRight.Save(borderBottomRightFileName, ImageFormat.Gif);

var borderTopDiv = new Bitmap(borderSize, borderSize);
graphics = Graphics.FromImage(borderTopDiv);
if(dashPattern == null)
{
graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
}
graphics.FillRectangle(bkgdBrush, 0, 0, borderSize, borderSize);
// A T junction: a full horizontal line through the middle, plus a vertical line from the middle
// down to the bottom edge.
graphics.DrawLine(pen, -margin, borderSize / 2, borderSize + margin, borderSize / 2);
graphics.DrawLine(pen, borderSize / 2, borderSize / 2, borderSize / 2, borderSize + margin);
borderTopDiv.Save(borderTopDivFileName, ImageFormat.Gif);

var borderLeftDiv = new Bitmap(borderSize, borderSize);
graphics = Graphics.FromImage(borderLeftDiv);
if(dashPattern == null)
{
graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
}
graphics.FillRectangle(bkgdBrush, 0, 0, borderSize, borderSize);
// A full vertical line, plus a horizontal branch from the centre to the right edge.
graphics.DrawLine(pen, borderSize / 2, -margin, borderSize / 2, borderSize + margin);
graphics.DrawLine(pen, borderSize / 2, borderSize / 2, borderSize + margin, borderSize / 2);
borderLeftDiv.Save(borderLeftDivFileName, ImageFormat.Gif);

var borderBottomDiv = new Bitmap(borderSize, borderSize);
graphics = Graphics.FromImage(borderBottomDiv);
if(dashPattern == null)
{
graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
}
graphics.FillRectangle(bkgdBrush, 0, 0, borderSize, borderSize);
// A full horizontal line, plus a vertical line from the top edge down to the centre.
graphics.DrawLine(pen, -margin, borderSize / 2, borderSize + margin, borderSize / 2);
graphics.DrawLine(pen, borderSize / 2, -margin, borderSize / 2, borderSize / 2);
borderBottomDiv.Save(borderBottomDivFileName, ImageFormat.Gif);

var borderRightDiv = new Bitmap(borderSize, borderSize);
graphics = Graphics.FromImage(borderRightDiv);
if(dashPattern == null)
{
graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
}
graphics.FillRectangle(bkgdBrush, 0, 0, borderSize, borderSize);
// A full vertical line, plus a horizontal branch from the left edge to the centre.
graphics.DrawLine(pen, borderSize / 2, -margin, borderSize / 2, borderSize + margin);
graphics.DrawLine(pen, -margin, borderSize / 2, borderSize / 2, borderSize / 2);
borderRightDiv.Save(borderRightDivFileName, ImageFormat.Gif);

var borderVert = new Bitmap(borderSize, borderSize);
graphics = Graphics.FromImage(borderVert);
if(dashPattern == null)
{
graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
}
graphics.FillRectangle(bkgdBrush, 0, 0, borderSize, borderSize);
// A plain vertical line through the middle, used beside the content cells.
graphics.DrawLine(pen, borderSize / 2, -margin, borderSize / 2, borderSize + margin);
borderVert.Save(borderVertFileName, ImageFormat.Gif);

var borderHorz = new Bitmap(borderSize, borderSize);
graphics = Graphics.FromImage(borderHorz);
if(dashPattern == null)
{
graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
}
graphics.FillRectangle(bkgdBrush, 0, 0, borderSize, borderSize);
// A plain horizontal line through the middle, used above and below the content cells.
graphics.DrawLine(pen, -margin, borderSize / 2, borderSize + margin, borderSize / 2);
borderHorz.Save(borderHorzFileName, ImageFormat.Gif);

var borderCross = new Bitmap(borderSize, borderSize);
graphics = Graphics.FromImage(borderCross);
if(dashPattern == null)
{
graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
}
graphics.FillRectangle(bkgdBrush, 0, 0, borderSize, borderSize);
// A full cross, used where inner divider lines meet.
graphics.DrawLine(pen, borderSize / 2, -margin, borderSize / 2, borderSize + margin);
graphics.DrawLine(pen, -margin, borderSize / 2, borderSize + margin, borderSize / 2);
borderCross.Save(borderCrossFileName, ImageFormat.Gif);
pen.Dispose();
bkgdBrush.Dispose();
}
else
{
// The save dialog was cancelled, so no tiles are drawn and no markup is made.
this.DialogResult = DialogResult.Cancel;
return;
}
}
else
{
if(imageFileDialog.ShowDialog() == DialogResult.OK)
{
var fileName = Path.GetFileNameWithoutExtension(imageFileDialog.FileName);
// Unlike the "New" path, an existing file must end with one of the eleven known suffixes, or the
// choice is rejected.
if(fileName.EndsWith("_top_left"))
imageName = fileName.Substring(0, fileName.IndexOf("_top_left"));
else if(fileName.EndsWith("_top_right"))
imageName = fileName.Substring(0, fileName.IndexOf("_top_right"));
else if(fileName.EndsWith("_bottom_left"))
imageName = fileName.Substring(0, fileName.IndexOf("_bottom_left"));
else if(fileName.EndsWith("_bottom_right"))
imageName = fileName.Substring(0, fileName.IndexOf("_bottom_right"));
else if(fileName.EndsWith("_top_div"))
imageName = fileName.Substring(0, fileName.IndexOf("_top_div"));
else if(fileName.EndsWith("_left_div"))
imageName = fileName.Substring(0, fileName.IndexOf("_left_div"));
else if(fileName.EndsWith("_bottom_div"))
imageName = fileName.Substring(0, fileName.IndexOf("_bottom_div"));
else if(fileName.EndsWith("_right_div"))
imageName = fileName.Substring(0, fileName.IndexOf("_right_div"));
else if(fileName.EndsWith("_vert"))
imageName = fileName.Substring(0, fileName.IndexOf("_vert"));
else if(fileName.EndsWith("_horz"))
imageName = fileName.Substring(0, fileName.IndexOf("_horz"));
else if(fileName.EndsWith("_cross"))
imageName = fileName.Substring(0, fileName.IndexOf("_cross"));
else
{
MessageBox.Show("Invalid border image file.");
this.DialogResult = DialogResult.Cancel;
return;
}
}
else
{
this.DialogResult = DialogResult.Cancel;
return;
}
}

// The grid has 2×cols+1 columns and 2×rows+1 rows. For rows=2 and cols=2 it is 5×5: border and
// divider tiles on the even positions, content cells on the odd ones. Each tile cell uses the same
// relative file name as both its background and its img, so the GIFs must sit beside the document.
m_tableCode = "<table border=\"0\" cellpadding=\"0\" cellspacing=\"0\">\n";
m_tableCode += m_tabs + "<tr>\n";
m_tableCode += m_tabs + "<td style=\"background-image:url(" + imageName + "_top_left.gif)\"><img src=\"" + imageName + "_top_left.gif\" border=\"0\"></td>\n";
m_tableCode += m_tabs + "<td style=\"background-image:url(" + imageName + "_horz.gif)\"><img src=\"" + imageName + "_horz.gif\" border=\"0\"></td>\n";

// Adds cols−1 top T junctions, each followed by a horizontal segment. For cols=1 there are none.
for(var c = 1; c < cols; c++)
{
m_tableCode += m_tabs + "<td style=\"background-image:url(" + imageName + "_top_div.gif)\"><img src=\"" + imageName + "_top_div.gif\" border=\"0\"></td>\n";
m_tableCode += m_tabs + "<td style=\"background-image:url(" + imageName + "_horz.gif)\"><img src=\"" + imageName + "_horz.gif\" border=\"0\"></td>\n";
}

m_tableCode += m_tabs + "<td style=\"background-image:url(" + imageName + "_top_right.gif)\"><img src=\"" + imageName + "_top_right.gif\" border=\"0\"></td>\n";
m_tableCode += m_tabs + "</tr>\n";
m_tableCode += m_tabs + "<tr>\n";

// Each content row alternates a vertical tile with a content cell, then closes with one more
// vertical tile.
for(var c = 0; c < cols; c++)
{
m_tableCode += m_tabs + "<td style=\"background-image:url(" + imageName + "_vert.gif)\"><img src=\"" + imageName + "_vert.gif\" border=\"0\"></td>\n";
m_tableCode += m_tabs + "<td><!--content--></td>\n";
}

m_tableCode += m_tabs + "<td style=\"background-image:url(" + imageName + "_vert.gif)\"><img src=\"" + imageName + "_vert.gif\" border=\"0\"></td>\n";

// Each extra row closes the open tr, then adds a divider row (left_div, cross tiles, right_div)
// and a new content row.
for(var r = 1; r < rows; r++)
{
m_tableCode += m_tabs + "</tr>\n";
m_tableCode += m_tabs + "<tr>\n";
m_tableCode += m_tabs + "<td style=\"background-image:url(" + imageName + "_left_div.gif)\"><img src=\"" + imageName + "_left_div.gif\" border=\"0\"></td>\n";
m_tableCode += m_tabs + "<td style=\"background-image:url(" + imageName + "_horz.gif)\"><img src=\"" + imageName + "_horz.gif\" border=\"0\"></td>\n";

for(var c = 1; c < cols; c++)
{
m_tableCode += m_tabs + "<td style=\"background-image:url(" + imageName + "_cross.gif)\"><img src=\"" + imageName + "_cross.gif\" border=\"0\"></td>\n";
m_tableCode += m_tabs + "<td style=\"background-image:url(" + imageName + "_horz.gif)\"><img src=\"" + imageName + "_horz.gif\" border=\"0\"></td>\n";
}

m_tableCode += m_tabs + "<td style=\"background-image:url(" + imageName + "_right_div.gif)\"><img src=\"" + imageName + "_right_div.gif\" border=\"0\"></td>\n";
m_tableCode += m_tabs + "</tr>\n";
m_tableCode += m_tabs + "<tr>\n";

for(var c = 0; c < cols; c++)
{
m_tableCode += m_tabs + "<td style=\"background-image:url(" + imageName + "_vert.gif)\"><img src=\"" + imageName + "_vert.gif\" border=\"0\"></td>\n";
m_tableCode += m_tabs + "<td><!--content--></td>\n";
}

m_tableCode += m_tabs + "<td style=\"background-image:url(" + imageName + "_vert.gif)\"><img src=\"" + imageName + "_vert.gif\" border=\"0\"></td>\n";
}

// The bottom edge mirrors the top row, using bottom_div tiles in place of top_div.
m_tableCode += m_tabs + "</tr>\n";
m_tableCode += m_tabs + "<tr>\n";
m_tableCode += m_tabs + "<td style=\"background-image:url(" + imageName + "_bottom_left.gif)\"><img src=\"" + imageName + "_bottom_left.gif\" border=\"0\"></td>\n";
m_tableCode += m_tabs + "<td style=\"background-image:url(" + imageName + "_horz.gif)\"><img src=\"" + imageName + "_horz.gif\" border=\"0\"></td>\n";

for(var c = 1; c < cols; c++)
{
m_tableCode += m_tabs + "<td style=\"background-image:url(" + imageName + "_bottom_div.gif)\"><img src=\"" + imageName + "_bottom_div.gif\" border=\"0\"></td>\n";
m_tableCode += m_tabs + "<td style=\"background-image:url(" + imageName + "_horz.gif)\"><img src=\"" + imageName + "_horz.gif\" border=\"0\"></td>\n";
}

m_tableCode += m_tabs + "<td style=\"background-image:url(" + imageName + "_bottom_right.gif)\"><img src=\"" + imageName + "_bottom_right.gif\" border=\"0\"></td>\n";
m_tableCode += m_tabs + "</tr>\n";

m_tableCode += m_tabs + "</table>\n";

// DialogResult is still OK from the button, so the caller can read TableCode.
this.Close();

}

/// <summary>
/// Edits the line color. The panel's BackColor is read only when okButton_Click draws the tiles.
/// </summary>
private void fgPanel_Click(object sender, System.EventArgs e)
{
colorDialog.Color = fgPanel.BackColor;
if(colorDialog.ShowDialog() == DialogResult.OK)
{
fgPanel.BackColor = colorDialog.Color;
}
}

/// <summary>
/// Edits the tile background color, which fills each tile before its lines are drawn.
/// </summary>
private void bgPanel_Click(object sender, System.EventArgs e)
{
colorDialog.Color = bgPanel.BackColor;
if(colorDialog.ShowDialog() == DialogResult.OK)
{
bgPanel.BackColor = colorDialog.Color;
}
}

} // BorderForm

} // namespace xhtmledit
