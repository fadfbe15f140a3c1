using System;
using System.IO;
using System.IO.Packaging;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Xml.XPath;
using System.Security.Cryptography;

namespace ValteVex
{
    /// <summary>
    /// COM-visible class registered under the fixed CLSID and ProgID above. Changing either breaks
    /// existing registrations and callers. ClassInterfaceType.None means callers bind only through
    /// ISignatureVerifier.
    /// </summary>
    [Guid("202C42C3-7BC7-4C0D-8AB0-7BC922ECBA71")]
    [ProgId("EvbeTor.SignatureVerifier")]
    [ClassInterface(ClassInterfaceType.None)]
    public partial class SignatureVerifier : ISignatureVerifier
    {
        #region 常量

        /// <summary>
        /// 成功
        /// </summary>
        private const int ERRCODE_SUCCEEDED = 0;

        /// <summary>
        /// 失败
        /// </summary>
        private const int ERRCODE_FAILED = -1;

        /// <summary>
        /// 未找到
        /// </summary>
        private const int ERRCODE_NOTFOUND = -2;

        /// <summary>
        /// 参数错误
        /// </summary>
        private const int ERRCODE_ERRARGUMENT = -3;

        /// <summary>
        /// Per-document input fields (path, bytes, password) are kept apart from the per-signature
        /// result fields below, which Reset and ResetStatus clear.
        /// </summary>
        private string m_filePath;
        private byte[] m_fileBytes;
        private string m_fileAccessPwd;
        private string m_signCertEncode;
        private string m_hashAlgo;
        private bool m_hasTimeStamp;
        private bool m_timeStampValid;
        private string m_timeStampToken;
        private DateTime? m_timeStampTime;
        private bool m_hasRevokeInfo;
        private int m_revokeStatus;

        /// <summary>
        /// 获取系统中所有设备
        /// </summary>
        /// <param name="type">设备类型</param>
        /// <param name="flag">操作方式：0--枚举出所有已安装的设备，1--枚举所有当前可用的设备。usb口的证书可用性跟插拔有关！</param>
        /// <returns></returns>
        [DllImport("NETCA_CRYPTO.dll", CharSet = CharSet.Unicode)]
        private static extern IntPtr NetcaPKICryptoGetAllDevices(int type, int flag);

        /// <summary>
        /// 从集合中获取指定设备
        /// </summary>
        /// <param name="hDeviceSet">设备集句柄，NetcaPKICryptoGetAllDevices获取</param>
        /// <param name="index">设备在集合中的索引</param>
        /// <returns></returns>
        [DllImport("NETCA_CRYPTO.dll", CharSet = CharSet.Unicode)]
        private static extern IntPtr NetcaPKICryptoGetDevice(IntPtr hDeviceSet, int index);

        /// <summary>
        /// 获取设备集中的设备数量
        /// </summary>
        /// <param name="hDeviceSet">设备集句柄，通过NetcaPKICryptoGetAllDevices获取</param>
        /// <returns>返回设备数量</returns>
        [DllImport("NETCA_CRYPTO.dll", CharSet = CharSet.Unicode)]
        private static extern int NetcaPKICryptoGetDeviceCount(IntPtr hDeviceSet);

        /// <summary>
        /// 释放设备集句柄
        /// 调用此函数将释放掉由 NetcaPKICryptoGetAllDevices 函数获取的设备集句柄，
        /// 此函数会调用 NetcaPKICryptoFreeDevice 函数释放掉设备集中的设备的句柄。
        /// </summary>
        /// <param name="hDeviceSet">设备集句柄</param>
        /// <returns>成功返回 1，失败返回 -1</returns>
        [DllImport("NETCA_CRYPTO.dll", CharSet = CharSet.Unicode)]
        private static extern int NetcaPKICryptoFreeDevices(IntPtr hDeviceSet);

        /// <summary>
        /// 释放设备句柄
        /// </summary>
        /// <param name="hDevice">设备句柄</param>
        /// <returns>成功返回 1，失败返回 -1</returns>
        [DllImport("NETCA_CRYPTO.dll", CharSet = CharSet.Unicode)]
        private static extern int NetcaPKICryptoFreeDevice(IntPtr hDevice);

        /// <summary>
        /// 获取设备类型
        /// </summary>
        /// <param name="hDevice">设备句柄，通过NetcaPKICryptoFindDevice或NetcaPKICryptoGetDevice或NetcaPKICryptoGetKeyPairDevice获取</param>
        /// <returns>返回设备类型，失败返回-1</returns>
        [DllImport("NETCA_CRYPTO.dll", CharSet = CharSet.Unicode)]
        private static extern int NetcaPKICryptoGetType(IntPtr hDevice);

        /// <summary>
        /// 获取设备序列号
        /// </summary>
        /// <param name="hDevice">设备句柄，通过NetcaPKICryptoFindDevice或NetcaPKICryptoGetDevice或NetcaPKICryptoGetKeyPairDevice获取</param>
        /// <param name="sn">设备序列号</param>
        /// <returns>成功返回 1，失败返回 -1</returns>
        [DllImport("NETCA_CRYPTO.dll", CharSet = CharSet.Unicode)]
        private static extern int NetcaPKICryptoGetSerialNumber(IntPtr hDevice, out IntPtr sn);

        /// <summary>
        /// 查询指定证书或密钥对的安装设备。
        /// </summary>
        /// <param name="type">设备类型：
	    /// 常量 [描述] <br />
        /// NETCA_DT_ALL [-1] 所有  <br />
        /// NETCA_DT_SOFT [0] 软设备  <br />
        /// NETCA_DT_SK [1] SmartKey设备  <br />
        /// NETCA_DT_IC [2] IC卡设备  <br />
        /// NETCA_DT_USB [4] USBKey设备  <br />
        /// NETCA_DT_SK_5110 [5] 华大SmartKey设备 <br />
        /// NETCA_DT_TEE [6] TEE软设备 <br />
        /// </param>
        /// <param name="sn">设备序列号</param>
        /// <param name="flag">操作方式：
	    /// 常量 [值] [描述]  <br />
	    /// NETCA_FK_CERT	    0  未知序列号、密钥对标签，指针为空；情况，检查证书上是否扩展中包含序列号和标签信息。  <br />
	    /// NETCA_FK_KEYPAIR	1  未知序列号、密钥对标签，指针为空。  <br />
	    /// NETCA_FK_CERT_SN	2  已知序列号，检查证书上是否扩展中包含序列号和标签信息。  <br />
	    /// NETCA_FK_KEYPAIR_SN	3  已知序列号。  <br /></param>
        /// <param name="hDevice">输出参数，设备句柄</param>
        /// <returns></returns>
        [DllImport("NETCA_CRYPTO.dll", CharSet = CharSet.Unicode)]
        private static extern int NetcaPKICryptoFindDevice(int type, [MarshalAs(UnmanagedType.LPArray)] byte[] sn, int flag, out IntPtr hDevice);

