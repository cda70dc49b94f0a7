using System.Windows;
using System.Windows.Data;
using Vellelia.CWSI.Client.ViewModel;

namespace Vellelia.CWSI.Client.View
{
  /// <summary>
  /// Interaction logic for Options.xaml
  /// </summary>
  public partial class Options
  {
    public Options()
    {
      InitializeComponent();
      var vm = (OptionsViewModel)CWSIOptions.DataContext;
      vm.MessageBoxEvent += ShowMessageBox;

      // Closing is always cancelled first; the window only closes through the cancel command when
      // no binding value changed.
      this.Closing += (sender, args) =>
      {
        // Being "about" to close the window, cancel it temporarily
        args.Cancel = true;

        // Walk through all bindings, updating the sources. If nothing gets updated, close this window.
        foreach (var binding in BindingOperations.GetSourceUpdatingBindings(this))
        {
          // The values are compared by reference before and after UpdateSource, so an equal but
          // boxed value counts as changed.
          object source = binding.Target.GetValue(binding.TargetProperty);
          binding.UpdateSource();
          var newSource = binding.Target.GetValue(binding.TargetProperty);
          // If an updated source has been detected, keep the window open
          if(!(source == newSource))
            { 
              // Any changed binding keeps the window open, and the bindings after it are not
              // updated.
              return;
            }
        } 
        // Close the window, if nothing was changed
        if(vm.OnCancelButton.CanExecute(null))
          vm.OnCancelButton.Execute(null);
      };
    }

    /// <summary>
    /// Same mapping as the other option views: Info and Error get their icons, and any other type
    /// gets none.
    /// </summary>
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
