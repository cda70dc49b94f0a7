using Vellelia.CWSI.Domain.ClientApi.Assembly;

// The client API (DTO) version this assembly describes; read back through AssemblyAttributeResolver.
[assembly: ClientApiVersion("2.0")]
