using CEActExtraction.Settings;

namespace CECommon.Interfaces
{
    public interface ISettingsObject
    {
    }

    // The document that the workflow processes; the workflow hands it in
    public interface IDocumentProcess
    {
        /// <summary>
        /// Field conditions and scripts read the document's values from here.
        /// </summary>
        ExtractionResults ExtractionResults { get; }
    }

    public interface IFieldPopulator
    {
    }
}
