/*
 * Exposes one process-wide handler that is built around a new driver loader on the first read of
 * HandlerInstance; Lazy makes that creation thread-safe by default.
 */
using System;

using Vellelia.CWSI.Client.CommonInterface.Internal;

namespace Vellelia.CWSI.Client.CommonInterface
{
    public static class CommonInterfaceFactory
    {
        private static readonly Lazy<ICommonInterfaceHandler> CommonInterfaceHandler = 
            new Lazy<ICommonInterfaceHandler>( () => new Internal.CommonInterfaceHandler( new CommonInterfaceDriverLoader()));

        public static ICommonInterfaceHandler HandlerInstance { get { return CommonInterfaceHandler.Value; } }
    }
}
