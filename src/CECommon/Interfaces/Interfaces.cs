using System.Xml;
using CEActExtraction.Settings;

namespace CECommon.Interfaces
{
    public interface ISettingsObject
    {
        XmlElement SaveToXml(XmlDocument xml);
        ISettingsObject LoadFromXml(XmlNode xnMain, bool optional);
    }

    // The document that the workflow processes; the workflow hands it in
    public interface IDocumentProcess
    {
        ExtractionResults ExtractionResults { get; }
    }

    public interface IFieldPopulator
    {
    }
}
