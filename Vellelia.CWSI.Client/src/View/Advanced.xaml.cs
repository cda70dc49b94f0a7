/*
 * Shows the view model's message requests as WPF message boxes, choosing the icon from the event
 * type. The DataContext must already be an AdvancedViewModel when the constructor runs, or the
 * cast throws.
 */
using System.Windows;
using System.Windows.Controls;
using Vellelia.CWSI.Client.ViewModel;

namespace Vellelia.CWSI.Client.View
{
  /// <summary>
  /// Interaction logic for Advanced.xaml
  /// </summary>
  public partial class Advanced : UserControl
  {
    public Advanced()
    {
      InitializeComponent();
      ((AdvancedViewModel)this.DataContext).MessageBoxEvent += ShowMessageBox;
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

      // With a YesAction, a Yes/No box is shown and the action runs only on Yes. Choosing No does
      // nothing.
      if (e.YesAction == null)
      {
        MessageBox.Show(e.Message, e.Title, MessageBoxButton.OK, messageBoxImage);
      }
      else if (MessageBox.Show(e.Message, e.Title, MessageBoxButton.YesNo, messageBoxImage) == MessageBoxResult.Yes)
      {
        e.YesAction.Invoke();
      }      
    }
  }
}
