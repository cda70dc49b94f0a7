namespace Vellelia.CWSI.Client.Design
{
    /// <summary>
    /// Fixed values for the designer; the server and client API versions here differ from those in
    /// DesignVelleliaClientSection.
    /// </summary>
    class DesignProductInformation : IProductInformation
    {
        public string Version { get { return "1.0.0-beta"; } }
        public string Build { get { return "9889"; } }
        public string ServerApiVersion { get { return "5.0"; } }
        public string ClientApiVersion { get { return "5"; } }
        public string CopyrightInformation { get { return "© 2018"; } }
    }
}
