/*
 * Describes one outgoing route of a flow condition: its identity, its labels and the condition
 * type that decides whether it is taken. Setting FlowConditionType replaces
 * FlowConditionTypeObject with a fresh field or script object, or with null for None. The type
 * must therefore be set before the type object is configured or loaded, and LoadFromXml assigns it
 * first for this reason. The remaining methods forward storing, pasting, id replacement and script
 * lookups to the type object, and answer false or zero when the type does not apply.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using CECommon.Interfaces;
using CECommon.Settings;
using CECommon;

namespace CEActCondition.Settings
{
    [Serializable]
    public class FlowConditionRoute
    {
        string displayName;
        FlowConditionTypes flowConditionType;

        /// <summary>
        /// LoadFromXml later overwrites this generated Id with the saved one.
        /// </summary>
        public FlowConditionRoute()
        {
            // Always initialize with a new Guid
            Id = Guid.NewGuid();
        }

        public Guid Id { get; set; }
        public string Name { get; set; }

        public string DisplayName
        {
            get { return displayName; }
            set { displayName = value; }
        }
        public string Description { get; set; }

        public FlowConditionTypes FlowConditionType
        {
            get { return flowConditionType; }
            set
            {
                flowConditionType = value;
                // Every assignment, even of the current value, discards the existing type object
                // together with its settings.
                switch (flowConditionType)
                {
                    case FlowConditionTypes.None:
                        FlowConditionTypeObject = null;
                        break;

                    case FlowConditionTypes.Field:
                        FlowConditionTypeObject = new FlowConditionTypeField();
                        break;
                    case FlowConditionTypes.Script:
                        FlowConditionTypeObject = new FlowConditionTypeScript();
                        break;
                    default:
                        // Reached for values outside the enum, such as an integer read from XML;
                        // the field has already been assigned before the throw.
                        throw new Exception("Unknown activity condition type: " + flowConditionType.ToString());

                }

            }
        }

        public ActivityProcessType FlowConditionTypeObject { get; set; }

        // For SettingsEditor
        public string ActivityConditionTypeString
        {
            get { return FlowConditionType.ToString(); }
            // Enum.Parse is case-sensitive here and throws on unknown names. The assignment goes
            // through the FlowConditionType setter, so the type object is reset.
            set { FlowConditionType = (FlowConditionTypes)System.Enum.Parse(typeof(FlowConditionTypes), value); }
        }

        public XmlElement SaveToXml(XmlDocument xml)
        {
            XmlElement xnMain = xml.CreateElement("FlowConditionRoute");

            XmlElement xn;

            xn = xml.CreateElement("FlowConditionType");
            // The type is saved as its integer value and cast back on load, so the enum member
            // values must stay stable for saved settings to load.
            xn.InnerText = ((int)FlowConditionType).ToString();
            xnMain.AppendChild(xn);

            xn = xml.CreateElement("Name");
            xn.InnerText = Name;
            xnMain.AppendChild(xn);

            xn = xml.CreateElement("DisplayName");
            xn.InnerText = DisplayName;
            xnMain.AppendChild(xn);

            xn = xml.CreateElement("Description");
            xn.InnerText = Description;
            xnMain.AppendChild(xn);

            xn = xml.CreateElement("Id");
            xn.InnerText = Id.ToString();
            xnMain.AppendChild(xn);

            // None routes have a null type object, so only other types write a child element.
            // LoadFromXml reads that element back as the ActivityProcessType child node.
            if (FlowConditionType != FlowConditionTypes.None)
                xnMain.AppendChild(FlowConditionTypeObject.SaveToXml(xml));

            return xnMain;
        }

        public FlowConditionRoute LoadFromXml(XmlNode xnMain, bool optional)
        {
            // The type is loaded first because its setter creates the type object that is filled
            // further down.
            FlowConditionType = (FlowConditionTypes) SettingsLoader.LoadInteger(xnMain, "FlowConditionType", optional);
            Name = SettingsLoader.LoadString(xnMain, "Name", optional);
            DisplayName = SettingsLoader.LoadString(xnMain, "DisplayName", optional);
            Description = SettingsLoader.LoadString(xnMain, "Description", optional);
            // The saved Id replaces the one from the constructor, so the route keeps the identity
            // that Conditionhandler.Execute returns.
            Id = SettingsLoader.LoadGuid(xnMain, "Id", optional);


            // Load Xml depending on which type was chosen
            if (FlowConditionType != FlowConditionTypes.None)
            {

                FlowConditionTypeObject.LoadFromXml(xnMain.SelectSingleNode("ActivityProcessType"), optional);
            }


            return this;
        }

        public List<ValidateResult> Validate()
        {
            var vr = new List<ValidateResult>();

            if (FlowConditionTypeObject != null)
            {
                vr.AddRange(FlowConditionTypeObject.Validate());
                // Every message from the type object is prefixed. For example, "Extractionfield
                // validation rule must be set" becomes "Conditional execution: Extractionfield
                // validation rule must be set".
                foreach (var v in vr)
                    v.ErrString = "Conditional execution: " + v.ErrString;
            }

            return vr;
        }

        /// <summary>
        /// Returns 1 when this route's script class equals name ignoring case, and 0 otherwise, so
        /// the settings can sum usages across routes.
        /// </summary>
        public int HasScriptCnt(string name)
        {
            if (flowConditionType == FlowConditionTypes.Script)
            {
                var t = FlowConditionTypeObject as FlowConditionTypeScript;
                if (t.ScriptClass.Equals(name, StringComparison.InvariantCultureIgnoreCase))
                    return 1;
            }

            return 0;
        }

        public void ReplaceScript(string oldName, string newName)
        {
            if (flowConditionType == FlowConditionTypes.Script)
            {
                var t = FlowConditionTypeObject as FlowConditionTypeScript;
                // Renames only on a case-insensitive match and leaves routes using other classes
                // untouched.
                if (t.ScriptClass.Equals(oldName, StringComparison.InvariantCultureIgnoreCase))
                    t.ScriptClass = newName;
            }
        }

        public void StoreItems()
        {
            // The null-conditional skips routes that have no type object, such as None routes.
            FlowConditionTypeObject?.StoreItems();
        }

        public void UnStoreItems()
        {
            FlowConditionTypeObject?.UnStoreItems();
        }

        public void UpdateFromStored(RulePasteLogic logic)
        {
            FlowConditionTypeObject?.UpdateFromStored(logic);
        }
        public bool HasValidationRuleId(Guid id)
        {
            // Only field routes reference validation rules and formatters, so script and None
            // routes answer false here.
            if (FlowConditionTypeObject is FlowConditionTypeField f)
                return f.ValidationRuleId == id;

            return false;
        }

        public bool HasFormatterId(Guid id)
        {
            if (FlowConditionTypeObject is FlowConditionTypeField f)
                return f.FormatterId == id;

            return false;
        }

        public void ReplaceValidationRuleId(Guid oldId, Guid newId)
        {
            if (FlowConditionTypeObject is FlowConditionTypeField f)
            {
                if (f.ValidationRuleId == oldId)
                    f.ValidationRuleId = newId;
            }
        }

        public void ReplaceFormatterId(Guid oldId, Guid newId)
        {
            if (FlowConditionTypeObject is FlowConditionTypeField f)
            {
                if (f.FormatterId == oldId)
                    f.FormatterId = newId;
            }
        }
    }
}
