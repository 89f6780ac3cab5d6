/*
 * Shared choices: the calling application, how pasted items are added, and which program runs.
 */
namespace CECommon
{
    public enum SrcApplications
    {
        Script
    }

    public enum RulePasteLogic
    {
        AddNew,
        AddNewUseDescription,
        UseExisting
    }

    public enum ExecutingAssembly
    {
        Desktop,
        Server
    }
}
