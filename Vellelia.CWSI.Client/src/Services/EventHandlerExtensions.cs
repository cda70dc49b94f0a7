/*
 * Raises generic EventHandler delegates without a null check at each call site: the handler is
 * invoked only when it is non-null.
 */
namespace Vellelia.CWSI.Client.Services
{
    using System;

    internal static class EventHandlerExtensions
    {
        public static void Raise<T>(this EventHandler<T> handler, object sender, T args) where T : EventArgs
        {
            var handlerCopy = handler;
            if (handlerCopy != null)
            {
                handlerCopy(sender, args);
            }
        }
    }
}
