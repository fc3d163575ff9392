/*
 * Calls MainForm's search and replace members directly, setting FindWhat, ReplaceWith, MatchCase,
 * RegEx and SearchDown as properties. This pins down where a search starts, how case and regular
 * expressions choose matches, and what happens with an empty or malformed pattern. The file also
 * drives FileFindForm's Find button over Dir and a subfolder, checks that a failed load leaves the
 * editor unchanged, and checks XhtmlConfig's Read and Write against the settings file that
 * ProgramTest deletes before each test.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace xhtmledit.Tests
{
    /// <summary>
    /// The rules that search, find in files and the settings rest on.
    /// </summary>
    public class RulesTests : ProgramTest
    {
        [Fact]
        public void Search_DownFromTheTopUpFromTheBottom_AndSearchAgainMovesOn()
        {
            MainForm main = Start();
            // With case ignored, "ab" matches at 0, 3 and 6.
            Editor(main).Text = "ab AB ab";
            main.FindWhat = "ab";

            // A downward Search starts at the top, and SearchAgain moves past the current match to
            // 3.
            main.Search();
            Assert.Equal(0, Editor(main).SelectionStart);
            main.SearchAgain();
            Assert.Equal(3, Editor(main).SelectionStart);

            // An upward Search starts at the bottom, at 6, and each SearchAgain steps back: to 3,
            // then to 0, then past 0, where it reports not found and leaves the selection at 0.
            main.SearchDown = false;
            main.Search();
            Assert.Equal(6, Editor(main).SelectionStart);
            main.SearchAgain();
            Assert.Equal(3, Editor(main).SelectionStart);
            main.SearchAgain();
            main.SearchAgain();
            Assert.Equal(0, Editor(main).SelectionStart);
            Assert.Equal("\"ab\" not found.", Status(main));
        }

        [Fact]
        public void MatchCaseAndRegEx_ChooseTheMatches_AndRegExReplacementsNameGroups()
        {
            MainForm main = Start();
            Editor(main).Text = "a1 A2 a.";
            main.FindWhat = "A";
            // With case matched, "A" skips the "a" at 0 and finds "A2" at 3.
            main.MatchCase = true;
            main.Search();
            Assert.Equal(3, Editor(main).SelectionStart);

            // RegEx is still off, so "a." matches only the literal "a." at 6, and "$0!" is
            // inserted exactly as written.
            main.FindWhat = "a.";
            main.ReplaceWith = "$0!";
            main.ReplaceAll();
            Assert.Equal("a1 A2 $0!", Editor(main).Text);

            // With RegEx on, $1 stands for the captured digit. Case is still matched, so only "a1"
            // matches, "A2" stays, and one replacement is counted.
            main.FindWhat = @"a(\d)";
            main.RegEx = true;
            main.ReplaceWith = "<$1>";
            main.ReplaceAll();
            Assert.Equal("<1> A2 $0!", Editor(main).Text);
            Assert.Equal("1 replaced.", Status(main));
        }

        [Fact]
        public void Replace_OnASelectionThatIsNoMatch_OnlySelectsTheNextMatch()
        {
            MainForm main = Start();
            Editor(main).Text = "cat dog cat";
            // The selected "dog" is not a match, so Replace changes nothing and only selects the
            // next "cat", at 8 with length 3.
            Editor(main).Select(4, 3);
            main.FindWhat = "cat";
            main.ReplaceWith = "cow";

            main.Replace();

            Assert.Equal("cat dog cat", Editor(main).Text);
            Assert.Equal(8, Editor(main).SelectionStart);
            Assert.Equal(3, Editor(main).SelectionLength);
        }

        [Fact]
        public void ReplaceWithNothingToFind_ChangesNothing()
        {
            MainForm main = Start();
            Editor(main).Text = "abc";
            // FindWhat is never set, so neither Replace nor ReplaceAll may alter the text.
            main.ReplaceWith = "x";

            main.Replace();
            main.ReplaceAll();

            Assert.Equal("abc", Editor(main).Text);
        }

        [Fact]
        public void ARegExThatIsNoPattern_IsReportedAndChangesNothing()
        {
            MainForm main = Start();
            Editor(main).Text = "[abc";
            main.FindWhat = "[a";
            main.RegEx = true;
            main.ReplaceWith = "x";

            // "[a" is not a valid pattern. Each of the three calls shows a message, answered by
            // one Ui.Accept each, and the text stays as it was.
            Ui.OnModal(() => { main.Search(); main.Replace(); main.ReplaceAll(); }, Ui.Accept, Ui.Accept, Ui.Accept);

            Assert.Equal("[abc", Editor(main).Text);
        }

        [Fact]
        public void LoadFile_OfAFileThatCannotBeRead_SaysSoAndLeavesTheEditorAsItWas()
        {
            MainForm main = Start();
            Editor(main).Text = "kept";
            bool loaded = true;

            // The missing file brings up a message; LoadFile returns false and keeps both the text
            // and the bare title.
            Ui.OnModal(() => loaded = main.LoadFile(Path.Combine(Dir, "missing.html")), Ui.Accept);

            Assert.False(loaded);
            Assert.Equal("kept", Editor(main).Text);
            Assert.Equal("XHTML Editor (trial copy)", main.Text);
        }

        /// <summary>
        /// The files hold "Hello World", "hello there" and, in sub, "hello deep". Ignoring case,
        /// HELLO finds both top-level files; exact case finds only b.html; the pattern "h.llo t"
        /// fits only "hello t"; "deep" is found only once subfolders are searched.
        /// </summary>
        [Theory]
        [InlineData("HELLO", false, false, false, "a.html b.html")]
        [InlineData("hello", true, false, false, "b.html")]
        [InlineData("h.llo t", false, true, false, "b.html")]
        [InlineData("deep", false, false, true, "c.html")]
        public void FindInFiles_PlainCaseRegExAndSubfolders(string find, bool matchCase, bool regEx, bool subfolders, string expected)
        {
            WriteFile("a.html", "Hello World");
            WriteFile("b.html", "hello there");
            WriteFile(Path.Combine("sub", "c.html"), "hello deep");
            using (FileFindForm form = new FileFindForm(Start()))
            {
                form.Show();
                Ui.Find<TextBox>(form, "findTextBox").Text = find;
                // The folder is given with a trailing separator and no file pattern.
                Ui.Find<TextBox>(form, "dirTextBox").Text = Dir + Path.DirectorySeparatorChar;
                Ui.Find<CheckBox>(form, "caseCheckBox").Checked = matchCase;
                Ui.Find<CheckBox>(form, "regexCheckBox").Checked = regEx;
                Ui.Find<CheckBox>(form, "subCheckBox").Checked = subfolders;

                Ui.Click(form, "findButton");

                IEnumerable<string> files = Ui.Find<ListBox>(form, "fileListBox").Items.Cast<string>().Select(Path.GetFileName).OrderBy(f => f);
                Assert.Equal(expected, string.Join(" ", files));
            }
        }

        [Fact]
        public void FindInFiles_ABadPatternOrAMissingFolder_IsReportedAndListsNothing()
        {
            WriteFile("a.html", "[a");
            using (FileFindForm form = new FileFindForm(Start()))
            {
                form.Show();
                Ui.Find<TextBox>(form, "findTextBox").Text = "[a";
                Ui.Find<TextBox>(form, "dirTextBox").Text = Path.Combine(Dir, "*.html");
                Ui.Find<CheckBox>(form, "regexCheckBox").Checked = true;
                // The bad pattern and then the missing folder each show a message; afterwards the
                // list is empty and Open stays disabled.
                Ui.OnModal(() => Ui.Click(form, "findButton"), Ui.Accept);

                Ui.Find<CheckBox>(form, "regexCheckBox").Checked = false;
                Ui.Find<TextBox>(form, "dirTextBox").Text = Path.Combine(Dir, "missing", "*.html");
                Ui.OnModal(() => Ui.Click(form, "findButton"), Ui.Accept);

                Assert.Empty(Ui.Find<ListBox>(form, "fileListBox").Items);
                Assert.False(Ui.Find<Button>(form, "openButton").Enabled);
            }
        }

        [Fact]
        public void ReadOfAMissingSettingsFile_FailsAndEmptiesTheBrowserList()
        {
            XhtmlConfig config = new XhtmlConfig();

            // ProgramTest deleted ConfigFile, so Read returns false and leaves BrowserCmdLine
            // empty, while SelectedBrowser keeps its built-in default.
            Assert.False(config.Read());
            Assert.Empty(config.BrowserCmdLine);
            Assert.StartsWith("\"C:\\Program Files\\Mozilla Firefox", config.SelectedBrowser);
        }

        [Fact]
        public void Write_TakesACommandLineWithNoSpaceAsTheProgram_AndKeepsOnlyProgramsThatExist()
        {
            XhtmlConfig config = new XhtmlConfig();
            config.SelectedBrowser = "/bin/sh";
            config.BrowserCmdLine = new List<string> { "/bin/ls", "/no/such/browser %f", "", "/bin/sh -c x" };

            config.Write();

            XhtmlConfig read = new XhtmlConfig();
            // What is read back is the selected /bin/sh followed by /bin/ls; the missing program,
            // the empty entry and "/bin/sh -c x" are not in the list.
            Assert.True(read.Read());
            Assert.Equal("/bin/sh", read.SelectedBrowser);
            Assert.Equal(new[] { "/bin/sh", "/bin/ls" }, read.BrowserCmdLine);
        }
    }
}
