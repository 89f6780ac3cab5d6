namespace CEActCondition.Settings
{
    // The XML holds the number
    public enum FlowConditionTypes
    {
        /// <summary>
        /// Saved settings hold these numbers, so renumbering changes what they load as.
        /// </summary>
        None = 0,
        Field = 1,
        Script = 2
    }
}
