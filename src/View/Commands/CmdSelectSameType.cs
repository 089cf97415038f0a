/*
 * Rhino command npidSelectSameType, which selects every object that shares the picked component's
 * NPIDComponentID user string.
 */
using System;
using Rhino;
using Rhino.Commands;
using Rhino.DocObjects;
using Rhino.Input;

namespace ObvaDex.View.Commands
{
    public class CmdSelectSameType : Command
    {
        public CmdSelectSameType()
        {
            _instance = this;
        }

        static CmdSelectSameType _instance;
        public static CmdSelectSameType Instance
        {
            get { return _instance; }
        }

        public override string EnglishName
        {
            get { return "npidSelectSameType"; }
        }

        protected override Result RunCommand(RhinoDoc doc, RunMode mode)
        {
            ObjRef objRef;
            var rc = RhinoGet.GetOneObject("Select a PID component", false, ObjectType.InstanceReference, out objRef);
            if (rc != Result.Success) return rc;

            var componentID = objRef.Object().Attributes.GetUserString("NPIDComponentID");

            // An instance reference with a missing or blank NPIDComponentID is rejected with a
            // message and the command fails.
            if (String.IsNullOrWhiteSpace(componentID)) { csLogger.msgBox("PLEASE SELECT A PID COMPONENT!"); return Result.Failure; }

            // The current selection is cleared first, so only objects of this component type end
            // up selected.
            doc.Objects.UnselectAll();

            // The true argument makes the value match case-sensitive. The picked object matches
            // too and is selected along with the rest.
            var objs = doc.Objects.FindByUserString("NPIDComponentID", componentID, true);
            foreach (var obj in objs) doc.Objects.Select(obj.Id, true, true);

            doc.Views.Redraw();

            return Result.Success;
        }
    }
}
