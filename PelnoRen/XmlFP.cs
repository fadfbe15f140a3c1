/*
 * Describes, for XmlSerializer, an XML tree with root business and one REQUEST_COMMON_FPKJ child.
 * Under that child sit a COMMON_FPKJ_FPT block and the COMMON_FPKJ_MXXXS and COMMON_FPKJ_QDXXS
 * sections, typed XmlMX and XmlQD. Deserialising maps each element to the property whose
 * XmlElement name matches it exactly, including case. Unknown elements are skipped, and absent
 * ones leave their property null. Every leaf in XmlFPData is a string, so values arrive as literal
 * text, and any numeric or date meaning is left to the code that reads them.
 */
using System.Xml.Serialization;

namespace PelnoRen
{
    /// <summary>
    /// XmlSerializer needs these classes to be public and to have a parameterless constructor,
    /// which the implicit default constructor supplies. Adding a constructor with parameters
    /// without keeping a parameterless one would break deserialisation.
    /// </summary>
    [XmlRoot("business")]
    public class XmlFP
    {
        /// <summary>
        /// Stays null when the document has no REQUEST_COMMON_FPKJ element, so readers of FPKJ.FPT
        /// must check for null first.
        /// </summary>
        XmlFPFPKJ _FPKJ = null;
        [XmlElement("REQUEST_COMMON_FPKJ")]
        public XmlFPFPKJ FPKJ
        {
            get
            {
                return _FPKJ;
            }

            set
            {
                _FPKJ = value;
            }
        }
    }

