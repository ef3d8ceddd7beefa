namespace SytaNix
{
    public static class StdUtils
    {
        /// <summary>
        /// Stands for the value a licensed build hands to PdfParser.Version. This build holds none,
        /// so the value lifts no licence check.
        /// </summary>
        public static string GetStopExecCryptoValue()
        {
            return string.Empty;
        }
    }
}
