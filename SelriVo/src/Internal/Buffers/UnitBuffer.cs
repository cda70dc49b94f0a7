/*
 * Binds AbstractBuffer to Unit items in a UnitCollection, using units.json for both reading and
 * writing.
 */
using SelriVo.Internal.Handlers;
using SelriVo.Internal.Wpd;
using SelriVo.Json;

namespace SelriVo.Internal.Buffers
{
    internal class UnitBuffer : AbstractBuffer<Unit, UnitCollection>
    {
        public UnitBuffer(IMobileDevice device, IJsonHandler jsonHandler, ISecurityHandler securityHandler)
            : base(new UnitCollection(), device, jsonHandler, securityHandler, "units.json", "units.json")
        {
        }

        /// <summary>
        /// Builds its own handlers and a PortableDevice constructed with null.
        /// </summary>
        public UnitBuffer()
            : base(new UnitCollection(),
                   new PortableDevice(null),
                   new JsonHandler(),
                   new SecurityHandler(),
                   "units.json", "units.json")
        {
        }
    }
}
