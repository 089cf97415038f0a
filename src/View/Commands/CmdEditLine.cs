/*
 * Rhino command npidEditLine, which turns the selected curves into pipes of a chosen system. It
 * asks for one or more curves, shows FormSelSystem as a modal dialog, and then reads the choice
 * from that form's static fields: layer index, system, dimension, material, and their codes and
 * IDs. Each curve moves to the chosen layer, takes its colour from that layer, and gets user
 * strings that mark it as a pipe and record the choice.
 */
using System;
using System.Linq;
using Rhino;
using Rhino.Commands;
using Rhino.DocObjects;
using Rhino.Geometry;
using Rhino.Input;
using ObvaDex.Logic.Handlers;

namespace ObvaDex.View.Commands
{
    public class CmdEditLine : Command
    {
        public CmdEditLine()
        {
            // The constructor stores this object so that Instance can return it.
            _instance = this;
        }

        ///<summary>The only instance of the CmdEditLine command.</summary>
        static CmdEditLine _instance;
        public static CmdEditLine Instance
        {
            get { return _instance; }
        }

        ///<returns>The command name as it appears on the Rhino command line.</returns>
        public override string EnglishName
        {
            get { return "npidEditLine"; }
        }

        protected override Result RunCommand(RhinoDoc doc, RunMode mode)
        {
            ObjRef[] objRefs;
            var rc = RhinoGet.GetMultipleObjects("Select line(s)", false, ObjectType.Curve, out objRefs);
            if (rc != Result.Success) return rc;

            var frmLineSettings = new FormSelSystem(); frmLineSettings.BringToFront(); frmLineSettings.ShowDialog(); frmLineSettings.Dispose();

            // If the dialog closes without Add, addClicked stays false and no curve is changed.
            if (!FormSelSystem.addClicked) return Result.Failure;

            foreach (var objRef in objRefs)
            {
                var rhObj = objRef.Object();

                rhObj.Attributes.LayerIndex = FormSelSystem.layerIndex;
                rhObj.Attributes.ColorSource = ObjectColorSource.ColorFromLayer;

                rhObj.Attributes.SetUserString("isNPIDPipe", "true");

                // The dimension comes from the last segment of the layer's full path, so
                // NPID::HW::PIPE::DN50 gives DN50. Splitting on the characters of :: leaves empty
                // entries between segments, but Last still picks the final name.
                var lastLayerName = doc.Layers.FindIndex(FormSelSystem.layerIndex).FullPath.Split("::".ToCharArray()).Last();
                var selDim = csMethods.getDimensionFromLayer(lastLayerName);

                rhObj.Attributes.SetUserString("NPIDDimension", selDim);
                rhObj.Attributes.SetUserString("NPIDDimID", FormSelSystem.selDimID.ToString());
                rhObj.Attributes.SetUserString("NPIDSystemID", FormSelSystem.selSysID.ToString());
                rhObj.Attributes.SetUserString("NPIDMaterial", FormSelSystem.selMaterial);
                rhObj.Attributes.SetUserString("NPIDMaterialCode", FormSelSystem.selMaterialCode);
                rhObj.Attributes.SetUserString("NPIDSysCode", FormSelSystem.selSystemCode);
                rhObj.Attributes.SetUserString("NPIDSystem", FormSelSystem.selSystem);

                // CommitChanges writes the edited attributes back to the document object.
                rhObj.CommitChanges();
            }

            return Result.Success;
        }
    }
}
