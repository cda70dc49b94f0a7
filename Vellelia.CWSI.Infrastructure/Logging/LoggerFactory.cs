namespace Vellelia.CWSI.Infrastructure.Logging
{
    using System;

    using Vellelia.CWSI.Domain.CommonApi.Interfaces;
    using Vellelia.CWSI.Infrastructure.Logging.Log4Net;

    /// <summary>
    /// Hands out loggers; the program chooses the kind once at start-up.
    /// </summary>
    public static class LoggerFactory
    {
        private static Func<Type, ICWSILogger> _factoryMethod = type => new CWSILogger(type);

        public static void SetFactoryMethod(Func<Type, ICWSILogger> factoryMethod)
        {
            _factoryMethod = factoryMethod;
        }

        public static ICWSILogger GetLogger(Type type)
        {
            return _factoryMethod(type);
        }
    }
}
