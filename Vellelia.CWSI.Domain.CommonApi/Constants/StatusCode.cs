/*
 * Holds HttpStatusCode.OK, value 200, as a compile-time constant.
 */
namespace Vellelia.CWSI.Domain.CommonApi.Constants
{
    using Vellelia.CWSI.Domain.CommonApi.Entities;

    public static class StatusCode
    {
        public const HttpStatusCode OK = HttpStatusCode.OK;
    }
}
