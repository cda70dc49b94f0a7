/*
 * Supplies the About view with display strings and two commands. The constructor reads product
 * information once into formatted strings. Closing the window and opening the web link are both
 * delegated to the injected window service.
 */
using System;
using System.Windows.Input;
using GalaSoft.MvvmLight.Command;

namespace Vellelia.CWSI.Client.ViewModel
{
  public class AboutViewModel : LocalizedViewModel
  {
    #region Fields

    private readonly IWindowService _windowService;

    #endregion Fields

    #region Constructor

    /// <summary>
    /// Passes null to the base constructor. Both arguments are checked before anything is read.
    /// productInformation is not stored, so later changes to it are not reflected.
    /// </summary>
    public AboutViewModel(IProductInformation productInformation, IWindowService windowService) : base(null)
    {
      if (null == productInformation)
      {
        throw new ArgumentNullException("productInformation");
      }
      if (null == windowService)
      {
        throw new ArgumentNullException("windowService");
      }

      _windowService = windowService;

      AboutImagePath = "../Resources/CWSI-about.png";
      WebUrl = "http://www.instruments-vendor.example";
      // Each value is prefixed with a label, so a Version of 2.1 shows as "CWSI 2.1".
      CwsiVersion = $"CWSI {productInformation.Version}";
      CwsiBuild = $"Build {productInformation.Build}";
      ApiVersion = $"API Version {productInformation.ServerApiVersion}";
      DtoVerison = $"DTO Version {productInformation.ClientApiVersion}";
      Copyright = $"{productInformation.CopyrightInformation}";
      Vellelia = "Instruments Vendor Ltd";
      Rights = "All rights reserved";

      // Neither command is given a CanExecute condition, so both are always executable.
      OnClosingAbout = new RelayCommand(OnCloseAboutExecute);
      OpenUrl = new RelayCommand(OnOpenUrl);
    }

    #endregion Constructor

    #region Command

    public ICommand OnClosingAbout { get; private set; }

    public ICommand OpenUrl { get; private set; }

    #endregion Command

    #region Properties

    public string AboutImagePath { get; private set; }
    public string WebUrl { get; private set; }
    public string CwsiVersion { get; private set; }
    public string CwsiBuild { get; private set; }
    public string ApiVersion { get; private set; }
    public string DtoVerison { get; private set; }
    public string Copyright { get; private set; }
    public string Vellelia { get; private set; }
    public string Rights { get; private set; }

    #endregion Properties

    #region Methods

    private void OnCloseAboutExecute()
    {
      _windowService.CloseAbout();
    }

    private void OnOpenUrl()
    {
      // Uses the WebUrl property, so the link shown and the link opened stay the same.
      _windowService.OpenUrl(WebUrl);
    }

    #endregion Methods
  }
}
