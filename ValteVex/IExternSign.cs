/*
 * Contract for signing an Office package, with certificate, hash, image, timestamp and password
 * options, and for verifying the package's signatures.
 */
using System.IO.Packaging;

namespace ValteVex
{
    public interface IExternSign
    {
        bool PackageDigitalSignature(Package officePack, string certificateBase64, string signHashAlgo, string manifestHashAlgo, string setupID, string signImageB64,
            string validImageB64, string invalidImageB64, string tspUrl, string tspHashAlog, string pwd);
        bool PackageDigitalVerify(Package OfficePack);
    }
}
