namespace Vellelia.CWSI.Domain.ClientApi.Assembly
{
    using System;

    /// <summary>
    /// Marks an assembly with the version of the client API (its DTOs) it speaks.
    /// </summary>
    [AttributeUsage(AttributeTargets.Assembly)]
    public sealed class ClientApiVersionAttribute : Attribute
    {
        public ClientApiVersionAttribute(string version)
        {
            Version = version;
        }

        public string Version { get; }
    }
}
