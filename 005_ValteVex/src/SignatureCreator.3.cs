using System.IO.Packaging;
using System.IO;//文件操作所在命名空间
using System.Security.Cryptography.Xml;
using System.Security.Cryptography;
using System.Windows.Forms;

namespace ValteVex
{
    public  partial  class SignatureCreator : ISignatureCreator, IObjectSafety
    {       

    }
}
