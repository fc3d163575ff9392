using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Xunit;

// The forms share one X display and one Mono driver, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace xhtmledit.Tests
{
    /// <summary>
    /// Drives the forms as a user does: menu clicks, buttons, and modal dialogs answered by a
    /// timer that ticks inside their message loop.
    /// </summary>
    static class Ui
    {
        public static T Find<T>(Control form, string name) where T : Control
        {
            return (T)form.Controls.Find(name, true)[0];
        }

        public static T Field<T>(object owner, string name)
        {
            return (T)owner.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(owner);
        }

        public static void Click(Form form, string name)
        {
            Find<Button>(form, name).PerformClick();
        }

        public static void Menu(MainForm main, string itemName)
        {
            foreach (ToolStripMenuItem menu in Find<MenuStrip>(main, "menuStrip").Items)
                foreach (ToolStripItem item in menu.DropDownItems)
                    if (item.Name == itemName)
                    {
                        item.PerformClick();
                        return;
                    }
            throw new ArgumentException(itemName);
        }

        /// <summary>
        /// Runs show, and hands each modal form that comes up in turn to the next of acts, which
        /// closes it or opens the next one.
        /// </summary>
        public static void OnModal(Action show, params Action<Form>[] acts)
        {
            Exception error = null;
            List<System.Windows.Forms.Timer> timers = new List<System.Windows.Forms.Timer>();
            Watch(Application.OpenForms.Count, null, acts, 0, timers, ex => error = error ?? ex);
            show();
            // A form that never came up leaves its timer, which must not act on a later test.
            foreach (System.Windows.Forms.Timer timer in timers)
                timer.Dispose();
            if (error != null)
                throw error;
        }

        /// <summary>
        /// A timer does not tick again while its own Tick runs, so each act gets a timer of its
        /// own, started before the act that may open the next form in a nested message loop.
        /// </summary>
        private static void Watch(int before, Form handled, Action<Form>[] acts, int next, List<System.Windows.Forms.Timer> timers, Action<Exception> fail)
        {
            if (next == acts.Length)
                return;
            System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer();
            timers.Add(timer);
            timer.Interval = 50;
            timer.Tick += delegate
            {
                Form form = Application.OpenForms.Count > before ? Application.OpenForms[Application.OpenForms.Count - 1] : null;
                if (form == null || form == handled)
                    return;
                timer.Dispose();
                Watch(before, form, acts, next + 1, timers, fail);
                try
                {
                    acts[next](form);
                }
                catch (Exception ex)
                {
                    fail(ex);
                    form.Close();
                }
            };
            timer.Start();
        }

        /// <summary>
        /// Answers the file dialog that show opens with fileName.
        /// </summary>
        public static void OnFileDialog(FileDialog dialog, string fileName, Action show)
        {
            dialog.FileName = fileName;
            OnModal(show, AcceptFile);
        }

        /// <summary>
        /// Mono's file dialog makes thumbnails of the images it lists on a thread that calls back
        /// into the dialog, and closing it while that runs deadlocks (seen); so the callbacks are
        /// let through for a while first.
        /// </summary>
        public static void AcceptFile(Form form)
        {
            for (DateTime end = DateTime.Now.AddMilliseconds(300); DateTime.Now < end; Thread.Sleep(10))
                Application.DoEvents();
            Accept(form);
        }

        public static void Accept(Form form)
        {
            ((Button)form.AcceptButton).PerformClick();
        }

        public static void DoubleClick(Control control)
        {
            typeof(Control).GetMethod("OnDoubleClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(control, new object[] { EventArgs.Empty });
        }
    }

    /// <summary>
    /// A folder of the test's own, main windows started as the program starts them, and the
    /// settings file kept and put back afterwards. The shipped tag list and its script are put
    /// beside the test host, where TagList looks (Application.StartupPath), and whatever was
    /// there is put back too.
    /// </summary>
    public abstract class ProgramTest : IDisposable
    {
        protected static readonly string ConfigFile = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "axped.config");
        private readonly Dictionary<string, byte[]> _kept = new Dictionary<string, byte[]>();
        private readonly List<Form> _forms = new List<Form>();
        protected readonly string Dir;

        protected ProgramTest()
        {
            Keep(ConfigFile);
            File.Delete(ConfigFile);
            foreach (string shipped in new[] { "taglist.txt", "lastmodified.js" })
                File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, shipped), Keep(Path.Combine(Application.StartupPath, shipped)), true);
            Dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(Dir);
        }

        protected string Keep(string path)
        {
            if (!_kept.ContainsKey(path))
                _kept[path] = File.Exists(path) ? File.ReadAllBytes(path) : null;
            return path;
        }

        protected MainForm Start()
        {
            MainForm main = new MainForm();
            main.Show();
            _forms.Add(main);
            return main;
        }

        protected static TextBox Editor(MainForm main)
        {
            return Ui.Find<TextBox>(main, "editTextBox");
        }

        protected static string Status(MainForm main)
        {
            return Ui.Find<StatusStrip>(main, "statusStrip").Items[0].Text;
        }

        protected string WriteFile(string name, string text)
        {
            string path = Path.Combine(Dir, name);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, text);
            return path;
        }

        public virtual void Dispose()
        {
            foreach (Form form in _forms)
                form.Dispose();
            foreach (KeyValuePair<string, byte[]> kept in _kept)
                if (kept.Value != null)
                    File.WriteAllBytes(kept.Key, kept.Value);
                else
                    File.Delete(kept.Key);
            Directory.Delete(Dir, true);
        }
    }
}
