// Stand-in for MiraRen's result codes of the USB device access: ErrorCodes and Win (the Win32 return codes and their
// texts). Both use the Win32 numbering, so a Win.ReturnCodes value may be cast to ErrorCodes.
namespace MiraRen
{
	public enum ErrorCodes : uint
	{
		NO_ERROR = 0,
		/// <summary>Name the MC6 driver uses for NO_ERROR.</summary>
		CEC_OK = NO_ERROR,
		FILE_NOT_FOUND = 2,
		INVALID_HANDLE = 6,
		NOT_READY = 21,
		DEVICE_NOT_CONNECTED = 1167,
		TIMEOUT = 1460
	}

	public static class Win
	{
		public enum ReturnCodes : uint
		{
			ERROR_SUCCESS = ErrorCodes.NO_ERROR,
			ERROR_FILE_NOT_FOUND = ErrorCodes.FILE_NOT_FOUND,
			ERROR_INVALID_HANDLE = ErrorCodes.INVALID_HANDLE,
			ERROR_NOT_READY = ErrorCodes.NOT_READY,
			ERROR_DEVICE_NOT_CONNECTED = ErrorCodes.DEVICE_NOT_CONNECTED,
			ERROR_TIMEOUT = ErrorCodes.TIMEOUT
		}

		public static string GetSystemErrorCodeAsString(ErrorCodes errorCode)
		{
			switch (errorCode)
			{
				case ErrorCodes.NO_ERROR: return "The operation completed successfully.";
				case ErrorCodes.FILE_NOT_FOUND: return "The system cannot find the device specified.";
				case ErrorCodes.INVALID_HANDLE: return "The handle is invalid.";
				case ErrorCodes.NOT_READY: return "The device is not ready.";
				case ErrorCodes.DEVICE_NOT_CONNECTED: return "The device is not connected.";
				case ErrorCodes.TIMEOUT: return "This operation returned because the timeout period expired.";
				default: return "System error " + (uint)errorCode + ".";
			}
		}
	}
}