        /// <summary>
        /// 查找密钥对
        /// </summary>
        /// <param name="devType">设备类型：
	    /// 常量 [描述] <br />
        /// NETCA_DT_ALL [-1] 所有  <br />
        /// NETCA_DT_SOFT [0] 软设备  <br />
        /// NETCA_DT_SK [1] SmartKey设备  <br />
        /// NETCA_DT_IC [2] IC卡设备  <br />
        /// NETCA_DT_USB [4] USBKey设备  <br />
        /// NETCA_DT_SK_5110 [5] 华大SmartKey设备 <br />
        /// NETCA_DT_TEE [6] TEE软设备 <br />
        /// </param>
        /// <param name="sn">设备序列号</param>
        /// <param name="flag">操作方式：
	    /// 常量 [值] [描述]  <br />
	    /// NETCA_FK_CERT	    0  未知序列号、密钥对标签，指针为空；情况，检查证书上是否扩展中包含序列号和标签信息。  <br />
	    /// NETCA_FK_KEYPAIR	1  未知序列号、密钥对标签，指针为空。  <br />
	    /// NETCA_FK_CERT_SN	2  已知序列号，检查证书上是否扩展中包含序列号和标签信息。  <br />
	    /// NETCA_FK_KEYPAIR_SN	3  已知序列号。  <br /></param>
        /// <param name="pwd">设备口令</param>
        /// <param name="keyPairType">密钥对类型：
	    /// 常量 [描述] <br />
        /// NETCA_KP_SIGNATURE [1] 签名密钥对  <br />
        /// NETCA_KP_KEYEXCHANGE [2] 加密密钥对  <br />
        /// NETCA_KP_SIGNATURE_ECB [7] SM2签名算法密钥对  <br />
        /// NETCA_KP_ENCIPHER_ECB [8] SM2加密算法密钥对  <br />
        /// NETCA_KP_SIGN_ID_BLOCK [9] SM2签名id范围块数据  <br />
        /// NETCA_KP_ENCIPHER_ID_BLOCK [0] SM2加密id范围块数据  <br />
        /// </param>
        /// <param name="keyLabel">密钥对标签</param>
        /// <param name="keyPair">密钥对</param>
        /// <returns></returns>
        [DllImport("NETCA_CRYPTO.dll", CharSet = CharSet.Unicode)]
        private static extern int NetcaPKICryptoFindKeypairEx(int devType, [MarshalAs(UnmanagedType.LPArray)] byte[] sn, int flag, [MarshalAs(UnmanagedType.LPArray)] byte[] pwd, int keyPairType, [MarshalAs(UnmanagedType.LPArray)] byte[] keyLabel, out IntPtr keyPair);

        /// <summary>
        /// 通过证书和密钥对选项获取密钥对
        /// </summary>
        /// <param name="cert">指向证书句柄的指针</param>
        /// <param name="flag">
        /// 0--软、USB-KEY、智能卡等通用设备<br />
        /// 1--xt_sk设备
        /// </param>
        /// <param name="purpose">
        /// 常量 [描述] <br />
        /// NETCA_KP_SIGNATURE [签名密钥对 1] <br />
        /// NETCA_KP_KEYEXCHANGE [加密密钥对 2] 仅国密支持<br />
        /// NETCA_KP_SIGNATURE_ECB [SM2签名算法密钥对 7] 仅国密支持<br />
        /// NETCA_KP_ENCIPHER_ECB [SM2加密算法密钥对 8] 仅国密支持<br />
        /// NETCA_KP_SIGN_ID_BLOCK [SM2签名id范围块数据 9] 仅国密支持<br />
        /// NETCA_KP_ENCIPHER_ID_BLOCK [SM2加密id范围块数据 0] 仅国密支持<br />
        /// </param>
        /// <param name="pwd">密钥对口令，当证书类型为 NETCA_KP_SIGNATURE_ECB 和 NETCA_KP_ENCIPHER_ECB，口令由 2 个证书结构中的短句指针组成</param>
        /// <returns></returns>
        [DllImport("NETCA_CRYPTO.dll", CharSet = CharSet.Unicode)]
        private static extern IntPtr NetcaPKICertGetCertKeyPair(IntPtr cert, int flag, int purpose, [MarshalAs(UnmanagedType.LPArray)] byte[] pwd);

        /// <summary>
        /// 通过证书指定设备口令
        /// </summary>
        /// <param name="cert">指向证书句柄的指针</param>
        /// <param name="keyPair">通过 NetcaPKICryptoFindKeypair 获取的密钥对句柄</param>
        /// <returns></returns>
        [DllImport("NETCA_CRYPTO.dll", CharSet = CharSet.Unicode)]
        private static extern int NetcaPKICertSetCertKeyPair(IntPtr cert, IntPtr keyPair);

        /// <summary>
        /// 将证书对象转换成微软证书上下文
        /// </summary>
        /// <param name="cert">证书句柄</param>
        /// <returns></returns>
        [DllImport("NETCA_CRYPTO.dll", CharSet = CharSet.Unicode)]
        private static extern IntPtr NetcaPKICertToMsCertContext(IntPtr cert);

        /// <summary>
        /// 获取证书域中的字符串信息
        /// </summary>
        /// <param name="hCert">证书句柄</param>
        /// <param name="attrId">证书字段，可以参考PKICrypto.h中关于NETCA_CERT_ATTR的定义和VC语言开发平台目录下的“Netca PKI开发平台、接口库使用手册.pdf”</param>
        /// <param name="value">获得的string类型字符串(记住使用NetcaPKICryptoFreeMemory释放)</param>
        /// <returns>成功返回 1，失败返回 -1</returns>
        [DllImport("NETCA_CRYPTO.dll", CharSet = CharSet.Unicode)]
        internal static extern int NetcaPKICertGetCertStringAttribute(IntPtr hCert, int attrId, out IntPtr value);

        /// <summary>
        /// 取证书域中的整数类型信息
        /// </summary>
        /// <param name="hCert">证书句柄</param>
        /// <param name="attrId">证书字段，可以参考PKICrypto.h中关于NETCA_CERT_ATTR的定义和VC语言开发平台目录下的“Netca PKI开发平台、接口库使用手册.pdf”</param>
        /// <param name="value">获得的整数类型信息</param>
        /// <returns>成功返回 1，失败返回 -1</returns>
        [DllImport("NETCA_CRYPTO.dll", CharSet = CharSet.Unicode)]
        internal static extern int NetcaPKICertGetCertIntegerAttribute(IntPtr hCert, int attrId, out int value);

