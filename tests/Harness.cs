// The test harness: the plug-in is loaded once through the example host, on one UI thread;
// every test gets a new document, fresh copies of the seeded databases, default settings and a
// captured command line. Lines are typed for prompts; modal forms and message boxes a job opens
// are answered as a user would, by finding them and clicking their buttons.
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Windows.Forms;
using Rhino;
using Rhino.DocObjects;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ObvaDex.Tests
{
    public abstract class Harness
    {
        static readonly BlockingCollection<Action> work = new BlockingCollection<Action>();
        static readonly string folder = Path.GetDirectoryName(typeof(Harness).Assembly.Location);
        internal static int VersionNotices;
        internal static string DontShowVersionAfterLoad;
        static bool loaded;

        static Harness()
        {
            var thread = new Thread(() => { foreach (var action in work.GetConsumingEnumerable()) action(); });
            thread.SetApartmentState(ApartmentState.STA);
            thread.IsBackground = true;
            thread.Start();
        }

        protected RhinoDoc Doc;
        protected StringWriter Output;

        /// <summary>Runs a test body on the UI thread, after a fresh start.</summary>
        protected void Job(Action body)
        {
            Exception error = null;
            var done = new ManualResetEventSlim();
            work.Add(() =>
            {
                try { Start(); body(); }
                catch (Exception e) { error = e; }
                finally { done.Set(); }
            });
            done.Wait();
            if (error != null) ExceptionDispatchInfo.Capture(error).Throw();
        }

        void Start()
        {
            foreach (var form in Application.OpenForms.Cast<Form>().Where(f => !(f.Controls.Count > 0 && f.Controls[0] is ucBlockInfo)).ToList())
                form.Close();
            foreach (var name in new[] { "pnid", "general" }) Sqlite(name);
            Properties.Settings.Default.Reset();
            RhinoApp.InputEnded = true;
            while (RhinoApp.ReadCommandLine("") != null) { }
            Output = new StringWriter();
            Console.SetOut(Output);
            if (!loaded)
            {
                loaded = true;
                // A newer version row in the general database: loading tells about it once.
                csAppConfig.generalStr = "Data Source=" + Path.Combine(folder, "general.db");
                using (var db = new generalEntities())
                {
                    var row = db.PluginParameter.Single(r => r.Plugin == "ObvaDex" && r.Name == "FixedVersion");
                    row.Value = "9.0.0";
                    row.Info = "New symbols";
                    db.SaveChanges();
                }
                WhenShown(f => f.Text.Contains("9.0.0"), f => { VersionNotices++; Click(f, "Yes"); });
                ObvaDexHost.Host.Load(folder);
                DontShowVersionAfterLoad = Properties.Settings.Default.dontShowVersion;
                Sqlite("general");
                Properties.Settings.Default.Reset();
            }
            Doc = RhinoDoc.Create(null);
        }

        static void Sqlite(string name)
        {
            var db = Path.Combine(folder, name + ".db");
            File.Delete(db);
            var p = Process.Start(new ProcessStartInfo("sqlite3", "\"" + db + "\"")
            { RedirectStandardInput = true, UseShellExecute = false });
            p.StandardInput.Write(File.ReadAllText(Path.Combine(folder, "Database", name + ".sql")));
            p.StandardInput.Close();
            p.WaitForExit();
            Assert.Equal(0, p.ExitCode);
        }

        /// <summary>Types the lines, then runs the command as the host does.</summary>
        protected void Run(string command, params string[] typed)
        {
            foreach (var line in typed) RhinoApp.TypeLine(line);
            RhinoApp.RunScript(command, false);
        }

        /// <summary>Answers the next form that matches once it shows, e.g. a modal dialog.</summary>
        protected static void WhenShown(Func<Form, bool> match, Action<Form> answer)
        {
            var timer = new System.Windows.Forms.Timer { Interval = 50 };
            timer.Tick += (s, e) =>
            {
                var form = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Visible && match(f));
                if (form == null) return;
                timer.Stop();
                answer(form);
            };
            timer.Start();
        }

        protected static void WhenShown<T>(Action<T> answer) where T : Form
        {
            WhenShown(f => f is T, f => answer((T)f));
        }

        /// <summary>Answers the next message box with the given button and returns nothing.</summary>
        protected static void AnswerMessageBox(string button = "OK")
        {
            WhenShown(f => f.GetType().Name.Contains("MessageBox"), f => Click(f, button));
        }

        protected static T Find<T>(Control parent, string name) where T : Control
        {
            return (T)parent.Controls.Find(name, true).Single();
        }

        protected static void Click(Control parent, string buttonText)
        {
            parent.Controls.Find("", true).Concat(All(parent)).OfType<Button>().First(b => b.Text == buttonText).PerformClick();
        }

        static System.Collections.Generic.IEnumerable<Control> All(Control parent)
        {
            foreach (Control c in parent.Controls)
            {
                yield return c;
                foreach (var d in All(c)) yield return d;
            }
        }

        protected static T Open<T>() where T : Form
        {
            return Application.OpenForms.OfType<T>().Last();
        }

        protected RhinoObject[] WithString(string key)
        {
            return Doc.Objects.Where(o => o.Attributes.GetUserString(key) != null).ToArray();
        }
    }
}
