/*
 * Declares creating an IVersion from a version string.
 */
namespace LANMERIA.VersionSystem
{
    internal interface IVersionFactory
    {
        IVersion CreateVersion(string version);
    }
}