        /// <summary>
        /// 取证书缺省编码
        /// </summary>
        /// <param name="cert">证书句柄</param>
        /// <param name="flag">证书编码格式 <br />
        /// 常量	[描述]    <br />
        /// NETCA_CE_BASE64	             3	带头标识的 BASE64 编码的证书  <br />
        /// NETCA_CE_BASE64_NOCONTENT    4	去掉头标识的 BASE64 编码的证书
        /// </param>
        /// <param name="buf">输出参数，证书编码缓冲区地址</param>
        /// <param name="pbuflen">输出参数，证书编码长度</param>
        /// <returns>成功返回1，失败返回-1</returns>
        [DllImport("NETCA_CRYPTO.dll", CharSet = CharSet.Unicode)]
        internal static extern int NetcaPKICertGetCertEncode(IntPtr cert, int flag, out IntPtr buf, out int pbuflen);

        /// <summary>
        /// 根据选择框条件选择证书
        /// </summary>
        /// <param name="type">选择框类型：
        /// SIGN_CERT_SELECT      分发签名证书列表  <br />
        /// ENCRYPT_CERT_SELECT   分发加密证书列表  <br />
        /// CA_CERT_SELECT        分发 CA 证书列表  <br />
        /// </param>
        /// <param name="expr">过滤条件表达式(示例：subject.CN like "%NETCA%")</param>
        /// <param name="pCert">指向证书实例的指针</param>
        /// <returns>MessageBox返回点击的按钮序号</returns>
        [DllImport("NETCA_CRYPTO.dll", CharSet = CharSet.Unicode)]
        private static extern int NetcaPKISelectCert([MarshalAs(UnmanagedType.LPArray)] byte[] type, [MarshalAs(UnmanagedType.LPArray)] byte[] expr, out IntPtr pCert);

        /// <summary>
        /// 解析证书
        /// </summary>
        /// <param name="data">证书 Base64 编码字符串或证书存取路径</param>
        /// <param name="len">Base64 证书长度，或证书存取路径名长度，PKI 会根据证书类型自动识别</param>
        /// <returns>返回证书句柄，错误返回 NULL</returns>
        [DllImport("NETCA_CRYPTO.dll", CharSet = CharSet.Unicode)]
        private static extern IntPtr NetcaPKICertNewCert(IntPtr data, int len);

        /// <summary>
        /// 释放证书句柄
        /// </summary>
        /// <param name="cert">证书句柄</param>
        /// <returns>成功返回1，失败返回-1</returns>
        [DllImport("NETCA_CRYPTO.dll", CharSet = CharSet.Unicode)]
        private static extern int NetcaPKICertFreeCert(IntPtr cert);


        /// <summary>
        /// 释放内存
        /// </summary>
        /// <param name="mem">内存地址</param>
        [DllImport("NETCA_CRYPTO.dll", CharSet = CharSet.Unicode)]
        private static extern void NetcaPKICryptoFreeMemory(IntPtr mem);

        /// <summary>
        /// 解析一个 crl 对象。
        /// </summary>
        /// <param name="data">CRL 数据缓冲区</param>
        /// <param name="datalen">CRL 数据缓冲区长度</param>
        /// <param name="errctx">错误返回上下文，为空时错误信息会显示在对话框中</param>
        /// <returns>crl 对象，出现错误时返回空 (NULL)，当错误返回上下文 (errctx) 为空时会弹出一个错误对话框显示错误信息。</returns>
        [DllImport("NETCA_CRYPTO.dll", CharSet = CharSet.Unicode)]
        private static extern IntPtr netca_crl_new(IntPtr data, long datalen, IntPtr errctx);

        /// <summary>
        /// 释放 crl 对象
        /// </summary>
        /// <param name="crl">crl 对象指针</param>
        [DllImport("NETCA_CRYPTO.dll", CharSet = CharSet.Unicode)]
        private static extern void netca_crl_free(IntPtr crl);

        /// <summary>
        /// 获取CRL签发时间。
        /// </summary>
        /// <param name="crl">CRL对象句柄</param>
        /// <returns>CRL的签发时间</returns>
        [DllImport("NETCA_CRYPTO.dll", CharSet = CharSet.Unicode)]
        private static extern IntPtr netca_crl_getthisupdate(IntPtr crl);

        /// <summary>
        /// 获取CRL下次更新时间。
        /// </summary>
        /// <param name="crl">CRL对象句柄</param>
        /// <returns>CRL的下次更新时间</returns>
        [DllImport("NETCA_CRYPTO.dll", CharSet = CharSet.Unicode)]
        private static extern IntPtr netca_crl_getnextupdate(IntPtr crl);

        /// <summary>
        /// 将日历信息转换成 ns，比如 2010 1 7 0 1 0 0 转为 20100107000100000000000
        /// </summary>
        /// <param name="time">日历时间对象指针</param>
        /// <returns>纳秒</returns>
        [DllImport("NETCA_UTIL.dll", CharSet = CharSet.Unicode)]
        private static extern long netca_time_getns(IntPtr time);

        /// <summary>
        /// 获取秒
        /// </summary>
        /// <param name="time">日历时间对象指针</param>
        /// <returns>秒</returns>
        [DllImport("NETCA_UTIL.dll", CharSet = CharSet.Unicode)]
        private static extern int netca_time_getsecond(IntPtr time);

        /// <summary>
        /// 获取分
        /// </summary>
        /// <param name="time">日历时间对象指针</param>
        /// <returns>分</returns>
        [DllImport("NETCA_UTIL.dll", CharSet = CharSet.Unicode)]
        private static extern int netca_time_getminute(IntPtr time);

        /// <summary>
        /// 获取时
        /// </summary>
        /// <param name="time">日历时间对象指针</param>
        /// <returns>时</returns>
        [DllImport("NETCA_UTIL.dll", CharSet = CharSet.Unicode)]
        private static extern int netca_time_gethour(IntPtr time);

        /// <summary>
        /// 获取日
        /// </summary>
        /// <param name="time">日历时间对象指针</param>
        /// <returns>日</returns>
        [DllImport("NETCA_UTIL.dll", CharSet = CharSet.Unicode)]
        private static extern int netca_time_getday(IntPtr time);

        /// <summary>
        /// 获取月
        /// </summary>
        /// <param name="time">日历时间对象指针</param>
        /// <returns>月</returns>
        [DllImport("NETCA_UTIL.dll", CharSet = CharSet.Unicode)]
        private static extern int netca_time_getmonth(IntPtr time);

        /// <summary>
        /// 获取年
        /// </summary>
        /// <param name="time">日历时间对象指针</param>
        /// <returns>年</returns>
        [DllImport("NETCA_UTIL.dll", CharSet = CharSet.Unicode)]
        private static extern int netca_time_getyear(IntPtr time);

        /// <summary>
        /// 创建一个证书验证对象
        /// </summary>
        /// <returns>证书验证对象指针</returns>
        [DllImport("NETCA_CRYPTO.dll", CharSet = CharSet.Unicode)]
        private static extern IntPtr NetcaPKICertNewVerify();

