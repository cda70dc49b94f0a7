/*
 * Base for the view models: keeps a localization manager, falling back to the shared default when
 * none is given, and tr forwards a text id and format arguments to it.
 */
using GalaSoft.MvvmLight;
using Vellelia.Common.Localization;

namespace Vellelia.CWSI.Client.ViewModel
{
    public abstract class LocalizedViewModel : ViewModelBase
    {
        protected ILocalizationManager LocalizationManager { get; private set; }

        protected LocalizedViewModel(ILocalizationManager localizationManager = null)
        {
            LocalizationManager = localizationManager ?? Vellelia.Common.Localization.LocalizationManager.Default;
        }

        protected string tr(string id, params object[] args)
        {
            return LocalizationManager.Translate(id, args);
        }
    }
}
