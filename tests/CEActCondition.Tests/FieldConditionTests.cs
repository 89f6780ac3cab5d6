/*
 * Tests the field route type: routing by a formatted field value, handling of missing results,
 * fields or rules, validation messages, finding and replacing rule and formatter Ids, and pasting
 * copies in each mode. Each test gets fresh settings, but the rule and formatter collections are
 * static and keep their items across tests.
 */
using System;
using System.Linq;
using CEActCondition.Settings;
using CEActValidation.Settings;
using CEActValidation.Settings.FieldFormatters;
using CEActValidation.Settings.ValidationRules;
using CECommon;
using Xunit;

namespace CEActCondition.Tests
{
    public class FieldConditionTests
    {
        /// <summary>
        /// A Guid in each description keeps it unique in the shared collections, so the " (2)"
        /// suffixes asserted below do not clash with items that other tests added.
        /// </summary>
        readonly RegexValidationRule rule = new RegexValidationRule { Pattern = @"^INV-\d+$", Description = "Invoice " + Guid.NewGuid() };
        readonly RegexReplaceFormatter formatter = new RegexReplaceFormatter { Pattern = "^inv ", Replacement = "INV-", Description = "Prefix " + Guid.NewGuid() };
        readonly FlowConditionSettings settings = new FlowConditionSettings();

        // Route A on the field InvoiceNumber, then route B of type None
        public FieldConditionTests()
        {
            // Registered before being assigned, since AddItemGlobal gives each item a new Id and
            // the route keeps the Id it sees at assignment.
            ValidationRulesCollection.AddItemGlobal(rule, false);
            FieldFormattersCollection.AddItemGlobal(formatter, false);
            settings.Routes[0].FlowConditionType = FlowConditionTypes.Field;
            Field(settings).ExtractionFieldName = "InvoiceNumber";
            Field(settings).ValidationRule = rule;
            Field(settings).Formatter = formatter;
        }

        static FlowConditionTypeField Field(FlowConditionSettings s) => (FlowConditionTypeField)s.Routes[0].FlowConditionTypeObject;

        [Fact]
        public void TheFirstRouteWhoseFormattedFieldPassesIsTaken()
        {
            // The lower-case field name still matches, and "inv 123" passes only after formatting
            // to "INV-123"; the document's own value is left as "inv 123".
            var doc = TestDocument.With("invoicenumber", "inv 123");
            Assert.Equal(settings.Routes[0].Id, TestDocument.Execute(settings, doc));
            Assert.Equal("inv 123", doc.ExtractionResults.Results[0].Value);

            // "X" fails the rule, so the second route, of type None, is taken.
            Assert.Equal(settings.Routes[1].Id, TestDocument.Execute(settings, TestDocument.With("InvoiceNumber", "X")));
        }

        [Fact]
        public void MissingResultsFieldOrRuleGiveNoMatch()
        {
            // A document with no results throws.
            Assert.Throws<Exception>(() => TestDocument.Execute(settings, new TestDocument()));

            var log = new ProgressLog();
            // A document lacking the field logs exactly one message and falls through to the
            // second route.
            Assert.Equal(settings.Routes[1].Id, TestDocument.Execute(settings, TestDocument.With("Total", "inv 1"), log));
            Assert.Equal("Extractionfield InvoiceNumber does not exist and will be ignored", log.Messages.Single().Message);

            // With no rule set, the field route does not match even a value the rule would pass.
            Field(settings).ValidationRule = null;
            Assert.Equal(settings.Routes[1].Id, TestDocument.Execute(settings, TestDocument.With("InvoiceNumber", "inv 123")));
        }

        [Fact]
        public void ValidationReportsFieldAndMissingItems()
        {
            // A blank field name counts as unset, and Ids absent from the collections are
            // reported; each message is prefixed with the route name.
            Field(settings).ExtractionFieldName = " ";
            Field(settings).FormatterId = Guid.NewGuid();
            Field(settings).ValidationRuleId = Guid.NewGuid();
            Assert.Equal(new[]
            {
                "Yes: Conditional execution: Extractionfield has no valid field set",
                "Yes: Conditional execution: Extractionfield formatter was set but does not exist",
                "Yes: Conditional execution: Extractionfield validation rule was set but does not exist"
            }, settings.Validate().Select(p => p.ErrString));
        }

        [Fact]
        public void RuleAndFormatterIdsAreFoundAndReplaced()
        {
            Guid other = Guid.NewGuid(), newRule = Guid.NewGuid(), newFormatter = Guid.NewGuid();
            Assert.True(settings.HasValidationRuleId(rule.Id) && settings.HasFormatterId(formatter.Id));
            Assert.False(settings.HasValidationRuleId(formatter.Id) || settings.HasFormatterId(rule.Id));

            // An old Id that is not in use leaves both Ids unchanged.
            settings.ReplaceValidationRuleId(other, newRule);
            settings.ReplaceFormatterId(other, newFormatter);
            Assert.Equal((rule.Id, formatter.Id), (Field(settings).ValidationRuleId, Field(settings).FormatterId));

            settings.ReplaceValidationRuleId(rule.Id, newRule);
            settings.ReplaceFormatterId(formatter.Id, newFormatter);
            Assert.Equal((newRule, newFormatter), (Field(settings).ValidationRuleId, Field(settings).FormatterId));
        }

        [Fact]
        public void APastedCopyCarriesItsRuleAndFormatter()
        {
            // While items are stored, each clone carries its own copy of the rule instead of the
            // registered instance.
            settings.StoreItems();
            var copies = Enumerable.Range(0, 3).Select(p => ObjectCopier.Clone(settings)).ToList();
            Assert.NotSame(rule, Field(copies[0]).ValidationRule);
            settings.UnStoreItems();
            // After UnStoreItems, a clone resolves the rule by Id to the registered instance
            // again.
            Assert.Same(rule, Field(ObjectCopier.Clone(settings)).ValidationRule);

            // AddNew registers copies under new Ids and leaves the description unchanged.
            copies[0].UpdateFromStored(RulePasteLogic.AddNew);
            var added = ValidationRulesCollection.GetItem(Field(copies[0]).ValidationRuleId);
            Assert.NotEqual(rule.Id, added.Id);
            Assert.Equal((rule.Pattern, rule.Description), (((RegexValidationRule)added).Pattern, added.Description));
            Assert.Equal(formatter.Description, FieldFormattersCollection.GetItem(Field(copies[0]).FormatterId).Description);

            // AddNewUseDescription finds the description already taken and adds the " (2)" suffix.
            copies[1].UpdateFromStored(RulePasteLogic.AddNewUseDescription);
            Assert.Equal(rule.Description + " (2)", ValidationRulesCollection.GetItem(Field(copies[1]).ValidationRuleId).Description);
            Assert.Equal(formatter.Description + " (2)", FieldFormattersCollection.GetItem(Field(copies[1]).FormatterId).Description);

            // UseExisting keeps the original Ids, and the test expects the registered items under
            // those Ids to be new instances.
            copies[2].UpdateFromStored(RulePasteLogic.UseExisting);
            Assert.Equal((rule.Id, formatter.Id), (Field(copies[2]).ValidationRuleId, Field(copies[2]).FormatterId));
            Assert.NotSame(rule, ValidationRulesCollection.GetItem(rule.Id));
            Assert.NotSame(formatter, FieldFormattersCollection.GetItem(formatter.Id));
        }
    }
}
