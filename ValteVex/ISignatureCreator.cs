/*
 * Dual COM interface for signing documents: setters collect the certificate, hash algorithms,
 * timestamp server, reason, revocation sources and source document, and the Sign and Seal methods
 * write to a save path and return a bool.
 */
using System.Runtime.InteropServices;

namespace ValteVex
{
    /// <summary>
    /// The GUID fixes the interface ID for COM clients, so changing it or reordering members breaks
    /// existing callers.
    /// </summary>
    [Guid("14F31DBB-D9FD-46B2-9F62-53C8D76F3217")]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface ISignatureCreator
    {
        string SelectCert(string issuersName, int flags);
        string SelectCertEx(string issuersName, int flags);
        bool SetSignCert(string certEncode, string hashAlgo, string manifestHashAlgo, string pwd);
        void SetSignatureLineSealB64(string sealBase64);
        void SetTSAUrl(string url, string user, string pwd,string hashAlgo);
        void SetReason(string reason);
        void SetCRLUrl(string signCertCrlUrl, string caCertCrlUrl);
        void SetOCSPUrl(string signCertOcspUrl, string caCertOcspUrl);
        void SetRevInfoIncludeFlag(bool isIncluded);
        /// <summary>
        /// Only this setter names the source document; the sign and seal methods take just the
        /// output path.
        /// </summary>
        void SetSignDocumnet(string sourcePath,string pwd);
        bool SignDocumentInvisible(string savePath);
        bool SealDocxWithKeyWord(string savePath, string keyWord, int sealwidth, int sealheight, string validImageB64, string invalidImageB64);
        bool SealDocxWithContentID(string savePath, string contentID, int sealwidth, int sealheight, string validImageB64, string invalidImageB64);
        bool SealExcelWithRowColumn(string savePath,string sheetName,int rowNumber,int columenNumber,int sealwidth,int sealheight,string validImageB64, string invalidImageB64);
        bool SealSignatrueLine(string savePath, string signatureID, string validImageB64, string invalidImageB64);
        void SetDebugInfoLevel(int level);
        /// <summary>
        /// Error text is stored here and read back by GetLastErrorInfo.
        /// </summary>
        void SetLastErrorInfo(string info);
        string GetLastErrorInfo();
    }
}
