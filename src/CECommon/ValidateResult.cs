/*
 * One validation finding: its text, and whether it is an error (the default) or a warning.
 */
namespace CECommon
{
    public class ValidateResult
    {
        public enum Weights
        {
            Error,
            Warning
        }

        public ValidateResult(string errString, Weights weight = Weights.Error)
        {
            ErrString = errString;
            Weight = weight;
        }

        public string ErrString { get; set; }
        public Weights Weight { get; }
    }
}
