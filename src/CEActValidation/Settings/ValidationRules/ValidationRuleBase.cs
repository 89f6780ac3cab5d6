/*
 * Defines the validation rule contract: Execute judges one extraction result with the given
 * logging, progress, cancellation and document context, and wraps the verdict in a
 * ValidationRuleResult.
 */
using System;
using System.Threading;
using CEActExtraction.Settings;
using CECommon;
using CECommon.Interfaces;
using CECommon.Structures;

namespace CEActValidation.Settings.ValidationRules
{
    [Serializable]
    public abstract class ValidationRuleBase : SettingsItemBase
    {
        public abstract ValidationRuleResult Execute(object logFrom, ExtractionResult result, int processId, IProgress<ProgressMessage> progress,
            CancellationToken ct, SrcApplications srcApplication, IDocumentProcess docProcess, object last);
    }

    public class ValidationRuleResult
    {
        /// <summary>
        /// The verdict is fixed at construction.
        /// </summary>
        public ValidationRuleResult(bool isValidAny)
        {
            IsValidAny = isValidAny;
        }

        // Whether the value passed
        public bool IsValidAny { get; }
    }
}
