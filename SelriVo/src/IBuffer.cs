/*
 * Declares Receive, Send, a Dirty flag and a swappable IMobileDevice target.
 */
namespace SelriVo
{
    public interface IBuffer
    {
        void Receive();

        void Send();

        bool Dirty { get; }

        void SetDevice(IMobileDevice device);
    }
}
