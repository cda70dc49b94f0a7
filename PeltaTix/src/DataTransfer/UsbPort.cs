/*
 * Adapts MC4UsbDevice to IBufferPort: OpenPort opens the device and prepares a receiver thread,
 * WriteRead sends one message and reads its reply directly, and Close closes the device and waits
 * for that thread. The receiver loop queues non-timeout read results in _msgList under
 * _lockObject. WriteRead empties that queue under the same lock before writing.
 */
using System;
using System.Collections.Generic;
using BxCommonCode;
using PeltaTix.DataTransfer;
using System.Threading;
using MiraRen;
using PeltaTix.DataPack;

namespace PeltaTix.DataTransfer {
    /// <summary>
    /// Implement BxCommon IBufferPort to communicate USB layer to common library.
    /// </summary>
    class UsbPort : MC4UsbDevice, IBufferPort, IEquatable<IBufferPort> {

        /// <summary>
        /// Static, so one count is shared by all instances; OpenPort raises it and Close lowers it.
        /// </summary>
        private static int _openInstances = 0;

        public ErrorCodes OpenPort(string communicationID) {
            if (_openInstances > 1) {
                throw new InvalidOperationException("Only one USB connection can be open at a time.");
            }

            _msgList.Clear();
            MiraRen.Win.ReturnCodes ret = Open(communicationID);
            
            if (ret == 0) {
                _readThread = new Thread(new ParameterizedThreadStart(ReceiverThread));
            }

            _openInstances++;

            return (ErrorCodes)ret;
        }

        /// <summary>
        /// Waits up to 31 polls of 100 ms, about 3.1 s, before aborting the thread. That is just
        /// over the 3000 ms READ_TIMEOUT that a receiver Read can block for.
        /// </summary>
        public void Close() {
            base.Close();

            if (_readThread != null) {
                int i = 0;
                while (_readThread.IsAlive) {
                    Thread.Sleep(100);
                    if (++i > 30) {
                        _readThread.Abort();
                        break;
                    }
                }
                // Cleared so that a later Close skips the wait.
                _readThread = null;
            }

            _openInstances --;
        }

        public bool Equals(BxCommonCode.IBufferPort other) {
            if (other == null) {
                return false;
            }

            // Between interface references == compares references, so a port equals only the same
            // object.
            return (other != null && this == other);
        }

        private Thread _readThread;
        private const int READ_TIMEOUT = 3000;
        private const int WRITE_TIMEOUT = 3000;
        
        /// <summary>
        /// Low level Write/Read procedure. Discards any pending messages.
        /// </summary>
        /// <param name="msgId"></param>
        /// <param name="msg_status"></param>
        /// <param name="data"></param>
        /// <param name="timeout_ms"></param>
        /// <returns></returns>
        public ErrorCodes WriteRead(Msgs.Id msgId, out Msgs.Status msg_status, ref byte[] data, int timeout_ms = 4000) {
            lock (_lockObject) {
                _msgList.Clear();
            }

            ErrorCodes ret = Write(msgId, data);

            // A failed write reports status 255, which no Msgs.Status member names, and sets data
            // to null.
            if (ret != 0) {
                msg_status = (Msgs.Status)byte.MaxValue;
                data = null;

                return ret;
            }

            read_msg msg = new read_msg();

            // The reply is read with the caller's timeout; its id lands in msg.MsgId, but only the
            // status and data are passed back.
            msg.return_value = Read(out msg.MsgId, out msg.Status, out msg.Data, timeout_ms);

            data = msg.Data;
            msg_status = msg.Status;

            return msg.return_value;
        }

        public static string GetSystemErrorCodeAsString(MiraRen.ErrorCodes errorCode) {
            return Win.GetSystemErrorCodeAsString(errorCode);
        }

        protected override void Dispose(bool disposing) {
            base.Dispose(disposing);
        }
        private ErrorCodes Write(Msgs.Id msg_id, byte[] payload) {
            return base.Write((byte) msg_id, payload, UsbPort.WRITE_TIMEOUT);
        }
        private ErrorCodes Read(out Msgs.Id msg_id, out Msgs.Status msg_status, out byte[] payload, int timeout_ms) {
            int id;
            int status;
            MiraRen.Win.ReturnCodes ret = base.Read(out id, out status, out payload, timeout_ms);

            // These are unchecked int-to-enum casts: values that no member names are kept, and
            // values above 255 are truncated, so id 256 becomes 0.
            msg_id = (Msgs.Id)id;
            msg_status = (Msgs.Status)status;

            return (ErrorCodes)ret;
        }

        private class read_msg {
            public ErrorCodes return_value;
            public Msgs.Id MsgId;
            public Msgs.Status Status;
            public byte[] Data;
        }

        private List<read_msg> _msgList = new List<read_msg>();
        private object _lockObject = new object();

        private static void ReceiverThread(Object data) {
            UsbPort port = data as UsbPort;

            try
            {
                ErrorCodes ret = ErrorCodes.TIMEOUT; // Prevent throwing errors if Read times out on close.
                // Loops only while reads succeed. A timeout ends the loop without queueing
                // anything. Any other failure is queued once as MSG_ACCESS_VERIFICATION with
                // status 255, and then also ends the loop.
                do
                {
                    read_msg msg = new read_msg();

                    msg.return_value = port.Read(out msg.MsgId, out msg.Status, out msg.Data, READ_TIMEOUT);
                    ret = msg.return_value;

                    if (msg.return_value != 0) {
                        msg.MsgId = Msgs.Id.MSG_ACCESS_VERIFICATION;
                        msg.Status = (Msgs.Status)byte.MaxValue;
                        msg.Data = null;
                    }

                    //Store if not timeout
                    if (ret != ErrorCodes.TIMEOUT) {
                        lock (port._lockObject) {
                            port._msgList.Add(msg);
                        }
                    }

                } while (ret == 0);
            }
            catch {
                port.Close();
            }
        }
    }
}
