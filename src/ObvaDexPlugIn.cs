using System.IO;
using System.Windows.Forms;
using Rhino;
using Rhino.Commands;
using Rhino.PlugIns;
using Rhino.UI;

namespace ObvaDex
{
    ///<summary>
    /// <para>Every RhinoCommon .rhp assembly must have one and only one PlugIn-derived
    /// class. DO NOT create instances of this class yourself. It is the
    /// responsibility of Rhino to create an instance of this class.</para>
    ///</summary>
    public class ObvaDexPlugIn : PlugIn
    {
        public ObvaDexPlugIn()
        {
            Instance = this;
        }

        ///<summary>Gets the only instance of the ObvaDexPlugIn plug-in.</summary>
        public static ObvaDexPlugIn Instance { get; private set; }

        /// <summary>The newer version csAppConfig.ControlVersion found, and what it brings.</summary>
        internal static string version;
        internal static string versionInfo;

        protected override LoadReturnCode OnLoad(ref string errorMessage)
        {
            // The library and the general database lie beside the plug-in.
            var folder = Path.GetDirectoryName(typeof(ObvaDexPlugIn).Assembly.Location);
            csAppConfig.pidStr = "Data Source=" + Path.Combine(folder, "pnid.db");
            csAppConfig.generalStr = "Data Source=" + Path.Combine(folder, "general.db");

            RhinoDoc.AddRhinoObject += csEventHandler.onAddObjects;
            RhinoDoc.SelectObjects += csEventHandler.onSelectObjects;
            RhinoDoc.DeselectObjects += csEventHandler.onDeselectObjects;
            RhinoDoc.DeselectAllObjects += csEventHandler.onDeselectAllObjects;
            Command.BeginCommand += csEventHandler.onBeginCommand;
            Command.EndCommand += csEventHandler.onEndCommand;

            Panels.RegisterPanel(this, typeof(ucBlockInfo), "ObvaDex", Properties.Resources.ico_PID);

            csAppConfig.ControlVersion();
            if (version != null)
            {
                var answer = MessageBox.Show(versionInfo + "\n\nDon't show this again for version " + version + "?",
                    "ObvaDex " + version + " is available", MessageBoxButtons.YesNo);
                if (answer == DialogResult.Yes)
                {
                    Properties.Settings.Default.dontShowVersion = version;
                    Properties.Settings.Default.Save();
                }
            }
            return LoadReturnCode.Success;
        }
    }
}
