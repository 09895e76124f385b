namespace CoreShop.PrintService
{
    /// <summary>Prints the restaurant's tickets from the print tasks; its members come with the
    /// handlers that call them.</summary>
    public partial class SignalPrintManager
    {
    }
}
