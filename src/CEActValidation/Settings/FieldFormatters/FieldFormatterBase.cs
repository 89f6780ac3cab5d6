/*
 * Base for formatters that rewrite an extraction result's Value in place; as settings items they
 * carry an Id and a Description.
 */
using System;
using System.Threading;
using CEActExtraction.Settings;
using CECommon;
using CECommon.Structures;

namespace CEActValidation.Settings.FieldFormatters
{
    // Rewrites the result's value
    [Serializable]
    public abstract class FieldFormatterBase : SettingsItemBase
    {
        public abstract void Execute(object logFrom, ExtractionResult result, int processId, IProgress<ProgressMessage> progress,
            CancellationToken ct, SrcApplications srcApplication);
    }
}
