/*
 * Runs npidCreateProject, which opens FormCreateProject modelessly and returns Success at once,
 * leaving all project creation to the form.
 */
using Rhino;
using Rhino.Commands;
using Rhino.Geometry;
using Rhino.Input;
using Rhino.Input.Custom;

namespace ObvaDex
{
    public class CmdCreateProject : Command
    {
        static CmdCreateProject _instance;
        public CmdCreateProject()
        {
            _instance = this;
        }

        ///<summary>The only instance of the CmdCreateProject command.</summary>
        public static CmdCreateProject Instance
        {
            get { return _instance; }
        }

        public override string EnglishName
        {
            get { return "npidCreateProject"; }
        }

        protected override Result RunCommand(RhinoDoc doc, RunMode mode)
        {
            // No open-form check is made here, so each run of the command opens another form.
            FormCreateProject form = new FormCreateProject();
            form.BringToFront();
            form.Show();
            return Result.Success;
        }
    }
}