        /// <summary>
        /// 释放证书验证对象
        /// </summary>
        /// <param name="hCertVerify">证书验证对象指针</param>
        /// <returns>	执行成功返回 1，失败返回 -1</returns>
        [DllImport("NETCA_CRYPTO.dll", CharSet = CharSet.Unicode)]
        private static extern int NetcaPKICertFreeVerify(IntPtr hCertVerify);

        /// <summary>
        /// 设置证书验证选项
        /// </summary>
        /// <param name="hCertVerify">证书验证对象</param>
        /// <param name="option">验证选项</param>
        /// <returns></returns>
        [DllImport("NETCA_CRYPTO.dll", CharSet = CharSet.Unicode)]
        private static extern int NetcaPKICertVerifySetOption(IntPtr hCertVerify, int option);

        /// <summary>
        /// 设置证书验证时间
        /// </summary>
        /// <param name="hCertVerify">证书验证对象</param>
        /// <param name="verifyTime">验证时间</param>
        /// <returns>设置成功返回1，失败返回-1</returns>
        [DllImport("NETCA_CRYPTO.dll", CharSet = CharSet.Unicode)]
        private static extern int NetcaPKICertVerifySetVerifyTime(IntPtr hCertVerify, [MarshalAs(UnmanagedType.LPArray)] byte[] verifyTime);

        /// <summary>
        /// 添加验证所需的CRL
        /// </summary>
        /// <param name="hCertVerify">证书验证对象</param>
        /// <param name="crl">Der格式的公钥证书CRL</param>
        /// <param name="crlLen">Der格式的公钥证书CRL长度</param>
        /// <returns>成功返回 1，失败返回 -1</returns>
        [DllImport("NETCA_CRYPTO.dll", CharSet = CharSet.Unicode)]
        private static extern int NetcaPKICertVerifyAddCRL(IntPtr hCertVerify, IntPtr crl, int crlLen);

        /// <summary>
        /// 添加验证所需的 OCSP 应答
        /// </summary>
        /// <param name="hCertVerify">证书验证对象</param>
        /// <param name="vaCert">验证 OCSP 响应签名的证书。（同时支持RSA、SM2）</param>
        /// <param name="ocsp">Der格式的 OCSP 应答</param>
        /// <param name="ocspLen">Der格式的 OCSP 应答长度</param>
        /// <returns>成功返回 1，失败返回 -1</returns>
        [DllImport("NETCA_CRYPTO.dll", CharSet = CharSet.Unicode)]
        private static extern int NetcaPKICertVerifyAddOCSP(IntPtr hCertVerify, IntPtr vaCert, IntPtr ocsp, int ocspLen);

        /// <summary>
        /// 校验证书
        /// </summary>
        /// <param name="hCertVerify">证书验证对象</param>
        /// <param name="cert">需要校验的证书，如果是RSA证书用NetcaPKICertNewCert获取，如果是SM2证书用NetcaPKICryptoFindCert从密钥对上获取</param>
        /// <param name="status">返回验证状态  <br />
        /// 常量 [值] [描述] <br />
        /// NETCA_VS_INIT [0]  表示初始 <br />
        /// NETCA_VS_GOOD [1]  表示正常 <br />
        /// NETCA_VS_NOCHECK [2]  表示没有校验 <br />
        /// NETCA_VS_INVALID_INTERVAL [3]  表示证书过期 <br />
        /// NETCA_VS_REVOKED [4]  表示证书被吊销 <br />
        /// NETCA_VS_NOTRUST [5]  表示没有相权威机构的证书链 <br />
        /// NETCA_VS_OTHERERR [6]  表示验证失败 <br />
        /// NETCA_VS_UNKNOWN [7]  表示没有校验 <br />
        /// </param>
        /// <param name="info">验证通过后返回的证书路径</param>
        /// <returns>发生错误返回负数，成功返回0。详细的返回码定义请参考PKICrypto.h文件。所有参数检查的返回错误码请参考返回码定义中的“错误码宏定义”部分(NETCA_PKI_ERR_NULL_POINTER等)，证书验证过程出现的返回错误码请参考“证书验证返回值”部分(如NETCA_E_CERT_OTHER_ERR等)</returns>
        [DllImport("NETCA_CRYPTO.dll", CharSet = CharSet.Unicode)]
        private static extern int NetcaPKICertVerify(IntPtr hCertVerify, IntPtr cert, out int status, out IntPtr info);

        /// <summary>
        /// 取证书的证书路径
        /// </summary>
        /// <param name="cert">证书句柄</param>
        /// <param name="certpath">证书路径列表，使用完毕后需要用NetcaPKICryptoFreeMemory来释放</param>
        /// <param name="count">证书路径数目</param>
        /// <returns>成功返回1，失败返回 -1</returns>
        [DllImport("NETCA_CRYPTO.dll", CharSet = CharSet.Unicode)]
        private static extern int NetcaPKICertGetCertPath(IntPtr cert, ref IntPtr certpath, ref int count);

        /// <summary>
        /// 证书验证时添加已执行的根证书
        /// </summary>
        /// <param name="hCertVerify">证书验证对象</param>
        /// <param name="cert">证书句柄</param>
        /// <returns>执行成功返回 1，失败返回 -1</returns>
        [DllImport("NETCA_CRYPTO.dll", CharSet = CharSet.Unicode)]
        private static extern int NetcaPKICertVerifyAddRootCert(IntPtr hCertVerify, IntPtr cert);

        /// <summary>
        /// 证书验证时添加已执行的证书链中的中间证书
        /// </summary>
        /// <param name="hCertVerify">证书验证对象</param>
        /// <param name="cert">证书句柄</param>
        /// <returns>执行成功返回 1，失败返回 -1</returns>
        [DllImport("NETCA_CRYPTO.dll", CharSet = CharSet.Unicode)]
        private static extern int NetcaPKICertVerifyAddCACert(IntPtr hCertVerify, IntPtr cert);

        /// <summary>
        /// 创建签名数据对象
        /// </summary>
        /// <param name="sign">是否增加签名属性:  <br />
        /// 值 [描述] <br />
        /// 0 可以添加签名证书  <br />
        /// 1 添加签名属性  <br />
        /// </param>
        /// <returns>签名数据对象</returns>
        [DllImport("NETCA_CRYPTO.dll", CharSet = CharSet.Unicode)]
        private static extern IntPtr NetcaPKIMsgNewSignedData(int sign);

        /// <summary>
        /// 释放签名数据对象
        /// </summary>
        /// <param name="hSignedData">签名数据对象句柄</param>
        /// <returns>成功返回 1，失败返回 -1</returns>
        [DllImport("NETCA_CRYPTO.dll", CharSet = CharSet.Unicode)]
        private static extern int NetcaPKIMsgFreeSignedData(IntPtr hSignedData);

