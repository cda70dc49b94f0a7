/*
 * Groups three handlers, received in the constructor, behind one object that exposes each as a
 * property.
 */
namespace SelriVo.Internal.Handlers
{
    internal class HandlerFacade
    {
        public HandlerFacade(IConversionHandler conversionHandler, IJsonHandler jsonHandler, ISecurityHandler securityHandler)
        {
            Conversion = conversionHandler;
            Json = jsonHandler;
            Security = securityHandler;
        }

        /// <summary>
        /// Protected setters mean only this class or a subclass can swap a handler after
        /// construction.
        /// </summary>
        public IConversionHandler Conversion { get; protected set; }

        public IJsonHandler Json { get; protected set; }

        public ISecurityHandler Security { get; protected set; }
    }
}
