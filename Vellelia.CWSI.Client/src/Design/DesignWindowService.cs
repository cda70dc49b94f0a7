/*
 * Fills the window service for the designer with methods that do nothing, so no about, help or
 * options window and no URL is ever opened.
 */
namespace Vellelia.CWSI.Client.Design
{
    class DesignWindowService : IWindowService
    {
        public void ShowAbout()
        {
        }

        public void CloseAbout()
        {
        }

        public void ShowHelp()
        {
        }

        public void OpenUrl(string url)
        {
        }

        public void ShowOptions()
        {
        }

        public void CloseOptions()
        {
        }
    }
}
