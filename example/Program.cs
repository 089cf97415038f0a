// The example host: a short program that plays Rhino's part for ObvaDex, and no more. It is
// not Rhino. It loads ObvaDex.dll as Rhino loads a plug-in, makes the document, the plug-in and
// one instance of each command class, then reads typed lines: a command name runs that command
// and the lines after it answer its prompts. Beside the plug-in's commands it has the few Rhino
// commands the plug-in reacts to: Copy, Explode, SelAll, SelNone, Polyline to draw a plain curve, and
// List to print the document.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Rhino;
using Rhino.Commands;
using Rhino.DocObjects;
using Rhino.Geometry;
using Rhino.Input;
using Rhino.PlugIns;

namespace ObvaDexHost
{
    public static class Host
    {
        /// <summary>Loads the plug-in from the folder as Rhino does, into a new document.</summary>
        public static PlugIn Load(string folder)
        {
            // The document is created first, so it already exists when the plug-in's Load runs.
            RhinoDoc.Create(null);
            // The host's own types are added so that its commands are built too. Abstract types,
            // including the static class Host, are dropped because Activator cannot instantiate
            // them.
            var types = Assembly.LoadFrom(Path.Combine(folder, "ObvaDex.dll")).GetTypes()
                .Concat(typeof(Host).Assembly.GetTypes()).Where(t => !t.IsAbstract).ToList();
            // Single throws unless exactly one concrete PlugIn subclass exists; this assembly
            // declares none, so the plug-in must declare exactly one.
            var plugIn = (PlugIn)Activator.CreateInstance(types.Single(t => typeof(PlugIn).IsAssignableFrom(t)));
            // The commands are built after the plug-in object but before its Load is called.
            foreach (var type in types.Where(t => typeof(Command).IsAssignableFrom(t)))
                Activator.CreateInstance(type);
            // A failed load only prints the message, and the host still runs.
            if (plugIn.Load(out string message) != LoadReturnCode.Success)
                RhinoApp.WriteLine(message);
            return plugIn;
        }

        /// <summary>
        /// Windows Forms dialogs opened by the commands need a single-threaded apartment.
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Load(AppDomain.CurrentDomain.BaseDirectory);
            // Input is read on its own thread so that the main thread stays free for commands and
            // their dialogs. As a background thread it cannot keep the process alive, and
            // InputEnded marks that standard input has ended.
            new Thread(() =>
            {
                string typed;
                while ((typed = Console.ReadLine()) != null) RhinoApp.TypeLine(typed);
                RhinoApp.InputEnded = true;
            }) { IsBackground = true }.Start();

            string line;
            // The loop ends when ReadCommandLine returns null, and blank lines never reach
            // RunScript.
            while ((line = RhinoApp.ReadCommandLine("Command: ")) != null)
                if (line.Trim() != "") RhinoApp.RunScript(line, false);
        }

