using System;

namespace Vellelia.CWSI.Client
{
  /// <summary>
  /// Carries the text and type for message boxes and tray balloons; all values are set once in the
  /// constructor.
  /// </summary>
  public class DisplayCWSIEventArgs : EventArgs
  {
    // change this enum to send some other defined CWSI messages to display 
    public enum CWSIEventType
    {
      Info,
      Error
    }

    public string Title { get; private set; }
    public string Message { get; private set; }
    public CWSIEventType Type { get; private set; }
    /// <summary>
    /// If given, displays a YesNo dialog, else only Ok button.
    /// </summary>
    public Action YesAction { get; private set; }

    public DisplayCWSIEventArgs(string title, string message, CWSIEventType type, Action yesAction = null)
    {
      Title = title;
      Message = message;
      Type = type;
      YesAction = yesAction;
    }
  }

  /// <summary>
  /// Immutable payload naming the setting that changed.
  /// </summary>
  public class SettingsChangedEventArgs : EventArgs
  {

    readonly string _setting;

    public string Setting
    {
      get { return _setting; }
    }

    public SettingsChangedEventArgs(string setting)
    {
      _setting = setting;
    }
  }


  /// <summary>
  /// Immutable payload with the connection state at the moment the event was raised.
  /// </summary>
  public class ConnectionChangedEventArgs : EventArgs
  {

    readonly bool _isConnected;

    public bool IsConnected
    {
      get { return _isConnected; }
    }


    public ConnectionChangedEventArgs(bool connected)
    {
      _isConnected = connected;
    }
  }
}
