/*
 * Binds AbstractBuffer to Checklist items in a ChecklistsCollection, using checklists.json, or its
 * newest numbered variant, for both reading and writing.
 */
using SelriVo.Internal.Handlers;
using SelriVo.Internal.Wpd;
using SelriVo.Json;

namespace SelriVo.Internal.Buffers
{
    internal class ChecklistBuffer : AbstractBuffer<Checklist, ChecklistsCollection>
    {
        public ChecklistBuffer(IMobileDevice device, IJsonHandler jsonHandler, ISecurityHandler securityHandler)
            : base(new ChecklistsCollection(), device, jsonHandler, securityHandler, "checklists.json", "checklists.json")
        {
        }

        /// <summary>
        /// Starts from a collection the caller supplies instead of an empty one; a later Receive
        /// that finds the file replaces it.
        /// </summary>
        public ChecklistBuffer(ChecklistsCollection collection, IMobileDevice device, IJsonHandler jsonHandler, ISecurityHandler securityHandler)
            : base(collection, device, jsonHandler, securityHandler, "checklists.json", "checklists.json")
        {
        }

        /// <summary>
        /// The parameterless form builds its own JsonHandler and SecurityHandler, and a
        /// PortableDevice constructed with null.
        /// </summary>
        public ChecklistBuffer()
            : base(new ChecklistsCollection(),
                   new PortableDevice(null),
                   new JsonHandler(),
                   new SecurityHandler(),
                   "checklists.json", "checklists.json")
        {
        }
    }
}
