// A plain stand-in for Rhino's API (RhinoCommon), written for ObvaDex so that it builds and runs
// without Rhino. It is not Rhino: only what ObvaDex calls.
//
// The command line. Every prompt prints its text with its options, e.g.
//     Select arrow scale ( Scale=x1 ):
// and is answered by the next typed line (RhinoApp.TypeLine):
//     x,y or x,y,z   a point; where objects are wanted, it picks the nearest object that passes
//                    the filter (distance to a curve, or to the bounding box of anything else)
//     a number       where a number is wanted
//     Name           an option (ignoring case); for a list option the item is asked next
//     Name=Item      a list option set to that item
//     empty line     Enter: "nothing" where that is accepted (else cancel); ends multiple picks
//     Esc            cancel; so does the end of input
// A line that answers nothing is reported and the prompt is asked again.

using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Rhino.Commands;
using Rhino.DocObjects;
using Rhino.Geometry;
using Rhino.Input.Custom;

namespace Rhino.Input
{
    public enum GetResult { Cancel, Nothing, Option, Number, Point, Object }

    /// <summary>One-call prompts.</summary>
    public static class RhinoGet
    {
        /// <summary>Picks one object of the filter's types.</summary>
        public static Result GetOneObject(string prompt, bool acceptNothing, ObjectType filter, out ObjRef rhObject)
        {
            var go = new GetObject { GeometryFilter = filter };
            go.SetCommandPrompt(prompt);
            go.AcceptNothing(acceptNothing);
            var res = go.Get();
            rhObject = res == GetResult.Object ? go.Object(0) : null;
            return GetBaseClass.ToResult(res);
        }

        /// <summary>Picks one or more objects of the filter's types, one typed point per line, Enter to end.</summary>
        public static Result GetMultipleObjects(string prompt, bool acceptNothing, ObjectType filter, out ObjRef[] rhObjects)
        {
            var go = new GetObject { GeometryFilter = filter };
            go.SetCommandPrompt(prompt);
            go.AcceptNothing(acceptNothing);
            var res = go.GetMultiple(1, 0);
            rhObjects = res == GetResult.Object ? go.Objects() : null;
            return GetBaseClass.ToResult(res);
        }

        /// <summary>Asks for a number, showing the current one; it is changed only by a typed number.</summary>
        public static Result GetNumber(string prompt, bool acceptNothing, ref double outputNumber)
        {
            double typed = 0;
            var res = GetValue.Ask(prompt, acceptNothing, outputNumber, false, out typed);
            if (res == GetResult.Number) outputNumber = typed;
            return GetBaseClass.ToResult(res);
        }

        /// <summary>Asks for a whole number, showing the current one; it is changed only by a typed number.</summary>
        public static Result GetInteger(string prompt, bool acceptNothing, ref int outputNumber)
        {
            double typed = 0;
            var res = GetValue.Ask(prompt, acceptNothing, outputNumber, true, out typed);
            if (res == GetResult.Number) outputNumber = (int)typed;
            return GetBaseClass.ToResult(res);
        }

        public static Result GetPoint(string prompt, bool acceptNothing, out Point3d point)
        {
            var gp = new GetPoint();
            gp.SetCommandPrompt(prompt);
            gp.AcceptNothing(acceptNothing);
            var res = gp.Get();
            point = res == GetResult.Point ? gp.Point() : Point3d.Unset;
            return GetBaseClass.ToResult(res);
        }
    }
}

namespace Rhino.Input.Custom
{
    /// <summary>An option of a prompt.</summary>
    public class CommandLineOption
    {
        internal CommandLineOption(int index, string name, string value, List<string> list, int listIndex)
        {
            Index = index;
            EnglishName = name;
            Value = value;
            List = list;
            CurrentListOptionIndex = listIndex;
        }

        /// <summary>1-based, in the order the options were added.</summary>
        public int Index { get; private set; }
        /// <summary>For a list option, the index of its chosen item.</summary>
        public int CurrentListOptionIndex { get; internal set; }

        internal string EnglishName { get; private set; }
        internal string Value { get; private set; }
        internal List<string> List { get; private set; }

        internal string CurrentItem
        {
            get { return CurrentListOptionIndex >= 0 && CurrentListOptionIndex < List.Count ? List[CurrentListOptionIndex] : ""; }
        }

