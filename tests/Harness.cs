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
    /// <summary>
    /// A single background STA thread runs every queued action in order, and Job hands each test
    /// body to it and blocks until that body ends, rethrowing its exception with the original
    /// stack. The first job calls Start, then Load, then Start again; later jobs only call Start.
    /// Start resets the shared state: timers left by WhenShown, open forms, the two SQLite
    /// databases, saved settings, queued command-line input, captured output and the active
    /// document. WhenShown registers timers that tick on the UI thread while messages are pumped,
    /// either by a modal form's loop or by a waiting command-line prompt, and answer forms there.
    /// The remaining helpers drive forms and query the document.
    /// </summary>
    public abstract class Harness
    {
        /// <summary>
        /// Every Job body goes through this queue, so test bodies never run concurrently.
        /// </summary>
        static readonly BlockingCollection<Action> work = new BlockingCollection<Action>();
        static readonly string folder = Path.GetDirectoryName(typeof(Harness).Assembly.Location);
        /// <summary>
        /// Set once by Load and read by tests afterwards.
        /// </summary>
        internal static int VersionNotices;
        internal static string DontShowVersionAfterLoad;
        internal static bool PanelShownAfterLoad;
        static bool loaded;

        static Harness()
        {
            // This loop never ends; IsBackground lets the test process exit anyway.
            var thread = new Thread(() => { foreach (var action in work.GetConsumingEnumerable()) action(); });
            // WinForms forms and dialogs need a single-threaded apartment.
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
                try
                {
                    // Start runs before Load so loading sees fresh databases and settings, and
                    // again after it so no form, timer or output from Load reaches the test.
                    if (!loaded) { Start(); Load(); }
                    Start();
                    body();
                }
                catch (Exception e) { error = e; }
                finally { done.Set(); }
            });
            done.Wait();
            // ExceptionDispatchInfo keeps the stack trace from the UI thread, so the failure
            // points into the test body.
            if (error != null) ExceptionDispatchInfo.Capture(error).Throw();
        }

        static readonly System.Collections.Generic.List<System.Windows.Forms.Timer> timers = new System.Collections.Generic.List<System.Windows.Forms.Timer>();

        void Start()
        {
            // Disposing these timers keeps a matcher from an earlier test from answering this
            // test's forms.
            foreach (var timer in timers) timer.Dispose();
            timers.Clear();
            // Windows holding the ucBlockInfo panel are kept; every other open form is closed.
            foreach (var form in Application.OpenForms.Cast<Form>().Where(f => !(f.Controls.Count > 0 && f.Controls[0] is ucBlockInfo)).ToList())
                form.Close();
            foreach (var name in new[] { "pnid", "general" }) Sqlite(name);
            // A new user: no saved settings.
            var appData = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
            if (Directory.Exists(appData))
                foreach (var saved in Directory.GetFiles(appData, "user.config", SearchOption.AllDirectories).Where(f => f.Contains("ObvaDex.Tests")))
                    File.Delete(saved);
            // With the user.config files deleted, Reload brings back the default settings.
            Properties.Settings.Default.Reload();
            // Once input has ended, each read returns a queued line or null without waiting, so
            // this loop drains leftover lines. InputEnded stays true, so a prompt with nothing
            // queued is cancelled at once.
            RhinoApp.InputEnded = true;
            while (RhinoApp.ReadCommandLine("") != null) { }
            Output = new StringWriter();
            // Prompts and RhinoApp.WriteLine write to Console.Out, so they land in Output.
            Console.SetOut(Output);
            Doc = RhinoDoc.Create(null);
        }

        /// <summary>Loads the plug-in as the host does (once, on a fresh start).</summary>
        static void Load()
        {
            loaded = true;
            // A newer version row in the general database: loading tells about it once.
            csAppConfig.generalStr = "Data Source=" + Path.Combine(folder, "general.db");
            using (var db = new generalEntities())
            {
                // Single throws unless exactly one such row exists in the seeded database.
                var row = db.PluginParameter.Single(r => r.Plugin == "ObvaDex" && r.Name == "FixedVersion");
                row.Value = "9.0.0";
                row.Info = "New symbols";
                db.SaveChanges();
            }
            // This is registered before Host.Load because the notice is modal; the timer fires
            // inside its message loop and clicks Yes.
            WhenShown(f => f.Text.Contains("9.0.0"), f => { VersionNotices++; Click(f, "Yes"); });
            ObvaDexHost.Host.Load(folder);
            DontShowVersionAfterLoad = Properties.Settings.Default.dontShowVersion;
            Rhino.UI.Panels.OpenPanel(ucBlockInfo.PanelId, true);
            PanelShownAfterLoad = Rhino.UI.Panels.IsPanelVisible(ucBlockInfo.PanelId);
            // The panel is opened only to record PanelShownAfterLoad and is closed again before
            // the tests run.
            Rhino.UI.Panels.ClosePanel(ucBlockInfo.PanelId);
        }

        static void Sqlite(string name)
        {
            var db = Path.Combine(folder, name + ".db");
            // File.Delete does not throw when the file is missing, such as on the first run.
            File.Delete(db);
            // The SQL script is written to sqlite3's standard input, and closing that input ends
            // the session. An exit code other than 0 fails the test.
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
            // Lines are queued before the command starts, so its prompts read them in this order.
            foreach (var line in typed) RhinoApp.TypeLine(line);
            RhinoApp.RunScript(command, false);
        }

        /// <summary>Answers the next form that matches once it shows, e.g. a modal dialog.</summary>
        protected static void WhenShown(Func<Form, bool> match, Action<Form> answer)
        {
            // A Windows Forms timer ticks on the UI thread every 50 ms, but only while messages
            // are being pumped.
            var timer = new System.Windows.Forms.Timer { Interval = 50 };
            timers.Add(timer);
            timer.Tick += (s, e) =>
            {
                var form = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Visible && match(f));
                if (form == null) return;
                // The timer stops before answering, so it answers at most one form, even if the
                // answer opens further forms.
                timer.Stop();
                answer(form);
            };
            timer.Start();
        }

        protected static void WhenShown<T>(Action<T> answer) where T : Form
        {
            WhenShown(f => f is T, f => answer((T)f));
        }

        /// <summary>Answers the next message box with the given button; Answered counts them.</summary>
        protected void AnswerMessageBox(string button = "OK")
        {
            WhenShown(f => f.GetType().Name.Contains("MessageBox"), f => { Answered++; Click(f, button); });
        }

        protected int Answered;

        protected static T Find<T>(Control parent, string name) where T : Control
        {
            // Single throws unless exactly one control with this name exists anywhere below the
            // parent.
            return (T)parent.Controls.Find(name, true).Single();
        }

        protected static void Click(Control parent, string buttonText)
        {
            // The search covers all nested controls; First throws when no button has this text.
            All(parent).OfType<Button>().First(b => b.Text == buttonText).PerformClick();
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
            // Last gives the most recently opened form of this type.
            return Application.OpenForms.OfType<T>().Last();
        }

        protected RhinoObject[] WithString(string key)
        {
            return Doc.Objects.Where(o => o.Attributes.GetUserString(key) != null).ToArray();
        }

        protected InstanceObject[] Blocks(string name)
        {
            return Doc.Objects.OfType<InstanceObject>().Where(o => o.InstanceDefinition.Name == name).ToArray();
        }

        /// <summary>Width and height of the object's bounding box.</summary>
        protected static (double, double) Size(RhinoObject obj)
        {
            var box = obj.Geometry.GetBoundingBox(true);
            var far = 1e7;
            // Points far outside the box clamp to its sides. A box from x = 2 to x = 5 gives 5 − 2
            // = 3 for the width.
            return (box.ClosestPoint(new Rhino.Geometry.Point3d(far, 0, 0)).X - box.ClosestPoint(new Rhino.Geometry.Point3d(-far, 0, 0)).X,
                box.ClosestPoint(new Rhino.Geometry.Point3d(0, far, 0)).Y - box.ClosestPoint(new Rhino.Geometry.Point3d(0, -far, 0)).Y);
        }

        protected string[] Texts()
        {
            return Doc.Objects.OfType<TextObject>().Select(t => t.TextGeometry.Text).ToArray();
        }

        protected string LayerOf(RhinoObject obj)
        {
            return Doc.Layers[obj.Attributes.LayerIndex].FullPath;
        }

        protected static void Pick(ComboBox box, string text)
        {
            // First throws when no item shows this text.
            box.SelectedIndex = Enumerable.Range(0, box.Items.Count).First(i => box.GetItemText(box.Items[i]) == text);
        }

        /// <summary>Answers FormSelSystem, then runs the pipe command with the typed lines.</summary>
        protected void WithSystem(string command, string system, string dimension, string material, params string[] typed)
        {
            // The answer is registered before Run because the command opens this dialog.
            WhenShown<FormSelSystem>(f =>
            {
                Pick(Find<ComboBox>(f, "cbSystem"), system);
                Pick(Find<ComboBox>(f, "cbDimension"), dimension);
                Pick(Find<ComboBox>(f, "cbMaterial"), material);
                Click(f, "Add");
            });
            Run(command, typed);
        }

        /// <summary>Draws a pipe through the points with npidDrawPipe.</summary>
        protected RhinoObject DrawPipe(string system, string dimension, string material, params string[] points)
        {
            // The final empty line ends the point input.
            WithSystem("npidDrawPipe", system, dimension, material, points.Concat(new[] { "" }).ToArray());
            // The new pipe is the last object that carries the isNPIDPipe user string.
            return Doc.Objects.Last(o => o.Attributes.GetUserString("isNPIDPipe") != null);
        }

        /// <summary>Places a library component at each point with npidAddComponent.</summary>
        protected void Place(string type, string name, params string[] points)
        {
            // The form is still open after Run returns. The points are queued next, then clicking
            // Add starts the prompts that read them.
            Run("npidAddComponent");
            var form = Open<FormAddComponent>();
            Pick(Find<ComboBox>(form, "cbType"), type);
            Find<ListView>(form, "lvComponent").Items.Cast<ListViewItem>().Single(i => i.Text == name).Selected = true;
            foreach (var point in points) RhinoApp.TypeLine(point);
            RhinoApp.TypeLine("");
            Click(form, "Add");
        }
    }
}
