// Stand-in for the EasyStorage library's delegates and event arguments, in the shape this code
// base uses (written from its callers).
using System;
using System.IO;

namespace EasyStorage
{
    /// <summary>
    /// Reads or writes one file through the stream it is given.
    /// </summary>
    public delegate void FileAction(Stream stream);

    public delegate void SaveCompletedEventHandler(object sender, FileActionCompletedEventArgs args);

    public delegate void LoadCompletedEventHandler(object sender, FileActionCompletedEventArgs args);

    public class FileActionCompletedEventArgs : EventArgs
    {
        /// <summary>
        /// What the file action threw, or null when it ended normally.
        /// </summary>
        public Exception Error { get; private set; }

        public FileActionCompletedEventArgs(Exception error)
        {
            Error = error;
        }
    }

    /// <summary>
    /// What the device does after its selector was cancelled: Prompt shows the selector again;
    /// Nothing and Force leave it as it is.
    /// </summary>
    public enum SaveDeviceEventResponse
    {
        Nothing,
        Prompt,
        Force
    }

    public class SaveDeviceEventArgs : EventArgs
    {
        public SaveDeviceEventResponse Response { get; set; }
    }
}