        internal string Display
        {
            get
            {
                if (List != null) return EnglishName + "=" + CurrentItem;
                return Value == null ? EnglishName : EnglishName + "=" + Value;
            }
        }
    }

    /// <summary>What all prompts share: the prompt text, options, Enter handling and the reading loop.</summary>
    public abstract class GetBaseClass
    {
        // Returned by a line handler that has dealt with the line and wants the prompt asked again.
        internal const GetResult Again = (GetResult)(-1);

        private string prompt = "";
        private readonly List<CommandLineOption> options = new List<CommandLineOption>();
        private bool acceptNothing;
        private CommandLineOption chosen;
        private GetResult lastResult = GetResult.Cancel;

        public void SetCommandPrompt(string prompt) { this.prompt = prompt ?? ""; }

        /// <summary>Adds an option; returns its 1-based index.</summary>
        public int AddOption(string englishName) { return AddOption(englishName, null); }

        /// <summary>Adds an option shown as Name=Value; returns its 1-based index.</summary>
        public int AddOption(string englishName, string englishValue)
        {
            options.Add(new CommandLineOption(options.Count + 1, englishName, englishValue, null, -1));
            return options.Count;
        }

        /// <summary>Adds an option with a list of items, one of them current; returns its 1-based index.</summary>
        public int AddOptionList(string englishName, IEnumerable<string> listValues, int listCurrentIndex)
        {
            options.Add(new CommandLineOption(options.Count + 1, englishName, null, listValues.ToList(), listCurrentIndex));
            return options.Count;
        }

        /// <summary>Whether Enter (an empty line) is an answer (Nothing) rather than a cancel.</summary>
        public void AcceptNothing(bool enable) { acceptNothing = enable; }

        /// <summary>The option chosen by the last answer, or null.</summary>
        public CommandLineOption Option() { return lastResult == GetResult.Option ? chosen : null; }

        public int OptionIndex() { var o = Option(); return o == null ? -1 : o.Index; }

        /// <summary>Cancel when the last answer was a cancel, otherwise Success.</summary>
        public Result CommandResult() { return lastResult == GetResult.Cancel ? Result.Cancel : Result.Success; }

        internal static Result ToResult(GetResult res)
        {
            return res == GetResult.Cancel ? Result.Cancel : res == GetResult.Nothing ? Result.Nothing : Result.Success;
        }

        /// <summary>
        /// Asks until a line answers. The handler sees each line first (trimmed, never Esc) and
        /// returns a result, Again, or null when the line is not its kind; then Enter and options
        /// are taken here.
        /// </summary>
        internal GetResult Read(string promptText, Func<string, GetResult?> handler)
        {
            while (true)
            {
                var line = CommandLine.Read(FullPrompt(promptText));
                var res = Interpret(line, handler);
                if (res == Again) continue;
                lastResult = res;
                return res;
            }
        }

        internal GetResult Read(Func<string, GetResult?> handler) { return Read(prompt, handler); }

        private GetResult Interpret(string line, Func<string, GetResult?> handler)
        {
            if (line == null) return GetResult.Cancel;
            var text = line.Trim();
            if (string.Equals(text, "Esc", StringComparison.OrdinalIgnoreCase)) return GetResult.Cancel;
            var handled = handler(text);
            if (handled.HasValue) return handled.Value;
            if (text.Length == 0) return acceptNothing ? GetResult.Nothing : GetResult.Cancel;
            var option = MatchOption(text);
            if (option.HasValue) return option.Value;
            RhinoApp.WriteLine("Unknown input: " + text);
            return Again;
        }

