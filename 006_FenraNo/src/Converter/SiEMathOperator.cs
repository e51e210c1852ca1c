namespace FenraNo.Converter
{
    /// <summary>
    /// Operator of SiCUniversalMathConverterExtension.
    /// </summary>
    public enum SiEMathOperator
    {
        Addition,
        Subtraction,
        Multiplication,
        Division
    }
}
