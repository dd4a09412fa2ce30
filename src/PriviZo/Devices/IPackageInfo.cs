/*
 * Describes a package as returned by IAPKManager.AnalyzePackage, including where it installs.
 */
namespace PriviZo.Devices
{
    public interface IPackageInfo
    {
        string PackageName { get; }
        string Version { get; }
        string VersionCode { get; }
        AndroidInstallLocation APKInstallLocation { get; }
    }
}