        private GetResult? MatchOption(string text)
        {
            int eq = text.IndexOf('=');
            string name = eq >= 0 ? text.Substring(0, eq).Trim() : text;
            var option = options.FirstOrDefault(o => string.Equals(o.EnglishName, name, StringComparison.OrdinalIgnoreCase));
            if (option == null) return null;
            if (eq >= 0)
            {
                if (option.List == null)
                {
                    RhinoApp.WriteLine("Option " + option.EnglishName + " takes no value; type its name");
                    return Again;
                }
                int item = FindItem(option, text.Substring(eq + 1).Trim());
                if (item < 0) return Again;
                option.CurrentListOptionIndex = item;
            }
            else if (option.List != null)
            {
                while (true)
                {
                    var line = CommandLine.Read(option.EnglishName + " <" + option.CurrentItem + "> ( " + string.Join(" ", option.List) + " ): ");
                    if (line == null || string.Equals(line.Trim(), "Esc", StringComparison.OrdinalIgnoreCase)) return GetResult.Cancel;
                    if (line.Trim().Length == 0) break;
                    int item = FindItem(option, line.Trim());
                    if (item >= 0) { option.CurrentListOptionIndex = item; break; }
                }
            }
            chosen = option;
            return GetResult.Option;
        }

        private static int FindItem(CommandLineOption option, string item)
        {
            int index = option.List.FindIndex(v => string.Equals(v, item, StringComparison.OrdinalIgnoreCase));
            if (index < 0) RhinoApp.WriteLine(option.EnglishName + " has no item " + item);
            return index;
        }

        private string FullPrompt(string text)
        {
            if (options.Count > 0)
                text = (text.Length > 0 ? text + " " : "") + "( " + string.Join(" ", options.Select(o => o.Display)) + " )";
            return text + ": ";
        }

        internal static bool TryParsePoint(string text, out Point3d point)
        {
            point = Point3d.Unset;
            var parts = text.Split(',');
            if (parts.Length < 2 || parts.Length > 3) return false;
            var values = new double[3];
            for (int i = 0; i < parts.Length; i++)
                if (!TryParseNumber(parts[i], out values[i])) return false;
            point = new Point3d(values[0], values[1], values[2]);
            return true;
        }

        internal static bool TryParseNumber(string text, out double value)
        {
            return double.TryParse(text.Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out value);
        }

        /// <summary>The object nearest to the point among those whose type passes the filter.</summary>
        internal static RhinoObject Nearest(Point3d point, ObjectType filter, out double distance)
        {
            distance = double.MaxValue;
            RhinoObject best = null;
            var doc = RhinoDoc.ActiveDoc;
            if (doc == null) return null;
            if (filter == ObjectType.None) filter = ObjectType.AnyObject;
            foreach (var obj in doc.Objects)
            {
                if ((obj.ObjectType & filter) == 0) continue;
                double d = Distance(obj.Geometry, point);
                if (d < distance) { distance = d; best = obj; }
            }
            return best;
        }

        private static double Distance(GeometryBase geometry, Point3d point)
        {
            var curve = geometry as Curve;
            if (curve != null)
            {
                double t;
                return curve.ClosestPoint(point, out t) ? curve.PointAt(t).DistanceTo(point) : double.MaxValue;
            }
            var box = geometry.GetBoundingBox(true);
            return box.IsValid ? box.ClosestPoint(point).DistanceTo(point) : double.MaxValue;
        }
    }

    /// <summary>Asks for one of its options.</summary>
    public class GetOption : GetBaseClass
    {
        public GetResult Get() { return Read(text => null); }
    }

    /// <summary>Picks objects by typed points.</summary>
    public class GetObject : GetBaseClass
    {
        private List<ObjRef> picked = new List<ObjRef>();

        /// <summary>The object types that may be picked (None: any).</summary>
        public ObjectType GeometryFilter { get; set; }

        public GetResult Get()
        {
            picked = new List<ObjRef>();
            return Read(text =>
            {
                Point3d pt;
                if (!TryParsePoint(text, out pt)) return null;
                var pick = Pick(pt);
                if (pick == null) return Again;
                picked.Add(pick);
                return GetResult.Object;
            });
        }

        /// <summary>
        /// Picks objects, one typed point per line, until Enter (with at least minimumNumber
        /// picked) or until maximumNumber are picked (0: no maximum).
        /// </summary>
        public GetResult GetMultiple(int minimumNumber, int maximumNumber)
        {
            picked = new List<ObjRef>();
            return Read(text =>
            {
                Point3d pt;
                if (text.Length == 0)
                {
                    if (picked.Count > 0 && picked.Count >= minimumNumber) return GetResult.Object;
                    if (picked.Count == 0) return null;
                    RhinoApp.WriteLine("Pick at least " + minimumNumber + " object(s)");
                    return Again;
                }
                if (!TryParsePoint(text, out pt)) return null;
                var pick = Pick(pt);
                if (pick != null && !picked.Any(p => p.Object() == pick.Object())) picked.Add(pick);
                return maximumNumber > 0 && picked.Count >= maximumNumber ? GetResult.Object : Again;
            });
        }

