/*
 * Declares string-to-bytes encryption and its reverse, plus checksum embedding and verification.
 */
namespace SelriVo
{
    public interface ISecurityHandler
    {
        byte[] EncryptContent(string content);
        string DecryptContent(byte[] content);
        string GenerateAndAddChecksum(string content);
        bool VerifyChecksum(string content, string checksum);
    }
}
