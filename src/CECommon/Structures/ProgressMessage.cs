/*
 * An immutable progress report holding message text, a process id and a type; the type defaults to
 * Log and the process id to 0.
 */
namespace CECommon.Structures
{
    public enum ProgressTypes
    {
        Log,
        LogBasic
    }

    public class ProgressMessage
    {
        public ProgressMessage(string message, int processId = 0, ProgressTypes progressType = ProgressTypes.Log)
        {
            Message = message;
            ProcessId = processId;
            ProgressType = progressType;
        }

        public string Message { get; }
        public int ProcessId { get; }
        public ProgressTypes ProgressType { get; }
    }
}
