namespace Vellelia.CWSI.Domain.CommonApi.Entities
{
    /// <summary>
    /// Kind of client announcing itself to the server.
    /// </summary>
    public enum ClientType
    {
        Cwsi
    }
}
