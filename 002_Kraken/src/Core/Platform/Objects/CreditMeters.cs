namespace Kraken.Core.Platform.Objects
{
    /// <summary>
    /// The platform's credit meters, as a Pal hands them out.
    /// </summary>
    public class CreditMeters
    {
    }
}