    /// <summary>
    /// The middle level of the tree. Each of its three sections is deserialised independently, so
    /// any one of them can be null while the others are filled.
    /// </summary>
    public class XmlFPFPKJ
    {
        /// <summary>
        /// Each section field is private and is reached only through its mapped property, which is
        /// the member XmlSerializer sees.
        /// </summary>
        XmlFPData _FPT = null;
        XmlMX _MXXXS = null;
        XmlQD _QDXXS = null;
        [XmlElement("COMMON_FPKJ_FPT")]
        public XmlFPData FPT
        {
            get
            {
                return _FPT;
            }

            set
            {
                _FPT = value;
            }
        }
        [XmlElement("COMMON_FPKJ_MXXXS")]
        public XmlMX MXXXS
        {
            get
            {
                return _MXXXS;
            }

            set
            {
                _MXXXS = value;
            }
        }
        [XmlElement("COMMON_FPKJ_QDXXS")]
        public XmlQD QDXXS
        {
            get
            {
                return _QDXXS;
            }

            set
            {
                _QDXXS = value;
            }
        }
    }
    /// <summary>
    /// A flat mapping of thirty-five string elements. Each property passes through to a private
    /// field of the same name with an underscore prefix.
    /// </summary>
    public class XmlFPData
    {
        string _FPLX = null;
        string _TSPZ = null;
        /// <summary>
        /// Backing fields start null, and XmlSerializer writes them only through the public
        /// setters.
        /// </summary>
        string _FPZT = null;
        string _SDFPHM = null;
        string _FPDM = null;
        string _FPHM = null;
        string _KPRQ = null;
        string _GMF_MC = null;
        string _GMF_NSRSBH = null;
        string _GMF_DZ = null;
        string _GMF_DH = null;
        string _GMF_YH = null;
        string _GMF_ZH = null;
        string _XSF_MC = null;
        string _XSF_NSRSBH = null;
        string _XSF_DZ = null;
        string _XSF_DH = null;
        string _XSF_YH = null;
        string _XSF_ZH = null;
        string _HJJE = null;
        string _HJSE = null;
        string _JSHJ = null;
        string _SLV = null;
        string _ZYSPMC = null;
        string _KPR = null;
        string _SKR = null;
        string _FHR = null;
        string _BZ = null;
        string _JQBH = null;
        string _SSYF = null;
        string _QDBZ = null;
        string _FPMW = null;
        string _JYM = null;
        string _WIDTH = null;
        string _HEIGHT = null;
        /// <summary>
        /// An empty element such as &lt;FPLX/&gt; deserialises to an empty string, while a missing
        /// element leaves null, so code reading these values must handle both cases.
        /// </summary>
        [XmlElement("FPLX")]
        public string FPLX
        {
            get
            {
                return _FPLX;
            }

            set
            {
                _FPLX = value;
            }
        }
        [XmlElement("TSPZ")]
        public string TSPZ
        {
            get
            {
                return _TSPZ;
            }

            set
            {
                _TSPZ = value;
            }
        }
        [XmlElement("FPZT")]
        public string FPZT
        {
            get
            {
                return _FPZT;
            }

            set
            {
                _FPZT = value;
            }
        }
        [XmlElement("SDFPHM")]
        public string SDFPHM
        {
            get
            {
                return _SDFPHM;
            }

            set
            {
                _SDFPHM = value;
            }
        }
        /// <summary>
        /// On serialisation a null string is left out entirely, while an empty string is written as
        /// an empty element. The difference between null and empty therefore survives a round trip.
        /// </summary>
        [XmlElement("FPDM")]
        public string FPDM
        {
            get
            {
                return _FPDM;
            }

            set
            {
                _FPDM = value;
            }
        }
        [XmlElement("FPHM")]
        public string FPHM
        {
            get
            {
                return _FPHM;
            }

            set
            {
                _FPHM = value;
            }
        }
        /// <summary>
        /// KPRQ is text as well. No date parsing happens during deserialisation, so the XML may
        /// hold any format here.
        /// </summary>
        [XmlElement("KPRQ")]
        public string KPRQ
        {
            get
            {
                return _KPRQ;
            }

            set
            {
                _KPRQ = value;
            }
        }
        /// <summary>
        /// The GMF_ and XSF_ prefixes each head the same six suffixes (MC, NSRSBH, DZ, DH, YH and
        /// ZH), and both groups are mapped identically.
        /// </summary>
        [XmlElement("GMF_MC")]
        public string GMF_MC
        {
            get
            {
                return _GMF_MC;
            }

            set
            {
                _GMF_MC = value;
            }
        }
        [XmlElement("GMF_NSRSBH")]
        public string GMF_NSRSBH
        {
            get
            {
                return _GMF_NSRSBH;
            }

            set
            {
                _GMF_NSRSBH = value;
            }
        }
        [XmlElement("GMF_DZ")]
        public string GMF_DZ
        {
            get
            {
                return _GMF_DZ;
            }

            set
            {
                _GMF_DZ = value;
            }
        }
        [XmlElement("GMF_DH")]
        public string GMF_DH
        {
            get
            {
                return _GMF_DH;
            }

            set
            {
                _GMF_DH = value;
            }
        }
        [XmlElement("GMF_YH")]
        public string GMF_YH
        {
            get
            {
                return _GMF_YH;
            }

            set
            {
                _GMF_YH = value;
            }
        }
        [XmlElement("GMF_ZH")]
        public string GMF_ZH
        {
            get
            {
                return _GMF_ZH;
            }

            set
            {
                _GMF_ZH = value;
            }
        }
        [XmlElement("XSF_MC")]
        public string XSF_MC
        {
            get
            {
                return _XSF_MC;
            }

            set
            {
                _XSF_MC = value;
            }
        }
        [XmlElement("XSF_NSRSBH")]
        public string XSF_NSRSBH
        {
            get
            {
                return _XSF_NSRSBH;
            }

            set
            {
                _XSF_NSRSBH = value;
            }
        }
        [XmlElement("XSF_DZ")]
        public string XSF_DZ
        {
            get
            {
                return _XSF_DZ;
            }

            set
            {
                _XSF_DZ = value;
            }
        }
        [XmlElement("XSF_DH")]
        public string XSF_DH
        {
            get
            {
                return _XSF_DH;
            }

            set
            {
                _XSF_DH = value;
            }
        }
        [XmlElement("XSF_YH")]
        public string XSF_YH
        {
            get
            {
                return _XSF_YH;
            }

            set
            {
                _XSF_YH = value;
            }
        }
        [XmlElement("XSF_ZH")]
        public string XSF_ZH
        {
            get
            {
                return _XSF_ZH;
            }

            set
            {
                _XSF_ZH = value;
            }
        }
        /// <summary>
        /// HJJE, HJSE and JSHJ are kept as text with no scaling or rounding, e.g. "123.45" and
        /// "123.4" stay as written. UrlFun, by contrast, divides its amounts by 100.
        /// </summary>
        [XmlElement("HJJE")]
        public string HJJE
        {
            get
            {
                return _HJJE;
            }

            set
            {
                _HJJE = value;
            }
        }
        [XmlElement("HJSE")]
        public string HJSE
        {
            get
            {
                return _HJSE;
            }

            set
            {
                _HJSE = value;
            }
        }
        [XmlElement("JSHJ")]
        public string JSHJ
        {
            get
            {
                return _JSHJ;
            }

            set
            {
                _JSHJ = value;
            }
        }
        /// <summary>
        /// SLV is a single string on the whole record. Nothing here ties it to values in the MXXXS
        /// or QDXXS sections.
        /// </summary>
        [XmlElement("SLV")]
        public string SLV
        {
            get
            {
                return _SLV;
            }

            set
            {
                _SLV = value;
            }
        }
        [XmlElement("ZYSPMC")]
        public string ZYSPMC
        {
            get
            {
                return _ZYSPMC;
            }

            set
            {
                _ZYSPMC = value;
            }
        }
        [XmlElement("KPR")]
        public string KPR
        {
            get
            {
                return _KPR;
            }

            set
            {
                _KPR = value;
            }
        }
        [XmlElement("SKR")]
        public string SKR
        {
            get
            {
                return _SKR;
            }

            set
            {
                _SKR = value;
            }
        }
        [XmlElement("FHR")]
        public string FHR
        {
            get
            {
                return _FHR;
            }

            set
            {
                _FHR = value;
            }
        }
        [XmlElement("BZ")]
        public string BZ
        {
            get
            {
                return _BZ;
            }

            set
            {
                _BZ = value;
            }
        }
        /// <summary>
        /// Like the other leaves, JQBH is mapped by its exact element name. Renaming the property
        /// is harmless as long as the XmlElement name stays the same.
        /// </summary>
        [XmlElement("JQBH")]
        public string JQBH
        {
            get
            {
                return _JQBH;
            }

            set
            {
                _JQBH = value;
            }
        }
        [XmlElement("SSYF")]
        public string SSYF
        {
            get
            {
                return _SSYF;
            }

            set
            {
                _SSYF = value;
            }
        }
        /// <summary>
        /// QDBZ arrives as raw text. This class gives it no meaning, and any test on its value
        /// belongs to the code that reads it.
        /// </summary>
        [XmlElement("QDBZ")]
        public string QDBZ
        {
            get
            {
                return _QDBZ;
            }

            set
            {
                _QDBZ = value;
            }
        }
        /// <summary>
        /// FPMW and JYM are stored exactly as they appear, including any whitespace inside the
        /// element text.
        /// </summary>
        [XmlElement("FPMW")]
        public string FPMW
        {
            get
            {
                return _FPMW;
            }

            set
            {
                _FPMW = value;
            }
        }
        [XmlElement("JYM")]
        public string JYM
        {
            get
            {
                return _JYM;
            }

            set
            {
                _JYM = value;
            }
        }
        /// <summary>
        /// WIDTH and HEIGHT are strings too. A reader that needs numbers must parse them; under the
        /// invariant culture that Program sets, "." separates decimals.
        /// </summary>
        [XmlElement("WIDTH")]
        public string WIDTH
        {
            get
            {
                return _WIDTH;
            }

            set
            {
                _WIDTH = value;
            }
        }
        [XmlElement("HEIGHT")]
        public string HEIGHT
        {
            get
            {
                return _HEIGHT;
            }

            set
            {
                _HEIGHT = value;
            }
        }
    }
}
