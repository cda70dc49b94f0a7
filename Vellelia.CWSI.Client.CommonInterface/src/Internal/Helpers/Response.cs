/*
 * Builds the status-and-payload responses that the repositories return. Every overload ends in one
 * of two constructors, CWSIResponse or CWSIResponse<T>, and each is given a new Status. The
 * ComStatus overloads first turn the driver's status into an HTTP code through ToHttpStatusCode,
 * and the overloads without a payload leave it at default(T).
 */
using BxCommonInterface;
using Vellelia.CWSI.Domain.ClientApi;
using Vellelia.CWSI.Domain.ClientApi.Interfaces;
using Vellelia.CWSI.Domain.CommonApi.Entities;

namespace Vellelia.CWSI.Client.CommonInterface.Internal.Helpers
{
    /// <summary>
    /// Builds the responses of the repositories; a driver's ComStatus is turned into the HTTP
    /// status the server understands.
    /// </summary>
    internal static class Response
    {
        internal static ICWSIResponse New()
        {
            // Success is OK with an empty message, never a null one.
            return New(HttpStatusCode.OK, string.Empty);
        }

        internal static ICWSIResponse New(Status status)
        {
            return new CWSIResponse(status);
        }

        internal static ICWSIResponse New(HttpStatusCode code, string message)
        {
            return New(new Status { Code = code, Message = message });
        }

        internal static ICWSIResponse New(ComStatus status, string message)
        {
            return New(ToHttpStatusCode(status), message);
        }

        internal static ICWSIResponse<T> New<T>(T dto)
        {
            return New(HttpStatusCode.OK, string.Empty, dto);
        }

        internal static ICWSIResponse<T> New<T>(HttpStatusCode code, string message)
        {
            // A failure carries default(T), which is null when T is a reference type, so callers
            // must check the status before they read the payload.
            return New(code, message, default(T));
        }

        internal static ICWSIResponse<T> New<T>(ComStatus status, string message)
        {
            // T is named explicitly because there is no payload to infer it from; without it the
            // untyped overload would be chosen.
            return New<T>(ToHttpStatusCode(status), message);
        }

        internal static ICWSIResponse<T> New<T>(HttpStatusCode code, string message, T dto)
        {
            return new CWSIResponse<T>(new Status { Code = code, Message = message }, dto);
        }

        /// <summary>
        /// Device or item missing: NotFound; access refused or option missing: Forbidden; data the
        /// driver rejects: BadRequest; anything else is a failure on this side.
        /// </summary>
        internal static HttpStatusCode ToHttpStatusCode(ComStatus status)
        {
            // For example, ComStatus.UnknownInstrument maps to BadRequest and ModuleNotFound maps
            // to NotFound; any value not listed below, whatever it means to the driver, falls to
            // InternalServerError.
            switch (status)
            {
                case ComStatus.ERR_NOT_FOUND:
                case ComStatus.ModuleNotFound:
                    return HttpStatusCode.NotFound;
                case ComStatus.COM_STAT_ACCESS_DENIED:
                case ComStatus.FORBIDDEN:
                case ComStatus.COM_ERROR_LICENCE_OPTION_NOT_INSTALLED:
                case ComStatus.PARTNER_COMMUNICATION_OPTION_MISSING:
                    return HttpStatusCode.Forbidden;
                case ComStatus.WrongData:
                case ComStatus.InvalidArgument:
                case ComStatus.InvalidConfiguration:
                case ComStatus.InvalidParameterCombination:
                case ComStatus.UnknownInstrument:
                case ComStatus.NOT_CURRENT_VERSION_OF_INSTRUMENT:
                case ComStatus.INSTRUMENT_HAS_NEWER_VERSION:
                    return HttpStatusCode.BadRequest;
                default:
                    return HttpStatusCode.InternalServerError;
            }
        }
    }
}
