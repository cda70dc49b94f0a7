/*
 * Shows the main view model's InfoEvent messages as notifications from the taskbar icon.
 */
using System;
using System.Windows;
using Vellelia.CWSI.Client.ViewModel;
using H.NotifyIcon;
using H.NotifyIcon.Core;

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
      // DataContext is cast to MainViewModel right after InitializeComponent, so it must already
      // be set by then.
      InitializeComponent();
      ((MainViewModel)this.DataContext).InfoEvent += ShowBalloon;
    }

    #endregion Constructor


    private void ShowBalloon(object sender, DisplayCWSIEventArgs e)
    {
      NotificationIcon icon;

      // Info and Error map to the matching notification icons; any other type gets no icon.
      switch (e.Type)
      {
        case DisplayCWSIEventArgs.CWSIEventType.Info:
          icon = NotificationIcon.Info;
          break;
        case DisplayCWSIEventArgs.CWSIEventType.Error:
          icon = NotificationIcon.Error;
          break;
        default:
          icon = NotificationIcon.None;
          break;
      }

      MyTaskbarIcon.ShowNotification(e.Title, e.Message, icon);

    }
  }
}
