/*
 * Names the two connection types: USB is 0 and Wifi is 1.
 */
namespace PriviZo.Devices
{
    public enum ConnectType
    {
        USB, Wifi
    }
}
