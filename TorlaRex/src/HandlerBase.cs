using System;
using TorlaRex.Helpers;
using System.Threading;
using BxCommonInterface;
using TorlaRex.DataTransfer;

namespace TorlaRex
{
	internal class HandlerBase
	{
		protected static ErrorCodes RetryWriteRead(UsbPort usbPort, MessageIds MsgId, out Status Status, ref byte[] data)
		{
			return RetryWriteRead(usbPort, MsgId, out Status, ref data, 4000);
        }

        /// <summary>
        /// On a transport error the port is reopened under the same name and the request is sent
        /// once more, using a copy of the original data, because the first attempt may already have
        /// overwritten data.
        /// </summary>
        protected static ErrorCodes RetryWriteRead(UsbPort usbPort, MessageIds MsgId, out Status Status, ref byte[] data, uint timeout)
		{
            byte[] retryCopy;
            if (data == null)
                retryCopy = null;
            else
            {
                retryCopy = new byte[data.Length];
                data.CopyTo(retryCopy, 0);
            }
          
            ErrorCodes Result = usbPort.WriteRead(MsgId, out Status, ref data, (int)timeout);
			if (Result != 0)
			{
                //We save name of port, close and open it, to new handle inside port object, we use closed handle to avoid complex initialization of object (eg to avoid repeating software version check, etc.)
                var oldPortName = usbPort.GetName();
                usbPort.Close();
                // Waits one second between closing and reopening the port, before the retry.
                Thread.Sleep(1000);

                usbPort.OpenPort(oldPortName);
                Result = usbPort.WriteRead(MsgId, out Status, ref retryCopy, (int)timeout);

                //Forward changed data to caller
                data = retryCopy;
            }

			// Throws if the retry also failed, or if the device reported a status other than
			// ERR_OK.
			CommErrorChecking(Result, Status, MsgId);

			return Result;
		}

		/// <summary>
		/// Transport errors are checked before device status, so a transport failure is always what
		/// gets reported first.
		/// </summary>
		protected static void CommErrorChecking(ErrorCodes code, Status status, MessageIds msg_id)
		{
			if ((uint)code != 0)
				throw new CommunicationException(msg_id.ToString() + "\r\n\r\nCommunication Error: " + UsbPort.GetSystemErrorCodeAsString(code));
			if (status != Status.ERR_OK)
				throw new CommunicationException(msg_id.ToString() + "\r\n\r\nCalibrator Error: " + status.ToString());
		}
	}
}
