/*
 * Runs a flow condition from the command line: it registers a regex rule and formatter, builds a
 * field route, a script route and a catch-all route, and round-trips the settings through XML. It
 * then fills a document from Name=Value arguments and prints the route that the handler picks for
 * it. The loaded copy is what gets executed, not the object built in code.
 */
using System;
using System.Linq;
using System.Threading;
using System.Xml;
using CEActCondition;
using CEActCondition.Settings;
using CEActExtraction.Settings;
using CEActValidation.Settings;
using CEActValidation.Settings.FieldFormatters;
using CEActValidation.Settings.ValidationRules;
using CECommon.Interfaces;
using CECommon.Structures;
using CEScriptObjects;

// Plays the workflow: makes a condition, saves and loads it, and routes the document given as Name=Value pairs
static class Program
{
    static readonly Guid ProjectId = new Guid("2f7d4c9e-1a3b-4c5d-9e8f-7a6b5c4d3e2f");

    static void Main(string[] args)
    {
        var rule = new RegexValidationRule { Pattern = @"^INV-\d+$" };
        var formatter = new RegexReplaceFormatter { Pattern = "^inv ", Replacement = "INV-" };
        // Registering first matters: AddItemGlobal gives each item a fresh Id, and the route below
        // keeps whatever Id the item holds when it is assigned.
        ValidationRulesCollection.AddItemGlobal(rule, false);
        FieldFormattersCollection.AddItemGlobal(formatter, false);

        var settings = new FlowConditionSettings { Name = "Invoices", ProjectId = ProjectId };
        // Drops the default routes so that only the three added below remain.
        settings.Routes.Clear();
        var invoice = new FlowConditionRoute { Name = "Invoice", FlowConditionType = FlowConditionTypes.Field };
        var field = (FlowConditionTypeField)invoice.FlowConditionTypeObject;
        field.ExtractionFieldName = "InvoiceNumber";
        field.ValidationRule = rule;
        field.Formatter = formatter;
        var reference = new FlowConditionRoute { Name = "Reference", FlowConditionType = FlowConditionTypes.Script };
        ((FlowConditionTypeScript)reference.FlowConditionTypeObject).ScriptClass = nameof(NumericReference);
        // Reject has no condition type, and the tests show that such a route is taken when it is
        // reached, so it catches documents the first two routes turn down.
        settings.Routes.AddRange(new[] { invoice, reference, new FlowConditionRoute { Name = "Reject" } });

        var xml = new XmlDocument();
        xml.AppendChild(settings.SaveToXml(xml));
        var loaded = (FlowConditionSettings)new FlowConditionSettings().LoadFromXml(xml.DocumentElement, false);

        var doc = new Document();
        // Arguments without '=' are skipped, and Split with a count of 2 keeps any later '=' in
        // the value, so Ref=a=b gives field Ref with value a=b.
        foreach (var arg in args.Where(p => p.Contains('=')))
        {
            var parts = arg.Split('=', 2);
            doc.ExtractionResults.Results.Add(new ExtractionResult { ExtractionField = new ExtractionField { Name = parts[0] }, Value = parts[1] });
        }

        var id = new Conditionhandler(new ConsoleProgress(), 1, CancellationToken.None).Execute(doc, loaded, null);
        // Prints none when the returned Id matches no loaded route.
        Console.WriteLine("Route: " + (loaded.Routes.FirstOrDefault(p => p.Id == id)?.Name ?? "none"));
    }
}

class Document : IDocumentProcess
{
    public ExtractionResults ExtractionResults { get; } = new ExtractionResults();
}

class ConsoleProgress : IProgress<ProgressMessage>
{
    public void Report(ProgressMessage value)
    {
        Console.WriteLine(value.ProgressType + ": " + value.Message);
    }
}

// The project's script: a reference of digits only goes to its route
public class NumericReference : FlowConditionScriptBase
{
    public override bool CanExecuteActivity(SCProcess batch)
    {
        // Reads the InvoiceNumber result by exact name, or an empty string when there is none.
        var value = batch.DocumentProcess.ExtractionResults.Results.FirstOrDefault(p => p.ExtractionField.Name == "InvoiceNumber")?.Value ?? "";
        LogMsg(RouteName + " checks '" + value + "'");
        // Example: 42 passes, while INV-42 and an empty value fail.
        return value.Length > 0 && value.All(char.IsDigit);
    }
}
