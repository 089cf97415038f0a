/*
 * Rhino command npidSettings, which opens the settings window.
 */
using ObvaDex.View.Forms;
using Rhino;
using Rhino.Commands;
using System.Windows.Forms;

namespace ObvaDex.View.Commands
{
    public class CmdSettings : Command
    {
        public CmdSettings() { Instance = this; }
        ///<summary>The only instance of the CmdSettings command.</summary>
        public static CmdSettings Instance { get; private set; }
        public override string EnglishName { get => "npidSettings"; }

        /// <summary>
        /// The form is shown modeless and topmost, so the command returns Success at once while the
        /// window stays open; each run creates a new FormSettings.
        /// </summary>
        protected override Result RunCommand(RhinoDoc doc, RunMode mode)
        {
            var settingsForm = new FormSettings(); settingsForm.TopMost = true; settingsForm.BringToFront();
            settingsForm.Show();
            return Result.Success;
        }
    }
}
