/*
 * Marks curves picked by the user as pipes of one system and dimension. After the selection, a
 * modal FormSelSystem sets its static selection fields. The command reads those fields once the
 * form is closed and cancels when addClicked is false. Each curve is moved to the chosen layer and
 * colored by layer. It is then flagged isNPIDPipe and given the selection's IDs, material and
 * system codes as user strings.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using Rhino;
using Rhino.Commands;
using Rhino.DocObjects;

namespace ObvaDex
{
    public class CmdDefineLine : Command
    {
        static CmdDefineLine _instance;
        public CmdDefineLine()
        {
            _instance = this;
        }

        public static CmdDefineLine Instance
        {
            get { return _instance; }
        }

        public override string EnglishName
        {
            get { return "npidDefineLine"; }
        }

        protected override Result RunCommand(RhinoDoc doc, RunMode mode)
        {
            Rhino.Commands.Result rc;
            ObjRef[] objRefs;
            // An empty selection is not accepted, and only curve objects can be picked. Any result
            // other than Success ends the command with that result.
            rc = Rhino.Input.RhinoGet.GetMultipleObjects("Select line(s)", false, Rhino.DocObjects.ObjectType.Curve, out objRefs);
            if (rc != Rhino.Commands.Result.Success)
                return rc;

            // Select correct system and dimension
            FormSelSystem form = new FormSelSystem();
            form.BringToFront();
            form.ShowDialog();
            // The selection survives Dispose because FormSelSystem keeps it in static fields.
            form.Dispose();

            if (!FormSelSystem.addClicked)
                return Rhino.Commands.Result.Cancel;

            // Set attributes
            foreach (Rhino.DocObjects.ObjRef objref in objRefs)
            {
                RhinoObject rhObj = objref.Object();

                rhObj.Attributes.LayerIndex = FormSelSystem.layerIndex;
                rhObj.Attributes.ColorSource = ObjectColorSource.ColorFromLayer;
                rhObj.Attributes.SetUserString("isNPIDPipe", "true");

                // The dimension comes from the leaf name of the chosen layer. Splitting on ':'
                // leaves empty entries between the colons, and Last takes the final name. Example:
                // "Proj::Water::DN50" gives "DN50" before getDimensionFromLayer.
                string dim = csMethods.getDimensionFromLayer(doc.Layers.FindIndex(FormSelSystem.layerIndex).FullPath.Split("::".ToCharArray()).Last());

                rhObj.Attributes.SetUserString("NPIDDimension", dim);
                rhObj.Attributes.SetUserString("NPIDDimID", FormSelSystem.selDimID.ToString());
                rhObj.Attributes.SetUserString("NPIDSystemID", FormSelSystem.selSysID.ToString());
                rhObj.Attributes.SetUserString("NPIDMaterial", FormSelSystem.selMaterial);
                rhObj.Attributes.SetUserString("NPIDMaterialCode", FormSelSystem.selMaterialCode);
                rhObj.Attributes.SetUserString("NPIDSysCode", FormSelSystem.selSystemCode);
                rhObj.Attributes.SetUserString("NPIDSystem", FormSelSystem.selSystem);
                // CommitChanges writes the edited attributes back to the document object.
                rhObj.CommitChanges();
            }
            // Return Rhino command.
            return Result.Success;
        }
    }
}
