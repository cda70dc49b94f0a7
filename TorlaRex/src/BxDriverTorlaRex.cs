namespace BxDriverTorlaRex
{
    /// <summary>
    /// The class the client's driver loader creates from BxDriverTorlaRex.dll.
    /// </summary>
    public class Driver : TorlaRex.Driver { }
}
