namespace BxDriverPeltaTix
{
    /// <summary>
    /// The class the client's driver loader creates from BxDriverPeltaTix.dll.
    /// </summary>
    public class Driver : PeltaTix.Driver { }
}
