/*
 * Dual COM interface for checking document signatures: a document and password are set, then all
 * signatures or one by number are verified at a given level.
 */
using System;
using System.Runtime.InteropServices;
namespace ValteVex
{
    [Guid("03FA8359-B4E3-461E-9842-2B6955F6338D")]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface ISignatureVerifier
    {

        void SetVerifyDocument(string path, string pwd);
        bool VerifyAllSignatures(int level);
        string GetSignatureLineId(int fieldNum);
        bool VerifySignatureByNum(int fieldNum, int level);
        /// <summary>
        /// These getters take no signature number, so what they report rests on state the
        /// implementation keeps.
        /// </summary>
        string GetReason();
        string GetHashAlgorithm();
        string GetSignName();
        string GetSignCert();
        string GetSignDate(string format);
        string GetTimestampToken();
        bool IsTimestampValid();
        bool hasTimestamp();
        string GetTimestampDate(string format);
        int GetRevokeStatus();
    }
}
