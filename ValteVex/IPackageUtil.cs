/*
 * Contract for writing an origin part and a signature value into an Office package, and reading
 * that signature back.
 */
using System.IO.Packaging;

namespace ValteVex
{
    public interface IPackageUtil
    {
        bool PackageWriteOrigin(Package OfficePack);
        bool PackageWriteSignature(Package OfficePack, string SignatureValue);
        string PackageReadSignature(Package OfficePack);
    }
}
