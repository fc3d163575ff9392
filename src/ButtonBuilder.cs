/*
 * Renders three text-labelled button images (normal, hover, pressed) from one base picture,
 * previews them and saves them side by side as GIF or JPEG files. Setting BaseButtonImage loads
 * the base bitmap, and after that every control change runs ApplyChanges, which stretches the base
 * to the chosen width, draws the text in each state's brush and repaints the preview. The font,
 * the three brushes and the four images are form fields shared by all handlers, and each edit
 * rebuilds all three images from _baseImage. BaseButtonImage must be set before the form is shown
 * or any control changes, since ApplyChanges and the paint handler read _baseImage. OK writes the
 * three files and closes the dialog only when the extension is .gif or .jpg.
 */
#region Using directives

using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Text;
using System.Windows.Forms;
using System.IO;

#endregion

namespace xhtmledit
{
  public class ButtonBuilder : Form
  {
    /// <summary>
    /// Serves as the side length of the colour swatch panels and as the gap around and between the
    /// preview images.
    /// </summary>
    private const Int32 _margin = 24;

    private System.Windows.Forms.SaveFileDialog saveFileDialog;
    private System.Windows.Forms.Panel imagePanel;
    private System.Windows.Forms.Button normalButton;
    private System.Windows.Forms.Panel normalPanel;
    private System.Windows.Forms.ColorDialog colorDialog;
    private System.Windows.Forms.Button hoverButton;
    private System.Windows.Forms.Panel hoverPanel;
    private System.Windows.Forms.Button pressedButton;
    private System.Windows.Forms.Panel pressedPanel;
    private System.Windows.Forms.CheckBox shiftCheckBox;
    private System.Windows.Forms.CheckBox antialiasCheckBox;
    private System.Windows.Forms.Button fontButton;
    private System.Windows.Forms.Label fontLabel;
    private System.Windows.Forms.Label label1;
    private System.Windows.Forms.TextBox fileTextBox;
    private System.Windows.Forms.Button browseButton;
    private System.Windows.Forms.FontDialog fontDialog;
    private System.Windows.Forms.Button okButton;
    private System.Windows.Forms.Button cancelButton;
    private System.Windows.Forms.Label label2;
    private System.Windows.Forms.TextBox buttonTextBox;
    private System.Windows.Forms.Label label3;
    private System.Windows.Forms.NumericUpDown opacityUpDown;

    /// <summary>
    /// Required designer variable.
    /// </summary>
    private Container components = null;

    /// <summary>
    /// The unmodified source picture; the other three images are rebuilt from it on every change,
    /// so text is never drawn twice.
    /// </summary>
    private Image _baseImage;
    private Image _normalImage;
    private Image _hoverImage;
    private Image _pressedImage;

    private Font _font;
    /// <summary>
    /// Each brush's alpha comes from opacityUpDown and its RGB from the colour dialog, so a state's
    /// colour and the shared opacity are kept in one value.
    /// </summary>
    private SolidBrush _normalBrush;
    private SolidBrush _hoverBrush;
    private System.Windows.Forms.Label label4;
    private System.Windows.Forms.NumericUpDown widthUpDown;
    private SolidBrush _pressedBrush;

    public ButtonBuilder()
    {
      InitializeComponent();

      _font = new Font("MS San Serif", 8);
      fontLabel.Text = _font.Name + ", " + _font.SizeInPoints.ToString() + " pt., " + _font.Style.ToString();

      // White matches the initial BackColor of the three swatch panels, so swatches and brushes
      // start in agreement.
      _normalBrush = new SolidBrush(Color.White);
      _hoverBrush = new SolidBrush(Color.White);
      _pressedBrush = new SolidBrush(Color.White);
    }

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      if (disposing)
      {
        if (components != null)
        {
          components.Dispose();
        }
      }
      base.Dispose(disposing);
    }

