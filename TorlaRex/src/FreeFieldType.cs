namespace TorlaRex
{
	/// <summary>
	/// Kind of a user free field of the calibrator.
	/// </summary>
	internal enum FreeFieldType
	{
		Undefined,
		Text,
		Boolean
	}
}
