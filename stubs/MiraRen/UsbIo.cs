// Stand-in for MiraRen's USB message link (UsbIo) and its calibrator device class (MC4UsbDevice): one message is a
// message id and a payload; Write hands the request to the simulated unit attached under the opened id
// (SimulatedBus.cs) and Read returns that unit's reply (id, status, payload) in the order written.
using System;
using System.Collections.Generic;

namespace MiraRen
{
	public class UsbIo : IDisposable
	{
		private class Reply
		{
			public int MsgId;
			public int Status;
			public byte[] Payload;
		}

		private readonly Queue<Reply> _replies = new Queue<Reply>();
		private ISimulatedUnit _unit;
		private string _name;

		public Win.ReturnCodes Open(string communicationId)
		{
			_name = communicationId;
			_unit = SimulatedBus.Find(communicationId);
			lock (_replies)
				_replies.Clear();
			return _unit == null ? Win.ReturnCodes.ERROR_FILE_NOT_FOUND : Win.ReturnCodes.ERROR_SUCCESS;
		}

		public void Close()
		{
			_unit = null;
			lock (_replies)
				_replies.Clear();
		}

		public bool IsOpen()
		{
			return _unit != null;
		}

		/// <summary>Communication id given to the last Open.</summary>
		public string GetName()
		{
			return _name;
		}

		public ErrorCodes Write(byte msgId, byte[] payload, int timeoutMs)
		{
			ISimulatedUnit unit = _unit;
			if (unit == null)
				return ErrorCodes.INVALID_HANDLE;
			if (SimulatedBus.Find(_name) != unit)
				return ErrorCodes.DEVICE_NOT_CONNECTED;

			byte[] reply;
			byte status = unit.HandleRequest(msgId, payload, out reply);
			lock (_replies)
				_replies.Enqueue(new Reply { MsgId = msgId, Status = status, Payload = reply });
			return ErrorCodes.NO_ERROR;
		}

		public Win.ReturnCodes Read(out int msgId, out int status, out byte[] payload, int timeoutMs)
		{
			lock (_replies)
			{
				if (_unit != null && _replies.Count > 0)
				{
					Reply reply = _replies.Dequeue();
					msgId = reply.MsgId;
					status = reply.Status;
					payload = reply.Payload;
					return Win.ReturnCodes.ERROR_SUCCESS;
				}
			}
			msgId = 0;
			status = 0;
			payload = null;
			return _unit == null ? Win.ReturnCodes.ERROR_INVALID_HANDLE : Win.ReturnCodes.ERROR_TIMEOUT;
		}

		protected virtual void Dispose(bool disposing)
		{
			Close();
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}
	}

	public class MC4UsbDevice : UsbIo
	{
	}
}
