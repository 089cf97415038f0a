/*
 * Opens the project selection form and returns Success right away; the command does not wait for
 * the user's choice in the form.
 */
using Rhino;
using Rhino.Commands;
using Rhino.Input;
using Rhino.Geometry;
using Rhino.DocObjects;

namespace ObvaDex
{
    public class CmdSelectProject : Command
    {
        static CmdSelectProject _instance;
        public CmdSelectProject()
        {
            _instance = this;
        }

        ///<summary>The only instance of the CmdSelectProject command.</summary>
        public static CmdSelectProject Instance
        {
            get { return _instance; }
        }

        public override string EnglishName
        {
            get { return "npidSelectProject"; }
        }


        protected override Result RunCommand(RhinoDoc doc, RunMode mode)
        {

            FormSelectProject frm = new FormSelectProject();

            frm.BringToFront();
            // Show is modeless, so RunCommand returns while the form stays open on its own.
            frm.Show();






            return Rhino.Commands.Result.Success;
        }
    }
}
