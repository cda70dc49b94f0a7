/*
 * Base for the repositories bound to one calibrator. Its two TryExecute helpers run a driver call,
 * wrap the outcome in a response and report success as a bool. They also close an active
 * connection after failures that point to a lost or refused session.
 */
using System;

using Vellelia.CWSI.Domain.ClientApi.Entities;
using Vellelia.CWSI.Domain.ClientApi.Interfaces;
using Vellelia.CWSI.Domain.CommonApi.Entities;
using Vellelia.CWSI.Domain.CommonApi.Interfaces;
using Vellelia.CWSI.Client.CommonInterface.Internal.Helpers;
using Vellelia.CWSI.Infrastructure.Logging;

namespace Vellelia.CWSI.Client.CommonInterface.Internal
{
    internal abstract class CalibratorConnection
    {
        private readonly ICWSILogger _logger;

        protected CalibratorConnection(ICalibrator calibrator)
        {
            this.Calibrator = Check.NotNull(calibrator, "calibrator");

            // The logger is keyed on the runtime subclass type, so log entries name the concrete
            // repository.
            _logger = LoggerFactory.GetLogger(GetType());
        }

        protected ICalibrator Calibrator { get; private set; }

        /// <summary>
        /// A non-null result gives 200 and true. A null result gives 404 and false, so "nothing
        /// found" is not treated as an exception. The response is always assigned, whatever the
        /// outcome.
        /// </summary>
        protected bool TryExecute<T>(Func<T> operation, out ICWSIResponse<T> response) where T : class
        {
            try
            {
                if (_logger.IsDebugEnabled) { _logger.Debug($"Operation ({operation.Method.Name}) started."); }

                var result = operation();
                var status = result != null ? HttpStatusCode.OK : HttpStatusCode.NotFound;

                response = Response.New(status,string.Empty,result);
            }
            catch(BxCommonInterface.CommunicationException communicationExpception)
            {
                if (_logger.IsDebugEnabled) { _logger.Debug($"Operation ({operation.Method.Name}) failed with communication exception ({communicationExpception.Status} - {communicationExpception.Message}). {communicationExpception.StackTrace}"); }

                // Only access-denied and not-open close the connection; other communication
                // statuses leave it open and are just returned.
                if (communicationExpception.Status == BxCommonInterface.ComStatus.COM_STAT_ACCESS_DENIED ||
                    communicationExpception.Status == BxCommonInterface.ComStatus.COM_NOT_OPEN)
                {
                    // The check avoids a close call when the driver already reports being
                    // disconnected.
                    if (Calibrator.IsCommunicationActive)
                        Calibrator.CloseCommunication();
                }

                response = Response.New<T>(communicationExpception.Status,communicationExpception.Message);
            }
            catch (Exception exception)
            {
                if (_logger.IsDebugEnabled) { _logger.Debug($"Operation ({operation.Method.Name}) failed with general exception. {exception.StackTrace}"); }

                // Any non-communication exception closes an active connection before 500 is
                // returned.
                if (Calibrator.IsCommunicationActive)
                    Calibrator.CloseCommunication();

                response = Response.New<T>(HttpStatusCode.InternalServerError, exception.Message);
            }
            
            // Only OK counts as success, so 404 from a null result returns false.
            return response.Status.Code == HttpStatusCode.OK;
        }

        /// <summary>
        /// Same exception handling as the generic overload, but completion alone gives OK, because
        /// there is no result to test.
        /// </summary>
        protected bool TryExecute(Action operation, out ICWSIResponse response)
        {
            try
            {
                if (_logger.IsDebugEnabled) { _logger.Debug($"Operation ({operation.Method.Name}) started."); }

                operation();

                response = Response.New();
            }
            catch (BxCommonInterface.CommunicationException communicationExpression)
            {
                if (_logger.IsDebugEnabled) { _logger.Debug($"Operation ({operation.Method.Name}) failed with communication exception ({communicationExpression.Status} - {communicationExpression.Message}). {communicationExpression.StackTrace}"); }

                if (communicationExpression.Status == BxCommonInterface.ComStatus.COM_STAT_ACCESS_DENIED ||
                    communicationExpression.Status == BxCommonInterface.ComStatus.COM_NOT_OPEN)
                {
                    if (Calibrator.IsCommunicationActive)
                        Calibrator.CloseCommunication();
                }

                response = Response.New(communicationExpression.Status, communicationExpression.Message);
            }
            catch (Exception exception)
            {
                if (_logger.IsDebugEnabled) { _logger.Debug($"Operation ({operation.Method.Name}) failed with general exception. {exception.StackTrace}"); }

                if (Calibrator.IsCommunicationActive)
                    Calibrator.CloseCommunication();

                response = Response.New(HttpStatusCode.InternalServerError, exception.Message);
            }
            
            return response.Status.Code == HttpStatusCode.OK;
        }
    }
}
