/*
 * Tests the flow condition settings themselves: saving to XML and loading back with every route,
 * Id and type field intact, the default Yes and No routes, and errors for missing required
 * elements. They also cover switching a route's type by enum or by name, the route a new settings
 * object takes, and validation messages prefixed with the route name.
 */
using System;
using System.Linq;
using System.Xml;
using CEActCondition.Settings;
using Xunit;

namespace CEActCondition.Tests
{
    public class SettingsTests
    {
        /// <summary>
        /// Parses text and returns its root element, the node that LoadFromXml expects.
        /// </summary>
        static XmlNode Xml(string text)
        {
            var xml = new XmlDocument();
            xml.LoadXml(text);
            return xml.DocumentElement;
        }

        [Fact]
        public void SavedSettingsLoadBackWithTheirRoutes()
        {
            var settings = new FlowConditionSettings { Name = "Invoices", ProjectId = Guid.NewGuid(), Description = "Route invoices" };
            settings.Routes.Clear();
            var field = new FlowConditionRoute { Name = "A", DisplayName = "a", Description = "field", FlowConditionType = FlowConditionTypes.Field };
            var fieldType = (FlowConditionTypeField)field.FlowConditionTypeObject;
            fieldType.ExtractionFieldName = "InvoiceNumber";
            fieldType.ValidationRuleId = Guid.NewGuid();
            fieldType.FormatterId = Guid.NewGuid();
            var script = new FlowConditionRoute { Name = "B", DisplayName = "b", Description = "script", FlowConditionType = FlowConditionTypes.Script };
            ((FlowConditionTypeScript)script.FlowConditionTypeObject).ScriptClass = "CheckInvoice";
            settings.Routes.AddRange(new[] { field, script, new FlowConditionRoute { Name = "C", DisplayName = "c", Description = "none" } });

            var xml = new XmlDocument();
            xml.AppendChild(settings.SaveToXml(xml));
            var loaded = (FlowConditionSettings)new FlowConditionSettings().LoadFromXml(xml.DocumentElement, false);

            Assert.Equal((settings.Name, settings.ProjectId, settings.Description), (loaded.Name, loaded.ProjectId, loaded.Description));
            // Route Ids survive the round trip, not only names and types.
            Assert.Equal(
                settings.Routes.Select(p => (p.Id, p.Name, p.DisplayName, p.Description, p.FlowConditionType)),
                loaded.Routes.Select(p => (p.Id, p.Name, p.DisplayName, p.Description, p.FlowConditionType)));
            var loadedField = (FlowConditionTypeField)loaded.Routes[0].FlowConditionTypeObject;
            Assert.Equal((fieldType.ExtractionFieldName, fieldType.ValidationRuleId, fieldType.FormatterId),
                (loadedField.ExtractionFieldName, loadedField.ValidationRuleId, loadedField.FormatterId));
            Assert.Equal("CheckInvoice", ((FlowConditionTypeScript)loaded.Routes[1].FlowConditionTypeObject).ScriptClass);
            // A None route loads back with no type object.
            Assert.Null(loaded.Routes[2].FlowConditionTypeObject);
        }

        [Fact]
        public void LoadingGivesYesAndNoWithoutRoutesAndNamesAMissingElement()
        {
            // An empty Routes element, read as optional, still yields the default Yes and No
            // routes.
            var loaded = (FlowConditionSettings)new FlowConditionSettings().LoadFromXml(Xml("<S><Routes /></S>"), true);
            Assert.Equal(new[] { "Yes", "No" }, loaded.Routes.Select(p => p.Name));

            var route = "<S><Description /><Routes><FlowConditionRoute><FlowConditionType>0</FlowConditionType></FlowConditionRoute></Routes></S>";
            // The route lacks Name, and the error message must name it.
            var ex = Assert.Throws<Exception>(() => new FlowConditionSettings().LoadFromXml(Xml(route), false));
            Assert.Contains("Name", ex.Message);
        }

        [Fact]
        public void ChoosingARouteTypeGivesItsTypeObject()
        {
            var route = new FlowConditionRoute { FlowConditionType = FlowConditionTypes.Field };
            Assert.IsType<FlowConditionTypeField>(route.FlowConditionTypeObject);

            // Setting the type by name replaces the type object and updates FlowConditionType too.
            route.ActivityConditionTypeString = "Script";
            Assert.IsType<FlowConditionTypeScript>(route.FlowConditionTypeObject);
            Assert.Equal(FlowConditionTypes.Script, route.FlowConditionType);

            route.ActivityConditionTypeString = "None";
            Assert.Null(route.FlowConditionTypeObject);
            Assert.Equal("None", route.ActivityConditionTypeString);

            // A name outside the enum throws ArgumentException.
            Assert.Throws<ArgumentException>(() => route.ActivityConditionTypeString = "Sometimes");
        }

        [Fact]
        public void NewSettingsTakeTheYesRoute()
        {
            var settings = new FlowConditionSettings();
            // A new object's Yes route has type None and takes even an empty document.
            Assert.Equal(settings.Routes[0].Id, TestDocument.Execute(settings, new TestDocument()));
        }

        [Fact]
        public void ValidationNamesEachRoute()
        {
            // Default settings produce no validation results.
            Assert.Empty(new FlowConditionSettings().Validate());

            var settings = new FlowConditionSettings();
            // A field route with a field but no rule gives one error, prefixed with that route's
            // name.
            settings.Routes[1].FlowConditionType = FlowConditionTypes.Field;
            ((FlowConditionTypeField)settings.Routes[1].FlowConditionTypeObject).ExtractionFieldName = "InvoiceNumber";
            Assert.Equal(new[] { "No: Conditional execution: Extractionfield validation rule must be set" },
                settings.Validate().Select(p => p.ErrString));
        }
    }
}
