using System;

namespace Vellelia.CWSI.Client.CommonInterface.Internal.Helpers
{
    /// <summary>
    /// Ids handed to the server for calibrators and instruments; unique for the life of the process.
    /// </summary>
    internal static class IdentityGenerator
    {
        internal static string GenerateNewIdentity()
        {
            return Guid.NewGuid().ToString("N");
        }
    }
}
