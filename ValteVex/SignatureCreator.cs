/*
 * Exposes a COM-visible signing component whose state is filled in by setter calls before any
 * signing method runs. A certificate is chosen either through the native selection window
 * (SelectCert or SelectCertEx, which return the certificate's text encoding) or by handing an
 * encoding to SetSignCert, which turns it into a native certificate handle with its key pair
 * attached. Both routes leave the handle in m_signCertPtr and the encoding in m_signCertEncode.
 * The other setters store the document path, timestamp server, seal image and reason in fields
 * that SignDocumentInvisible and SealSignatrueLine read later. Errors are kept as text through
 * SetLastErrorInfo and read back with GetLastErrorInfo.
 */
using System;
using System.Text;
using System.Security.Cryptography.X509Certificates;
using System.IO.Packaging;
using System.IO;//文件操作所在命名空间
using System.Security.Cryptography.Xml;
using System.Security.Cryptography;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace ValteVex
{
    [ProgId("WeltanoOffice.SignatureCreator")]
    [Guid("DAB9474A-61B5-4C83-9742-35BC1ABA2EF2")]
    [ClassInterface(ClassInterfaceType.None)]
    /// <summary>
    /// 创建签名
    /// </summary>
    public partial class SignatureCreator : ISignatureCreator, IObjectSafety
    {
        #region MIDDWARE函数库输出函数定义
             /// <summary>
             /// Native entry points. Every byte[] parameter is marshalled as a pointer to the
             /// array's first element with no length, so callers pass bytes that are already
             /// encoded. CharSet.Unicode changes nothing here because none of the parameters is a
             /// string.
             /// </summary>
             [DllImport("WELTANO_CRYPTO.dll", CharSet = CharSet.Unicode, EntryPoint = "WeltanoPKICryptoGetAllDevices")]
            static private extern IntPtr WeltanoPKICryptoGetAllDevices(
              int type,
              int flag);

            [DllImport("WELTANO_CRYPTO.dll", CharSet = CharSet.Unicode, EntryPoint = "WeltanoPKICryptoGetDevice")]
            static private extern IntPtr WeltanoPKICryptoGetDevice(
              IntPtr hDeviceSet,
              int index);

            [DllImport("WELTANO_CRYPTO.dll", CharSet = CharSet.Unicode, EntryPoint = "WeltanoPKICryptoGetDeviceCount")]
            static private extern int WeltanoPKICryptoGetDeviceCount(
              IntPtr hDeviceSet);

            [DllImport("WELTANO_CRYPTO.dll", CharSet = CharSet.Unicode, EntryPoint = "WeltanoPKICryptoFreeDevices")]
            static private extern int WeltanoPKICryptoFreeDevices(
            IntPtr hDeviceSet);

            [DllImport("WELTANO_CRYPTO.dll", CharSet = CharSet.Unicode, EntryPoint = "WeltanoPKICryptoFreeDevice")]
            static private extern int WeltanoPKICryptoFreeDevice(
            IntPtr hDevice);

            [DllImport("WELTANO_CRYPTO.dll", CharSet = CharSet.Unicode, EntryPoint = "WeltanoPKICryptoGetType")]
            static private extern int WeltanoPKICryptoGetType(
            IntPtr hDevice);

            [DllImport("WELTANO_CRYPTO.dll", CharSet = CharSet.Unicode, EntryPoint = "WeltanoPKICryptoGetSerialNumber")]
            static private extern int WeltanoPKICryptoGetSerialNumber(
            IntPtr hDevice,
            out IntPtr sn);

            [DllImport("WELTANO_CRYPTO.dll", CharSet = CharSet.Unicode, EntryPoint = "WeltanoPKICryptoFindDevice")]
            static private extern int WeltanoPKICryptoFindDevice(
            int type,
            [MarshalAs(UnmanagedType.LPArray)] byte[] sn,
            int flag,
            out IntPtr hDevice);

            [DllImport("WELTANO_CRYPTO.dll", CharSet = CharSet.Unicode, EntryPoint = "WeltanoPKICryptoFindKeypairEx")]
            static private extern int WeltanoPKICryptoFindKeypairEx(
            int devType,
            [MarshalAs(UnmanagedType.LPArray)] byte[] sn,
            int flag,
            [MarshalAs(UnmanagedType.LPArray)] byte[] pwd,
            int keyPairType,
            [MarshalAs(UnmanagedType.LPArray)] byte[] keyLabel,
            out IntPtr keyPair);

            /// <summary>
            /// GetCertHandleFromEncode uses this to load the private key that belongs to a
            /// certificate handle. It treats a zero handle as failure, and it passes pwd as null
            /// when no password was given.
            /// </summary>
            [DllImport("WELTANO_CRYPTO.dll", CharSet = CharSet.Unicode, EntryPoint = "WeltanoPKICertGetCertKeyPair")]
            static private extern IntPtr WeltanoPKICertGetCertKeyPair(
              IntPtr cert,
              int flag,
              int purpose,
              [MarshalAs(UnmanagedType.LPArray)] byte[] pwd);

            /// <summary>
            /// Attaches a key pair to a certificate handle; GetCertHandleFromEncode accepts only a
            /// return value of 1 as success.
            /// </summary>
            [DllImport("WELTANO_CRYPTO.dll", CharSet = CharSet.Unicode, EntryPoint = "WeltanoPKICertSetCertKeyPair")]
            static private extern int WeltanoPKICertSetCertKeyPair(
              IntPtr cert,
              IntPtr keyPair);

            [DllImport("WELTANO_CRYPTO.dll", CharSet = CharSet.Unicode, EntryPoint = "WeltanoPKICertToMsCertContext")]
            static private extern IntPtr WeltanoPKICertToMsCertContext(
            IntPtr cert);


            [DllImport("WELTANO_CRYPTO.dll", CharSet = CharSet.Unicode, EntryPoint = "WeltanoPKICertGetCertStringAttribute")]
            internal static extern int WeltanoPKICertGetCertStringAttribute(
            IntPtr hCert,
            int attrId,
            out IntPtr value);

            [DllImport("WELTANO_CRYPTO.dll", CharSet = CharSet.Unicode, EntryPoint = "WeltanoPKICertGetCertIntegerAttribute")]
            internal static extern int WeltanoPKICertGetCertIntegerAttribute(
            IntPtr hCert,
            int attrId,
            out Int32 value);



            /// <summary>
            /// Returns 1 on success and hands back a native buffer plus its length. GetCerts and
            /// GetCertEncodeFromHandle call it with flag 3 and read the buffer as ANSI text of
            /// exactly that length.
            /// </summary>
            [DllImport("WELTANO_CRYPTO.dll", CharSet = CharSet.Unicode, EntryPoint = "WeltanoPKICertGetCertEncode")]
            internal static extern int WeltanoPKICertGetCertEncode(
            IntPtr cert,
            int flag,
            out IntPtr buf,
            out Int32 pbuflen);

            /// <summary>
            /// Both arguments are UTF-8 byte arrays built in GetCerts: a JSON selection descriptor
            /// and a query expression. A return value of 1 means a certificate was chosen and its
            /// handle was written to pCert.
            /// </summary>
            [DllImport("WELTANO_CRYPTO.dll", CharSet = CharSet.Unicode, EntryPoint = "WeltanoPKISelectCert")]
            static extern int WeltanoPKISelectCert(
            [MarshalAs(UnmanagedType.LPArray)] byte[] type,
            [MarshalAs(UnmanagedType.LPArray)] byte[] expr,
            out IntPtr pCert);

            /// <summary>
            /// Builds a certificate handle from an unmanaged copy of the certificate's binary
            /// encoding; a zero result is treated as failure.
            /// </summary>
            [DllImport("WELTANO_CRYPTO.dll", CharSet = CharSet.Unicode, EntryPoint = "WeltanoPKICertNewCert")]
            static extern IntPtr WeltanoPKICertNewCert(IntPtr data, int len);

            /// <summary>
            /// Releases a handle held in m_signCertPtr; SelectCert and SelectCertEx call it before
            /// selecting again.
            /// </summary>
            [DllImport("WELTANO_CRYPTO.dll", CharSet = CharSet.Unicode, EntryPoint = "WeltanoPKICertFreeCert")]
            static extern int WeltanoPKICertFreeCert(IntPtr cert);

            [DllImport("WELTANO_CRYPTO.dll", CharSet = CharSet.Unicode, EntryPoint = "WeltanoPKICryptoFreeMemory")]
            static extern void WeltanoPKICryptoFreeMemory(IntPtr mem);

            [DllImport("WELTANO_CRYPTO.dll", CharSet = CharSet.Unicode, EntryPoint = "weltano_crl_new")]
            static extern IntPtr weltano_crl_new(IntPtr data, long datalen, IntPtr errctx);

            [DllImport("WELTANO_CRYPTO.dll", CharSet = CharSet.Unicode, EntryPoint = "weltano_crl_free")]
            static extern void weltano_crl_free(IntPtr crl);

            [DllImport("WELTANO_CRYPTO.dll", CharSet = CharSet.Unicode, EntryPoint = "weltano_crl_getthisupdate")]
            static extern IntPtr weltano_crl_getthisupdate(IntPtr crl);

            [DllImport("WELTANO_CRYPTO.dll", CharSet = CharSet.Unicode, EntryPoint = "weltano_crl_getnextupdate")]
            static extern IntPtr weltano_crl_getnextupdate(IntPtr crl);

            [DllImport("WELTANO_UTIL.dll", CharSet = CharSet.Unicode, EntryPoint = "weltano_time_getns")]
            static extern long weltano_time_getns(IntPtr time);

            [DllImport("WELTANO_UTIL.dll", CharSet = CharSet.Unicode, EntryPoint = "weltano_time_getsecond")]
            static extern int weltano_time_getsecond(IntPtr time);

            [DllImport("WELTANO_UTIL.dll", CharSet = CharSet.Unicode, EntryPoint = "weltano_time_getminute")]
            static extern int weltano_time_getminute(IntPtr time);

            [DllImport("WELTANO_UTIL.dll", CharSet = CharSet.Unicode, EntryPoint = "weltano_time_gethour")]
            static extern int weltano_time_gethour(IntPtr time);

            [DllImport("WELTANO_UTIL.dll", CharSet = CharSet.Unicode, EntryPoint = "weltano_time_getday")]
            static extern int weltano_time_getday(IntPtr time);

            [DllImport("WELTANO_UTIL.dll", CharSet = CharSet.Unicode, EntryPoint = "weltano_time_getmonth")]
            static extern int weltano_time_getmonth(IntPtr time);

            [DllImport("WELTANO_UTIL.dll", CharSet = CharSet.Unicode, EntryPoint = "weltano_time_getyear")]
            static extern int weltano_time_getyear(IntPtr time);
        #endregion

        #region 成员变量
        const int ERRCODE_SUCCEEDED = 0;
        const int ERRCODE_FAILED = -1;
        const int ERRCODE_NOTFOUND = -2;
        const int ERRCODE_ERRARGUMENT = -3;
        const int ERRCODE_UNIMPLEMENTED = -4; // 函数未实现
        /// <summary>
        /// Set by SetDebugInfoLevel; only the value 1 makes SetLastErrorInfo also show each error
        /// in a message box.
        /// </summary>
        private int DebugInfoLevel;             //调试信息等级
        /// <summary>
        /// Source document. SignDocumentInvisible copies it to the save path, and the Seal* methods
        /// read it whole into memory and write their output to the save path.
        /// </summary>
        private string m_filePath;            //签名文件路径
        private string m_fileAccessPwd;             //签名文件访问口令
        /// <summary>
        /// Certificate text encoding. Every signing method returns false while it is null or empty,
        /// and it is the value passed to PackageDigitalSignature.
        /// </summary>
        private string m_signCertEncode;            //签名证书编码
        /// <summary>
        /// Native certificate handle held by this instance. SelectCert and SelectCertEx free the
        /// old handle before replacing it; SetSignCert overwrites it.
        /// </summary>
        private IntPtr m_signCertPtr;               //签名证书t
        /// <summary>
        /// Seal image as Base64. When it is null, the signature-line methods embed a built-in image
        /// instead; SealSignatrueLine also passes it on to the signing call.
        /// </summary>
        private string m_sealBase64;
        /// <summary>
        /// Compared with AlgoConst.Sm3WithSM2 to pick the provider ID written into new signature
        /// lines, and passed to every signing call.
        /// </summary>
        private string m_signHashAlgo;              //签名证书摘要
        private string m_manifestHashAlgo;          //生成清单文件是，使用的摘要算法
        private string m_signCertPwd;               //当使用软件证书签名时，该字段表示签名证书的私钥口令，用哪个签名，就提供签名证书的口令，时间戳证书的口令可使用SetTSAUrl传入
        //时间戳服务器设置
        private string m_tsaUserName;               //TSA的用户名
        private string m_tsaUserPwd;                //TSA的密码   
        /// <summary>
        /// Starts empty rather than null, so a string reaches the signing calls even when SetTSAUrl
        /// was never called; the same holds for m_tsaHashAlgo.
        /// </summary>
        private string m_tsaUrl = "";                   //TSA的访问Url
        private string m_tsaHashAlgo = "";
        //签名可视化
        private bool m_visible;                     //是否可视化
        private string m_reason;                    //签名原因
        private string m_location;                  //签名位置

        //预置的Url信息
        private string m_signCertCrlUrl;
        private string m_caCertCrlUrl;
        private string m_signCertOcspUrl;
        private string m_caCertOcspUrl;
        private bool m_revInfoIsIncluded;           //是否需要把相关证书信息也打入签名
        #endregion

        #region 构造函数
        /// <summary>
        /// Only m_visible gets a value other than its default; the three other assignments restate
        /// the defaults the fields already have.
        /// </summary>
        public SignatureCreator()
        {
            m_visible = true;
            m_reason = null;
            m_location = null;
            m_revInfoIsIncluded = false;
        }     
        #endregion
        #region COM自定义方法
                      
        // Only untrusted data (2) is safe: the control is not safe for an untrusted caller (1),
        // such as any web page, to drive signing with the user's certificates.
        public int GetInterfaceSafetyOptions(ref Guid riid, out int pdwSupportedOptions, out int pdwEnabledOptions)
        {
            pdwSupportedOptions = 2;
            pdwEnabledOptions = 2;
            return 0;
        }

        // Enabling safety for untrusted callers fails with E_FAIL.
        public int SetInterfaceSafetyOptions(ref Guid riid, int dwOptionsSetMask, int dwEnabledOptions)
        {
            // Worked cases: mask 1 with enabled 1 gives 1, so the call returns 0x80004005. Mask 2
            // with enabled 2 gives 0 and returns S_OK. Mask 1 with enabled 0, which switches the
            // option off, also returns S_OK.
            return (dwOptionsSetMask & dwEnabledOptions & 1) != 0 ? unchecked((int)0x80004005) : 0;
        }


        /// <summary>
        /// 设置最后一个错误信息
        /// </summary>
        /// <param name="info"></param>
        public void SetLastErrorInfo(string info)
        {
            // Each call overwrites the previous message, so GetLastErrorInfo reports only the
            // latest failure.
            ErrorInfo = info;
            if (DebugInfoLevel == 1)
            {
                // The box is modal: the call blocks until the user closes it, which pauses the
                // signing method that reported the error.
                MessageBox.Show(ErrorInfo, "错误提示", MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
        }
        /// <summary>
        /// Empty until the first error, so a new instance reports an empty string.
        /// </summary>
        private string ErrorInfo = "";

        /// <summary>
        /// 获取最后一个错误信息
        /// </summary>
        /// <returns></returns>
        public string GetLastErrorInfo()
        {
            return ErrorInfo;
        }
        /// <summary>
        /// 设置调试信息级别
        /// </summary>
        /// <param name="level"></param>
        public void SetDebugInfoLevel(int level)
        {
            DebugInfoLevel = level;
        }
        #endregion
        #region 公开功能函数

        /// <summary>
        /// 选择证书
        /// </summary>
        /// <param name="issuersName">指定颁发者</param>
        /// <param name="flags">0: 当只有一个证书时，自动选择证书；1: 弹出证书列表，提示用户选择</param>
        public string SelectCert(string issuersName, int flags)
        {
            // Frees the previous handle and zeroes the field first, so a cancelled selection
            // leaves m_signCertPtr at zero; m_signCertEncode keeps its earlier value.
            if (m_signCertPtr != IntPtr.Zero)
            {
                WeltanoPKICertFreeCert(m_signCertPtr);
                m_signCertPtr = IntPtr.Zero;
            }

            // Same as SelectCertEx, except that the descriptor built in GetCerts searches devices
            // rather than the current user's personal store.
            return GetCerts(issuersName, flags, false);
        }


        /// <summary>
        /// 弹出证书选择框支持多CA
        /// </summary>
        /// <param name="issuersName"></param>
        /// <param name="flags"></param>
        /// <returns></returns>
        public string SelectCertEx(string issuersName, int flags)
        {
            if (m_signCertPtr != IntPtr.Zero)
            {
                WeltanoPKICertFreeCert(m_signCertPtr);
                m_signCertPtr = IntPtr.Zero;
            }

            return GetCerts(issuersName, flags, true);
        }
        /// <summary>
        /// 设置签名证书
        /// </summary>
        /// <param name="certEncode"></param>
        /// <param name="hashAlgo">摘要为null使用证书默认值，不为空使用指定摘要值</param>
        /// <returns>获取证书句柄成功返回true</returns>
        public bool SetSignCert(string certEncode, string hashAlgo, string manifestHashAlgo, string pwd)
        {
            // The fields are stored before the handle is built because GetCertHandleFromEncode
            // reads m_signCertEncode and m_signCertPwd. The two hash algorithm names are kept only
            // for the signing calls.
            this.m_signCertEncode = certEncode;
            this.m_signHashAlgo = hashAlgo;
            this.m_manifestHashAlgo = manifestHashAlgo;
            this.m_signCertPwd = pwd;

            // Overwrites m_signCertPtr with the new handle, or with zero if any step failed; the
            // encoding stays stored either way. An encoding that is not valid Base64 once its
            // header lines are removed throws FormatException out of this method, since nothing
            // here catches it.
            m_signCertPtr = GetCertHandleFromEncode();

            if (m_signCertPtr != IntPtr.Zero)
            {
                return true;
            }

            return false;
        }

        public void SetSignatureLineSealB64(string sealBase64)
        {
            this.m_sealBase64 = sealBase64; 
        }

        public void SetTSAUrl(string url, string user, string pwd, string hashAlgo)
        {
            // The url and hashAlgo values are passed to each PackageDigitalSignature call made
            // after this one.
            this.m_tsaUrl = url;
            this.m_tsaUserName = user;
            this.m_tsaUserPwd = pwd;
            this.m_tsaHashAlgo = hashAlgo;
        }

        /// <summary>
        /// 设置签名原因
        /// </summary>
        /// <param name="reason"></param>
        public void SetReason(string reason)
        {
            this.m_reason = reason;
            // Also written straight into the shared ExternSign instance, so that object holds the
            // reason for every signing call made afterwards.
            m_externSign.Reason = reason;
        }

        /// <summary>
        /// 指定证书吊销列表
        /// </summary>
        /// <param name="signCertCrlUrl">签名证书吊销列表Url</param>
        /// <param name="caCertCrlUrl">签发者吊销列表Url</param>
        public void SetCRLUrl(string signCertCrlUrl, string caCertCrlUrl)
        {
            this.m_signCertCrlUrl = signCertCrlUrl;
            this.m_caCertCrlUrl = caCertCrlUrl;
        }

        /// <summary>
        /// 置证书OCSP响应服务器地址
        /// </summary>
        /// <param name="signCertOcspUrl">签名证书OCSP服务器Url</param>
        /// <param name="caCertOcspUrl">签发者证书OCSP服务器Url</param>
        public void SetOCSPUrl(string signCertOcspUrl, string caCertOcspUrl)
        {
            this.m_signCertOcspUrl = signCertOcspUrl;
            this.m_caCertOcspUrl = caCertOcspUrl;
        }
        /// <summary>
        /// 设置是否保存签发者证书信息
        /// </summary>
        /// <param name="isIncluded"></param>
        public void SetRevInfoIncludeFlag(bool isIncluded)
        {
            this.m_revInfoIsIncluded = isIncluded;
        }

        public void SetSignDocumnet(string path, string pwd)
        {
            this.m_filePath = path;
            this.m_fileAccessPwd = pwd;
        }

        #endregion
        #region 其它转换函数
        internal byte[] StreamToBytes(Stream stream)
        {
            // The buffer is sized from stream.Length, so the stream must support Length. Reading
            // starts at the stream's current position, and the Seek afterwards rewinds it so the
            // same stream can be read again.
            byte[] bytes = new byte[stream.Length];
            stream.Read(bytes, 0, bytes.Length);
            // 设置当前流的位置为流的开始  
            stream.Seek(0, SeekOrigin.Begin);
            return bytes;
        }


        /// <summary>
        /// 弹出证书选择窗口的函数
        /// </summary>
        private string GetCerts(string issuersName, int flags, bool isMultiCA)
        {

            // flags 0 maps to "no"; every other value, negatives included, maps to "default".
            string UIFlag = (flags == 0) ? "no" : "default";

            //NSEL证书选择框
            string selectTypeValue = null;
            // Device case with flags 0 gives { "UIFlag":"no", "Type":"signature",
            // "Method":"device", "Value":"any" }. The store case instead nests a Value object that
            // names the current user's "my" store.
            if (!isMultiCA)
            {
                selectTypeValue =
                "{ "
                + "\"UIFlag\":\"" + UIFlag + "\", "
                + "\"Type\":\"" + "signature" + "\", "
                + "\"Method\":\"" + "device" + "\", "
                + "\"Value\":\"" + "any" + "\" "
                + "}";
            }
            else
            {
                selectTypeValue =
                "{ "
                + "\"UIFlag\":\"" + UIFlag + "\", "
                + "\"Type\":\"" + "signature" + "\", "
                + "\"Method\":\"" + "store" + "\", "
                + "\"Value\":{ "
                + "\"Type\":\"" + "current user" + "\", "
                + "\"Value\":\"" + "my" + "\" "
                + "} "
                + "}";
            }


            // Base filter: only certificates for which both InValidity and CheckPrivKey hold.
            string queryStr = "InValidity='True' && CheckPrivKey='True'";
            if (!string.IsNullOrEmpty(issuersName))//如果提供了证书发布者
            {
                // Each '|'-separated issuer matches on either its CN or its O. count reaches 0
                // only on the last item, which is the one written without a trailing "||".
                string[] AryIss = issuersName.Split('|');
                string QueryIssuer = "";
                int count = AryIss.Length;
                foreach (string str in AryIss)
                {
                    count -= 1;
                    if (count != 0)
                    {
                        QueryIssuer += "IssuerCN~" + "'" + str + "'" + "||";
                        QueryIssuer += "IssuerO~" + "'" + str + "'" + "||";
                    }
                    else
                    {
                        QueryIssuer += "IssuerCN~" + "'" + str + "'" + "||";
                        QueryIssuer += "IssuerO~" + "'" + str + "'";
                    }
                }


                // Example: "CA1|CA2" gives
                // (IssuerCN~'CA1'||IssuerO~'CA1'||IssuerCN~'CA2'||IssuerO~'CA2')&&InValidity='True'
                // && CheckPrivKey='True'.
                queryStr = "(" + QueryIssuer + ")" + "&&" + queryStr;
            }

            byte[] selectTypeArr = System.Text.Encoding.UTF8.GetBytes(selectTypeValue);
            byte[] queryStrArr = System.Text.Encoding.UTF8.GetBytes(queryStr);

            // Cleared before the call because the out argument writes straight into the field.
            m_signCertPtr = IntPtr.Zero;

            int selectCertRet = WeltanoPKISelectCert(selectTypeArr, queryStrArr, out m_signCertPtr);

            if (selectCertRet == 1)
            {
                IntPtr encodePtr = IntPtr.Zero;
                int encodeLen = 0;

                // The text read here is the same form SetSignCert accepts, and the handle stays
                // held in m_signCertPtr. If reading the encoding fails, null is returned while the
                // handle is still held.
                if (1 == WeltanoPKICertGetCertEncode(m_signCertPtr, 3, out encodePtr, out encodeLen))
                {
                    m_signCertEncode = Marshal.PtrToStringAnsi(encodePtr, encodeLen);

                    return m_signCertEncode;
                }

            }

            // Null for a cancelled or failed selection; callers must check for it before signing.
            return null;
        }

        private bool GetCertEncodeFromHandle()
        {
            IntPtr baseCertEncodeBufPtr = IntPtr.Zero;
            int certLen = 0;

            if (1 == WeltanoPKICertGetCertEncode(m_signCertPtr, 3, out baseCertEncodeBufPtr, out certLen))
            {
                m_signCertEncode = Marshal.PtrToStringAnsi(baseCertEncodeBufPtr, certLen);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Builds the signing handle from m_signCertEncode in four steps (decode, copy to unmanaged
        /// memory, create the certificate, attach its key pair). It returns zero as soon as any
        /// step fails.
        /// </summary>
        private IntPtr GetCertHandleFromEncode()
        {
            //证书字符串

            // SelectCert's encoding keeps its header lines; only the Base64 between them is decoded.
            byte[] certBytes = Convert.FromBase64String(System.Text.RegularExpressions.Regex.Replace(m_signCertEncode, "-----[^-]*-----", ""));


            IntPtr signCertdata = Marshal.AllocHGlobal(certBytes.Length);
            if (signCertdata == IntPtr.Zero)
            {
                return IntPtr.Zero;
            }
            Marshal.Copy(certBytes, 0, signCertdata, certBytes.Length);

            IntPtr signCertPtr = WeltanoPKICertNewCert(signCertdata, certBytes.Length);
            if (signCertPtr == IntPtr.Zero)
            {
                return IntPtr.Zero;
            }

            // The password is sent as bytes in the system default ANSI code page, or as a null
            // pointer when none was given.
            IntPtr keyPair = WeltanoPKICertGetCertKeyPair(signCertPtr, 268435456, 2,
                string.IsNullOrEmpty(m_signCertPwd) ? null : Encoding.Default.GetBytes(m_signCertPwd));
            if (keyPair == IntPtr.Zero)
            {
                return IntPtr.Zero;
            }

            int ret = WeltanoPKICertSetCertKeyPair(signCertPtr, keyPair);
            if (ret != 1)
            {
                return IntPtr.Zero;
            }

            return signCertPtr;
        }
        #endregion


        /// <summary>
        /// 获取证书链
        /// </summary>
        /// <param name="cert"></param>
        /// <returns></returns>
        private X509Certificate2[] GetCertChain(X509Certificate2 cert)
        {
            // Fallback result, an array holding only the given certificate. It is returned when
            // the chain cannot be built or when building throws.
            X509Certificate2[] certChain = new X509Certificate2[1];
            certChain[0] = cert;



            try
            {
                //获取证书链
                X509Chain ch = new X509Chain(false);
                // Revocation is not checked, so building needs no CRL or OCSP lookups and a
                // revoked certificate does not fail the build.
                ch.ChainPolicy.RevocationFlag = X509RevocationFlag.EndCertificateOnly;
                ch.ChainPolicy.RevocationMode = X509RevocationMode.NoCheck;
                ch.ChainPolicy.VerificationFlags = X509VerificationFlags.NoFlag;
                if (!ch.Build(cert)) //如果构建证书链失败，够着是自签证书
                {
                    return certChain;
                }

                //获取证书链中的所有证书
                X509ChainElementCollection chElements = ch.ChainElements;
                // ChainElements runs from the given certificate up towards the root, so
                // retChain[0] is the element for cert itself.
                int chainCount = chElements.Count;
                X509Certificate2[] retChain = new X509Certificate2[chainCount];
                for (int i = 0; i < chainCount; i++)
                {
                    X509ChainElement chElement = chElements[i];
                    retChain[i] = chElement.Certificate;
                }
                return retChain;
            }
            catch (Exception) //获取失败，证书无证书链？
            {

            }

            return certChain;
        }


    }
}