        /// <summary>
        /// 设置获取签名数据属性值
        /// </summary>
        /// <param name="hSignedData">签名数据对象句柄</param>
        /// <param name="atrrId">属性 ID 见其他说明头文件<br />
        /// 常量（PKI_ATTR） 值 [描述]<br />
        /// NETCA_PKA_INVALID -1    无效属性<br />
        /// 1 摘要算法相关属性 <br />
        /// 2 支持扩展性算法<br />
        /// 3 divdata 模块属性<br />
        /// 4 证书任选属性<br />
        /// NETCA_PKA_SIGN_DATE 5   签名时间属性，取值<br />
        /// 0：签名时带签名时间<br />
        /// 1：签名时不带签名时间<br />
        /// 2~：签名时带签名时间属性<br />
        /// NETCA_PKA_SIGN_MDETHOD 6   摘要算法属性<br />
        /// 0：PKCS#1(sha1)<br />
        /// 1：PKCS#1(md5)<br />
        /// 2~:SHA1<br />
        /// 3：SHA224(国密版本未集成摘要算法SHA224)<br />
        /// 4：SHA256<br />
        /// 5：SHA384<br />
        /// 6：SHA512<br />
        /// 7:SM3 <br />
        /// 13 验证签名时将 base64 签名进行分行<br />
        /// NETCA_PKA_VERIFY_TRACE 14  是否使用证书进行验证 <br />
        /// 1 不校验证书  <br />
        /// 其他  2 校验证书<br />
        /// NETCA_PKA_INCLUDE_CERT 20  强制带证书属性<br />
        /// 0     不带证书<br />
        /// 1     带证书<br />
        /// NETCA_PKA_TIMESTAMP 15  表示时间戳对签名者信任的 CA 证书的时间戳属性验证；这种属性，在验证签名的时候使用。暂时不支持这种属性，验证时按照 14 的类型属性处理<br />
        /// 1 不校验证书<br />
        /// 其他 2 校验证书<br />
        /// NETCA_PKA_SIGNATURE 16 表示时间戳的签名数据进行验证；目前该属性为默认 <br />
        /// NETCA_PKA_USECERT 41  参数表示验证签名的时候是否根据签名内容中的 certificates 验证签名<br />
        /// 0      不根据<br />
        /// 1      根据<br />
        /// NETCA_PKA_MESSAGEDIGEST 54     对要验证的明文数据指定为 MessageDigest<br />
        /// 1      指定<br />
        /// 0      默认，不指定<br />
        /// NETCA_PKA_DET_SIZE 57        验证摘要算法属性<br />
        /// 0      保持默认验证算法属性<br />
        /// 其他   验证传入的数据的时候按照验证的摘要算法属性<br />
        /// NETCA_PKA_NOT_VERIFY_TIMESTAMPED 62 表示是否验证签名属性里面的 timestamp 属性<br />
        /// 0：验证 timestamp<br />
        /// 1：不验证<br />
        /// NETCA_PKA_VERIFY_CONFIRMED 63 验证签名属性里的证书确认属性<br />
        /// 1：不校验<br />
        /// 2：校验<br />
        /// <br />NETCA_PKA_SHA384 72 SM2签名使用 SHA384 算法  <br />
        /// 0:使用 SM3；1:使用 SHA384 <br />
        /// NETCA_PKA_SHA512 73 SM2签名使用 SHA512 算法 <br />
        /// 0: 使用 SM3；1:使用 SHA512  <br />
        /// NETCA_PKA_OCSP 84 验证签名属性里 OCSP 是否有效 <br />
        /// 0:验证；1:校验 <br /></param>
        /// <param name="index">给类型为 PEPKAT_SIGN_CERT 或 PEPKAT_USER_CERT 的属性用，表示从属性中索引中的第几个签名者</param>
        /// <param name="value">要设置的属性值</param>
        /// <returns>成功返回 1，失败返回 -1</returns>
        [DllImport("NETCA_CRYPTO.dll", CharSet = CharSet.Unicode)]
        private static extern int NetcaPKIMsgSignedDataSetIntegerAttribute(IntPtr hSignedData, int atrrId, int index, int value);

        /// <summary>
        /// 获取签名数据属性值
        /// </summary>
        /// <param name="hSignedData">签名数据对象句柄</param>
        /// <param name="atrrId">属性 ID 见其他说明头文件<br />
        /// 常量（PKI_ATTR） 值 [描述]<br />
        /// NETCA_PKA_INVALID -1    无效属性<br />
        /// 1 摘要算法相关属性 <br />
        /// 2 支持扩展性算法<br />
        /// 3 divdata 模块属性<br />
        /// 4 证书任选属性<br />
        /// NETCA_PKA_SIGN_DATE 5   签名时间属性，取值<br />
        /// 0：签名时带签名时间<br />
        /// 1：签名时不带签名时间<br />
        /// 2~：签名时带签名时间属性<br />
        /// NETCA_PKA_SIGN_MDETHOD 6   摘要算法属性<br />
        /// 0：PKCS#1(sha1)<br />
        /// 1：PKCS#1(md5)<br />
        /// 2~:SHA1<br />
        /// 3：SHA224(国密版本未集成摘要算法SHA224)<br />
        /// 4：SHA256<br />
        /// 5：SHA384<br />
        /// 6：SHA512<br />
        /// 7:SM3 <br />
        /// 13 验证签名时将 base64 签名进行分行<br />
        /// NETCA_PKA_VERIFY_TRACE 14  是否使用证书进行验证 <br />
        /// 1 不校验证书  <br />
        /// 其他  2 校验证书<br />
        /// NETCA_PKA_INCLUDE_CERT 20  强制带证书属性<br />
        /// 0     不带证书<br />
        /// 1     带证书<br />
        /// NETCA_PKA_TIMESTAMP 15  表示时间戳对签名者信任的 CA 证书的时间戳属性验证；这种属性，在验证签名的时候使用。暂时不支持这种属性，验证时按照 14 的类型属性处理<br />
        /// 1 不校验证书<br />
        /// 其他 2 校验证书<br />
        /// NETCA_PKA_SIGNATURE 16 表示时间戳的签名数据进行验证；目前该属性为默认 <br />
        /// NETCA_PKA_USECERT 41  参数表示验证签名的时候是否根据签名内容中的 certificates 验证签名<br />
        /// 0      不根据<br />
        /// 1      根据<br />
        /// NETCA_PKA_MESSAGEDIGEST 54     对要验证的明文数据指定为 MessageDigest<br />
        /// 1      指定<br />
        /// 0      默认，不指定<br />
        /// NETCA_PKA_DET_SIZE 57        验证摘要算法属性<br />
        /// 0      保持默认验证算法属性<br />
        /// 其他   验证传入的数据的时候按照验证的摘要算法属性<br />
        /// NETCA_PKA_NOT_VERIFY_TIMESTAMPED 62 表示是否验证签名属性里面的 timestamp 属性<br />
        /// 0：验证 timestamp<br />
        /// 1：不验证<br />
        /// NETCA_PKA_VERIFY_CONFIRMED 63 验证签名属性里的证书确认属性<br />
        /// 1：不校验<br />
        /// 2：校验<br />
        /// <br />NETCA_PKA_SHA384 72 SM2签名使用 SHA384 算法  <br />
        /// 0:使用 SM3；1:使用 SHA384 <br />
        /// NETCA_PKA_SHA512 73 SM2签名使用 SHA512 算法 <br />
        /// 0: 使用 SM3；1:使用 SHA512  <br />
        /// NETCA_PKA_OCSP 84 验证签名属性里 OCSP 是否有效 <br />
        /// 0:验证；1:校验 <br /></param>
        /// <param name="index">给类型为 PEPKAT_SIGN_CERT 或 PEPKAT_USER_CERT 的属性用，表示从属性中索引中的第几个签名者</param>
        /// <param name="value">获取的属性</param>
        /// <returns>成功返回1，失败返回 -1</returns>
        [DllImport("NETCA_CRYPTO.dll", CharSet = CharSet.Unicode)]
        private static extern int NetcaPKIMsgSignedDataGetIntegerAttribute(IntPtr hSignedData, int atrrId, int index, out int value);

