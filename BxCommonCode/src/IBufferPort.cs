namespace BxCommonCode
{
	/// <summary>
	/// ポート識別子：ドライバのポートがバッファのキーとして実装する。
	/// </summary>
	public interface IBufferPort
	{
	}
}
