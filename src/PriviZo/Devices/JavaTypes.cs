/*
 * Lists type tags: Empty is 0, and String through Short are numbered 1 to 11.
 */
namespace PriviZo.Devices
{
    public enum JavaTypes
    {
        Empty = 0, String, Int, Boolean, DateTime, Binary, Float, Long, Char, Double, Byte, Short
    }
}
