/*
 * Turns the general options view model's message requests into OK-only message boxes, with the
 * icon chosen from the event type.
 */
using System.Windows;
using System.Windows.Controls;
using Vellelia.CWSI.Client.ViewModel;

namespace Vellelia.CWSI.Client.View
{
  /// <summary>
  /// Interaction logic for General.xaml
  /// </summary>
  public partial class General
  {
    /// <summary>
    /// The view model comes from the CWSIGeneralOptions element's DataContext, not from this
    /// control's own.
    /// </summary>
    public General()
    {
      InitializeComponent();
      ((GeneralViewModel)CWSIGeneralOptions.DataContext).MessageBoxEvent += ShowMessageBox;
    }

    private void ShowMessageBox(object sender, DisplayCWSIEventArgs e)
    {
      MessageBoxImage messageBoxImage;

      switch (e.Type)
      {
        case DisplayCWSIEventArgs.CWSIEventType.Info:
          messageBoxImage = MessageBoxImage.Information;
          break;
        case DisplayCWSIEventArgs.CWSIEventType.Error:
          messageBoxImage = MessageBoxImage.Error;
          break;
        default:
          messageBoxImage = MessageBoxImage.None;
          break;
      }

      // YesAction is never read here, so a yes action sent to this view is not run.
      MessageBox.Show(e.Message, e.Title, MessageBoxButton.OK, messageBoxImage);
    }
  }
}
