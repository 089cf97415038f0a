/*
 * Rhino command "npidChangeBlockType". It lets the user pick one or more block instances and opens
 * FormAddComponent with those objects and a true flag, shown modelessly, so any change to the
 * blocks is made by the form after the command returns.
 */
using Rhino;
using Rhino.Commands;
using Rhino.Geometry;
using Rhino.Input;
using Rhino.Input.Custom;
using Rhino.UI;
using System;
using System.Linq;
using System.Windows.Forms;
using ObvaDex.Logic.Objects;
using ObvaDex.Logic;
using ObvaDex.Forms;
using Rhino.DocObjects;

namespace ObvaDex
{
    public class CmdChangeBlockType : Command
    {
        static CmdChangeBlockType _instance;
        public CmdChangeBlockType()
        {
            _instance = this;
        }

        ///<summary>The only instance of the CmdChangeBlockType command.</summary>
        public static CmdChangeBlockType Instance => _instance;

        public override string EnglishName
        {
            get { return "npidChangeBlockType"; }
        }

        protected override Result RunCommand(RhinoDoc doc, RunMode mode)
        {
            Result rc;
            ObjRef[] objectRef;
            rc = RhinoGet.GetMultipleObjects("Select block(s)", false, ObjectType.InstanceReference, out objectRef);
            // If the pick is cancelled or fails, that result is returned and no form opens.
            if (rc != Result.Success) return rc;

            // Resolves each ObjRef to its document object, keeping selection order.
            FormAddComponent form = new FormAddComponent(true, objectRef.Select(r => r.Object()).ToList());

            form.BringToFront();
            form.Show();

            return Rhino.Commands.Result.Success;
        }
    }
}
