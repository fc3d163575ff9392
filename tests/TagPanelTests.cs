/*
 * Checks the tag panel on the main window against the shipped taglist.txt, then has TagList read
 * small files written by Load. Load overwrites taglist.txt in Application.StartupPath, which
 * ProgramTest restores after each test, and then constructs a TagList. The tests rely on the
 * constructor reading that file.
 */
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace xhtmledit.Tests
{
    /// <summary>
    /// The tag panel, and the rules by which TagList reads taglist.txt.
    /// </summary>
    public class TagPanelTests : ProgramTest
    {
        private TagList Load(params string[] lines)
        {
            File.WriteAllLines(Path.Combine(Application.StartupPath, "taglist.txt"), lines);
            return new TagList();
        }

        [Fact]
        public void ThePanelShowsTheShippedListItsHelpAndInsertsAtTheCaret()
        {
            MainForm main = Start();
            Editor(main).Text = "<body></body>";
            Editor(main).Select(6, 0);
            ListBox tags = Ui.Find<ListBox>(main, "tagListBox");
            ListBox attributes = Ui.Find<ListBox>(main, "attrListBox");

            // Selecting a tag shows its help in the status bar and its attributes in attrListBox.
            // Double-clicking inserts the tag at the caret, at 6, and then the attribute at the
            // caret's new position.
            tags.SelectedItem = "<a></a>";
            Assert.Equal("Hyperlink: href is the target address.", Status(main));
            Assert.Equal(" href=\"\"", attributes.Items[0]);
            Ui.DoubleClick(tags);
            attributes.SelectedIndex = 0;
            Ui.DoubleClick(attributes);

            Assert.Equal("<body><a></a> href=\"\"</body>", Editor(main).Text);
            Assert.EndsWith("(trial copy)", main.Text);
            Assert.Contains("Last modified", Ui.Find<ListBox>(main, "scriptListBox").Items.Cast<object>());
        }

        [Fact]
        public void AttributesAreReadAfterTheTag_AndTheTagStartMatchesEmptyElements()
        {
            // After the header, lines alternate between an entry and its help. Attributes follow
            // the tag on the same line. GetAttributes looks a tag up by its start, so "<br" finds
            // "<br/>", and "<b" finds "<b></b>", which has none and gives null.
            TagList list = Load("Tags", "<a></a> href=\"\" title=\"x y\"", "Link", "<br/> class=\"\"", "Break", "<b></b>", "Bold");

            Assert.Equal(new[] { "<a></a>", "<br/>", "<b></b>" }, list.GetTags());
            Assert.Equal(new[] { " href=\"\"", " title=\"x y\"" }, list.GetAttributes("<a"));
            Assert.Equal(new[] { " class=\"\"" }, list.GetAttributes("<br"));
            Assert.Null(list.GetAttributes("<b"));
            Assert.Equal("Break", list.GetTagHelp("<br/>"));
        }

        [Fact]
        public void AMissingSecondLine_StopsTheLoadButKeepsWhatWasRead()
        {
            TagList list = null;

            // "margin: ;" has no help line after it, so a message comes up and loading stops,
            // keeping the tag and the colour entry read before it.
            Ui.OnModal(() => list = Load("Tags", "<b></b>", "Bold", "color: ;", "Colour", "margin: ;"), Ui.Accept);

            Assert.Equal(new[] { "<b></b>" }, list.GetTags());
            Assert.Equal(new[] { "color: ;" }, list.GetStyleProps());
            Assert.Equal("Colour", list.GetStyleHelp("color: ;"));
        }

        [Fact]
        public void AScriptFileNameWithNoBackslash_IsReadFromTheApplicationFolder()
        {
            // Keep records hello.js in the application folder so that ProgramTest puts it back
            // afterwards.
            File.WriteAllText(Keep(Path.Combine(Application.StartupPath, "hello.js")), "<script>hello()</script>");

            // A "#" line names a script and the next line names its file; with no backslash in
            // that name, the file is read from the application folder.
            TagList list = Load("Tags", "#Hello", "hello.js");

            Assert.Equal(new[] { "Hello" }, list.GetScripts());
            Assert.Equal("<script>hello()</script>", list.GetCode("Hello"));
        }

        [Fact]
        public void APlainHeader_MarksTheCopyAsATrial()
        {
            // A header that is only the plain title sets Try.
            Assert.True(Load("XHTML Editor tag list").Try);
        }
    }
}
