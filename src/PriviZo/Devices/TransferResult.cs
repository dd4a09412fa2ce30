/*
 * Result returned by the IFileManager upload and download methods; Success is 0.
 */
namespace PriviZo.Devices
{
    public enum TransferResult
    { 
        Success, Fail, Cancel ,Transfering,Unknown
    }
}
