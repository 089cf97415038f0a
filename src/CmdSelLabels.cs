/*
 * Clears the selection, then selects every object that carries an NPIDLabelFor user string,
 * whatever its value, and redraws.
 */
using System.Linq;
using Rhino;
using Rhino.Commands;
using Rhino.Input;
using Rhino.Geometry;
using Rhino.DocObjects;

namespace ObvaDex
{
    public class CmdSelLabels : Command
    {
        static CmdSelLabels _instance;
        public CmdSelLabels()
        {
            _instance = this;
        }

        ///<summary>The only instance of the CmdSelLabels command.</summary>
        public static CmdSelLabels Instance
        {
            get { return _instance; }
        }

        public override string EnglishName
        {
            get { return "npidSelLabels"; }
        }


        protected override Result RunCommand(RhinoDoc doc, RunMode mode)
        {
            // Clearing first leaves only labels selected when the command ends.
            doc.Objects.UnselectAll();
            var labels = doc.Objects.FindByObjectType(Rhino.DocObjects.ObjectType.AnyObject)
                .Where(r => r.Attributes.GetUserString("NPIDLabelFor") != null).ToArray();

            // Selects each label by id; the last argument keeps highlighting in sync with the
            // selection.
            foreach (var label in labels) doc.Objects.Select(label.Id, true, true);

            doc.Views.Redraw();
            return Rhino.Commands.Result.Success;
        }
    }
}