        public ObjRef Object(int index) { return index >= 0 && index < picked.Count ? picked[index] : null; }
        public ObjRef[] Objects() { return picked.ToArray(); }

        private ObjRef Pick(Point3d pt)
        {
            double distance;
            var obj = Nearest(pt, GeometryFilter, out distance);
            if (obj == null)
            {
                RhinoApp.WriteLine("No object to pick");
                return null;
            }
            // As in Rhino, a picked object is selected.
            RhinoDoc.ActiveDoc.Objects.Select(obj.Id, true, true);
            return new ObjRef(obj, pt);
        }
    }

    /// <summary>Asks for a point; a point on a curve object also gives that object.</summary>
    public class GetPoint : GetBaseClass
    {
        private const double OnObjectTolerance = 0.01;
        private Curve constraint;
        private Point3d point = Point3d.Unset;
        private ObjRef onObject;

        /// <summary>Typed points are moved to the nearest point of the curve.</summary>
        public bool Constrain(Curve curve, bool allowPickingPointOffObject)
        {
            constraint = curve;
            return curve != null;
        }

        public GetResult Get()
        {
            return Read(text =>
            {
                Point3d pt;
                if (!TryParsePoint(text, out pt)) return null;
                double t;
                if (constraint != null && constraint.ClosestPoint(pt, out t)) pt = constraint.PointAt(t);
                point = pt;
                double distance;
                var obj = Nearest(pt, ObjectType.Curve, out distance);
                onObject = obj != null && distance <= OnObjectTolerance ? new ObjRef(obj, pt) : null;
                return GetResult.Point;
            });
        }

        public Point3d Point() { return point; }

        /// <summary>The curve object the point lies on (within 0.01), or null.</summary>
        public ObjRef PointOnObject() { return onObject; }
    }

    /// <summary>Asks for the two ends of a line (only the end when the start is set).</summary>
    public class GetLine : GetBaseClass
    {
        private Point3d? firstPoint;

        public bool AcceptZeroLengthLine { get; set; }

        public void SetFirstPoint(Point3d point) { firstPoint = point; }

        /// <summary>Success with the line; Enter gives Nothing, Esc or the end of input Cancel.</summary>
        public Result Get(out Line line)
        {
            line = new Line();
            Point3d start;
            if (firstPoint.HasValue) start = firstPoint.Value;
            else
            {
                var res = ReadPoint("Start of line", out start);
                if (res != GetResult.Point) return ToResult(res);
            }
            while (true)
            {
                Point3d end;
                var res = ReadPoint("End of line", out end);
                if (res != GetResult.Point) return ToResult(res);
                if (end == start && !AcceptZeroLengthLine)
                {
                    RhinoApp.WriteLine("The line needs a length");
                    continue;
                }
                line = new Line(start, end);
                return Result.Success;
            }
        }

        private GetResult ReadPoint(string text, out Point3d point)
        {
            Point3d typed = Point3d.Unset;
            var res = Read(text, line =>
            {
                if (line.Length == 0) return GetResult.Nothing;
                return TryParsePoint(line, out typed) ? GetResult.Point : (GetResult?)null;
            });
            point = typed;
            return res;
        }
    }

    /// <summary>Behind RhinoGet.GetNumber and GetInteger.</summary>
    internal sealed class GetValue : GetBaseClass
    {
        internal static GetResult Ask(string prompt, bool acceptNothing, double current, bool whole, out double value)
        {
            var g = new GetValue();
            g.AcceptNothing(acceptNothing);
            double typed = 0;
            var res = g.Read((prompt ?? "") + " <" + RhinoMath.Format(current) + ">", text =>
            {
                if (!TryParseNumber(text, out typed)) return null;
                if (whole && (typed != Math.Floor(typed) || typed < int.MinValue || typed > int.MaxValue))
                {
                    RhinoApp.WriteLine("A whole number is needed");
                    return Again;
                }
                return GetResult.Number;
            });
            value = typed;
            return res;
        }
    }
}
