/*
 * Configures a script-based flow condition whose ScriptClass names a class in the scripting
 * solution, with its scripts kept under the FlowConditions folder. Validation requires a class
 * name. Only when Global.ExecutingAssembly is Desktop does it also warn if the class cannot be
 * found. StoreItems captures the script's source text so that UpdateFromStored can add or
 * overwrite it later.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CECommon.Interfaces;
using CECommon.Settings;
using CEScripting;
using CECommon;

namespace CEActCondition.Settings
{
    [Serializable]
    public class FlowConditionTypeScript : ActivityProcessTypeScript
    {
        public const string FolderName = "FlowConditions";
        public const string DefaultName = "SampleFlowCondition";

        public override List<ValidateResult> Validate()
        {
            var vr = new List<ValidateResult>();

            if (string.IsNullOrWhiteSpace(ScriptClass))
                vr.Add(new ValidateResult("Flow condition script class cannot be empty"));

            if ((Global.ExecutingAssembly == ExecutingAssembly.Desktop) && (!Scripting.ClassNameExists(ScriptClass)))
                vr.Add(new ValidateResult("Flow condition script class is selected but cannot be found in the script solution.", ValidateResult.Weights.Warning));

            return vr;
        }

        public string StoredScript { get; set; }
        public override void StoreItems()
        {
            // Load and store the script from the scripting project
            StoredScript = Scripting.DocumentLoadAndGetText(ScriptClass, FolderName, "", true, true);
        }

        public override void UnStoreItems()
        {
            StoredScript = null;
        }

        public override void UpdateFromStored(RulePasteLogic logic)
        {
            switch (logic)
            {
                case RulePasteLogic.AddNew:
                    Scripting.AddDocument(FolderName, ScriptClass, StoredScript, false, true);
                    break;
                case RulePasteLogic.AddNewUseDescription:
                    // Only this case takes the name that AddDocument returns, so ScriptClass
                    // follows any name AddDocument gives the script; AddNew keeps the old name.
                    ScriptClass = Scripting.AddDocument(FolderName, ScriptClass, StoredScript, true, true);
                    break;
                case RulePasteLogic.UseExisting:
                    Scripting.OverwriteDocument(FolderName, ScriptClass, StoredScript);
                    break;
            }
        }

    }
}
