/*
 * Test helpers that build a document holding one named extraction value, run a Conditionhandler on
 * it, and keep every progress message in a list for the test to check.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using CEActExtraction.Settings;
using CECommon.Interfaces;
using CECommon.Structures;

namespace CEActCondition.Tests
{
    // The workflow's part: the document process it hands in, and the progress it shows
    class TestDocument : IDocumentProcess
    {
        public static readonly Guid ProjectId = new Guid("6c1f8e2a-3b4d-4e5f-8a9b-0c1d2e3f4a5b");

        public ExtractionResults ExtractionResults { get; set; }

        public static TestDocument With(string name, string value)
        {
            // ExtractionResults must be created here, since an auto-property starts as null and
            // the Add below would then throw.
            var doc = new TestDocument { ExtractionResults = new ExtractionResults() };
            doc.ExtractionResults.Results.Add(new ExtractionResult { ExtractionField = new ExtractionField { Name = name }, Value = value });
            return doc;
        }

        public static Guid Execute(CEActCondition.Settings.FlowConditionSettings settings, IDocumentProcess doc, ProgressLog log = null)
        {
            // Without a log argument, a fresh ProgressLog takes the messages, and the caller
            // cannot read them afterwards.
            return new Conditionhandler(log ?? new ProgressLog(), 7, CancellationToken.None).Execute(doc, settings, null);
        }
    }

    class ProgressLog : IProgress<ProgressMessage>
    {
        public List<ProgressMessage> Messages { get; } = new List<ProgressMessage>();

        public void Report(ProgressMessage value)
        {
            // Messages stay in arrival order and are never cleared, so a log reused across runs
            // collects all of them.
            Messages.Add(value);
        }
    }
}
