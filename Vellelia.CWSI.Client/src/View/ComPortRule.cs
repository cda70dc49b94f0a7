/*
 * Validation rule that ignores the entered value and reports whether the bound list item's
 * selected COM port is available. With no data context set, every value passes.
 */
using System;
using System.Globalization;
using System.Windows.Controls;
using Vellelia.CWSI.Client.ViewModel;

namespace Vellelia.CWSI.Client.View
{
  public class ComPortRule : ValidationRule
  {
    private SerialCommunicationListItemViewModel _dataContext = null;

    public ComPortRule()
    {
    }

    public SerialCommunicationListItemViewModel SerialCommunicationDataContext
    {
      get { return _dataContext; }
      set { _dataContext = value; }
    }

    public override ValidationResult Validate(Object value, CultureInfo cultureInfo)
    {
      if (null != _dataContext)
      {
        if (_dataContext.SelectedPortIsAvailable)
        {
          return new ValidationResult(true, null);
        }

        // The message is translated each time validation fails, so it follows the current
        // language.
        return new ValidationResult(false, tr("Selected COM port is currently not available!"));
      }

      return new ValidationResult(true, null);
    }

    /// <summary>
    /// Translates the message id through the default localization manager, passing args as format
    /// arguments.
    /// </summary>
    private string tr(string id, params object[] args)
    {
      return global::Vellelia.Common.Localization.LocalizationManager.Default.Translate(id, args);
    }

  }
}
