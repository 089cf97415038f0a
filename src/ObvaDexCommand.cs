using System;
using Rhino;
using Rhino.Commands;
using Rhino.DocObjects;
using Rhino.Geometry;
using Rhino.UI;

namespace ObvaDex
{
    public class ObvaDexCommand : Command
    {
        public ObvaDexCommand()
        {
            // Rhino only creates one instance of each command class defined in a
            // plug-in, so it is safe to store a refence in a static property.
            Instance = this;
        }

        /// <summary>The only instance of this command.</summary>
        public static ObvaDexCommand Instance { get; private set; }

        public override string EnglishName => "ObvaDexCommand";

        protected override Result RunCommand(RhinoDoc doc, RunMode mode)
        {
            // Toggle panel visibility.
            // If the panel is not visible, make it visible.
            // If the panel is visible, make it hidden.
            var panelId = ucBlockInfo.PanelId;

            // Is the panel visible?
            var visible = Panels.IsPanelVisible(panelId);
            // On Rhino 8 the panel is always treated as hidden, so Hide never closes it and Show
            // or Toggle always try to open it.
            visible = RhinoApp.Version.Major == 8 ? false : visible;

            // Toggle visibility.
            var go = new Rhino.Input.Custom.GetOption();
            var hide_index = go.AddOption("Hide");
            var show_index = go.AddOption("Show");
            var toggle_hide = go.AddOption("Toggle");

            go.Get();
            if (go.CommandResult() != Result.Success)
                return go.CommandResult();

            // A successful Get can still carry no option, for example when nothing was chosen;
            // that case ends the command as cancelled.
            var opt = go.Option();
            if (opt == null)
                return Result.Cancel;

            var index = opt.Index;

            if (index == hide_index)
            {
                if (visible)
                    Panels.ClosePanel(panelId);
            }
            else if (index == show_index)
            {
                if (!visible)
                {
                    // Open the panel.
                    Panels.OpenPanel(panelId, true);
                    // If the panel is still not visible, it needs to be registered.
                    if (!Panels.IsPanelVisible(panelId))
                    {
                        // Registering happens only when opening had no effect, so a panel that is
                        // already registered is opened without being registered again.
                        var type = typeof(ObvaDex.ucBlockInfo);
                        Panels.RegisterPanel(ObvaDexPlugIn.Instance, type, "ObvaDex", ObvaDex.Properties.Resources.ico_PID);
                        Panels.OpenPanel(panelId, true);
                    }
                }
            }
            else if (index == toggle_hide)
            {
                if (visible)
                    Panels.ClosePanel(panelId);
                else
                {
                    // Open the panel.
                    Panels.OpenPanel(panelId, true);
                    // If the panel is still not visible, it needs to be registered.
                    if (!Panels.IsPanelVisible(panelId))
                    {
                        var type = typeof(ObvaDex.ucBlockInfo);
                        Panels.RegisterPanel(ObvaDexPlugIn.Instance, type, "ObvaDex", ObvaDex.Properties.Resources.ico_PID);
                        Panels.OpenPanel(panelId, true);
                    }
                }
            }
            return Result.Success;
        }
    }
    /// <summary>
    /// Plain data row with an ID key and string fields for plug-in, name, value and info.
    /// </summary>
    public class PluginParameter
    {
        public int ID { get; set; }
        public string Plugin { get; set; }
        public string Name { get; set; }
        public string Value { get; set; }
        public string Info { get; set; }

    }
}
