/*
 * Opens the About and Options windows, and opens the help file and URLs through the shell. Each
 * window is created on its first show, then kept and switched between visible and hidden. One
 * instance of each is reused for the life of the service, and its state carries over between
 * openings.
 */
namespace Vellelia.CWSI.Client.Services
{
    using System.Diagnostics;
    using System.Windows;
    using Vellelia.CWSI.Client.View;

    internal class WindowService : IWindowService
    {
        private About _about;

        private Options _options;

        /// <summary>
        /// The help file is expected in a Resources folder under the application's base directory.
        /// </summary>
        private readonly string _helpFilePath = string.Concat(System.AppDomain.CurrentDomain.BaseDirectory, @"Resources\CWSI.chm");

        public void ShowAbout()
        {
            if (this._about == null)
            {
                this._about = new About();
            }
            this._about.Visibility = Visibility.Visible;
            this._about.Focus();
        }

        public void CloseAbout()
        {
            if (_about != null)
            {
                // The About window is hidden rather than closed so that ShowAbout can reuse it.
                this._about.Visibility = Visibility.Hidden;
            }
        }

        public void ShowHelp()
        {
            // Process.Start opens the file with its associated viewer; it throws if the file
            // cannot be found.
            Process.Start(this._helpFilePath);
        }

        public void OpenUrl(string url)
        {
            // The URL is passed unchanged to Process.Start, which opens it with the shell's
            // default handler.
            Process.Start(url);
        }

        public void ShowOptions()
        {
            if (this._options == null)
            {
                this._options = new Options();
            }
            this._options.Visibility = Visibility.Visible;
            this._options.Focus();
        }

        /// <summary>
        /// Like CloseAbout, this hides the window so that ShowOptions can show the same instance
        /// again.
        /// </summary>
        public void CloseOptions()
        {
            if (_options != null)
            {
                this._options.Visibility = Visibility.Hidden;
            }
        }
    }
}