        /// <summary>
        /// 开始PKCS7 DetachedSignature签名验证
        /// </summary>
        /// <param name="hSignedData">签名数据对象句柄</param>
        /// <param name="sign">PKCS7 Base64签名原文</param>
        /// <param name="signlen">原文长度</param>
        /// <returns>成功返回 1，失败返回 -1</returns>
        [DllImport("NETCA_CRYPTO.dll", CharSet = CharSet.Unicode)]
        private static extern int NetcaPKIMsgSignedDataDetachedVerifyInit(IntPtr hSignedData, IntPtr sign, int signlen);

        /// <summary>
        /// 开始PKCS7 DetachedSignature签名验证
        /// </summary>
        /// <param name="hSignedData">签名数据对象句柄</param>
        /// <param name="tbs">detached 数据片段，在 Init 和 Final 调 update 次数可以不一致</param>
        /// <param name="tbslen">detached 数据片段长度</param>
        /// <returns>成功返回 1，失败返回 -1</returns>
        [DllImport("NETCA_CRYPTO.dll", CharSet = CharSet.Unicode)]
        private static extern int NetcaPKIMsgSignedDataDetachedVerifyUpdate(IntPtr hSignedData, IntPtr tbs, int tbslen);

        /// <summary>
        /// 结束PKCS7 DetachedSignature签名验证
        /// </summary>
        /// <param name="hSignedData">签名数据对象句柄</param>
        /// <returns>成功返回 1，失败返回 -1</returns>
        [DllImport("NETCA_CRYPTO.dll", CharSet = CharSet.Unicode)]
        private static extern int NetcaPKIMsgSignedDataDetachedVerifyFinal(IntPtr hSignedData);

        /// <summary>
        /// 获取签名证书
        /// </summary>
        /// <param name="hSignedData">签名数据对象句柄</param>
        /// <param name="index">检索签名证书列表的索引</param>
        /// <returns>成功返回证书对象，失败返回空</returns>
        [DllImport("NETCA_CRYPTO.dll", CharSet = CharSet.Unicode)]
        private static extern IntPtr NetcaPKIMsgSignedDataGetSignCert(IntPtr hSignedData, int index);

        /// <summary>
        /// 获取签名/加密/加解密数据的长度
        /// </summary>
        /// <param name="buf">Der编码前数据），必须包含数据头标志（---BEGIN）和尾标志（---END），（Der编码前数据不包括Base64编码的BEGIN、END）。</param>
        /// <param name="bufLen">Der编码前数据长度</param>
        /// <param name="pLength">Der编码后的数据长度</param>
        /// <returns></returns>
        [DllImport("NETCA_CRYPTO.dll", CharSet = CharSet.Unicode)]
        private static extern int NetcaPKIGetDerEncodeLength(IntPtr buf, int bufLen, out int pLength);

        /// <summary>
        /// 获取时戳对象
        /// </summary>
        /// <param name="hSignedData">签名数据对象句柄</param>
        /// <param name="index">列表索引</param>
        /// <returns>时戳对象，失败NULL</returns>
        [DllImport("NETCA_CRYPTO.dll", CharSet = CharSet.Unicode)]
        private static extern IntPtr NetcaPKIMsgSignedDataGetTimeStampHandle(IntPtr hSignedData, int index);

        /// <summary>
        /// 释放时戳对象
        /// </summary>
        /// <param name="hTimeStamp">时戳对象</param>
        /// <returns></returns>
        [DllImport("NETCA_CRYPTO.dll", CharSet = CharSet.Unicode)]
        private static extern int NetcaPKIMsgFreeTimeStamp(IntPtr hTimeStamp);

        /// <summary>
        /// 获取时戳数据
        /// 该函数只获取时戳数据，并将数据放置到内部缓冲区，使用时戳数据时，需要用户释放内部缓冲区
        /// </summary>
        /// <param name="hTimeStamp">时戳对象</param>
        /// <param name="token">返回时戳数据，需用 NetcaPKICryptoFreeMemory手动释放该数据</param>
        /// <param name="ptokenlen">返回时戳数据长度</param>
        /// <returns>1 成功，-1 失败</returns>
        [DllImport("NETCA_CRYPTO.dll", CharSet = CharSet.Unicode)]
        private static extern int NetcaPKIMsgTimeStampGetTimeStampToken(IntPtr hTimeStamp, out IntPtr token, out int ptokenlen);

        /// <summary>
        /// 获取时戳时间
        /// </summary>
        /// <param name="hTimeStamp">时戳对象</param>
        /// <returns>时戳时间，失败 NULL</returns>
        [DllImport("NETCA_CRYPTO.dll", CharSet = CharSet.Unicode)]
        private static extern IntPtr NetcaPKIMsgTimeStampGetTime(IntPtr hTimeStamp);

        /// <summary>
        /// 验证对象中的 TimeStamp
        /// </summary>
        /// <param name="hSignedData">签名数据对象句柄</param>
        /// <param name="index">列表索引</param>
        /// <param name="tsaCert">时间戳服务器证书（可为NULL）NetcaPKICertNewCert来获取</param>
        /// <returns>1 成功，-1 失败</returns>
        [DllImport("NETCA_CRYPTO.dll", CharSet = CharSet.Unicode)]
        private static extern int NetcaPKIMsgSignedDataVerifyTimeStamp(IntPtr hSignedData, int index, IntPtr tsaCert);

