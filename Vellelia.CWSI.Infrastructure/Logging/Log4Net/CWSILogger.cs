/*
 * Adapts the program's ICWSILogger interface to log4net. Each instance wraps the log4net logger
 * named after the given type and forwards each call at the matching level.
 */
namespace Vellelia.CWSI.Infrastructure.Logging.Log4Net
{
    using System;

    using log4net;

    using Vellelia.CWSI.Domain.CommonApi.Interfaces;

    /// <summary>
    /// <see cref="ICWSILogger"/> writing to the log4net logger of the given type.
    /// </summary>
    public class CWSILogger : ICWSILogger
    {
        private readonly ILog _log;

        public CWSILogger(Type type)
        {
            _log = LogManager.GetLogger(type);
        }

        public bool IsDebugEnabled => _log.IsDebugEnabled;

        public void Debug(string message)
        {
            _log.Debug(message);
        }

        public void Info(string message)
        {
            _log.Info(message);
        }

        public void Error(string message)
        {
            _log.Error(message);
        }

        public void Error(Exception exception)
        {
            // The exception's Message becomes the log text, and the exception itself is passed
            // too, so layouts can render its stack trace. A null exception throws here.
            _log.Error(exception.Message, exception);
        }

        public void Fatal(Exception exception)
        {
            _log.Fatal(exception.Message, exception);
        }
    }
}
