/*
 * Rhino command that asks the user to choose one of six property names, then places a red text dot
 * showing that property at the bounding-box center of every object tagged with NPIDComponentID.
 * Each dot is tagged isNPIDTextdot=true, so later runs can find and delete the previous dots
 * before placing new ones. Cancelling the prompt deletes all existing dots and ends with Failure.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Rhino;
using Rhino.Commands;
using Rhino.Input;
using Rhino.Geometry;
using Rhino.DocObjects;
using Rhino.Input.Custom;
using System.Drawing;

namespace ObvaDex
{
    public class CmdPropertyDots : Command
    {
        /// <summary>
        /// Set by the constructor, so Instance returns the most recently constructed command
        /// object.
        /// </summary>
        static CmdPropertyDots _instance;
        public CmdPropertyDots()
        {
            _instance = this;
        }

        public static CmdPropertyDots Instance
        {
            get { return _instance; }
        }

        public override string EnglishName
        {
            get { return "npidPropertyDots"; }
        }


        protected override Result RunCommand(RhinoDoc doc, RunMode mode)
        {

            // Option index and array index match, so currValue picks the property; it starts at 0,
            // which is "Name".
            var names = new string[] { "Name", "Type", "Dimension", "Material", "ConnType", "Brand" };
            var currValue = 0;

            GetOption go;
            GetResult result;
            RhinoObject[] objExisting;



            // Picking an option re-prompts so the list shows the new choice. Enter is allowed by
            // AcceptNothing and, like any result other than Option or Cancel, leaves the loop with
            // the current choice.
            while (true)
            {
                go = new Rhino.Input.Custom.GetOption();
                go.SetCommandPrompt("");
                go.AddOptionList("Property", names, currValue);
                go.AcceptNothing(true);
                result = go.Get();
                if (result == GetResult.Option)
                {
                    currValue = go.Option().CurrentListOptionIndex;
                    continue;
                }
                else if (result == GetResult.Cancel)
                {
                    objExisting = doc.Objects.FindByUserString("isNPIDTextdot", "true", true);
                    foreach (var dt in objExisting) doc.Objects.Delete(dt, true, true);
                    return Rhino.Commands.Result.Failure;
                }
                else
                {
                    break;
                }
            }


            // Only whether NPIDComponentID exists is checked, not its value.
            List<RhinoObject> compObjs = doc.Objects.FindByObjectType(Rhino.DocObjects.ObjectType.AnyObject)
                .Where(r => r.Attributes.GetUserString("NPIDComponentID") != null).ToList();

            // Old dots are removed before new ones are added, so repeated runs leave one dot per
            // component.
            objExisting = doc.Objects.FindByUserString("isNPIDTextdot", "true", true);
            foreach (var dt in objExisting) doc.Objects.Delete(dt, true, true);


            foreach (var obj in compObjs)
            {
                string userStr = "";
                // "Name" shows the block definition name, so that branch expects the component to
                // be a block instance; the other five read the matching NPID user string.
                if (names[currValue] == "Name") userStr = ((obj as InstanceObject).InstanceDefinition).Name;
                else if (names[currValue] == "Type") userStr = obj.Attributes.GetUserString("NPIDType");
                else if (names[currValue] == "Dimension") userStr = obj.Attributes.GetUserString("NPIDDimension");
                else if (names[currValue] == "Material") userStr = obj.Attributes.GetUserString("NPIDMaterial");
                else if (names[currValue] == "ConnType") userStr = obj.Attributes.GetUserString("NPIDConnType");
                else if (names[currValue] == "Brand") userStr = obj.Attributes.GetUserString("NPIDBrand");


                // The true argument asks for an accurate bounding box, not a quick estimate.
                Point3d pt = obj.Geometry.GetBoundingBox(true).Center;
                var id = doc.Objects.AddTextDot(userStr, pt, new ObjectAttributes() { ColorSource = ObjectColorSource.ColorFromObject, ObjectColor = Color.Red });



                // The tag is written onto the dot after it is added and then committed. That tag
                // is what the deletion lookups search for.
                var dot = new ObjRef(id).Object();
                dot.Attributes.SetUserString("isNPIDTextdot", "true");
                dot.CommitChanges();
            }

            doc.Views.Redraw();
            return Rhino.Commands.Result.Success;
        }
    }
}
