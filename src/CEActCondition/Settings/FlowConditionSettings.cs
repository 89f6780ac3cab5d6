/*
 * Holds a flow condition's settings: a description and the ordered list of routes that
 * Conditionhandler checks in sequence. A new instance gets two routes named Yes and No, and a load
 * that finds no routes gets them again. Saving, loading, validation, paste storage and the rule,
 * formatter and script lookups all work route by route.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using CECommon.Interfaces;
using CECommon.Settings;
using CEScripting;
using CECommon;

namespace CEActCondition.Settings
{
    [Serializable]
    public class FlowConditionSettings : SettingsProfile
    {
        /// <summary>
        /// Each default route gets its own Guid from the route constructor.
        /// </summary>
        public FlowConditionSettings()
        {
            Routes.Add(new FlowConditionRoute() { Name="Yes", DisplayName="Y"});
            Routes.Add(new FlowConditionRoute() { Name = "No", DisplayName = "N" });
        }

        List<FlowConditionRoute> routes;
        /// <summary>
        /// Created on first access, so the list is never null. The list itself is exposed, and
        /// callers add, remove and reorder routes on it directly.
        /// </summary>
        public List<FlowConditionRoute> Routes
        {
            get
            {
                if (routes == null)
                    routes = new List<FlowConditionRoute>();

                return routes;
            }
        }

        public string Description { get; set; }

        public override XmlElement SaveToXml(XmlDocument xml)
        {
            // The element is named after the runtime type's full name, so renaming or moving the
            // class changes the saved element name.
            XmlElement xnMain = xml.CreateElement(GetType().FullName);

            xnMain = SaveBaseToXml(xml, xnMain);

            XmlElement xn = xml.CreateElement("Description");
            xn.InnerText = Description;
            xnMain.AppendChild(xn);

            XmlElement xnRoutes = xml.CreateElement("Routes");
            foreach (var route in Routes)
            {
                xnRoutes.AppendChild(route.SaveToXml(xml));
            }

            xnMain.AppendChild(xnRoutes);

            return xnMain;
        }

        public override ISettingsObject LoadFromXml(XmlNode xnMain, bool optional)
        {
            LoadBaseToXml(xnMain);
            
            Description = SettingsLoader.LoadString(xnMain, "Description", optional);

            // Routes
            XmlNodeList xnList = xnMain.SelectNodes("Routes/FlowConditionRoute");
            // Clear is needed because the constructor has already added the two default routes;
            // without it, the saved routes would be appended after Yes and No.
            Routes.Clear();
            foreach (XmlNode xn in xnList)
            {
                FlowConditionRoute route = new FlowConditionRoute();
                Routes.Add(route.LoadFromXml(xn, optional));
            }

            // Example: XML with no FlowConditionRoute nodes leaves the list empty, so Yes and No
            // are added again with new Ids.
            if (!routes.Any())
            {
                Routes.Add(new FlowConditionRoute() { Name = "Yes", DisplayName = "Y" });
                Routes.Add(new FlowConditionRoute() { Name = "No", DisplayName = "N" });

            }
            return this;

        }

        public override List<ValidateResult> Validate()
        {
            var vr = new List<ValidateResult>();

            foreach(var f in Routes)
            {
                foreach(var fr in f.Validate())
                {
                    // Puts the route name in front of the route's own prefix, producing messages
                    // such as "No: Conditional execution: ...".
                    fr.ErrString = f.Name + ": " + fr.ErrString;
                    vr.Add(fr);
                }
            }

            return vr;
        }

        // Copy custom stored object into linked items
        public override void UpdateFromStored(RulePasteLogic logic)
        {
            foreach (var route in Routes)
            {
                route.UpdateFromStored(logic);
            }
        }

        public override void StoreItems()
        {
            foreach (var route in Routes)
            {
                route.StoreItems();
            }
        }

        public override void UnStoreItems()
        {
            foreach (var route in Routes)
            {
                route.UnStoreItems();
            }

        }

        public override bool HasFormatterId(Guid id)
        {
            return Routes.Any(p => p.HasFormatterId(id));

        }
        public override bool HasValidationRuleId(Guid id)
        {
            return Routes.Any(p => p.HasValidationRuleId(id));
        }

        public override void ReplaceFormatterId(Guid oldId, Guid newId)
        {
            Routes.ForEach(p => p.ReplaceFormatterId(oldId, newId));
        }

        public override void ReplaceValidationRuleId(Guid oldId, Guid newId)
        {
            Routes.ForEach(p => p.ReplaceValidationRuleId(oldId, newId));
        }

        public override int HasScriptCnt(string name)
        {
            int hasScript = 0;
            // Sums the per-route counts, so two routes using the same script class give 2.
            foreach (var route in Routes)
            {
                hasScript += route.HasScriptCnt(name);
            }

            return hasScript;
        }

        public override void ReplaceScript(string oldName, string newName)
        {
            routes.ForEach(p => p.ReplaceScript(oldName, newName));
        }

    }
}
