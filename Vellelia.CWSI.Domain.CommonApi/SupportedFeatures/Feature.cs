namespace Vellelia.CWSI.Domain.CommonApi.SupportedFeatures
{
    /// <summary>
    /// Feature areas a calibrator can offer over the client API.
    /// </summary>
    public enum Feature
    {
        Instruments,
        Results,
        Data,
        Files,
        Users,
        Database,
        References,
        Fcintf,
        Serial
    }
}
