/*
 * Contracts for a debug command console. A host registers named commands, each with a description
 * and a DebugCommandExecute callback that receives the host, the command name and its arguments.
 * The host echoes text at three levels, accepts echo listeners, and lets executioners be pushed
 * and popped. The host is itself both a listener and an executioner.
 */
using System.Collections.Generic;

namespace PerformanceUtility.GameDebugTools
{
    public delegate void DebugCommandExecute(IDebugCommandHost host, string command, IList<string> arguments);

    /// <summary>
    /// Plain values 1 to 3, not bit flags: Warning equals Standard | Error numerically.
    /// </summary>
    public enum DebugCommandMessage
    {
        /// <summary>
        /// Echo method default message type.
        /// </summary>
        Standard = 0x1,

        /// <summary>
        /// Echo method error message type.
        /// </summary>
        Error = 0x2,

        /// <summary>
        /// Echo method warning message type.
        /// </summary>
        Warning = 0x3
    }

    public interface IDebugCommandHost : IDebugEchoListner, IDebugCommandExecutioner
    {
        void RegisterCommand(string command, string description, DebugCommandExecute callback);
        void UnregisterCommand(string command);

        void Echo(string text);
        void EchoWarning(string text);
        void EchoError(string text);

        void RegisterEchoListner(IDebugEchoListner listner);
        void UnregisterEchoListner(IDebugEchoListner listner);

        void PushExecutioner(IDebugCommandExecutioner executioner);
        void PopExecutioner();
    }

    public interface IDebugCommandExecutioner
    {
        void ExecuteCommand(string command);
    }

    public interface IDebugEchoListner
    {
        void Echo(DebugCommandMessage messageType, string text);
    }
}
