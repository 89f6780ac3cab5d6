/*
 * Validation rule that passes an extraction result when its Value matches Pattern.
 */
using System;
using System.Text.RegularExpressions;
using System.Threading;
using CEActExtraction.Settings;
using CECommon;
using CECommon.Interfaces;
using CECommon.Structures;

namespace CEActValidation.Settings.ValidationRules
{
    // The value passes where it matches the pattern
    [Serializable]
    public class RegexValidationRule : ValidationRuleBase
    {
        public string Pattern { get; set; }

        public override ValidationRuleResult Execute(object logFrom, ExtractionResult result, int processId, IProgress<ProgressMessage> progress,
            CancellationToken ct, SrcApplications srcApplication, IDocumentProcess docProcess, object last)
        {
            // A null Value is tested as an empty string; without ^ and $ in the pattern, a match
            // anywhere in the value passes.
            return new ValidationRuleResult(Regex.IsMatch(result.Value ?? "", Pattern));
        }
    }
}
