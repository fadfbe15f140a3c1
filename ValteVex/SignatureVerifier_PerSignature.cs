using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Packaging;
using System.Linq;

namespace ValteVex
{
    /// <summary>
    /// The per-signature members: VerifySignatureByNum loads one signature and the Get members
    /// describe it. The native PKI helpers of SignatureVerifier.cs can't be had here; the same
    /// details are read from the signature XML through ExternSign.
    /// </summary>
    public partial class SignatureVerifier
    {
        private string m_setupId;
        private string m_reason;
        private string m_signName;
        private DateTime? m_signTime;

        /// <summary>
        /// The signatures of the document set by SetVerifyDocument, in the order the origin lists
        /// them.
        /// </summary>
        private List<ExternSign.SignatureDetails> ReadSignatures()
        {
            using (Package package = Package.Open(new MemoryStream(File.ReadAllBytes(m_filePath))))
                return m_ExternSign.ReadSignatures(package);
        }

        /// <summary>
        /// The signature line id (SetupID) of signature number fieldNum, counted from 1; null when
        /// there is no such signature.
        /// </summary>
        public string GetSignatureLineId(int fieldNum)
        {
            List<ExternSign.SignatureDetails> signatures = ReadSignatures();
            return fieldNum >= 1 && fieldNum <= signatures.Count ? signatures[fieldNum - 1].SetupId : null;
        }

        /// <summary>
        /// Verifies signature number fieldNum (counted from 1, in the order the origin lists them)
        /// and keeps its details for the Get members. A number past the last signature gives false.
        /// The level is the native library's option; the signature's own certificate is used.
        /// </summary>
        public bool VerifySignatureByNum(int fieldNum, int level)
        {
            ResetStatus();
            m_setupId = m_reason = m_signName = null;
            m_signTime = null;
            List<ExternSign.SignatureDetails> signatures = ReadSignatures();
            if (fieldNum < 1 || fieldNum > signatures.Count)
                return false;
            ExternSign.SignatureDetails signature = signatures[fieldNum - 1];
            if (signature.Certificate != null)
            {
                m_signCertEncode = "-----BEGIN CERTIFICATE-----\r\n" + Convert.ToBase64String(signature.Certificate.GetEncoded(), Base64FormattingOptions.InsertLineBreaks)
                    + "\r\n-----END CERTIFICATE-----\r\n";
                m_signName = signature.Certificate.SubjectDN.GetValueList(Org.BouncyCastle.Asn1.X509.X509Name.CN).Cast<string>().FirstOrDefault();
            }
            m_hashAlgo = signature.HashAlgorithm;
            m_setupId = signature.SetupId;
            m_reason = signature.Comments;
            m_signTime = signature.SigningTime;
            m_hasTimeStamp = signature.TimestampToken != null;
            m_timeStampValid = signature.TimestampValid;
            m_timeStampToken = signature.TimestampToken == null ? null : Convert.ToBase64String(signature.TimestampToken);
            m_timeStampTime = signature.TimestampTime;
            return signature.Valid;
        }

        public string GetReason()
        {
            return m_reason;
        }

        /// <summary>
        /// "SHA1", "SHA224", "SHA256", "SHA384", "SHA512", "SM3", or "UNKNOW" for another.
        /// </summary>
        public string GetHashAlgorithm()
        {
            return m_hashAlgo;
        }

        /// <summary>
        /// The common name of the signer's certificate.
        /// </summary>
        public string GetSignName()
        {
            return m_signName;
        }

        /// <summary>
        /// The signer's certificate, Base64 with header lines.
        /// </summary>
        public string GetSignCert()
        {
            return m_signCertEncode;
        }

        public string GetSignDate(string format)
        {
            return m_signTime.HasValue ? m_signTime.Value.ToString(format) : null;
        }

        /// <summary>
        /// The RFC 3161 timestamp token, Base64.
        /// </summary>
        public string GetTimestampToken()
        {
            return m_timeStampToken;
        }

        public bool IsTimestampValid()
        {
            return m_timeStampValid;
        }

        public bool hasTimestamp()
        {
            return m_hasTimeStamp;
        }

        public string GetTimestampDate(string format)
        {
            return m_timeStampTime.HasValue ? m_timeStampTime.Value.ToString(format) : null;
        }

        /// <summary>
        /// -1 when no revocation information was read.
        /// </summary>
        public int GetRevokeStatus()
        {
            return m_revokeStatus;
        }
    }
}
