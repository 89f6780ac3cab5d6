/*
 * Base for a settings profile. Besides the name and project id, it declares XML save and load,
 * validation, storing items for copies, and lookups and renames of formatter ids, rule ids and
 * script names. Subclasses build their own main element and pass it to SaveBaseToXml, then read
 * the same fields back with LoadBaseToXml.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using CECommon.Interfaces;

namespace CECommon.Settings
{
    [Serializable]
    public abstract class SettingsProfile : ISettingsObject
    {
        public string Name { get; set; }
        // The scripting assembly's name holds it
        public Guid ProjectId { get; set; }

        public abstract XmlElement SaveToXml(XmlDocument xml);
        public abstract ISettingsObject LoadFromXml(XmlNode xnMain, bool optional);
        public abstract List<ValidateResult> Validate();
        public abstract void UpdateFromStored(RulePasteLogic logic);
        public abstract void StoreItems();
        public abstract void UnStoreItems();
        public abstract bool HasFormatterId(Guid id);
        public abstract bool HasValidationRuleId(Guid id);
        public abstract void ReplaceFormatterId(Guid oldId, Guid newId);
        public abstract void ReplaceValidationRuleId(Guid oldId, Guid newId);
        public abstract int HasScriptCnt(string name);
        public abstract void ReplaceScript(string oldName, string newName);

        protected XmlElement SaveBaseToXml(XmlDocument xml, XmlElement xnMain)
        {
            XmlElement xn = xml.CreateElement("Name");
            xn.InnerText = Name;
            xnMain.AppendChild(xn);

            xn = xml.CreateElement("ProjectId");
            // Written in Guid's default format, which Guid.Parse in LoadGuid reads back.
            xn.InnerText = ProjectId.ToString();
            xnMain.AppendChild(xn);

            return xnMain;
        }

        protected void LoadBaseToXml(XmlNode xnMain)
        {
            // Both are read as optional, so a missing Name gives null and a missing ProjectId
            // gives the default Guid, rather than an exception.
            Name = SettingsLoader.LoadString(xnMain, "Name", true);
            ProjectId = SettingsLoader.LoadGuid(xnMain, "ProjectId", true);
        }
    }
}
