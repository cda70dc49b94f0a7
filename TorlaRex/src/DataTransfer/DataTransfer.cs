// The MC6 driver talks to the calibrator through the USB port, message table and record container that it
// shares with the MC4 driver (PeltaTix/src/DataTransfer, PeltaTix/src/DataPack); these are the names
// the MC6 driver uses for them.
global using UsbPort = PeltaTix.DataTransfer.UsbPort;
global using MessageIds = PeltaTix.DataTransfer.Msgs.Id;
global using Status = PeltaTix.DataTransfer.Msgs.Status;
global using ErrorCodes = MiraRen.ErrorCodes;
global using InternalError = MiraRen.ErrorCodes;
global using DataPack = PeltaTix.DataPack;

namespace TorlaRex.DataTransfer
{
}
