using CECommon.Interfaces;

namespace CEScriptObjects
{
    // The document process as a script sees it
    public class SCProcess
    {
        public IDocumentProcess DocumentProcess { get; private set; }

        /// <summary>
        /// DocumentProcess stays null until this runs.
        /// </summary>
        public void Initialize(IDocumentProcess docProcess)
        {
            DocumentProcess = docProcess;
        }
    }
}
