// A plain stand-in for Rhino's API (RhinoCommon), written for ObvaDex so that it builds and runs
// without Rhino. It is not Rhino: only what ObvaDex calls.
//
// Commands and plug-ins. Every command instance registers itself when constructed; the host runs
// one by name with RhinoApp.RunScript.

using System;
using System.Collections.Generic;

namespace Rhino.Commands
{
    public enum Result { Success, Cancel, Nothing, Failure }

    public enum RunMode { Interactive }

    [Flags]
    public enum Style { ScriptRunner = 2 }

    /// <summary>Marks how a command may be run; nothing here depends on it.</summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class CommandStyleAttribute : Attribute
    {
        public CommandStyleAttribute(Style styles) { }
    }

    public class CommandEventArgs : EventArgs
    {
        internal CommandEventArgs(string englishName, Result result)
        {
            CommandEnglishName = englishName;
            CommandResult = result;
        }

        public string CommandEnglishName { get; private set; }
        /// <summary>How the command ended (Nothing while it begins).</summary>
        public Result CommandResult { get; private set; }
    }

    public abstract class Command
    {
        private static readonly List<Command> registered = new List<Command>();
        private static int running;

        /// <summary>Registers this command; a later instance with the same name replaces it.</summary>
        protected Command()
        {
            lock (registered) registered.Add(this);
        }

        public abstract string EnglishName { get; }

        protected abstract Result RunCommand(RhinoDoc doc, RunMode mode);

        /// <summary>True while a command runs.</summary>
        public static bool InCommand() { return running > 0; }

        public static event EventHandler<CommandEventArgs> BeginCommand;
        public static event EventHandler<CommandEventArgs> EndCommand;

        internal static bool RunByName(string name, bool echo)
        {
            if (name.Length == 0) return false;
            Command command = null;
            lock (registered)
                for (int i = registered.Count - 1; i >= 0 && command == null; i--)
                    if (string.Equals(registered[i].EnglishName, name, StringComparison.OrdinalIgnoreCase)) command = registered[i];
            if (command == null)
            {
                RhinoApp.WriteLine("Unknown command: " + name);
                return false;
            }

            string englishName = command.EnglishName;
            if (echo) RhinoApp.WriteLine("Command: " + englishName);
            Result result = Result.Failure;
            bool started = false;
            try
            {
                if (BeginCommand != null) BeginCommand(command, new CommandEventArgs(englishName, Result.Nothing));
                running++;
                started = true;
                result = command.RunCommand(RhinoDoc.ActiveDoc, RunMode.Interactive);
            }
            catch (Exception ex)
            {
                // A failing command is reported; it never takes the host down.
                RhinoApp.WriteLine("Command " + englishName + " failed: " + ex.Message);
                result = Result.Failure;
            }
            finally
            {
                if (started) running--;
                try
                {
                    if (EndCommand != null) EndCommand(command, new CommandEventArgs(englishName, result));
                }
                catch (Exception ex)
                {
                    RhinoApp.WriteLine("Command " + englishName + " failed: " + ex.Message);
                }
            }
            return true;
        }
    }
}

namespace Rhino.PlugIns
{
    public enum LoadReturnCode { Success, ErrorShowDialog, ErrorNoDialog }

    public abstract class PlugIn
    {
        /// <summary>Called once when the plug-in is loaded.</summary>
        protected virtual LoadReturnCode OnLoad(ref string errorMessage) { return LoadReturnCode.Success; }

        /// <summary>
        /// Loads the plug-in (what the host does once): runs OnLoad. An exception from OnLoad is a
        /// failed load, with its message as the error message.
        /// </summary>
        public LoadReturnCode Load(out string errorMessage)
        {
            errorMessage = "";
            try
            {
                return OnLoad(ref errorMessage);
            }
            catch (Exception ex)
            {
                errorMessage = ex.GetType().Name + ": " + ex.Message;
                return LoadReturnCode.ErrorNoDialog;
            }
        }
    }
}
