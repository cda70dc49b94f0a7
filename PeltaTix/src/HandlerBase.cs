/*
 * Shared base for calibrator message handlers. RetryWriteRead sends a message over a UsbPort; on a
 * transport error it closes the port, waits one second, reopens it by name and resends the
 * original payload once. CommErrorChecking then turns any remaining error into a
 * CommunicationException.
 */
using System.Threading;
using MiraRen;
using BxCommonInterface;
using PeltaTix.DataTransfer;

namespace PeltaTix
{
    internal class HandlerBase
    {
        protected static ErrorCodes RetryWriteRead(UsbPort usbPort, Msgs.Id MsgId, out Msgs.Status Status, ref byte[] data)
        {
            return RetryWriteRead(usbPort, MsgId, out Status, ref data, 4000);
        }

        protected static ErrorCodes RetryWriteRead(UsbPort usbPort, Msgs.Id MsgId, out Msgs.Status Status, ref byte[] data, uint timeout)
        {
            // WriteRead replaces data by ref with the reply, so the request is copied first;
            // otherwise the retry would resend the reply.
            byte[] backup;
            if (data == null)
            {
                backup = null;
            }
            else
            {
                backup = new byte[data.Length];
                data.CopyTo(backup, 0);
            }

            ErrorCodes error = usbPort.WriteRead(MsgId, out Status, ref data, (int)timeout);
            if (error != ErrorCodes.NO_ERROR)
            {
                // The name is read before Close so that the same device can be reopened.
                var name = ((MiraRen.UsbIo)usbPort).GetName();
                usbPort.Close();
                Thread.Sleep(1000);
                usbPort.OpenPort(name);
                // Only one retry is made, and its outcome goes straight to CommErrorChecking.
                error = usbPort.WriteRead(MsgId, out Status, ref backup, (int)timeout);
                data = backup;
            }

            CommErrorChecking(error, Status, MsgId);
            return error;
        }

        protected static void CommErrorChecking(ErrorCodes code, Msgs.Status status, Msgs.Id msg_id)
        {
            // A transport error is reported first, so the device status is only checked when the
            // transfer itself succeeded.
            if (code != ErrorCodes.NO_ERROR)
            {
                throw new CommunicationException(
                    msg_id.ToString() + "\r\n\r\nCommunication Error: "
                    + UsbPort.GetSystemErrorCodeAsString(code));
            }
            else if (status != Msgs.Status.ERR_OK)
            {
                throw new CommunicationException(msg_id.ToString() + "\r\n\r\nCalibrator Error: "
                + status.ToString());
            }
        }
    }
}
