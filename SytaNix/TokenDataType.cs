namespace SytaNix
{
    /// <summary>
    /// Values of Token.DataType: 1 string, 2 number, 3 date, as TokenUtils.analyzeDataType gives
    /// them. Real and Date are the names the conversions set.
    /// </summary>
    public static class TokenDataType
    {
        public const short String = 1;
        public const short Number = 2;
        public const short DateTime = 3;
        public const short Real = Number;
        public const short Date = DateTime;
    }
}
