/*
 * Formatter that replaces each match of Pattern in a result's Value with Replacement.
 */
using System;
using System.Text.RegularExpressions;
using System.Threading;
using CEActExtraction.Settings;
using CECommon;
using CECommon.Structures;

namespace CEActValidation.Settings.FieldFormatters
{
    [Serializable]
    public class RegexReplaceFormatter : FieldFormatterBase
    {
        public string Pattern { get; set; }
        public string Replacement { get; set; }

        public override void Execute(object logFrom, ExtractionResult result, int processId, IProgress<ProgressMessage> progress,
            CancellationToken ct, SrcApplications srcApplication)
        {
            // Example: Pattern "^inv " with Replacement "INV-" turns "inv 123" into "INV-123"; a
            // value with no match stays as it was.
            result.Value = Regex.Replace(result.Value, Pattern, Replacement);
        }
    }
}
