// A plain stand-in for Rhino's API (RhinoCommon), written for ObvaDex so that it builds and runs
// without Rhino. It is not Rhino: only what ObvaDex calls, plus the few members a host program
// uses to play Rhino's part (create the document, run commands, type command-line input).

using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading;
using Rhino.DocObjects;
using Rhino.DocObjects.Tables;

namespace Rhino
{
    /// <summary>A model: its tables, and the document events (raised for every document).</summary>
    public sealed class RhinoDoc
    {
        private RhinoDoc()
        {
            Objects = new ObjectTable(this);
            Layers = new LayerTable();
            Layers.Add("Default", System.Drawing.Color.Black);
            InstanceDefinitions = new InstanceDefinitionTable(this);
            Groups = new GroupTable(this);
            HatchPatterns = new HatchPatternTable();
            Views = new ViewTable();
        }

        public static RhinoDoc ActiveDoc { get; private set; }

        /// <summary>
        /// A new empty document (the layer "Default", no objects; the "Solid" hatch pattern), which becomes
        /// the active one. There are no template files here, so the name is not used.
        /// </summary>
        public static RhinoDoc Create(string modelTemplateFileName)
        {
            ActiveDoc = new RhinoDoc();
            return ActiveDoc;
        }

        public ObjectTable Objects { get; private set; }
        public LayerTable Layers { get; private set; }
        public InstanceDefinitionTable InstanceDefinitions { get; private set; }
        public GroupTable Groups { get; private set; }
        public HatchPatternTable HatchPatterns { get; private set; }
        public ViewTable Views { get; private set; }

        public double ModelAbsoluteTolerance { get { return 0.001; } }

        /// <summary>True only while a file is being read; this stand-in reads none.</summary>
        public bool IsInitializing { get { return false; } }

        /// <summary>After an object was added to a document.</summary>
        public static event EventHandler<RhinoObjectEventArgs> AddRhinoObject;
        public static event EventHandler<RhinoObjectSelectionEventArgs> SelectObjects;
        public static event EventHandler<RhinoObjectSelectionEventArgs> DeselectObjects;
        public static event EventHandler<RhinoDeselectAllObjectsEventArgs> DeselectAllObjects;

        internal static void OnAddRhinoObject(RhinoObject obj)
        {
            Raise(AddRhinoObject, obj.Document, new RhinoObjectEventArgs(obj));
        }

        internal static void OnSelection(RhinoDoc doc, bool selected, RhinoObject[] objects)
        {
            Raise(selected ? SelectObjects : DeselectObjects, doc, new RhinoObjectSelectionEventArgs(doc, selected, objects));
        }

        internal static void OnDeselectAll(RhinoDoc doc)
        {
            Raise(DeselectAllObjects, doc, new RhinoDeselectAllObjectsEventArgs());
        }

        // An exception in a handler is reported and does not break the document operation.
        private static void Raise<T>(EventHandler<T> handler, RhinoDoc doc, T args) where T : EventArgs
        {
            if (handler == null) return;
            foreach (EventHandler<T> h in handler.GetInvocationList())
            {
                try { h(doc, args); }
                catch (Exception ex) { RhinoApp.WriteLine("Event handler failed: " + ex.Message); }
            }
        }
    }

    public static class RhinoApp
    {
        /// <summary>Writes a line to the command history (standard output).</summary>
        public static void WriteLine(string message) { Console.Out.WriteLine(message); }

        public static Version Version { get { return new Version(7, 0); } }

        /// <summary>
        /// Runs the command whose English name is the (trimmed) script, ignoring case. Prints
        /// "Unknown command: X" and returns false when there is none; true when it ran.
        /// </summary>
        public static bool RunScript(string script, bool echo)
        {
            return Commands.Command.RunByName((script ?? "").Trim(), echo);
        }

        /// <summary>Queues one typed line for the command line (any thread).</summary>
        public static void TypeLine(string line) { CommandLine.Type(line); }

        /// <summary>
        /// Set when no more lines will be typed: once the queue is empty, prompts are then answered
        /// with "input ended" (cancel) at once instead of waiting.
        /// </summary>
        public static bool InputEnded
        {
            get { return CommandLine.InputEnded; }
            set { CommandLine.InputEnded = value; }
        }

        /// <summary>Prints the prompt and returns the next typed line; null once input has ended.</summary>
        public static string ReadCommandLine(string prompt) { return CommandLine.Read(prompt); }
    }

    public static class RhinoMath
    {
        /// <summary>Stands for "no value" (see Point3d.Unset).</summary>
        internal const double UnsetValue = -1.0e308;

        public static double ToRadians(double degrees) { return degrees * Math.PI / 180.0; }

        internal static string Format(double value) { return value.ToString("0.######", CultureInfo.InvariantCulture); }
    }

    /// <summary>
    /// The typed-line queue behind every prompt. While it is empty and input has not ended, the
    /// reader keeps form messages flowing, so open forms stay usable (and a form's button
    /// may itself start a prompt, which then reads the next lines).
    /// </summary>
    internal static class CommandLine
    {
        private static readonly Queue<string> lines = new Queue<string>();
        private static volatile bool inputEnded;
        private static bool canPump = true;

        internal static bool InputEnded { get { return inputEnded; } set { inputEnded = value; } }

        internal static void Type(string line)
        {
            lock (lines) lines.Enqueue(line ?? "");
        }

        /// <summary>
        /// Prints the prompt and waits for the next line; null when input has ended. When standard
        /// input is not a terminal the line is echoed after the prompt, so a transcript reads well.
        /// </summary>
        internal static string Read(string prompt)
        {
            Console.Out.Write(prompt);
            Console.Out.Flush();
            var line = Next();
            if (line == null) Console.Out.WriteLine("(input ended)");
            else if (Console.IsInputRedirected) Console.Out.WriteLine(line);
            return line;
        }

        private static string Next()
        {
            while (true)
            {
                bool ended = inputEnded;
                lock (lines)
                {
                    if (lines.Count > 0) return lines.Dequeue();
                }
                if (ended) return null;
                Pump();
                Thread.Sleep(10);
            }
        }

        private static void Pump()
        {
            if (!canPump) return;
            try { System.Windows.Forms.Application.DoEvents(); }
            catch (TypeInitializationException) { canPump = false; } // no display: no forms to keep alive
            catch (Exception ex) { RhinoApp.WriteLine("Error in a window: " + ex.Message); }
        }
    }
}

namespace Rhino.FileIO
{
    // ObvaDex only names this namespace in using lines; this keeps those lines valid.
    internal static class UsedOnlyInUsingLines { }
}
