/*
 * Holds what extraction found for a document: each result pairs a named field with its string
 * value, and callers fill the single list directly.
 */
using System;
using System.Collections.Generic;

namespace CEActExtraction.Settings
{
    [Serializable]
    public class ExtractionField
    {
        public string Name { get; set; }
    }

    [Serializable]
    public class ExtractionResult
    {
        public ExtractionField ExtractionField { get; set; }
        public string Value { get; set; }
    }

    public class ExtractionResults
    {
        public List<ExtractionResult> Results { get; } = new List<ExtractionResult>();
    }
}
