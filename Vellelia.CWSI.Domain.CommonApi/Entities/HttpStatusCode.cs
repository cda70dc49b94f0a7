namespace Vellelia.CWSI.Domain.CommonApi.Entities
{
    /// <summary>
    /// Status codes carried in a message's <see cref="Status"/>. The upper-case and mixed-case
    /// spellings are aliases of the same values.
    /// </summary>
    public enum HttpStatusCode
    {
        OK = 200,
        Ok = OK,
        BadRequest = 400,
        BAD_REQUEST = BadRequest,
        Forbidden = 403,
        NotFound = 404,
        NOT_FOUND = NotFound,
        MethodNotAllowed = 405,
        InternalServerError = 500,
        NotImplemented = 501
    }
}
