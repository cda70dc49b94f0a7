using Vellelia.CWSI.Client.ViewModel;

namespace Vellelia.CWSI.Client.View
{
  /// <summary>
  /// Interaction logic for About.xaml
  /// </summary>
  public partial class About
  {
    public About()
    {
      InitializeComponent();

      // The window is reused, so closing it with X only hides it through the view model.
      this.Closing += (sender, args) =>
      {
        args.Cancel = true;
        ((AboutViewModel)this.DataContext).OnClosingAbout.Execute(null);
      };
    }
  }
}
