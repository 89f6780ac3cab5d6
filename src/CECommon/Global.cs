namespace CECommon
{
    public static class Global
    {
        // Which program runs the project's code
        public static ExecutingAssembly ExecutingAssembly { get; set; }
    }
}
