/*
 * Tests the script route type: a script class decides the route and logs through the progress
 * reporter, and a missing class or assembly throws. Validation warns or errs depending on the
 * running program, and script names are counted and renamed ignoring case. A copied route restores
 * its script file under each paste mode. Each test uses its own temporary solution folder, which
 * is removed afterwards.
 */
using System;
using System.IO;
using System.Linq;
using CEActCondition.Settings;
using CECommon;
using CECommon.Structures;
using CEScripting;
using CEScriptObjects;
using Xunit;

namespace CEActCondition.Tests
{
    // A script of the project's: takes the route where the document's first value is "yes"
    public class AcceptYes : FlowConditionScriptBase
    {
        public override bool CanExecuteActivity(SCProcess batch)
        {
            // The test expects LogInfo to arrive as LogBasic and LogMsg to arrive as Log.
            LogInfo("route " + RouteName);
            LogMsg("condition " + ConditionName);
            // Also checks that Batch wraps the same document as the batch passed in.
            return Batch.DocumentProcess == batch.DocumentProcess && batch.DocumentProcess.ExtractionResults.Results[0].Value == "yes";
        }
    }

    public class ScriptConditionTests : IDisposable
    {
        readonly FlowConditionSettings settings = new FlowConditionSettings { Name = "Approval", ProjectId = TestDocument.ProjectId };
        /// <summary>
        /// A fresh folder per test instance, so file writes cannot meet another test's files.
        /// </summary>
        readonly string folder = Path.Combine(Path.GetTempPath(), "CEActConditionTests", Guid.NewGuid().ToString());

        public ScriptConditionTests()
        {
            settings.Routes[0].FlowConditionType = FlowConditionTypes.Script;
            // Lower case on purpose: the tests expect the class AcceptYes to be found anyway.
            Script(settings).ScriptClass = "acceptyes";
            Scripting.SolutionFolder = folder;
        }

        public void Dispose()
        {
            // ExecutingAssembly is static, so a test that switches to Server must not leak that
            // setting into others.
            Global.ExecutingAssembly = ExecutingAssembly.Desktop;
            if (Directory.Exists(folder))
                Directory.Delete(folder, true);
        }

        static FlowConditionTypeScript Script(FlowConditionSettings s) => (FlowConditionTypeScript)s.Routes[0].FlowConditionTypeObject;

        [Fact]
        public void TheScriptDecidesAndLogsToTheProgress()
        {
            var log = new ProgressLog();
            // A yes value takes the first route, and the log shows both script calls in order.
            Assert.Equal(settings.Routes[0].Id, TestDocument.Execute(settings, TestDocument.With("Approved", "yes"), log));
            Assert.Equal(new[] { (ProgressTypes.LogBasic, "route Yes"), (ProgressTypes.Log, "condition Approval") },
                log.Messages.Select(p => (p.ProgressType, p.Message)));

            Assert.Equal(settings.Routes[1].Id, TestDocument.Execute(settings, TestDocument.With("Approved", "no")));
        }

        [Fact]
        public void AMissingAssemblyOrClassThrows()
        {
            Script(settings).ScriptClass = "NoSuchScript";
            // An unknown class throws with its name in the message; a different ProjectId means no
            // scripting assembly is loaded.
            Assert.Contains("NoSuchScript", Assert.Throws<Exception>(() => TestDocument.Execute(settings, new TestDocument())).Message);

            settings.ProjectId = Guid.NewGuid();
            Assert.Equal("Scripting assembly was not loaded", Assert.Throws<Exception>(() => TestDocument.Execute(settings, new TestDocument())).Message);
        }

        [Fact]
        public void ValidationReportsEmptyAndMissingClasses()
        {
            // On Desktop, the class missing from the empty solution folder gives one warning; on
            // Server, nothing is reported.
            Assert.Equal(ValidateResult.Weights.Warning, settings.Validate().Single().Weight);
            Global.ExecutingAssembly = ExecutingAssembly.Server;
            Assert.Empty(settings.Validate());

            Script(settings).ScriptClass = "";
            Assert.Equal("Yes: Conditional execution: Flow condition script class cannot be empty", settings.Validate().Single().ErrString);
        }

        [Fact]
        public void ScriptClassesAreCountedAndRenamed()
        {
            settings.Routes[1].FlowConditionType = FlowConditionTypes.Script;
            ((FlowConditionTypeScript)settings.Routes[1].FlowConditionTypeObject).ScriptClass = "AcceptYes";
            // Counting ignores case, so both routes count.
            Assert.Equal(2, settings.HasScriptCnt("ACCEPTYES"));

            settings.ReplaceScript("AcceptYes", "AcceptAll");
            Assert.Equal((0, 2), (settings.HasScriptCnt("AcceptYes"), settings.HasScriptCnt("AcceptAll")));
        }

        [Fact]
        public void APastedCopyCarriesItsScript()
        {
            string path = Path.Combine(folder, FlowConditionTypeScript.FolderName, "AcceptYes.cs");
            string text = "public class AcceptYes : FlowConditionScriptBase { }";
            Scripting.OverwriteDocument(FlowConditionTypeScript.FolderName, "AcceptYes", text);
            Script(settings).ScriptClass = "AcceptYes";
            // StoreItems keeps the file's text with the route and the clone takes it along;
            // UnStoreItems clears it from the original.
            settings.StoreItems();
            var copy = ObjectCopier.Clone(settings);
            settings.UnStoreItems();
            Assert.Null(Script(settings).StoredScript);

            // UseExisting writes the stored text over the changed file.
            File.WriteAllText(path, "changed");
            copy.UpdateFromStored(RulePasteLogic.UseExisting);
            Assert.Equal(text, File.ReadAllText(path));

            File.Delete(path);
            // AddNew recreates the deleted file.
            copy.UpdateFromStored(RulePasteLogic.AddNew);
            Assert.Equal(text, File.ReadAllText(path));

            // With AcceptYes.cs present, AddNewUseDescription picks AcceptYes2, renames the class
            // in the text and points the route at it.
            copy.UpdateFromStored(RulePasteLogic.AddNewUseDescription);
            Assert.Equal("AcceptYes2", Script(copy).ScriptClass);
            Assert.Equal(text.Replace("AcceptYes", "AcceptYes2"), File.ReadAllText(Path.Combine(folder, FlowConditionTypeScript.FolderName, "AcceptYes2.cs")));
        }
    }
}
