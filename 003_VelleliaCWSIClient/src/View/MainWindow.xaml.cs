using System;
using System.Windows;
using Vellelia.CWSI.Client.ViewModel;
using Hardcodet.Wpf.TaskbarNotification;

namespace Vellelia.CWSI.Client.View
{
  /// <summary>
  /// Interaction logic for MainWindow.xaml
  /// </summary>
  public partial class MainWindow
  {
    #region Constructor

    public MainWindow()
    {
      InitializeComponent();
      ((MainViewModel)this.DataContext).InfoEvent += ShowBalloon;
    }

    #endregion Constructor


    /// <summary>
    /// Shows tray balloon tips for main view model info events, with the icon chosen by the event
    /// type.
    /// </summary>
    private void ShowBalloon(object sender, DisplayCWSIEventArgs e)
    {
      BalloonIcon icon;

      switch (e.Type)
      {
        case DisplayCWSIEventArgs.CWSIEventType.Info:
          icon = BalloonIcon.Info;
          break;
        case DisplayCWSIEventArgs.CWSIEventType.Error:
          icon = BalloonIcon.Error;
          break;
        default:
          icon = BalloonIcon.None;
          break;
      }

      MyTaskbarIcon.ShowBalloonTip(e.Title, e.Message, icon);

    }
  }
}