        /// <summary>
        /// 计算指定数据的哈希值。
        /// </summary>
        /// <param name="hashAlgo">哈希算法<br />
        /// 常量 [值] [描述]     <br />
        /// NETCA_HA_SHA1	2		SHA1算法    <br />
        /// NETCA_HA_SHA224	3		SHA224算法  <br />
        /// NETCA_HA_SHA256	4		SHA256算法  <br />
        /// NETCA_HA_SHA384	5		SHA384算法  <br />
        /// NETCA_HA_SHA512	6		SHA512算法  <br />
        /// NETCA_HA_SM3	25		SM3算法     <br />
        /// </param>
        /// <param name="data">待计算哈希值的数据</param>
        /// <param name="dataLen">待计算哈希值的数据长度</param>
        /// <param name="hashValue">输出哈希值，使用完后需使用NetcaPKICryptoFreeMemory()释放内存</param>
        /// <param name="hashValueLen">哈希值长度</param>
        /// <returns>返回1，失败返回 -1</returns>
        [DllImport("NETCA_CRYPTO.dll", CharSet = CharSet.Unicode)]
        private static extern int NetcaPKICryptoHash(int hashAlgo, [MarshalAs(UnmanagedType.LPArray)] byte[] data, int dataLen, out IntPtr hashValue, out int hashValueLen);
        #endregion
        /// <summary>
        /// Applies the three verification attributes a detached PKCS7 check needs on the
        /// signed-data handle. On any failure this method frees hSignedData itself before throwing,
        /// so after an exception the caller must not use or free that handle again. On success the
        /// handle stays owned by the caller.
        /// </summary>
        private void SetVerifyOption(IntPtr hSignedData, int verifyLevel)
        {
            // Attribute 54 (MESSAGEDIGEST) set to 1 tells the library that the data fed to the
            // update step is the message digest rather than the full plain text. The index -1 is
            // passed as is.
            int ret = NetcaPKIMsgSignedDataSetIntegerAttribute(hSignedData, 54, -1, 1);
            if (ret != 1)
            {
                // The handle is released here because the exception leaves the method and no
                // caller cleanup is shown for this path.
                NetcaPKIMsgFreeSignedData(hSignedData);
                throw new Exception("NetcaPKIMsgSignedDataSetIntegerAttribute失败！attrid：54");
            }
            // Attribute 14 (VERIFY_TRACE) is set to 0 for signer index 0. The listed values are 1
            // and 2, so 0 falls outside them and its effect is whatever the library does for
            // "other".
            ret = NetcaPKIMsgSignedDataSetIntegerAttribute(hSignedData, 14, 0, 0);
            if (ret != 1)
            {
                NetcaPKIMsgFreeSignedData(hSignedData);
                throw new Exception("NetcaPKIMsgSignedDataSetIntegerAttribute失败！attrid：14");
            }
            // Attribute 41 (USECERT) takes the caller's level as given, so the value is not
            // range-checked here. Per the table, 0 means the signer certificate is not taken from
            // the certificates in the signature and 1 means it is.
            ret = NetcaPKIMsgSignedDataSetIntegerAttribute(hSignedData, 41, 0, verifyLevel);
            if (ret != 1)
            {
                NetcaPKIMsgFreeSignedData(hSignedData);
                throw new Exception("NetcaPKIMsgSignedDataSetIntegerAttribute失败！attrid：41");
            }
        }

