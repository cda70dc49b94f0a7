/*
 * Immutable carriers of a call outcome. CWSIResponse holds only the Status, set once in the
 * constructor, and CWSIResponse<T> adds a DTO, so callers read Status the same way from either.
 */
namespace Vellelia.CWSI.Domain.ClientApi
{
    using Vellelia.CWSI.Domain.ClientApi.Interfaces;
    using Vellelia.CWSI.Domain.CommonApi.Entities;

    public class CWSIResponse : ICWSIResponse
    {
        public CWSIResponse(Status status)
        {
            Status = status;
        }

        public Status Status { get; }
    }

    public class CWSIResponse<T> : CWSIResponse, ICWSIResponse<T>
    {
        public CWSIResponse(Status status, T dtoResult)
            : base(status)
        {
            DtoResult = dtoResult;
        }

        public T DtoResult { get; }
    }
}
