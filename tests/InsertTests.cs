/*
 * Exercises the Insert menu's rounded-border and button-image dialogs end to end through the main
 * window. It then drives BorderForm and ButtonBuilder directly to check their refusals, tile
 * patterns and strip widening, and finally checks OctreeQuantizer's output. Each test gets a fresh
 * folder, Dir, from ProgramTest. Modal forms are answered through Ui.OnModal, whose actions
 * receive the dialogs in the order they come up, so the order of those actions must match the
 * order in which the code opens its dialogs.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace xhtmledit.Tests
{
    /// <summary>
    /// Rounded Border and Button Builder from the Insert menu, then BorderForm's and
    /// ButtonBuilder's rules and the quantizer behind the GIF buttons.
    /// </summary>
    public class InsertTests : ProgramTest
    {
        /// <summary>
        /// Writes a solid 30 by 20 PNG into Dir and returns its path; the button test expects every
        /// image it saves to keep this size.
        /// </summary>
        private string BaseImage()
        {
            string path = Path.Combine(Dir, "base.png");
            using (Bitmap image = new Bitmap(30, 20))
            {
                using (Graphics graphics = Graphics.FromImage(image))
                    graphics.Clear(Color.SteelBlue);
                image.Save(path, ImageFormat.Png);
            }
            return path;
        }

        /// <summary>
        /// Turns row y into text, with '#' where the red channel is below 128 and '.' elsewhere, so
        /// a style's pattern can be compared as a string; a 12-pixel row with one dark pixel in
        /// every four reads "#...#...#...".
        /// </summary>
        private static string Row(Bitmap tile, int y)
        {
            return new string(Enumerable.Range(0, tile.Width).Select(x => tile.GetPixel(x, y).R < 128 ? '#' : '.').ToArray());
        }

        [Fact]
        public void RoundedBorder_WritesANewTileSetIntoTheChosenFolder_AndInsertsItsTableIndentedLikeTheCaretLine()
        {
            MainForm main = Start();
            Editor(main).Text = "<body>\n\t\t\n</body>";
            // "<body>\n" is 7 characters, so offset 9 sits after the two tabs on the blank line,
            // and the inserted table is expected to carry that "\t\t" indent.
            Editor(main).Select(9, 0);

            // The first action fills in the border form and presses OK, which opens the save
            // dialog; Ui.AcceptFile answers that dialog with the file name preset on it.
            Ui.OnModal(() => Ui.Menu(main, "borderMenuItem"), form =>
            {
                Ui.Find<TextBox>(form, "columnsTextBox").Text = "2";
                Ui.Find<RadioButton>(form, "createRadioButton").Checked = true;
                Ui.Field<SaveFileDialog>(form, "saveFileDialog").FileName = Path.Combine(Dir, "frame.gif");
                Ui.Click(form, "okButton");
            }, Ui.AcceptFile);

            // Creating a tile set writes 11 GIFs, named from the chosen file plus an underscore
            // suffix, such as frame_top_left.gif.
            Assert.Equal(11, Directory.GetFiles(Dir, "frame_*.gif").Length);
            string text = Editor(main).Text;
            Assert.StartsWith("<body>\n\t\t<table border=\"0\" cellpadding=\"0\" cellspacing=\"0\">\n\t\t<tr>\n\t\t<td style=\"background-image:url(frame_top_left.gif)\">", text);
            Assert.EndsWith("\t\t</table>\n\n</body>", text);
            // Splitting on the marker gives one more piece than there are markers, so the test
            // expects two content markers when 2 columns are chosen.
            Assert.Equal(2, text.Split(new[] { "<!--content-->" }, StringSplitOptions.None).Length - 1);
        }

        [Fact]
        public void ButtonBuilder_SavesNormalOverAndDownImages_AsGifAndAsJpg()
        {
            MainForm main = Start();
            string baseImage = BaseImage();

            // Each pass reopens Button Builder: the menu item first shows imageFileDialog, preset
            // to the base image and accepted, then the builder form is filled in.
            foreach (string name in new[] { "home.gif", "home.jpg" })
            {
                Ui.Field<OpenFileDialog>(main, "imageFileDialog").FileName = baseImage;
                Ui.OnModal(() => Ui.Menu(main, "buttonMenuItem"), Ui.AcceptFile, form =>
                {
                    Ui.Find<TextBox>(form, "buttonTextBox").Text = "Home";
                    Ui.Find<TextBox>(form, "fileTextBox").Text = Path.Combine(Dir, name);
                    Ui.Click(form, "okButton");
                });
            }

            // A target of home.gif yields three files, the normal one plus over_ and down_
            // variants, and the same holds for JPG; each keeps the base's size.
            foreach (string name in new[] { "home.gif", "over_home.gif", "down_home.gif", "home.jpg", "over_home.jpg", "down_home.jpg" })
                using (Image image = Image.FromFile(Path.Combine(Dir, name)))
                    Assert.Equal(new Size(30, 20), image.Size);
        }

        [Fact]
        public void RowsOrColumnsBelowOne_CancelWithAMessageAndNoTable()
        {
            // Rows of 0 makes OK show a message (accepted here) and leaves DialogResult at Cancel
            // with no TableCode.
            using (BorderForm form = new BorderForm())
            {
                form.Show();
                Ui.Find<TextBox>(form, "rowsTextBox").Text = "0";

                Ui.OnModal(() => Ui.Click(form, "okButton"), Ui.Accept);

                Assert.Equal(DialogResult.Cancel, form.DialogResult);
                Assert.Null(form.TableCode);
            }
        }

        [Fact]
        public void Existing_RefusesAFileWithNoTileSuffix()
        {
            using (BorderForm form = new BorderForm())
            {
                form.Show();
                // The create option is left unchecked, so OK asks for an existing tile file;
                // plain.gif, which has no tile suffix, is refused with a message.
                Ui.Field<OpenFileDialog>(form, "imageFileDialog").FileName = WriteFile("plain.gif", "");

                Ui.OnModal(() => Ui.Click(form, "okButton"), Ui.AcceptFile, Ui.Accept);

                Assert.Equal(DialogResult.Cancel, form.DialogResult);
                Assert.Null(form.TableCode);
            }
        }

        /// <summary>
        /// style is the index in styleComboBox. The expected middle row of the horizontal tile
        /// gives both the tile width (18 for index 1, 12 for 2 and 4) and the pattern: solid, one
        /// dark pixel in four, or three dark then three light.
        /// </summary>
        [Theory]
        [InlineData(1, "##################")]
        [InlineData(2, "#...#...#...")]
        [InlineData(4, "###...###...")]
        public void ThickDottedAndDashedStyles_SizeAndPatternTheTiles(int style, string middleRow)
        {
            using (BorderForm form = new BorderForm())
            {
                form.Show();
                Ui.Find<RadioButton>(form, "createRadioButton").Checked = true;
                Ui.Find<ComboBox>(form, "styleComboBox").SelectedIndex = style;
                // OnFileDialog presets the save dialog to t.gif and accepts it, so the tiles are
                // written with a t_ prefix and t_horz.gif can be read back.
                Ui.OnFileDialog(Ui.Field<SaveFileDialog>(form, "saveFileDialog"), Path.Combine(Dir, "t.gif"), () => Ui.Click(form, "okButton"));
            }

            using (Bitmap tile = new Bitmap(Path.Combine(Dir, "t_horz.gif")))
            {
                Assert.Equal(middleRow.Length, tile.Width);
                // The row sampled is at Height / 2.
                Assert.Equal(middleRow, Row(tile, tile.Height / 2));
            }
        }

        [Fact]
        public void ButtonBuilder_RefusesAnExtensionOtherThanGifOrJpg()
        {
            using (ButtonBuilder form = new ButtonBuilder())
            {
                // The base image is set before Show. A .png target makes OK show a message and
                // leaves DialogResult at None, so the form stays open and no file containing
                // "home" is written.
                form.BaseButtonImage = BaseImage();
                form.Show();
                Ui.Find<TextBox>(form, "fileTextBox").Text = Path.Combine(Dir, "home.png");

                Ui.OnModal(() => Ui.Click(form, "okButton"), Ui.Accept);
                Assert.Equal(DialogResult.None, form.DialogResult);
            }

            Assert.Empty(Directory.GetFiles(Dir, "*home*"));
        }

        [Fact]
        public void ButtonBuilder_WidensAnOddBaseByRepeatingItsMiddleColumn()
        {
            // In this 5 by 2 image, column x has red 50·x (0, 50, 100, 150, 200), so each pixel in
            // the widened strip can be traced back to its source column.
            string path = Path.Combine(Dir, "odd.png");
            using (Bitmap image = new Bitmap(5, 2))
            {
                for (int x = 0; x < 5; x++)
                    for (int y = 0; y < 2; y++)
                        image.SetPixel(x, y, Color.FromArgb(x * 50, 0, 0));
                image.Save(path, ImageFormat.Png);
            }
            using (ButtonBuilder form = new ButtonBuilder())
            {
                form.BaseButtonImage = path;
                // Setting the width to 8 rebuilds _normalImage without the form being shown. The
                // expected reds keep the two left and two right columns and repeat the middle
                // column (red 100) four times to cover the 3 extra pixels.
                Ui.Find<NumericUpDown>(form, "widthUpDown").Value = 8;

                Bitmap strip = Ui.Field<Bitmap>(form, "_normalImage");
                Assert.Equal(new[] { 0, 50, 100, 100, 100, 100, 150, 200 }, Enumerable.Range(0, 8).Select(x => (int)strip.GetPixel(x, 1).R));
                // Alpha of 255 along the row shows that the widened strip is opaque throughout.
                Assert.All(Enumerable.Range(0, 8), x => Assert.Equal(255, strip.GetPixel(x, 1).A));
            }
        }

        [Fact]
        public void Quantize_KeepsAtMost255ColoursCloseToThePixels()
        {
            // The gradient has far more than 255 colours: red steps by 4 along x, green by 4 along
            // y, and blue by 2 along the diagonal.
            using (Bitmap image = new Bitmap(64, 64))
            {
                for (int y = 0; y < 64; y++)
                    for (int x = 0; x < 64; x++)
                        image.SetPixel(x, y, Color.FromArgb(x * 4, y * 4, (x + y) * 2));

                Bitmap result = new OctreeQuantizer(255, 8).Quantize(image);

                // The result must be an 8-bit indexed bitmap of the source's size.
                Assert.Equal(PixelFormat.Format8bppIndexed, result.PixelFormat);
                Assert.Equal(image.Size, result.Size);
                HashSet<Color> colours = new HashSet<Color>();
                for (int y = 0; y < 64; y++)
                    for (int x = 0; x < 64; x++)
                    {
                        Color was = image.GetPixel(x, y), now = result.GetPixel(x, y);
                        colours.Add(now);
                        // Every channel may drift by at most 32; the message names both colours of
                        // a failing pixel.
                        Assert.True(Math.Abs(was.R - now.R) <= 32 && Math.Abs(was.G - now.G) <= 32 && Math.Abs(was.B - now.B) <= 32, was + " became " + now);
                    }
                // Fewer than 256 distinct colours survive, but more than one.
                Assert.InRange(colours.Count, 2, 255);
            }
        }

        [Fact]
        public void Quantize_GivesAFewColourImageBackExactly()
        {
            // Only three colours are used, well within the palette, so every pixel must come back
            // with exactly its ARGB value.
            Color[] stripes = { Color.FromArgb(12, 34, 56), Color.FromArgb(200, 100, 7), Color.FromArgb(0, 255, 128) };
            using (Bitmap image = new Bitmap(9, 4))
            {
                for (int y = 0; y < 4; y++)
                    for (int x = 0; x < 9; x++)
                        image.SetPixel(x, y, stripes[x % 3]);

                Bitmap result = new OctreeQuantizer(255, 8).Quantize(image);

                for (int y = 0; y < 4; y++)
                    for (int x = 0; x < 9; x++)
                        Assert.Equal(stripes[x % 3].ToArgb(), result.GetPixel(x, y).ToArgb());
            }
        }
    }
}