        /// <summary>
        /// Reads the signer certificate, digest algorithm, timestamp and revocation details from a
        /// verified signed-data object into the m_ fields. Each part is independent: a failed
        /// native call leaves that field at the value ResetStatus or Reset gave it. The handle is
        /// only read here and is never freed.
        /// </summary>
        private void GetPKCS7Attributes(IntPtr hSignedData)
        {
            //签名证书
            IntPtr signCert = NetcaPKIMsgSignedDataGetSignCert(hSignedData, 0);
            // Only signer index 0 is read, so for a message with several signers only the first
            // one is reported.
            if (signCert != IntPtr.Zero)
            {
                IntPtr ptr = IntPtr.Zero;
                int len = 0;
                // Flag 3 asks for Base64 with header lines, so m_signCertEncode keeps the
                // BEGIN/END markers.
                if (NetcaPKICertGetCertEncode(signCert, 3, out ptr, out len) == 1)
                {
                    // The string is read with an explicit length, so no terminating zero is needed
                    // in the buffer.
                    m_signCertEncode = Marshal.PtrToStringAnsi(ptr, len);
                }
                // The certificate handle returned by GetSignCert is freed here in both the success
                // and the failure case of the encode call.
                NetcaPKICertFreeCert(signCert);
            }
            //摘要算法属性
            int mdmethod = -1;
            // The digest attribute is read for signer 0. If the call fails, m_hashAlgo stays null,
            // which is different from "UNKNOW".
            if (NetcaPKIMsgSignedDataGetIntegerAttribute(hSignedData, 3, 0, out mdmethod) == 1)
            {
                // The values are matched against the NETCA_HASH_ALGORITHM enumeration, e.g. 4
                // gives "SHA256" and 25 gives "SM3".
                switch (mdmethod)
                {
                    case (int)NETCA_HASH_ALGORITHM.NETCA_HA_SHA1:
                        m_hashAlgo = "SHA1";
                        break;
                    case (int)NETCA_HASH_ALGORITHM.NETCA_HA_SHA224:
                        m_hashAlgo = "SHA224";
                        break;
                    case (int)NETCA_HASH_ALGORITHM.NETCA_HA_SHA256:
                        m_hashAlgo = "SHA256";
                        break;
                    case (int)NETCA_HASH_ALGORITHM.NETCA_HA_SHA384:
                        m_hashAlgo = "SHA384";
                        break;
                    case (int)NETCA_HASH_ALGORITHM.NETCA_HA_SHA512:
                        m_hashAlgo = "SHA512";
                        break;
                    case (int)NETCA_HASH_ALGORITHM.NETCA_HA_SM3:
                        m_hashAlgo = "SM3";
                        break;
                    // Any code not in the enumeration, such as MD5, is reported with the literal
                    // "UNKNOW" spelling, and callers compare against that exact text.
                    default:
                        m_hashAlgo = "UNKNOW";
                        break;
                }
            }
            //时间戳属性
            int timestampLen = -1;
            // A length above zero is taken to mean that a timestamp is present. Zero or a failed
            // read leaves m_hasTimeStamp false.
            if (NetcaPKIMsgSignedDataGetIntegerAttribute(hSignedData, 15, 0, out timestampLen) == 1)
            {
                if (timestampLen > 0)
                {
                    m_hasTimeStamp = true;
                    // The timestamp is checked with no TSA certificate (IntPtr.Zero). Token and
                    // time are only read when this check returns 1, so a present but invalid
                    // timestamp gives m_hasTimeStamp true, m_timeStampValid false, and no token or
                    // time.
                    if (NetcaPKIMsgSignedDataVerifyTimeStamp(hSignedData, 0, IntPtr.Zero) == 1)
                    {
                        m_timeStampValid = true;
                        // A null handle here leaves m_timeStampValid true while the token and time
                        // stay null.
                        IntPtr hTimeStamp = NetcaPKIMsgSignedDataGetTimeStampHandle(hSignedData, 0);
                        if (hTimeStamp != IntPtr.Zero)
                        {
                            //获取时间戳Token
                            IntPtr token = IntPtr.Zero;
                            int tokenLen = 0;
                            // The token buffer belongs to the library and must be released with
                            // NetcaPKICryptoFreeMemory once it has been copied.
                            if (NetcaPKIMsgTimeStampGetTimeStampToken(hTimeStamp, out token, out tokenLen) == 1)
                            {
                                // The bytes are copied into managed memory before the free below,
                                // because the Base64 string is built from this copy.
                                byte[] tokenByte = new byte[tokenLen];
                                Marshal.Copy(token, tokenByte, 0, tokenLen);
                                m_timeStampToken = Convert.ToBase64String(tokenByte);
                                // This free only runs when the call succeeded, since the pointer
                                // is only set on success.
                                NetcaPKICryptoFreeMemory(token);
                            }
                            //获取时戳时间
                            //字符串以 yyyyMMddHHmmss 格式的签发时间开头
                            IntPtr tokenTime = NetcaPKIMsgTimeStampGetTime(hTimeStamp);
                            // The time string is read by fixed offsets: for "20100107000100…", the
                            // year is bytes 0-3 ("2010"), the month 4-5 ("01"), the day 6-7
                            // ("07"), the hour 8-9 ("00"), the minute 10-11 ("01") and the second
                            // 12-13 ("00"). Anything after offset 14 is ignored.
                            if (tokenTime != IntPtr.Zero)
                            {
                                // Each field is read as ANSI with a fixed length, so the string
                                // must hold at least 14 ASCII digits.
                                string year = Marshal.PtrToStringAnsi(tokenTime, 4);
                                string month = Marshal.PtrToStringAnsi(tokenTime + 4, 2);
                                string day = Marshal.PtrToStringAnsi(tokenTime + 6, 2);
                                string hour = Marshal.PtrToStringAnsi(tokenTime + 8, 2);
                                string minute = Marshal.PtrToStringAnsi(tokenTime + 10, 2);
                                string second = Marshal.PtrToStringAnsi(tokenTime + 12, 2);
                                // Convert.ToInt32 throws FormatException on non-digits, and the
                                // DateTime constructor throws on an out-of-range month, day or
                                // similar. Either exception leaves this method before the frees
                                // below run. The resulting DateTime carries no time zone (Kind
                                // Unspecified).
                                int Year = Convert.ToInt32(year), Month = Convert.ToInt32(month), Day = Convert.ToInt32(day), Hour = Convert.ToInt32(hour), Minute = Convert.ToInt32(minute), Second = Convert.ToInt32(second);
                                m_timeStampTime = new DateTime(Year, Month, Day, Hour, Minute, Second);
                                // The time buffer is released with the library's allocator only
                                // after all six fields have been parsed.
                                NetcaPKICryptoFreeMemory(tokenTime);
                            }
                            // The timestamp object is freed whether or not the token and time were
                            // read.
                            NetcaPKIMsgFreeTimeStamp(hTimeStamp);
                        }
                    }
                }
            }
            //吊销信息属性
            int caRevocationLen = -1;
            // Attribute 68 is read for signer 0. Revocation details are only taken when the
            // reported length is above zero.
            if (NetcaPKIMsgSignedDataGetIntegerAttribute(hSignedData, 68, 0, out caRevocationLen) == 1)
            {
                if (caRevocationLen > 0)
                {
                    m_hasRevokeInfo = true;
                    int useCert = 0;
                    // Attribute 44 is only read when attribute 43 reports exactly 1. Otherwise
                    // m_hasRevokeInfo is true while m_revokeStatus stays at -1.
                    if (NetcaPKIMsgSignedDataGetIntegerAttribute(hSignedData, 43, 0, out useCert) == 1 && 1 == useCert)
                    {
                        int retCode = -1;
                        if (NetcaPKIMsgSignedDataGetIntegerAttribute(hSignedData, 44, 0, out retCode) == 1)
                        {
                            // The raw return code is stored without being mapped, and -1 keeps
                            // meaning "not read".
                            m_revokeStatus = retCode;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Restores every per-signature result to its "nothing found" state: null strings, false
        /// flags, no time, and -1 for the revocation status. The file path, password and bytes are
        /// left untouched.
        /// </summary>
        private void ResetStatus()
        {
            m_signCertEncode = null;
            m_hashAlgo = null;
            m_hasTimeStamp = false;
            m_timeStampValid = false;
            m_timeStampToken = null;
            m_timeStampTime = null;
            m_hasRevokeInfo = false;
            // -1 is the "no status read" marker that GetPKCS7Attributes keeps unless it reads a
            // code.
            m_revokeStatus = -1;
        }

        /// <summary>
        /// A single ExternSign instance is created with each verifier and reused for every call to
        /// VerifyAllSignatures.
        /// </summary>
        private ExternSign m_ExternSign = new ExternSign();
        public SignatureVerifier()
        {
            Reset();
        }
        /// <summary>
        /// Only stores the path and password; the file is not opened until verification. A null or
        /// missing path shows up as an exception from VerifyAllSignatures, not here.
        /// </summary>
        public void SetVerifyDocument(string path, string pwd)
        {
            m_filePath = path;
            m_fileAccessPwd = pwd;
        }

        /// <summary>
        /// Sets the same per-signature fields to the same values as ResetStatus.
        /// </summary>
        private void Reset()
        {
            m_signCertEncode = null;
            m_hashAlgo = null;
            m_hasTimeStamp = false;
            m_timeStampValid = false;
            m_timeStampToken = null;
            m_timeStampTime = null;
            m_hasRevokeInfo = false;
            m_revokeStatus = -1;
        }

        /// <summary>
        /// Opens the document at m_filePath as an OPC package and returns the result of verifying
        /// all its signatures. The level argument is not passed on. File read errors and package
        /// format errors propagate to the COM caller as exceptions.
        /// </summary>
        public bool VerifyAllSignatures(int level)
        {
            // The whole file is read into memory first, so the package works on a copy and the
            // file on disk is not held open or changed during verification.
            Stream outputStream = new MemoryStream(System.IO.File.ReadAllBytes(m_filePath));

            // Package.Open on a stream uses FileMode.Open with read/write access, which the
            // expandable MemoryStream supports. Disposing the package here closes the package
            // before the result is returned.
            using (Package package = Package.Open(outputStream))
            {
                // The return value comes straight from ExternSign; none of the m_ fields are
                // filled on this path.
                return m_ExternSign.PackageDigitalVerify(package);
            }
        }
    }
}
