namespace Vellelia.CWSI.Domain.ClientApi.Interfaces
{
    using Vellelia.CWSI.Domain.CommonApi.Entities;

    /// <summary>
    /// Outcome of a client API call.
    /// </summary>
    public interface ICWSIResponse
    {
        Status Status { get; }
    }

    /// <summary>
    /// Outcome of a client API call that returns an object.
    /// </summary>
    public interface ICWSIResponse<out T> : ICWSIResponse
    {
        T DtoResult { get; }
    }
}
