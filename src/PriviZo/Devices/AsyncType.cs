/*
 * Flags for which directions run asynchronously; Both is 1 | 2, which equals 3.
 */
namespace PriviZo.Devices
{
    public enum AsyncType
    {
        SendAsync = 1,
        ReceiveAsync = 2,
        Both = SendAsync | ReceiveAsync
    }
}
