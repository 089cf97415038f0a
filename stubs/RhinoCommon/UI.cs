// A plain stand-in for Rhino's API (RhinoCommon), written for ObvaDex so that it builds and runs
// without Rhino. It is not Rhino: only what ObvaDex calls.
//
// Panels. A panel's id is its type's GUID. A registered panel, when opened, is created once and
// shown docked in a window of its own (modeless, titled with the panel caption); closing hides
// that window and keeps the panel.

using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Rhino.PlugIns;

namespace Rhino.UI
{
    public static class Panels
    {
        private class Entry
        {
            internal Type Type;
            internal string Caption;
            internal Icon Icon;
            internal Control Panel;
            internal Form Window;
            internal bool Open;
            internal readonly Guid WindowId = Guid.NewGuid();
        }

        private static readonly Dictionary<Guid, Entry> panels = new Dictionary<Guid, Entry>();

        /// <summary>Makes the panel type known (again: caption and icon are updated, the panel kept).</summary>
        public static void RegisterPanel(PlugIn plugin, Type panelType, string caption, Icon icon)
        {
            if (panelType == null) return;
            Entry entry;
            if (!panels.TryGetValue(panelType.GUID, out entry)) panels[panelType.GUID] = entry = new Entry { Type = panelType };
            entry.Caption = caption;
            entry.Icon = icon;
        }

        /// <summary>Shows the registered panel; nothing happens for an unregistered one.</summary>
        public static void OpenPanel(Guid panelId, bool makeSelectedPanel)
        {
            Entry entry;
            if (!panels.TryGetValue(panelId, out entry)) return;
            if (entry.Panel == null || entry.Panel.IsDisposed) entry.Panel = (Control)Activator.CreateInstance(entry.Type);
            if (entry.Window == null || entry.Window.IsDisposed) entry.Window = MakeWindow(entry);
            entry.Open = true;
            entry.Window.Show();
            if (makeSelectedPanel) entry.Window.BringToFront();
        }

        public static void OpenPanel(Type panelType, bool makeSelectedPanel)
        {
            if (panelType != null) OpenPanel(panelType.GUID, makeSelectedPanel);
        }

        /// <summary>Opens the panel; every panel has a window of its own here, whatever the dock bar.</summary>
        public static void OpenPanel(Guid dockBarId, Type panelType)
        {
            OpenPanel(panelType, true);
        }

        public static void ClosePanel(Guid panelId)
        {
            Entry entry;
            if (!panels.TryGetValue(panelId, out entry) || !entry.Open) return;
            entry.Open = false;
            if (entry.Window != null && !entry.Window.IsDisposed) entry.Window.Hide();
        }

        public static bool IsPanelVisible(Guid panelId)
        {
            Entry entry;
            return panels.TryGetValue(panelId, out entry) && entry.Open;
        }

        /// <summary>The panel object once it has been opened (it stays while hidden), else null.</summary>
        public static object GetPanel(Guid panelId)
        {
            Entry entry;
            return panels.TryGetValue(panelId, out entry) ? entry.Panel : null;
        }

        public static Guid[] GetOpenPanelIds()
        {
            return panels.Where(p => p.Value.Open).Select(p => p.Key).ToArray();
        }

        /// <summary>Id of the window showing the panel; Guid.Empty when it is not open.</summary>
        public static Guid PanelDockBar(Guid panelId)
        {
            Entry entry;
            return panels.TryGetValue(panelId, out entry) && entry.Open ? entry.WindowId : Guid.Empty;
        }

        private static Form MakeWindow(Entry entry)
        {
            var window = new Form
            {
                Text = entry.Caption,
                ShowInTaskbar = false,
                StartPosition = FormStartPosition.Manual,
                Location = new Point(20, 20),
                ClientSize = new Size(Math.Max(entry.Panel.Width, 200), Math.Max(entry.Panel.Height, 200)),
            };
            try { if (entry.Icon != null) window.Icon = entry.Icon; }
            catch (Exception) { } // a placeholder icon the platform cannot show is left out
            entry.Panel.Dock = DockStyle.Fill;
            window.Controls.Add(entry.Panel);
            // Closing the window by hand hides it, like closing the panel.
            window.FormClosing += (sender, e) =>
            {
                if (e.CloseReason != CloseReason.UserClosing) return;
                e.Cancel = true;
                entry.Open = false;
                window.Hide();
            };
            return window;
        }
    }
}
