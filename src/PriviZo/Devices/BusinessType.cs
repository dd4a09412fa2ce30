/*
 * Numbers the business categories passed to IChannelManager.CreateChannel to open a channel.
 */
namespace PriviZo.Devices
{
    public enum BusinessType
    {
        /// <summary>
        /// Values run from 0 to 19 with no gaps, so casting 17 to this type gives SHELL.
        /// </summary>
        SYSTEM = 0x0,
        CONTACT = 1,
        SMS = 2,
        PHOTOS = 3,
        TODOLIST = 4,
        BOOKMARK = 5,
        CALENDAR = 6,
        MEDIA = 7,
        CALLS = 8,
        EMAIL = 9,
        NOTE = 10,
        SETTING = 11,
        APPLICATION = 12,
        ALARM = 13,
        SYSINFO = 14,
        THEME = 15,
        DEAMONMANAGER = 16,
        SHELL = 17,
        FILETRANSFER = 18,
        PUSHFILE = 19
    }
}
