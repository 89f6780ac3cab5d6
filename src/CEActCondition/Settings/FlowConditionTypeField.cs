/*
 * Configures a field-based flow condition: a required validation rule and an optional formatter
 * applied to the extraction field named in the base class. Rules and formatters are kept as Guids
 * and resolved through ValidationRulesCollection and FieldFormattersCollection on each read. When
 * a copy has been stored, the Stored copy takes precedence over the collections. UpdateFromStored
 * acts only on objects captured by StoreItems, and until UnStoreItems runs, those copies shadow
 * the collections.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using CECommon.Settings;
using CECommon.Interfaces;
using CEActValidation.Settings;
using CEActValidation.Settings.ValidationRules;
using CECommon;
using CEActValidation.Settings.FieldFormatters;

namespace CEActCondition.Settings
{
    [Serializable]
    public class FlowConditionTypeField : ActivityProcessTypeField
    {
        Guid validationRuleId;
        public Guid ValidationRuleId
        {
            get { return validationRuleId; }
            // The default Guid is ignored, so assigning an empty id keeps the previous one; only
            // the ValidationRule setter with null clears it.
            set { if (!value.Equals(new Guid())) { validationRuleId = value; } }
        }

        public ValidationRuleBase ValidationRule
        {
            get
            {
                // A stored copy wins over the id, so the copied rule is returned even if its id is
                // not in the collection.
                if (StoredValidationRule != null)
                    return StoredValidationRule;
                
                if (validationRuleId.Equals(new Guid()))
                    return null;

                return ValidationRulesCollection.GetItem(validationRuleId);
            }
            set
            {
                if (value == null)
                    validationRuleId = new Guid();
                else
                    validationRuleId = value.Id;
            }
        }

        Guid formatterId;
        public Guid FormatterId
        {
            get { return formatterId; }
            set { if (!value.Equals(new Guid())) { formatterId = value; } }
        }

        public FieldFormatterBase Formatter
        {
            get
            {
                if (StoredFieldFormatter != null)
                    return StoredFieldFormatter;

                if (formatterId.Equals(new Guid()))
                    return null;

                return FieldFormattersCollection.GetItem(formatterId);
            }
            set
            {
                if (value == null)
                    formatterId = new Guid();
                else
                    formatterId = value.Id;
            }
        }

        public override XmlElement SaveToXml(XmlDocument xml)
        {
            var xnMain = base.SaveToXml(xml);

            XmlElement xn = xml.CreateElement("ValidationRuleId");
            xn.InnerText = ValidationRuleId.ToString();
            xnMain.AppendChild(xn);

            xn = xml.CreateElement("FormatterId");
            xn.InnerText = FormatterId.ToString();
            xnMain.AppendChild(xn);

            return xnMain;
        }

        public override ActivityProcessType LoadFromXml(System.Xml.XmlNode xnMain, bool optional)
        {
            base.LoadFromXml(xnMain, optional);

            // Goes through the property setter, so an empty id read from XML leaves the current
            // value unchanged.
            ValidationRuleId = SettingsLoader.LoadGuid(xnMain, "ValidationRuleId", optional);

            FormatterId = SettingsLoader.LoadGuid(xnMain, "FormatterId", optional);

            return this;
        }
        public override List<ValidateResult> Validate()
        {
            var vr = new List<ValidateResult>();

            if (string.IsNullOrWhiteSpace(ExtractionFieldName))
                vr.Add(new ValidateResult("Extractionfield has no valid field set"));

            // A formatter is optional, so it is an error only when an id is set that does not
            // resolve.
            if (!FormatterId.Equals(new Guid()) && Formatter == null)
                vr.Add(new ValidateResult("Extractionfield formatter was set but does not exist"));

            // A validation rule is mandatory here, which matches Conditionhandler: a field route
            // with no rule can never match there.
            if (!ValidationRuleId.Equals(new Guid()))
            {
                if (ValidationRule == null)
                    vr.Add(new ValidateResult("Extractionfield validation rule was set but does not exist"));
            }
            else
                vr.Add(new ValidateResult("Extractionfield validation rule must be set"));

            return vr;
        }

        internal ValidationRuleBase StoredValidationRule { get; set; }
        internal FieldFormatterBase StoredFieldFormatter { get; set; }

        public override void StoreItems()
        {
            if (ValidationRule != null)
            {
                // The resolved object itself is captured, and its sub-items are stored too, so
                // pasting carries the whole rule.
                StoredValidationRule = ValidationRule;
                // Always store subitems
                StoredValidationRule.StoreItems();
            }

            if (Formatter != null)
            {
                StoredFieldFormatter = Formatter;
                // Always store subitems
                StoredFieldFormatter.StoreItems();
            }
        }

        public override void UnStoreItems()
        {
            // Sub-items are released before the reference is dropped, in step with StoreItems.
            if (StoredValidationRule != null)
            {
                StoredValidationRule.UnStoreItems();
                StoredValidationRule = null;
            }

            if (StoredFieldFormatter != null)
            {
                StoredFieldFormatter.UnStoreItems();
                StoredFieldFormatter = null;
            }
        }

        public override void UpdateFromStored(RulePasteLogic logic)
        {
            if (StoredValidationRule != null)
            {
                switch (logic)
                {

                    // Both AddNew cases register the stored rule globally and point this condition
                    // at its Id, differing only in the flag passed to AddItemGlobal. UseExisting
                    // overwrites the global entry and keeps the current id.
                    case RulePasteLogic.AddNew:
                        ValidationRulesCollection.AddItemGlobal(StoredValidationRule, false);
                        ValidationRuleId = StoredValidationRule.Id;
                        break;
                    case RulePasteLogic.AddNewUseDescription:
                        ValidationRulesCollection.AddItemGlobal(StoredValidationRule, true);
                        ValidationRuleId = StoredValidationRule.Id;
                        break;
                    case RulePasteLogic.UseExisting:
                        ValidationRulesCollection.ReplaceItemGlobal(StoredValidationRule);
                        break;
                }

                // Sub-items are updated with the same logic only after this rule has been placed.
                StoredValidationRule.UpdateFromStored(logic);
            }

            if (StoredFieldFormatter != null)
            {
                switch (logic)
                {

                    // The formatter follows the same three cases as the validation rule above.
                    case RulePasteLogic.AddNew:
                        FieldFormattersCollection.AddItemGlobal(StoredFieldFormatter, false);
                        FormatterId = StoredFieldFormatter.Id;
                        break;
                    case RulePasteLogic.AddNewUseDescription:
                        FieldFormattersCollection.AddItemGlobal(StoredFieldFormatter, true);
                        FormatterId = StoredFieldFormatter.Id;
                        break;
                    case RulePasteLogic.UseExisting:
                        FieldFormattersCollection.ReplaceItemGlobal(StoredFieldFormatter);
                        break;
                }

                StoredFieldFormatter.UpdateFromStored(logic);
            }
        }

    }
}
