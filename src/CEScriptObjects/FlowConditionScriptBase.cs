using System;
using System.Threading;

namespace CEScriptObjects
{
    // The project's flow condition scripts derive from it
    public abstract class FlowConditionScriptBase
    {
        /// <summary>
        /// LogInfo reaches the progress as LogBasic, LogMsg as Log.
        /// </summary>
        public Action<string> LogInfo { get; set; }
        public Action<string> LogMsg { get; set; }
        public CancellationToken CancellationToken { get; set; }
        /// <summary>
        /// The same process that is passed to CanExecuteActivity.
        /// </summary>
        public SCProcess Batch { get; set; }
        public string ConditionName { get; set; }
        public string RouteName { get; set; }

        // Whether the document takes this route
        public abstract bool CanExecuteActivity(SCProcess batch);
    }
}