    #region Windows Form Designer generated code

    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      this.saveFileDialog = new System.Windows.Forms.SaveFileDialog();
      this.imagePanel = new System.Windows.Forms.Panel();
      this.normalButton = new System.Windows.Forms.Button();
      this.normalPanel = new System.Windows.Forms.Panel();
      this.colorDialog = new System.Windows.Forms.ColorDialog();
      this.hoverButton = new System.Windows.Forms.Button();
      this.hoverPanel = new System.Windows.Forms.Panel();
      this.pressedButton = new System.Windows.Forms.Button();
      this.pressedPanel = new System.Windows.Forms.Panel();
      this.shiftCheckBox = new System.Windows.Forms.CheckBox();
      this.antialiasCheckBox = new System.Windows.Forms.CheckBox();
      this.fontButton = new System.Windows.Forms.Button();
      this.fontLabel = new System.Windows.Forms.Label();
      this.label1 = new System.Windows.Forms.Label();
      this.fileTextBox = new System.Windows.Forms.TextBox();
      this.browseButton = new System.Windows.Forms.Button();
      this.fontDialog = new System.Windows.Forms.FontDialog();
      this.okButton = new System.Windows.Forms.Button();
      this.cancelButton = new System.Windows.Forms.Button();
      this.label2 = new System.Windows.Forms.Label();
      this.buttonTextBox = new System.Windows.Forms.TextBox();
      this.label3 = new System.Windows.Forms.Label();
      this.opacityUpDown = new System.Windows.Forms.NumericUpDown();
      this.label4 = new System.Windows.Forms.Label();
      this.widthUpDown = new System.Windows.Forms.NumericUpDown();
      ((System.ComponentModel.ISupportInitialize)(this.opacityUpDown)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.widthUpDown)).BeginInit();
      this.SuspendLayout();
      // 
      // saveFileDialog
      // 
      this.saveFileDialog.Filter = "GIF image|*.gif|JPEG image|*.jpg|All files|*.*";
      // 
      // imagePanel
      // 
      this.imagePanel.AutoScroll = true;
      this.imagePanel.BackColor = System.Drawing.Color.White;
      this.imagePanel.Location = new System.Drawing.Point(16, 16);
      this.imagePanel.Name = "imagePanel";
      this.imagePanel.Size = new System.Drawing.Size(336, 304);
      this.imagePanel.TabIndex = 0;
      this.imagePanel.Paint += new System.Windows.Forms.PaintEventHandler(this.imagePanel_Paint);
      // 
      // normalButton
      // 
      this.normalButton.Location = new System.Drawing.Point(360, 16);
      this.normalButton.Name = "normalButton";
      this.normalButton.Size = new System.Drawing.Size(120, 23);
      this.normalButton.TabIndex = 1;
      this.normalButton.Text = "Normal Text Color";
      this.normalButton.Click += new System.EventHandler(this.normalButton_Click);
      // 
      // normalPanel
      // 
      this.normalPanel.BackColor = System.Drawing.Color.White;
      this.normalPanel.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
      this.normalPanel.Location = new System.Drawing.Point(488, 16);
      this.normalPanel.Name = "normalPanel";
      this.normalPanel.Size = new System.Drawing.Size(_margin, _margin);
      this.normalPanel.TabIndex = 2;
      // 
      // hoverButton
      // 
      this.hoverButton.Location = new System.Drawing.Point(360, 48);
      this.hoverButton.Name = "hoverButton";
      this.hoverButton.Size = new System.Drawing.Size(120, 23);
      this.hoverButton.TabIndex = 3;
      this.hoverButton.Text = "Hover Text Color";
      this.hoverButton.Click += new System.EventHandler(this.hoverButton_Click);
      // 
      // hoverPanel
      // 
      this.hoverPanel.BackColor = System.Drawing.Color.White;
      this.hoverPanel.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
      this.hoverPanel.Location = new System.Drawing.Point(488, 48);
      this.hoverPanel.Name = "hoverPanel";
      this.hoverPanel.Size = new System.Drawing.Size(_margin, _margin);
      this.hoverPanel.TabIndex = 4;
      // 
      // pressedButton
      // 
      this.pressedButton.Location = new System.Drawing.Point(360, 80);
      this.pressedButton.Name = "pressedButton";
      this.pressedButton.Size = new System.Drawing.Size(120, 23);
      this.pressedButton.TabIndex = 5;
      this.pressedButton.Text = "Pressed Text Color";
      this.pressedButton.Click += new System.EventHandler(this.pressedButton_Click);
      // 
      // pressedPanel
      // 
      this.pressedPanel.BackColor = System.Drawing.Color.White;
      this.pressedPanel.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
      this.pressedPanel.Location = new System.Drawing.Point(488, 80);
      this.pressedPanel.Name = "pressedPanel";
      this.pressedPanel.Size = new System.Drawing.Size(_margin, _margin);
      this.pressedPanel.TabIndex = 6;
      // 
      // shiftCheckBox
      // 
      this.shiftCheckBox.Location = new System.Drawing.Point(368, 136);
      this.shiftCheckBox.Name = "shiftCheckBox";
      this.shiftCheckBox.Size = new System.Drawing.Size(136, 24);
      this.shiftCheckBox.TabIndex = 9;
      this.shiftCheckBox.Text = "Shift on pressed";
      this.shiftCheckBox.CheckedChanged += new System.EventHandler(this.shiftCheckBox_CheckedChanged);
      // 
      // antialiasCheckBox
      // 
      this.antialiasCheckBox.Location = new System.Drawing.Point(368, 160);
      this.antialiasCheckBox.Name = "antialiasCheckBox";
      this.antialiasCheckBox.Size = new System.Drawing.Size(136, 24);
      this.antialiasCheckBox.TabIndex = 10;
      this.antialiasCheckBox.Text = "Antialias";
      this.antialiasCheckBox.CheckedChanged += new System.EventHandler(this.antialiasCheckBox_CheckedChanged);
      // 
      // fontButton
      // 
      this.fontButton.Location = new System.Drawing.Point(360, 192);
      this.fontButton.Name = "fontButton";
      this.fontButton.Size = new System.Drawing.Size(75, 23);
      this.fontButton.TabIndex = 11;
      this.fontButton.Text = "Font...";
      this.fontButton.Click += new System.EventHandler(this.fontButton_Click);
      // 
      // fontLabel
      // 
      this.fontLabel.Location = new System.Drawing.Point(368, 224);
      this.fontLabel.Name = "fontLabel";
      this.fontLabel.Size = new System.Drawing.Size(144, 32);
      this.fontLabel.TabIndex = 12;
      // 
      // label1
      // 
      this.label1.Location = new System.Drawing.Point(16, 336);
      this.label1.Name = "label1";
      this.label1.Size = new System.Drawing.Size(56, 16);
      this.label1.TabIndex = 16;
      this.label1.Text = "Save file";
      // 
      // fileTextBox
      // 
      this.fileTextBox.Location = new System.Drawing.Point(78, 330);
      this.fileTextBox.Name = "fileTextBox";
      this.fileTextBox.Size = new System.Drawing.Size(274, 20);
      this.fileTextBox.TabIndex = 17;
      // 
      // browseButton
      // 
      this.browseButton.Location = new System.Drawing.Point(360, 328);
      this.browseButton.Name = "browseButton";
      this.browseButton.Size = new System.Drawing.Size(75, 23);
      this.browseButton.TabIndex = 18;
      this.browseButton.Text = "Browse...";
      this.browseButton.Click += new System.EventHandler(this.browseButton_Click);
      // 
      // okButton
      // 
      this.okButton.DialogResult = System.Windows.Forms.DialogResult.None;
      this.okButton.Location = new System.Drawing.Point(360, 360);
      this.okButton.Name = "okButton";
      this.okButton.Size = new System.Drawing.Size(75, 23);
      this.okButton.TabIndex = 19;
      this.okButton.Text = "OK";
      this.okButton.Click += new System.EventHandler(this.okButton_Click);
      // 
      // cancelButton
      // 
      this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
      this.cancelButton.Location = new System.Drawing.Point(441, 360);
      this.cancelButton.Name = "cancelButton";
      this.cancelButton.Size = new System.Drawing.Size(75, 23);
      this.cancelButton.TabIndex = 20;
      this.cancelButton.Text = "Cancel";
      // 
      // label2
      // 
      this.label2.Location = new System.Drawing.Point(358, 267);
      this.label2.Name = "label2";
      this.label2.Size = new System.Drawing.Size(32, 16);
      this.label2.TabIndex = 13;
      this.label2.Text = "Text";
      // 
      // buttonTextBox
      // 
      this.buttonTextBox.Location = new System.Drawing.Point(392, 264);
      this.buttonTextBox.Name = "buttonTextBox";
      this.buttonTextBox.Size = new System.Drawing.Size(120, 20);
      this.buttonTextBox.TabIndex = 14;
      this.buttonTextBox.TextChanged += new System.EventHandler(this.buttonTextBox_TextChanged);
      // 
      // label3
      // 
      this.label3.AutoSize = true;
      this.label3.Location = new System.Drawing.Point(366, 112);
      this.label3.Name = "label3";
      this.label3.Size = new System.Drawing.Size(43, 13);
      this.label3.TabIndex = 7;
      this.label3.Text = "Opacity";
      // 
      // opacityUpDown
      // 
      this.opacityUpDown.Location = new System.Drawing.Point(415, 110);
      this.opacityUpDown.Maximum = new decimal(new int[] {
            255,
            0,
            0,
            0});
      this.opacityUpDown.Name = "opacityUpDown";
      this.opacityUpDown.Size = new System.Drawing.Size(49, 20);
      this.opacityUpDown.TabIndex = 8;
      this.opacityUpDown.Value = new decimal(new int[] {
            255,
            0,
            0,
            0});
      this.opacityUpDown.ValueChanged += new System.EventHandler(this.opacityUpDown_ValueChanged);
      // 
      // label4
      // 
      this.label4.AutoSize = true;
      this.label4.Location = new System.Drawing.Point(412, 292);
      this.label4.Name = "label4";
      this.label4.Size = new System.Drawing.Size(35, 13);
      this.label4.TabIndex = 21;
      this.label4.Text = "Width";
      // 
      // widthUpDown
      // 
      this.widthUpDown.Location = new System.Drawing.Point(453, 290);
      this.widthUpDown.Maximum = new decimal(new int[] {
            800,
            0,
            0,
            0});
      this.widthUpDown.Name = "widthUpDown";
      this.widthUpDown.Size = new System.Drawing.Size(59, 20);
      this.widthUpDown.TabIndex = 22;
      this.widthUpDown.ValueChanged += new System.EventHandler(this.widthUpDown_ValueChanged);
      // 
      // ButtonBuilder
      // 
      this.AcceptButton = this.okButton;
      this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
      this.CancelButton = this.cancelButton;
      this.ClientSize = new System.Drawing.Size(528, 395);
      this.Controls.Add(this.widthUpDown);
      this.Controls.Add(this.label4);
      this.Controls.Add(this.opacityUpDown);
      this.Controls.Add(this.label3);
      this.Controls.Add(this.buttonTextBox);
      this.Controls.Add(this.label2);
      this.Controls.Add(this.cancelButton);
      this.Controls.Add(this.okButton);
      this.Controls.Add(this.browseButton);
      this.Controls.Add(this.fileTextBox);
      this.Controls.Add(this.label1);
      this.Controls.Add(this.fontLabel);
      this.Controls.Add(this.fontButton);
      this.Controls.Add(this.antialiasCheckBox);
      this.Controls.Add(this.shiftCheckBox);
      this.Controls.Add(this.pressedPanel);
      this.Controls.Add(this.pressedButton);
      this.Controls.Add(this.hoverPanel);
      this.Controls.Add(this.hoverButton);
      this.Controls.Add(this.normalPanel);
      this.Controls.Add(this.normalButton);
      this.Controls.Add(this.imagePanel);
      this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
      this.MaximizeBox = false;
      this.MinimizeBox = false;
      this.Name = "ButtonBuilder";
      this.ShowIcon = false;
      this.ShowInTaskbar = false;
      this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
      this.Text = "Button Builder";
      ((System.ComponentModel.ISupportInitialize)(this.opacityUpDown)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.widthUpDown)).EndInit();
      this.ResumeLayout(false);
      this.PerformLayout();

    }
    #endregion

    /// <summary>
    /// Images are stacked vertically with a margin above each: for a base height of 30 they start
    /// at y = 24, 78 and 132. AutoScrollPosition is negative once scrolled, so the translation
    /// moves the drawing up and left with the scroll bars.
    /// </summary>
    private void imagePanel_Paint(object sender, PaintEventArgs e)
    {
      Int32 baseHeight = _baseImage.Height;
      e.Graphics.TranslateTransform(imagePanel.AutoScrollPosition.X, imagePanel.AutoScrollPosition.Y);
      e.Graphics.DrawImageUnscaled(_normalImage, _margin, _margin);
      e.Graphics.DrawImageUnscaled(_hoverImage, _margin, _margin * 2 + baseHeight);
      e.Graphics.DrawImageUnscaled(_pressedImage, _margin, _margin * 3 + baseHeight * 2);
    }

    /// <summary>
    /// Stretches the base horizontally by keeping its left and right halves and repeating its
    /// middle column. For base width 41 and target 100: halfWidth is 20 and halfWidth2 is 21, the
    /// left 20 columns go to x 0–19, the loop copies column 20 to x 20–78, and the right 21 columns
    /// land at x 79–99. When the target equals the base width the loop does not run and the two
    /// halves meet at x 20.
    /// </summary>
    private void ApplyChanges()
    {
      Image image = new Bitmap((Int32)widthUpDown.Value, _baseImage.Height);
      Graphics graphics = Graphics.FromImage(image);
      Int32 halfWidth = _baseImage.Width / 2;
      Int32 halfWidth2 = _baseImage.Width - halfWidth;
      Rectangle rect = new Rectangle(halfWidth, 0, 1, _baseImage.Height);
      graphics.DrawImage(_baseImage, 0, 0, new Rectangle(0, 0, halfWidth, _baseImage.Height), GraphicsUnit.Pixel);
      for (Int32 i = _baseImage.Width; i < image.Width; i++)
      {
        graphics.DrawImage(_baseImage, i - halfWidth2, 0, rect, GraphicsUnit.Pixel);
      }
      graphics.DrawImage(_baseImage, image.Width - halfWidth2, 0, new Rectangle(halfWidth, 0, halfWidth2, _baseImage.Height), GraphicsUnit.Pixel);
      graphics.Dispose();

      // Copies of one stretched bitmap give the three states an identical background, so they
      // differ only in the text drawn next.
      _normalImage = new Bitmap(image);
      _hoverImage = new Bitmap(image);
      _pressedImage = new Bitmap(image);
      image.Dispose();

      graphics = Graphics.FromImage(_normalImage);
      // ClearType hinting is applied only when the box is checked; otherwise the Graphics default
      // text rendering is used.
      if (antialiasCheckBox.Checked) graphics.TextRenderingHint = TextRenderingHint.ClearTypeGridFit;
      RectangleF rectF = new RectangleF(0, 0, _normalImage.Width, _normalImage.Height);
      StringFormat strFormat = new StringFormat();
      strFormat.LineAlignment = StringAlignment.Center;
      strFormat.Alignment = StringAlignment.Center;
      graphics.DrawString(buttonTextBox.Text, _font, _normalBrush, rectF, strFormat);
      graphics.Dispose();

      graphics = Graphics.FromImage(_hoverImage);
      if (antialiasCheckBox.Checked) graphics.TextRenderingHint = TextRenderingHint.ClearTypeGridFit;
      rectF = new RectangleF(0, 0, _hoverImage.Width, _hoverImage.Height);
      strFormat = new StringFormat();
      strFormat.LineAlignment = StringAlignment.Center;
      strFormat.Alignment = StringAlignment.Center;
      graphics.DrawString(buttonTextBox.Text, _font, _hoverBrush, rectF, strFormat);
      graphics.Dispose();

      graphics = Graphics.FromImage(_pressedImage);
      if (antialiasCheckBox.Checked) graphics.TextRenderingHint = TextRenderingHint.ClearTypeGridFit;
      // The shifted rectangle moves the centre from W/2 to 2 + (W-2)/2, i.e. one pixel right and
      // one down, so pressed text appears to sink.
      rectF = shiftCheckBox.Checked ? new RectangleF(2, 2, _pressedImage.Width - 2, _pressedImage.Height - 2) : new RectangleF(0, 0, _pressedImage.Width, _pressedImage.Height);
      strFormat = new StringFormat();
      strFormat.LineAlignment = StringAlignment.Center;
      strFormat.Alignment = StringAlignment.Center;
      graphics.DrawString(buttonTextBox.Text, _font, _pressedBrush, rectF, strFormat);
      graphics.Dispose();

      // Triggers imagePanel_Paint so the preview shows the rebuilt images.
      imagePanel.Invalidate();
    }

    private void normalButton_Click(object sender, EventArgs e)
    {
      // The dialog is seeded with the brush's RGB only; alpha is dropped here and re-applied from
      // opacityUpDown when a colour is chosen.
      colorDialog.Color = Color.FromArgb(_normalBrush.Color.R, _normalBrush.Color.G, _normalBrush.Color.B);
      if (colorDialog.ShowDialog(this) == DialogResult.OK)
      {
        _normalBrush = new SolidBrush(Color.FromArgb((Int32)opacityUpDown.Value, colorDialog.Color));
        // The swatch shows the opaque picked colour, not the brush's alpha.
        normalPanel.BackColor = colorDialog.Color;
        ApplyChanges();
      }
    }

    private void hoverButton_Click(object sender, EventArgs e)
    {
      colorDialog.Color = Color.FromArgb(_hoverBrush.Color.R, _hoverBrush.Color.G, _hoverBrush.Color.B);
      if (colorDialog.ShowDialog(this) == DialogResult.OK)
      {
        _hoverBrush = new SolidBrush(Color.FromArgb((Int32)opacityUpDown.Value, colorDialog.Color));
        hoverPanel.BackColor = colorDialog.Color;
        ApplyChanges();
      }
    }

    private void pressedButton_Click(object sender, EventArgs e)
    {
      colorDialog.Color = Color.FromArgb(_pressedBrush.Color.R, _pressedBrush.Color.G, _pressedBrush.Color.B);
      if (colorDialog.ShowDialog(this) == DialogResult.OK)
      {
        _pressedBrush = new SolidBrush(Color.FromArgb((Int32)opacityUpDown.Value, colorDialog.Color));
        pressedPanel.BackColor = colorDialog.Color;
        ApplyChanges();
      }
    }

    private void fontButton_Click(object sender, EventArgs e)
    {
      fontDialog.Font = _font;
      if (fontDialog.ShowDialog(this) == DialogResult.OK)
      {
        _font = fontDialog.Font;
        fontLabel.Text = _font.Name + ", " + _font.SizeInPoints.ToString() + " pt., " + _font.Style.ToString();
        ApplyChanges();
      }
    }

    /// <summary>
    /// okButton has DialogResult.None, so pressing it (or Enter, as AcceptButton) does not close
    /// the form by itself; the form closes only after the switch below finishes writing the files.
    /// </summary>
    private void okButton_Click(object sender, EventArgs e)
    {
      String hoverFileName = fileTextBox.Text;
      Int32 i = hoverFileName.LastIndexOf(Path.DirectorySeparatorChar);
      // The prefix goes before the file name, after the last directory separator only:
      // /img/home.gif gives /img/over_home.gif here and /img/down_home.gif below.
      hoverFileName = (i >= 0) ? hoverFileName.Insert(i + 1, "over_") : hoverFileName.Insert(0, "over_");
      String pressedFileName = fileTextBox.Text;
      i = pressedFileName.LastIndexOf(Path.DirectorySeparatorChar);
      pressedFileName = (i >= 0) ? pressedFileName.Insert(i + 1, "down_") : pressedFileName.Insert(0, "down_");

      // Matching is case-insensitive but exact, so ".JPG" is accepted while ".jpeg" reaches the
      // default branch.
      String ext = Path.GetExtension(fileTextBox.Text);
      switch (ext.ToLower())
      {
        case ".gif":
          // For GIF, each image is replaced by the result of OctreeQuantizer(255, 8).Quantize
          // before saving; JPEG saves the images as they are.
          _normalImage = new OctreeQuantizer(255, 8).Quantize(_normalImage);
          _normalImage.Save(fileTextBox.Text, ImageFormat.Gif);
          _hoverImage = new OctreeQuantizer(255, 8).Quantize(_hoverImage);
          _hoverImage.Save(hoverFileName, ImageFormat.Gif);
          _pressedImage = new OctreeQuantizer(255, 8).Quantize(_pressedImage);
          _pressedImage.Save(pressedFileName, ImageFormat.Gif);
          break;
        case ".jpg":
          _normalImage.Save(fileTextBox.Text, ImageFormat.Jpeg);
          _hoverImage.Save(hoverFileName, ImageFormat.Jpeg);
          _pressedImage.Save(pressedFileName, ImageFormat.Jpeg);
          break;
        default:
          // Returns before any file is written, and the dialog stays open.
          MessageBox.Show(this, "Please, enter image file extension of gif or jpg.");
          return;
      }

      // Set only after all three saves, so a caller that sees OK can expect the files to exist.
      DialogResult = DialogResult.OK;
      Close();
    }

    private void browseButton_Click(object sender, EventArgs e)
    {
      // Any extension other than .gif or .jpg gets ".gif" appended instead of being replaced, so
      // "logo.png" becomes "logo.png.gif"; a name with no extension, like "logo", becomes
      // "logo.gif".
      if (saveFileDialog.ShowDialog() == DialogResult.OK)
      {
        String fileName = saveFileDialog.FileName;
        String ext = Path.GetExtension(fileName);
        if (ext == null || (ext.ToLower() != ".gif" && ext.ToLower() != ".jpg")) fileName += ".gif";
        fileTextBox.Text = fileName;
      }
    }

    /// <summary>
    /// Write-only entry point that takes an image file path and must be set before the dialog is
    /// used.
    /// </summary>
    public String BaseButtonImage
    {
      set
      {
        _baseImage = new Bitmap(value);
        _normalImage = new Bitmap(_baseImage);
        _hoverImage = new Bitmap(_baseImage);
        _pressedImage = new Bitmap(_baseImage);

        // The scroll area fits three stacked images with a margin around each; for height 30 it is
        // (30+24)*3+24 = 186 pixels tall.
        imagePanel.AutoScrollMinSize = new Size(_baseImage.Width + _margin * 2, (_baseImage.Height + _margin) * 3 + _margin);
        // _baseImage is assigned before the minimum is raised, because raising it past the current
        // value can change the value and raise ValueChanged, which calls ApplyChanges. The minimum
        // also keeps the stretched width from going below the base width.
        widthUpDown.Minimum = _baseImage.Width;
        
        ApplyChanges();
      }
    }

    private void widthUpDown_ValueChanged(object sender, EventArgs e)
    {
      ApplyChanges();
    }

    private void buttonTextBox_TextChanged(object sender, EventArgs e)
    {
      ApplyChanges();
    }

    private void antialiasCheckBox_CheckedChanged(object sender, EventArgs e)
    {
      ApplyChanges();
    }

    private void shiftCheckBox_CheckedChanged(object sender, EventArgs e)
    {
      ApplyChanges();
    }

    /// <summary>
    /// Color.FromArgb(alpha, color) keeps each brush's RGB and replaces only its alpha, so one
    /// opacity value applies to all three states.
    /// </summary>
    private void opacityUpDown_ValueChanged(object sender, EventArgs e)
    {
      _normalBrush = new SolidBrush(Color.FromArgb((Int32)opacityUpDown.Value, _normalBrush.Color));
      _hoverBrush = new SolidBrush(Color.FromArgb((Int32)opacityUpDown.Value, _hoverBrush.Color));
      _pressedBrush = new SolidBrush(Color.FromArgb((Int32)opacityUpDown.Value, _pressedBrush.Color));
      ApplyChanges();
    }
  }
}
