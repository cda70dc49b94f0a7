using Vellelia.CWSI.Domain.CommonApi.Assembly;

// The server API version this assembly describes; read back through AssemblyAttributeResolver.
[assembly: ServerApiVersion(1)]
