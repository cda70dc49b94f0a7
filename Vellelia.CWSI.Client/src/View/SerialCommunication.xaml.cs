using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using Vellelia.CWSI.Client.ViewModel;

namespace Vellelia.CWSI.Client.View
{
  /// <summary>
  /// Interaction logic for SerialCommunication.xaml
  /// </summary>
  public partial class SerialCommunication
  {
    public SerialCommunication()
    {
      InitializeComponent();

      // The rows are created once with the view model, so each one is subscribed here once.
      foreach (var item in ((SerialCommunicationViewModel)this.DataContext).SerialItems)
      {
        item.MessageBoxEvent += ShowMessageBox;
      }
    }

    /// <summary>
    /// Binds the port selection of a row with a rule of its own, since the rule needs the row to
    /// tell whether the selected port is available.
    /// </summary>
    private void OnPortSelectorLoaded(object sender, RoutedEventArgs e)
    {
      var comboBox = (ComboBox)sender;
      if (BindingOperations.GetBinding(comboBox, Selector.SelectedItemProperty) != null)
      {
        return;
      }

      var item = (SerialCommunicationListItemViewModel)comboBox.DataContext;
      var binding = new Binding("SelectedPort");
      // The rule also runs when the row re-raises SelectedPort, after the ports have changed.
      binding.ValidationRules.Add(new ComPortRule { SerialCommunicationDataContext = item, ValidatesOnTargetUpdated = true });
      comboBox.SetBinding(Selector.SelectedItemProperty, binding);
      item.ValidateComPortSelection();
    }

    private void ShowMessageBox(object sender, DisplayCWSIEventArgs e)
    {
      var messageBoxImage = e.Type == DisplayCWSIEventArgs.CWSIEventType.Error ? MessageBoxImage.Error : MessageBoxImage.Information;
      MessageBox.Show(e.Message, e.Title, MessageBoxButton.OK, messageBoxImage);
    }
  }
}
