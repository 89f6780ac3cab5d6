/*
 * Picks the outgoing route of a flow-condition step for one document process. Execute walks the
 * configured routes in list order and returns the Id of the first route that IsMatch accepts, so
 * route order decides precedence. Field routes look up the named extraction result, clone it,
 * optionally format it and run a validation rule on it. Script routes find a loaded assembly whose
 * full name contains the project id, create the named class and ask it for a decision. The
 * progress sink, process id and cancellation token given to the constructor are handed to every
 * formatter, rule and script run.
 */
using System.Linq;
using CECommon.Structures;
using CECommon.Interfaces;
using System.Threading;
using System;
using CEActCondition.Settings;
using CECommon;
using CEScriptObjects;
using CECommon.Settings;

namespace CEActCondition
{
    public class Conditionhandler
	{
		IProgress<ProgressMessage> progress;
		int processId;
		CancellationToken ct;

		public Conditionhandler(IProgress<ProgressMessage> progress, int processId, CancellationToken ct)
		{
			this.progress = progress;
			this.processId = processId;
			this.ct = ct;

		}
		/// <summary>
		/// Returns the default Guid when no route matches. Exceptions thrown by IsMatch leave the
		/// loop, so the remaining routes are not tried. Example: with the routes Yes and No, if Yes
		/// is a field route whose rule fails and No matches, the loop returns No's Id.
		/// </summary>
		public Guid Execute(IDocumentProcess docProcess, FlowConditionSettings settings, IFieldPopulator pop)
		{
			foreach (var route in settings.Routes)
            {
                if (IsMatch(route, docProcess, settings))
                    return route.Id;
            }
            //No matches so no ID
            return new Guid();

		}

        private bool IsMatch(FlowConditionRoute route, IDocumentProcess docProcess, FlowConditionSettings settings)
        {
			switch (route.FlowConditionType)
			{
                case FlowConditionTypes.None:
                    return true;
				case FlowConditionTypes.Field:

                    var fieldType = route.FlowConditionTypeObject as FlowConditionTypeField;

                    // Having no extraction results at all is an error that aborts routing. A
                    // single field that is missing only logs a message and makes this route fail
                    // to match. The field lookup compares names case-insensitively through
                    // ToLower.
                    if (docProcess.ExtractionResults != null)
                    {
                        // Get the extraction result for this activity
                        var er = docProcess.ExtractionResults.Results.FirstOrDefault(p => p.ExtractionField.Name.ToLower().Equals(fieldType.ExtractionFieldName.ToLower()));

                        // A route whose ValidationRule resolves to null never matches. Otherwise
                        // the match is the IsValidAny of the rule's result.
                        if (er != null)
                        {
                            // Formatting and validation below run on this clone, not on er from
                            // the shared results list.
                            var val = ObjectCopier.Clone(er);

                            // Blank or whitespace values skip the formatter but still go to the
                            // validation rule.
                            if (!string.IsNullOrWhiteSpace(val.Value))
                            {
                                // Run the formatter top
                                if (fieldType.Formatter != null)
                                {
                                    try
                                    {
                                        fieldType.Formatter.Execute(null, val, processId, progress, ct, SrcApplications.Script);
                                    }
                                    catch (Exception)
                                    {
                                        // A formatter that throws only makes this route fail to
                                        // match, so the next route is still tried.
                                        return false;
                                    }
                                }
                            }

                            // Validate
                            // Set a null logfrom as we don't need to store it

                            return ((fieldType.ValidationRule != null) && fieldType.ValidationRule.Execute(
                                null,
                                val,
                                processId,
                                progress,
                                ct,
                                SrcApplications.Script,
                                docProcess,
                                null
                            ).IsValidAny);
                        }

                        // Reached only when no result has the field name; the route is then
                        // skipped by the return false below.
                        progress.Report(new ProgressMessage("Extractionfield " + fieldType.ExtractionFieldName + " does not exist and will be ignored"));


                    }
                    else
                        throw new Exception("Extraction results do not exist, please perform extraction before this process step.");

                    return false;

				case FlowConditionTypes.Script:
                    var scriptType = route.FlowConditionTypeObject as FlowConditionTypeScript;

                    // Get the correct assembly
                    var asm = AppDomain.CurrentDomain.GetAssemblies().FirstOrDefault(p => p.FullName.Contains(settings.ProjectId.ToString()));

                    // The scripting assembly is the first loaded assembly whose full name contains
                    // the settings' ProjectId.
                    if (asm == null)
                        throw new Exception("Scripting assembly was not loaded");

                    // Load class from name
                    var t = asm.ExportedTypes.FirstOrDefault(p => p.Name.Equals(scriptType.ScriptClass, StringComparison.InvariantCultureIgnoreCase));

                    // The class is found by its simple type name among the exported types,
                    // ignoring case, and the first match is used.
                    if (t == null)
                        throw new Exception("Script activity condition '" + scriptType.ScriptClass + "' has no corresponding class in scripting solution");
                    
                    // LogMsg reports messages as Log and LogInfo reports them as LogBasic, and
                    // both tag the messages with this process id.
                    var progressInfo = new Action<string>((s) => progress.Report(new ProgressMessage(s, processId, ProgressTypes.Log)));
                    var progressLogInfo = new Action<string>((s) => progress.Report(new ProgressMessage(s, processId, ProgressTypes.LogBasic)));
                    
                    // The class must have a public parameterless constructor and derive from
                    // FlowConditionScriptBase, otherwise CreateInstance or the cast throws and the
                    // exception leaves Execute.
                    FlowConditionScriptBase script = (FlowConditionScriptBase)Activator.CreateInstance(t);
                    // Set the infrastructure
                    script.LogInfo = progressLogInfo;
                    script.LogMsg = progressInfo;
                    script.CancellationToken = ct;
                    // Batch gets its own SCProcess built from docProcess, which is separate from
                    // the one passed to CanExecuteActivity below.
                    script.Batch = new SCProcess();
                    script.Batch.Initialize(docProcess);
                    script.ConditionName = settings.Name;
                    script.RouteName = route.Name;

                    bool includeItem = false;
                    try
                    {
                        // Trigger the execute method
                        var batch = new SCProcess();
                        batch.Initialize(docProcess);
                        // The script's boolean answer is the match result, and any exception it
                        // throws propagates out of Execute.
                        includeItem = script.CanExecuteActivity(batch);
                    }
                    catch (Exception)
                    {
                        throw;
                    }

                    return includeItem;
			}

            // Reached only for enum values that the switch does not handle, such as a value cast
            // from an integer that has no member.
            throw new Exception("Invalid activity condition type: " + route.FlowConditionType.ToString());
        }
    }
}