        /// <summary>The selected objects, or else the ones the user picks.</summary>
        internal static RhinoObject[] SelectedOrPicked(RhinoDoc doc, string prompt, ObjectType filter)
        {
            // A current selection wins and skips the filter, so callers can get objects of any
            // type. Only when nothing is selected is the user asked to pick, and a failed or
            // cancelled pick returns null.
            var selected = doc.Objects.GetSelectedObjects(false, false).ToArray();
            if (selected.Length > 0) return selected;
            if (RhinoGet.GetMultipleObjects(prompt, false, filter, out ObjRef[] picked) != Result.Success) return null;
            return picked.Select(r => r.Object()).ToArray();
        }
    }

    public class CopyCommand : Command
    {
        public override string EnglishName => "Copy";

        protected override Result RunCommand(RhinoDoc doc, RunMode mode)
        {
            var objs = Host.SelectedOrPicked(doc, "Select objects to copy", ObjectType.AnyObject);
            if (objs == null) return Result.Cancel;
            if (RhinoGet.GetPoint("Point to copy from", false, out Point3d from) != Result.Success) return Result.Cancel;
            if (RhinoGet.GetPoint("Point to copy to", false, out Point3d to) != Result.Success) return Result.Cancel;
            foreach (var obj in objs)
            {
                // Duplicating the geometry leaves the original unmoved, and the duplicated
                // attributes give each copy the original's layer, groups and user strings.
                var geometry = obj.Geometry.Duplicate();
                // The offset runs between the two points: copying from 0,0,0 to 5,2,0 moves every
                // copy 5 along x and 2 along y.
                geometry.Transform(Transform.Translation(to - from));
                doc.Objects.Add(geometry, obj.Attributes.Duplicate());
            }
            return Result.Success;
        }
    }

    public class ExplodeCommand : Command
    {
        public override string EnglishName => "Explode";

        protected override Result RunCommand(RhinoDoc doc, RunMode mode)
        {
            var objs = Host.SelectedOrPicked(doc, "Select objects to explode", ObjectType.InstanceReference);
            if (objs == null) return Result.Cancel;
            // A selection bypasses the block filter, so OfType quietly skips any object that is
            // not a block.
            foreach (var block in objs.OfType<InstanceObject>())
            {
                foreach (var part in block.GetSubObjects()) doc.Objects.Add(part.Geometry, part.Attributes);
                doc.Objects.Delete(block, true, true);
            }
            return Result.Success;
        }
    }

    public class PolylineCommand : Command
    {
        public override string EnglishName => "Polyline";

        protected override Result RunCommand(RhinoDoc doc, RunMode mode)
        {
            var points = new System.Collections.Generic.List<Point3d>();
            Result res;
            // The true argument lets an empty answer end the prompt, and points are gathered until
            // GetPoint returns anything but Success.
            while ((res = RhinoGet.GetPoint("Next point of polyline", true, out Point3d point)) == Result.Success)
                points.Add(point);
            // Only Cancel discards the input; any other ending adds a polyline through the points
            // gathered so far.
            if (res == Result.Cancel) return Result.Cancel;
            doc.Objects.AddPolyline(points);
            return Result.Success;
        }
    }

    public class SelAllCommand : Command
    {
        public override string EnglishName => "SelAll";

        protected override Result RunCommand(RhinoDoc doc, RunMode mode)
        {
            // The array snapshot keeps the loop off the live table while selections change.
            foreach (var obj in doc.Objects.ToArray()) doc.Objects.Select(obj.Id, true, true);
            return Result.Success;
        }
    }

    public class SelNoneCommand : Command
    {
        public override string EnglishName => "SelNone";

        protected override Result RunCommand(RhinoDoc doc, RunMode mode)
        {
            doc.Objects.UnselectAll();
            return Result.Success;
        }
    }

    public class ListCommand : Command
    {
        public override string EnglishName => "List";

        protected override Result RunCommand(RhinoDoc doc, RunMode mode)
        {
            foreach (var obj in doc.Objects)
            {
                // The bounding-box centre serves as the position: a line from 0,0,0 to 10,4,0
                // prints at=5,2,0. The 0.### format keeps at most three decimals, so 1.23456
                // prints as 1.235.
                var at = obj.Geometry.GetBoundingBox(true).Center;
                // For an object that is neither a text object nor a text dot, text is null and the
                // field is left out.
                var text = (obj as TextObject)?.TextGeometry.Text ?? (obj.Geometry as TextDot)?.Text;
                var block = (obj as InstanceObject)?.InstanceDefinition.Name;
                var strings = obj.Attributes.GetUserStrings();
                var groups = obj.Attributes.GetGroupList();
                RhinoApp.WriteLine(string.Format("{0} {1} layer={2} at={3:0.###},{4:0.###},{5:0.###}{6}{7}{8}{9}{10}",
                    obj.Id, obj.ObjectType, doc.Layers[obj.Attributes.LayerIndex].FullPath, at.X, at.Y, at.Z,
                    block == null ? "" : " block=" + block, text == null ? "" : " text=\"" + text + "\"",
                    groups == null ? "" : " group=" + string.Join(",", groups),
                    obj.IsSelected(false) > 0 ? " selected" : "",
                    string.Concat(strings.AllKeys.Select(k => " " + k + "=" + strings[k]))));
            }
            return Result.Success;
        }
    }
}
