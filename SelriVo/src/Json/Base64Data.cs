namespace SelriVo.Json
{
    /// <summary>
    /// The wrapper of an encrypted device file: Data is the Base64 ciphertext.
    /// </summary>
    public class Base64Data
    {
        public string Data { get; set; }
    }
}
