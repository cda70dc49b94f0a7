/*
 * Application preferences that can be read, changed and persisted through Save.
 */
namespace Vellelia.CWSI.Client
{
    public interface IAppSettings
    {
        bool AutoConnect { get; set; }
        string Language { get; set; }
        int ConnectionTimeout { get; set; }
        void Save();
    }

}
