/*
 * Binds AbstractBuffer to Tester items in a TesterCollection, using testers.json for both reading
 * and writing.
 */
using SelriVo.Internal.Handlers;
using SelriVo.Internal.Wpd;
using SelriVo.Json;

namespace SelriVo.Internal.Buffers
{
    internal class TesterBuffer : AbstractBuffer<Tester, TesterCollection>
    {
        public TesterBuffer(IMobileDevice device, IJsonHandler jsonHandler, ISecurityHandler securityHandler)
            : base(new TesterCollection(), device, jsonHandler, securityHandler, "testers.json", "testers.json")
        {
        }

        /// <summary>
        /// Builds its own handlers and a PortableDevice constructed with null.
        /// </summary>
        public TesterBuffer()
            : base(new TesterCollection(),
                   new PortableDevice(null),
                   new JsonHandler(),
                   new SecurityHandler(),
                   "testers.json", "testers.json")
        {
        }
    }
}
