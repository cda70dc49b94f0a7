/*
 * Binds AbstractBuffer to Result items in a ResultsCollection, using results.json, or its newest
 * numbered variant, for both reading and writing.
 */
using SelriVo.Internal.Handlers;
using SelriVo.Internal.Wpd;
using SelriVo.Json;

namespace SelriVo.Internal.Buffers
{
    internal class ResultBuffer : AbstractBuffer<Result, ResultsCollection>
    {
        public ResultBuffer(IMobileDevice device, IJsonHandler jsonHandler, ISecurityHandler securityHandler)
            : base(new ResultsCollection(), device, jsonHandler, securityHandler, "results.json", "results.json")
        {
        }

        /// <summary>
        /// Starts from a collection the caller supplies; a later Receive that finds the file
        /// replaces it.
        /// </summary>
        public ResultBuffer(ResultsCollection collection, IMobileDevice device, IJsonHandler jsonHandler, ISecurityHandler securityHandler)
            : base(collection, device, jsonHandler, securityHandler, "results.json", "results.json")
        {
        }

        /// <summary>
        /// The parameterless form builds its own JsonHandler and SecurityHandler, and a
        /// PortableDevice constructed with null.
        /// </summary>
        public ResultBuffer()
            : base(new ResultsCollection(),
                   new PortableDevice(null),
                   new JsonHandler(),
                   new SecurityHandler(),
                   "results.json", "results.json")
        {
        }
    }
}
