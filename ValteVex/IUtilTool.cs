/*
 * Dual COM helper interface: it reads a seal image from a device for a Base64 certificate, counts
 * signatures and extracts signer certificates from a file, exports certificates, and downloads or
 * uploads files by URL. It also converts HTML to PDF and clears temporary files or a signature
 * field.
 */
using System;
using System.Runtime.InteropServices;
namespace ValteVex
{
    [Guid("25066052-28FD-4A71-A45A-50D354B5DF41")]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface IUtilTool
    {
        byte[] GetImageFromDevicByCert(string Base64certEncode);
        /// <summary>
        /// COM gives overloads such as this one decorated names like a _2 suffix, because
        /// late-bound member names must be unique.
        /// </summary>
        byte[] GetImageFromDevicByCert(string Base64certEncode, float zoom);
        string GetBase64ImgFromDevByCert(string Base64certEncode);
        string GetBase64ImgFrmDevByCert(string Base64certEncode);
        string GetBase64ImgFromDevByCert(string Base64certEncode,float zoom);
        int GetSignaturesCount(string fileName);
        string GetSignCertBase64Encode(string fileName,int fieldIndex);
        string GetSignCertBase64Encode(string fileName, string fieldName);
        long ExportCert(string savePath,string certBase64Encode);
        string GetCertEncode(string fileName);
        string DownloadFile(string url, string path);
        string UploadFile(string url, string path);
        void ClearTempFile();
        long Html2Pdf(string htmlFile, string pdfFile,string fontName);
        void ClearSignatureField(string filePath,string savePath,string fieldName);
    }
}
