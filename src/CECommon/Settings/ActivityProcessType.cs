/*
 * Base for what a route step does, with XML save and load plus hooks for validation and for
 * storing items when settings are copied. The base SaveToXml makes the ActivityProcessType
 * element. The Field and Script subclasses call it, append one child each (ExtractionFieldName or
 * ScriptClass), and read that child back in LoadFromXml. LoadFromXml returns the object itself, so
 * a caller can load and use it in one expression.
 */
using System;
using System.Collections.Generic;
using System.Xml;

namespace CECommon.Settings
{
    // What a step does on one route: its kind's own fields
    [Serializable]
    public abstract class ActivityProcessType
    {
        public virtual XmlElement SaveToXml(XmlDocument xml)
        {
            return xml.CreateElement("ActivityProcessType");
        }

        public virtual ActivityProcessType LoadFromXml(XmlNode xnMain, bool optional)
        {
            return this;
        }

        public abstract List<ValidateResult> Validate();
        public abstract void StoreItems();
        public abstract void UnStoreItems();
        public abstract void UpdateFromStored(RulePasteLogic logic);
    }

    [Serializable]
    public abstract class ActivityProcessTypeField : ActivityProcessType
    {
        public string ExtractionFieldName { get; set; }

        public override XmlElement SaveToXml(XmlDocument xml)
        {
            // The base element comes first, so both subclasses write under the same element name.
            var xnMain = base.SaveToXml(xml);

            XmlElement xn = xml.CreateElement("ExtractionFieldName");
            xn.InnerText = ExtractionFieldName;
            xnMain.AppendChild(xn);

            return xnMain;
        }

        public override ActivityProcessType LoadFromXml(XmlNode xnMain, bool optional)
        {
            // With optional set, a missing element leaves ExtractionFieldName null; otherwise
            // SettingsLoader throws and names it.
            ExtractionFieldName = SettingsLoader.LoadString(xnMain, "ExtractionFieldName", optional);
            return this;
        }
    }

    [Serializable]
    public abstract class ActivityProcessTypeScript : ActivityProcessType
    {
        public string ScriptClass { get; set; }

        public override XmlElement SaveToXml(XmlDocument xml)
        {
            var xnMain = base.SaveToXml(xml);

            XmlElement xn = xml.CreateElement("ScriptClass");
            xn.InnerText = ScriptClass;
            xnMain.AppendChild(xn);

            return xnMain;
        }

        public override ActivityProcessType LoadFromXml(XmlNode xnMain, bool optional)
        {
            ScriptClass = SettingsLoader.LoadString(xnMain, "ScriptClass", optional);
            return this;
        }
    }
}
