/*
 * Opens and closes the about and options windows, shows help and opens a URL.
 */
namespace Vellelia.CWSI.Client
{
    public interface IWindowService
    {
        void ShowAbout();
        void CloseAbout();
        void ShowHelp();
        void OpenUrl(string url);
        void ShowOptions();
        void CloseOptions();
    }
}
