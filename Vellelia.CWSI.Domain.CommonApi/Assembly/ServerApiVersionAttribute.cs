namespace Vellelia.CWSI.Domain.CommonApi.Assembly
{
    using System;

    /// <summary>
    /// Marks an assembly with the version of the server API it speaks.
    /// </summary>
    [AttributeUsage(AttributeTargets.Assembly)]
    public sealed class ServerApiVersionAttribute : Attribute
    {
        public ServerApiVersionAttribute(byte version)
        {
            Version = version;
        }

        public byte Version { get; }
    }
}
