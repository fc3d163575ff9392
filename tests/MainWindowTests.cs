/*
 * Drives the main window through its menus as a user would: the start-up layout, opening and
 * saving with the window title and the next start folder, the replace dialog and Find Next, find
 * in files, preferences and preview. Each test starts MainForm through ProgramTest.Start and
 * answers modal forms with Ui.OnModal. Persistence is checked by starting a second MainForm later
 * in the same test and reading back what the first one left.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace xhtmledit.Tests
{
    /// <summary>
    /// Start, open and save, find and replace, find in files, preferences and preview, each from
    /// the main window's menus.
    /// </summary>
    public class MainWindowTests : ProgramTest
    {
        [Fact]
        public void Start_ShowsTheEditorMenusAndStatusBar()
        {
            MainForm main = Start();

            // With no file loaded, the title is the bare name; loading a file puts "name - " in
            // front of it.
            Assert.Equal("XHTML Editor (trial copy)", main.Text);
            Assert.True(Editor(main).Multiline);
            Assert.True(Ui.Find<StatusStrip>(main, "statusStrip").Visible);
            Assert.NotEmpty(Ui.Find<ListBox>(main, "tagListBox").Items);
            MenuStrip menus = Ui.Find<MenuStrip>(main, "menuStrip");
            Assert.Equal(new[] { "&File", "&Edit", "&Insert", "&Tools" }, menus.Items.Cast<ToolStripItem>().Select(item => item.Text));
        }

        [Fact]
        public void OpenSaveAndSaveAs_KeepTheFileAndStartTheNextOpenInItsFolder()
        {
            MainForm main = Start();
            string page = WriteFile("page.html", "<p>one</p>");

            // OnFileDialog presets the open dialog's FileName and accepts it, so Open loads
            // page.html.
            Ui.OnFileDialog(Ui.Field<OpenFileDialog>(main, "openFileDialog"), page, () => Ui.Menu(main, "openMenuItem"));
            Assert.Equal("<p>one</p>", Editor(main).Text);
            Assert.Equal("page.html - XHTML Editor (trial copy)", main.Text);

            Editor(main).Text = "<p>two</p>";
            // Save writes back to the opened file without showing any dialog; if one came up,
            // nothing here would answer it.
            Ui.Menu(main, "saveMenuItem");
            Assert.Equal("<p>two</p>", File.ReadAllText(page));

            string copy = Path.Combine(Dir, "copy.html");
            Ui.OnFileDialog(Ui.Field<SaveFileDialog>(main, "saveFileDialog"), copy, () => Ui.Menu(main, "saveAsMenuItem"));
            Assert.Equal("<p>two</p>", File.ReadAllText(copy));
            Assert.Equal("copy.html - XHTML Editor (trial copy)", main.Text);

            // Exit hides the form. A second MainForm's open dialog is then expected to start in
            // Dir, the folder of the files just used.
            Ui.Menu(main, "exitMenuItem");
            Assert.False(main.Visible);

            MainForm next = Start();
            string startDir = null;
            // The action reads InitialDirectory while the open dialog is up, then cancels it so
            // nothing is loaded.
            Ui.OnModal(() => Ui.Menu(next, "openMenuItem"), form =>
            {
                startDir = Ui.Field<OpenFileDialog>(next, "openFileDialog").InitialDirectory;
                ((Button)form.CancelButton).PerformClick();
            });
            Assert.Equal(Dir, startDir);
        }

        [Fact]
        public void ReplaceDialogAndFindNext_SearchAndReplaceInTheEditor()
        {
            MainForm main = Start();
            Editor(main).Text = "Hello hello HELLO";

            // Every step runs inside the modal replace dialog. With case matched, Find Next
            // selects the lowercase "hello" at 6. Replace swaps it and searches on, then reports
            // not found because "HELLO" differs in case.
            Ui.OnModal(() => Ui.Menu(main, "replaceMenuItem"), form =>
            {
                Ui.Find<TextBox>(form, "findTextBox").Text = "hello";
                Ui.Find<TextBox>(form, "replaceTextBox").Text = "bye";
                Ui.Find<CheckBox>(form, "caseCheckBox").Checked = true;
                Ui.Click(form, "findNextButton");
                Assert.Equal(6, Editor(main).SelectionStart);
                Ui.Click(form, "replaceButton");
                Assert.Equal("Hello bye HELLO", Editor(main).Text);
                Assert.Equal("\"hello\" not found.", Status(main));

                // With case off, Replace All turns both remaining forms into "ciao", and the
                // status shows a count of 2 once the dialog is closed.
                Ui.Find<CheckBox>(form, "caseCheckBox").Checked = false;
                Ui.Find<TextBox>(form, "replaceTextBox").Text = "ciao";
                Ui.Click(form, "replaceAllButton");
                Ui.Click(form, "cancelButton");
            });
            Assert.Equal("ciao bye ciao", Editor(main).Text);
            Assert.Equal("2 replaced.", Status(main));

            Editor(main).Text = "a bye b bye";
            Editor(main).Select(0, 0);
            // Setting FindWhat directly feeds Find Next. From the caret at 0, the first "bye" is
            // found at 2 and the next at 8, because each search starts past the previous match.
            main.FindWhat = "bye";
            Ui.Menu(main, "findNextMenuItem");
            Assert.Equal(2, Editor(main).SelectionStart);
            Ui.Menu(main, "findNextMenuItem");
            Assert.Equal(8, Editor(main).SelectionStart);
            Assert.Equal("bye", Editor(main).SelectedText);
        }

        [Fact]
        public void FindInFiles_OpenLoadsTheFoundFileAndSelectsTheMatch()
        {
            MainForm main = Start();
            WriteFile("a.html", "<p>nothing here</p>");
            string found = WriteFile("b.html", "<p>\nfind me</p>");

            // Only b.html is listed, because "Find me" matches "find me" with case ignored. Open
            // loads that file and selects the match, and the folder pattern typed in is kept as
            // main.FindWhere.
            Ui.OnModal(() => Ui.Menu(main, "findInFilesMenuItem"), form =>
            {
                Ui.Find<TextBox>(form, "findTextBox").Text = "Find me";
                Ui.Find<TextBox>(form, "dirTextBox").Text = Path.Combine(Dir, "*.html");
                Ui.Click(form, "findButton");
                Assert.Equal(new object[] { found }, Ui.Find<ListBox>(form, "fileListBox").Items.Cast<object>());
                Ui.Click(form, "openButton");
                Ui.Click(form, "closeButton");
            });
            Assert.Equal("b.html - XHTML Editor (trial copy)", main.Text);
            Assert.Equal("find me", Editor(main).SelectedText);
            Assert.Equal(Path.Combine(Dir, "*.html"), main.FindWhere);
        }

        [Fact]
        public void Preferences_AreWrittenOnOkAndReadAtTheNextStart()
        {
            MainForm main = Start();
            // OK on Preferences writes ConfigFile. The second MainForm shows the same values,
            // lists the browser command once, and drops the trailing slash from the FTP folder, so
            // "/www/" becomes "/www".
            Ui.OnModal(() => Ui.Menu(main, "prefMenuItem"), form =>
            {
                Ui.Find<ComboBox>(form, "browserComboBox").Text = "/bin/echo %f";
                Ui.Find<TextBox>(form, "ftpTextBox").Text = "/www/";
                Ui.Find<TextBox>(form, "userTextBox").Text = "me";
                Ui.Find<CheckBox>(form, "autosaveCheckBox").Checked = true;
                Ui.Accept(form);
            });
            Assert.True(File.Exists(ConfigFile));

            MainForm next = Start();
            Ui.OnModal(() => Ui.Menu(next, "prefMenuItem"), form =>
            {
                Assert.Equal("/bin/echo %f", Ui.Find<ComboBox>(form, "browserComboBox").Text);
                Assert.Equal(new object[] { "/bin/echo %f" }, Ui.Find<ComboBox>(form, "browserComboBox").Items.Cast<object>());
                Assert.Equal("/www", Ui.Find<TextBox>(form, "ftpTextBox").Text);
                Assert.Equal("me", Ui.Find<TextBox>(form, "userTextBox").Text);
                Assert.True(Ui.Find<CheckBox>(form, "autosaveCheckBox").Checked);
                Ui.Click(form, "cancelButton");
            });
        }

        [Fact]
        public void Preview_SavesTheFileAndRunsTheCommandWithItsPath()
        {
            string shown = Path.Combine(Dir, "shown.html");
            // The settings are written before Start, so the new MainForm reads autoSave on and a
            // browser command that copies %f, the saved file's path, to shown.html.
            File.WriteAllText(ConfigFile, "<options autoSave=\"true\" selBrowser=\"/bin/cp %f " + shown + "\" />");
            MainForm main = Start();
            string page = WriteFile("page.html", "<p>old</p>");
            main.LoadFile(page);
            Editor(main).Text = "<p>new</p>";

            Ui.Menu(main, "previewMenuItem");

            // The test polls up to 100 times at 50 ms, 5 seconds in all, until the command's copy
            // appears.
            for (int i = 0; i < 100 && !File.Exists(shown); i++)
                Thread.Sleep(50);
            // Preview saved the edited text to page.html before the command copied it.
            Assert.Equal("<p>new</p>", File.ReadAllText(page));
            Assert.Equal("<p>new</p>", File.ReadAllText(shown));
        }
    }
}
