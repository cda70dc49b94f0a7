/*
 * Holds a Windows Forms form for FcIntf device settings.
 */
using System.Windows.Forms;

namespace Vellelia.CWSI.Client
{
    public interface IFcIntfDeviceSettings
    {
        Form Form { get; set; }
    }
}
