/*
 * Signs a copy of the source document without adding a signature line. The file at m_filePath is
 * copied over savePath, and the copy is opened as an OPC package. The package then goes to
 * ExternSign.PackageDigitalSignature together with the certificate encoding, both hash algorithms,
 * the timestamp settings and the certificate password. The outcome is a bool; the reason for a
 * failure is stored through SetLastErrorInfo.
 */
using System;
using System.Security.Cryptography.X509Certificates;
using System.IO.Packaging;
using System.IO;//文件操作所在命名空间
using System.Security.Cryptography.Xml;
using System.Security.Cryptography;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace ValteVex
{
    /// <summary>
    /// 创建签名
    /// </summary>
    public partial class SignatureCreator : ISignatureCreator, IObjectSafety
    {
        /// <summary>
        /// One signer object shared by all signing methods of this class; SetReason writes its
        /// Reason property.
        /// </summary>
        private ExternSign m_externSign = new ExternSign();

        /// <summary>
        /// 进行原文件不可视签名，OFFICE 需要根据情况生产签名行，目前设置的是为不添加签名行
        /// </summary>
        /// <param name="savePath"></param>
        /// <returns></returns>
        public bool SignDocumentInvisible(string savePath)
        {
            try
            {
                //待签名文件
                if (m_signCertEncode == null || m_signCertEncode == "")
                {
                    SetLastErrorInfo("WELTANO:不可视签名错误,原因:签名证书没有设置，为空");
                    return false;
                }
                //将原始文件拷贝一份为签名目标文件
                File.Copy(m_filePath, savePath, true);
                //打开Word文件
                if (File.Exists(savePath))
                {
                    FileInfo fileinfo = new FileInfo(savePath);
                    // A zero-length copy is never opened as a package; it goes to the failure
                    // message instead.
                    if (fileinfo.Length > 0)//为了避免文档打开时，文档内容被破坏掉
                    {
                        using (Package package = Package.Open(savePath, FileMode.Open))
                        {
                            if (package != null)
                            {
                                //调用不可视签名函数
                                string setupID = System.Guid.NewGuid().ToString("B");//签名ID
                                bool signResult = m_externSign.PackageDigitalSignature(package, m_signCertEncode,
                                    m_signHashAlgo, m_manifestHashAlgo, setupID, "", "", "", m_tsaUrl, m_tsaHashAlgo,m_signCertPwd);

                                return signResult;

                            }
                            SetLastErrorInfo("WELTANO:不可视签名错误,原因:打开签名目标文件" + savePath + "为空");
                            return false;
                        }
                    }
                    SetLastErrorInfo("WELTANO:不可视签名错误,原因:打开签名目标文件" + savePath + "失败");
                    return false;
                }
                SetLastErrorInfo("WELTANO:不可视签名错误,原因:保存目标文件" + savePath + "失败");
                return false;
            }
            catch (Exception e)
            {
                SetLastErrorInfo("WELTANO:不可视签名错误,原因:" + e.ToString());
                return false;
            }
        }
    }
}
