/*
 * Reads an invoice XML file whose root element is EInvoice, copies its header, seller, buyer,
 * totals and line items into an XmlFP object graph, and turns that graph into a standard XML
 * string with XmlSerializeUtil. AnalysisXMLFileData is the entry point: it resets the caller's
 * ReturnData, checks the path, calls GetXmlFileData and maps each way of failing to a result code.
 * GetXmlFileData does the reading, using GetFieldContentData for path lookups, GetXmlFPLXData for
 * the invoice type and GetXmlKCE for the deducted amount in the remark. The result travels back
 * through the ReturnData passed by ref, so caller and callee write into the same object. XmlMX and
 * XmlMXData define the serialized line-item shape, and XmlQD and XmlQDData repeat that shape under
 * another element name.
 */
using System;
using System.IO;
using System.Xml;

namespace PelnoRen
{
    /// <summary>
    /// 解析xml文件
    /// </summary>
    class XMLFun
    {
        /// <summary>
        /// 解析xml文件数据
        /// </summary>
        /// <param name="filePath"></param>
        /// <param name="outReturnData"></param>
        /// <returns></returns>
        public bool AnalysisXMLFileData(string filePath, ref ReturnData outReturnData)
        {
            // Result codes set here: 1 for a missing path or file, 2 when parsing fails, 3 for an
            // exception thrown in this method; GetXmlFileData sets 0 on success.
            string strMsg = string.Empty;
            try
            {
                // Runs before any code or message is written, so the values set further down are
                // not cleared by it afterwards.
                outReturnData.InitData();
                // A null, empty or nonexistent path returns at once with code 1, and the file is
                // never opened.
                if (string.IsNullOrEmpty(filePath) || !File.Exists(filePath))
                {
                    outReturnData.strCode = "1";
                    outReturnData.strMsg = "文件格式不正确";
                    return false;
                }
                // The path is logged before parsing, so a later failure can be tied to the file
                // that caused it.
                CommonFun.WriteLog("读取文件：" + filePath, true);
                //解析文件数据
                if (!GetXmlFileData(filePath, ref outReturnData, ref strMsg))
                {
                    // GetXmlFileData leaves the message empty on some failures, so a generic
                    // message is put in its place.
                    if (string.IsNullOrEmpty(strMsg))
                    {
                        strMsg = "解析ofd文件数据失败";
                    }
                    // Code 2 covers every false return from GetXmlFileData, whether it came from a
                    // caught exception or from an empty serializer result.
                    outReturnData.strCode = "2";
                    outReturnData.strMsg = strMsg;
                    return false;
                }
                // Logs the whole serialized invoice on every successful read.
                CommonFun.WriteLog("解析数据：" + outReturnData.strXmlData, true);
            }
            catch (Exception ex)
            {
                // GetXmlFileData catches its own exceptions and reports them as code 2, so code 3
                // only covers the other calls in this method, such as InitData and WriteLog.
                strMsg = ex.Message;
                outReturnData.strCode = "3";
                outReturnData.strMsg = strMsg;
                return false;
            }
            // True is reached only when GetXmlFileData has already set code 0 and filled the
            // return fields.
            return true;
        }
        /// <summary>
        /// 读取文件数据
        /// </summary>
        /// <param name="xmlFilePath"></param>
        /// <param name="outReturnData"></param>
        /// <param name="outMsg"></param>
        /// <returns></returns>
        public bool GetXmlFileData(string xmlFilePath, ref ReturnData outReturnData, ref string outMsg)
        {
            // A fresh document is created on each call, so nothing parsed from a previous file
            // carries over.
            XmlDocument xmlDoc = new XmlDocument();
            // With no resolver, external entities and DTDs named in the file are not fetched while
            // loading.
            xmlDoc.XmlResolver = null;
            // The output graph is nested: xFP holds xFPKJ, which in turn holds the header (FPT)
            // and the line items (MXXXS).
            XmlFP xFP = new XmlFP();
            XmlFPFPKJ xFPKJ = new XmlFPFPKJ();
            XmlNode rootNode;
            // These locals keep values that are written in two places, once into fpData for the
            // XML and once into outReturnData at the end.
            string strFPLX = string.Empty;
            string strSDFPHM = string.Empty;
            string strKPRQ = string.Empty;
            string strTSPZ = string.Empty;
            string strXFSH = string.Empty;
            string strXFMC = string.Empty;
            string strGFSH = string.Empty;
            string strGFMC = string.Empty;
            string strKE = string.Empty;
            string strJQBH = string.Empty;
            string strSLV = string.Empty;
            // Holds the exemption label read from the header. After the check below it is only
            // "免税", "不征税" or empty.
            string strLabel = string.Empty;
            string strStdXmlData = string.Empty;
            // The next free slot in fpMX.MXXX. It goes up by one for each IssuItemInformation
            // element.
            int index = 0;
            try
            {
                // LoadXml parses the string returned by CommonFun.GetFPFileData. Text that is not
                // well-formed XML throws, and the catch at the end of this method handles it.
                xmlDoc.LoadXml(CommonFun.GetFPFileData(xmlFilePath));//读xml文件数据
                // Also null when the document root is not EInvoice. The header lookups then return
                // empty strings, but the SelectSingleNode call on root below throws.
                XmlNode root = xmlDoc.SelectSingleNode("EInvoice");
                // Collects every header field. It is attached to xFPKJ only after all the line
                // items have been read.
                XmlFPData fpData = new XmlFPData();
                strLabel = CommonFun.GetOFDFormat(GetFieldContentData(root, "Header/UndefinedLabel"));
                // Only the two exemption words survive; any other label text is cleared so it can
                // never replace a tax rate below.
                if (strLabel.Contains("免税"))
                {
                    strLabel = "免税";
                }
                else if (strLabel.Contains("不征税"))
                {
                    strLabel = "不征税";
                }
                else
                {
                    strLabel = string.Empty;
                }
                // Depends on two header labels; GetXmlFPLXData shows how each pair maps to a type
                // name.
                strFPLX = GetXmlFPLXData(GetFieldContentData(root, "Header/InherentLabel/EInvoiceType"), GetFieldContentData(root, "Header/InherentLabel/GeneralOrSpecialVAT"));//发票类型
                fpData.FPLX = strFPLX;
                strSDFPHM = CommonFun.GetOFDFormat(GetFieldContentData(root, "TaxSupervisionInfo/InvoiceNumber"));//发票号码
                fpData.SDFPHM = strSDFPHM;
                // The issue time goes through GetOFDFormat first and then through GetKPRQFormat,
                // so the stored date is in whatever form GetKPRQFormat produces.
                strKPRQ = CommonFun.GetKPRQFormat(CommonFun.GetOFDFormat(GetFieldContentData(root, "TaxSupervisionInfo/IssueTime")));//开票日期
                fpData.KPRQ = strKPRQ;
                // These fields are always written as empty strings, as are the invoice code and
                // number in the return data.
                strTSPZ = string.Empty;
                fpData.TSPZ = strTSPZ;
                //销方信息
                strXFSH = CommonFun.GetOFDFormat(GetFieldContentData(root, "EInvoiceData/SellerInformation/SellerIdNum"));
                fpData.XSF_NSRSBH = strXFSH;
                strXFMC = CommonFun.GetOFDFormat(GetFieldContentData(root, "EInvoiceData/SellerInformation/SellerName"));//销方名称
                fpData.XSF_MC = strXFMC;
                fpData.XSF_DZ = CommonFun.GetOFDFormat(GetFieldContentData(root, "EInvoiceData/SellerInformation/SellerAddr"));//销方地址
                fpData.XSF_DH = CommonFun.GetOFDFormat(GetFieldContentData(root, "EInvoiceData/SellerInformation/SellerTelNum"));
                fpData.XSF_YH = CommonFun.GetOFDFormat(GetFieldContentData(root, "EInvoiceData/SellerInformation/SellerBankName"));//销方开户行名称
                fpData.XSF_ZH = CommonFun.GetOFDFormat(GetFieldContentData(root, "EInvoiceData/SellerInformation/SellerBankAccNum"));//销方账户
                //购方信息
                strGFSH = CommonFun.GetOFDFormat(GetFieldContentData(root, "EInvoiceData/BuyerInformation/BuyerIdNum"));
                fpData.GMF_NSRSBH = strGFSH;
                strGFMC = CommonFun.GetOFDFormat(GetFieldContentData(root, "EInvoiceData/BuyerInformation/BuyerName"));//购方名称
                fpData.GMF_MC = strGFMC;
                fpData.GMF_DZ = CommonFun.GetOFDFormat(GetFieldContentData(root, "EInvoiceData/BuyerInformation/BuyerAddr"));//购方地址
                fpData.GMF_DH = CommonFun.GetOFDFormat(GetFieldContentData(root, "EInvoiceData/BuyerInformation/BuyerTelNum"));
                fpData.GMF_YH = CommonFun.GetOFDFormat(GetFieldContentData(root, "EInvoiceData/BuyerInformation/BuyerBankName"));//购方开户行名称
                fpData.GMF_ZH = CommonFun.GetOFDFormat(GetFieldContentData(root, "EInvoiceData/BuyerInformation/BuyerBankAccNum"));//购方账户
                fpData.KPR = CommonFun.GetOFDFormat(GetFieldContentData(root, "EInvoiceData/BasicInformation/Drawer"));
                fpData.HJJE = CommonFun.GetOFDFormat(GetFieldContentData(root, "EInvoiceData/BasicInformation/TotalAmWithoutTax"));
                fpData.HJSE = CommonFun.GetOFDFormat(GetFieldContentData(root, "EInvoiceData/BasicInformation/TotalTaxAm"));
                fpData.JSHJ = CommonFun.GetOFDFormat(GetFieldContentData(root, "EInvoiceData/BasicInformation/TotalTax-includedAmount"));
                fpData.BZ = CommonFun.GetOFDFormat(GetFieldContentData(root, "EInvoiceData/AdditionalInformation/Remark"));
                // The deducted amount comes from the remark alone and is copied onto every line
                // item that carries a ComTaxAm node; it is empty when the remark has no "差额征税"
                // marker.
                strKE = GetXmlKCE(fpData.BZ);
                fpData.FPZT = string.Empty;//发票状态
                // The same empty string is used for fpData.JQBH and for outReturnData.strJQBH, so
                // the two always match.
                strJQBH = string.Empty;
                fpData.JQBH = strJQBH;
                // Holds the item array. It is sized and filled only after the EInvoiceData node
                // has been found.
                XmlMX fpMX = new XmlMX();
                // Throws when EInvoiceData is absent; the catch below turns that into a false
                // return with the exception text.
                rootNode = root.SelectSingleNode("EInvoiceData");
                // The array is sized from the count of IssuItemInformation children, and the loop
                // below fills it in document order with the same name test, so index never passes
                // the array length.
                fpMX.MXXX = new XmlMXData[rootNode.SelectNodes("IssuItemInformation").Count];
                //遍历子节点
                foreach (XmlNode xd in rootNode.ChildNodes)
                {
                    // Any other child of EInvoiceData is skipped without being counted, which
                    // keeps index in step with the count used to size the array.
                    if (xd.Name == "IssuItemInformation")
                    {
                        // Child nodes are matched by name and in any order. If a child name
                        // appears twice, the later value overwrites the earlier one. A child that
                        // is absent leaves its field null.
                        XmlMXData fpmxxxs = new XmlMXData();
                        //遍历属性
                        foreach (XmlNode node in xd)
                        {
                            //求一级节点文本
                            if (node.Name == "ItemName")
                            {
                                fpmxxxs.SPMC = CommonFun.GetOFDFormat(node.InnerText);//商品名称
                                // The category code is built from the already formatted item name,
                                // so an item with no ItemName node also gets no FLJC.
                                fpmxxxs.FLJC = CommonFun.GetFLJCDataFormat(fpmxxxs.SPMC);//类目代码
                            }
                            else if (node.Name == "SpecMod")
                            {
                                fpmxxxs.GGXH = CommonFun.GetOFDFormat(node.InnerText);//规格型号
                            }
                            else if (node.Name == "MeaUnits")
                            {
                                fpmxxxs.JLDW = CommonFun.GetOFDFormat(node.InnerText);//计量单位
                            }
                            else if (node.Name == "Quantity")
                            {
                                // Quantity, price, amount and tax each go through GetOFDFormat
                                // first and then through their own field formatter.
                                fpmxxxs.SL = CommonFun.GetNumDataFormat(CommonFun.GetOFDFormat(node.InnerText));//数量
                            }
                            else if (node.Name == "UnPrice")
                            {
                                fpmxxxs.DJ = CommonFun.GetDJDataFormat(CommonFun.GetOFDFormat(node.InnerText));//单价
                            }
                            else if (node.Name == "Amount")
                            {
                                fpmxxxs.JE = CommonFun.GetJEDataFormat(CommonFun.GetOFDFormat(node.InnerText));//金额
                            }
                            else if (node.Name == "TaxRate")
                            {
                                // strSLV is declared outside the loop but is assigned again on
                                // every TaxRate node, and it is only used inside this branch, so
                                // one item's rate never leaks into another item.
                                strSLV = CommonFun.GetOFDFormat(node.InnerText);
                                // A zero rate is replaced by the header label only when the label
                                // is "免税" or "不征税", so the flags below follow the label. With no
                                // label the rate stays as read and falls into the ordinary
                                // zero-rate branch.
                                if (strSLV == "0%" || strSLV == "0")
                                {
                                    if (!string.IsNullOrEmpty(strLabel))
                                    {
                                        strSLV = strLabel;
                                    }
                                }
                                // GetRateDataFormat receives the text after the swap. For an
                                // exempt item it therefore gets "免税" or "不征税" instead of "0%".
                                fpmxxxs.SLV = CommonFun.GetRateDataFormat(strSLV);
                                // Example: rate "0%" with label "免税" gives strSLV "免税", then
                                // SYYHZCBZ "是", LSLBZ "1" and YHZCSM "免税". Rate "13%" gives "否"
                                // with empty LSLBZ and YHZCSM. A rate text that already contains
                                // "免税" sets the flags even when there is no label.
                                if (strSLV.Contains("免税") || strSLV.Contains("不征税"))
                                {
                                    fpmxxxs.SYYHZCBZ = "是";
                                }
                                else
                                {
                                    fpmxxxs.SYYHZCBZ = "否";
                                }
                                // The order matters: "免税" and "不征税" are tested before the
                                // zero-rate check because after the swap above the text is no longer
                                // "0%".
                                if (strSLV.Contains("免税"))
                                {
                                    fpmxxxs.LSLBZ = "1";
                                    fpmxxxs.YHZCSM = "免税";
                                }
                                else if (strSLV.Contains("不征税"))
                                {
                                    fpmxxxs.LSLBZ = "2";
                                    fpmxxxs.YHZCSM = "不征税";
                                }
                                else if (strSLV == "0%" || strSLV == "0")
                                {
                                    // Reached only when the rate is zero and no label replaced it.
                                    // Example: rate "0" with an empty label gives LSLBZ "3".
                                    fpmxxxs.LSLBZ = "3";
                                    fpmxxxs.YHZCSM = "普通零税率";
                                }
                                else
                                {
                                    // These are set to empty strings rather than left null, so
                                    // ordinary taxed items still write empty LSLBZ and YHZCSM
                                    // elements.
                                    fpmxxxs.LSLBZ = "";
                                    fpmxxxs.YHZCSM = "";
                                }
                            }
                            else if (node.Name == "ComTaxAm")
                            {
                                fpmxxxs.SE = CommonFun.GetSEDataFormat(CommonFun.GetOFDFormat(node.InnerText));//税额
                                // KCE is assigned only in this branch. An item without a ComTaxAm
                                // child gets no KCE element, even when the remark holds a deducted
                                // amount.
                                fpmxxxs.KCE = strKE;
                            }
                            else if (node.Name == "TaxClassificationCode")
                            {
                                fpmxxxs.SPBM = CommonFun.GetOFDFormat(node.InnerText);
                                // QYSPBM becomes an empty element only for items that have a
                                // TaxClassificationCode child. For other items it stays null and
                                // is left out.
                                fpmxxxs.QYSPBM = "";
                            }
                        }
                        // Each item is stored even when none of its children matched. In that case
                        // it serializes as an empty COMMON_FPKJ_MXXX element.
                        fpMX.MXXX[index] = fpmxxxs;
                        index++;
                    }
                }

                //发票数据汇总
                xFPKJ.FPT = fpData;
                xFPKJ.MXXXS = fpMX;
                // Must come after the header and items are attached, because the serializer below
                // reads the whole graph from xFP.
                xFP.FPKJ = xFPKJ;

                // Serializer swallows its own exceptions and returns an empty string, so an empty
                // result is the only failure signal here.
                strStdXmlData = XmlSerializeUtil.Serializer(typeof(XmlFP), xFP);
                if (string.IsNullOrEmpty(strStdXmlData))
                {
                    // Setting a message here stops AnalysisXMLFileData from putting its generic
                    // text in its place.
                    outMsg = "解析数据失败，xml数据为空";
                    return false;
                }
                // outReturnData is written only on success. On a false return it keeps whatever
                // InitData left in it.
                outReturnData.strCode = "0";
                outReturnData.strFPLX = strFPLX;
                outReturnData.strTSPZ = strTSPZ;
                outReturnData.strSDFPHM = strSDFPHM;
                // The invoice code and number fields stay empty; the number read from the file
                // goes only into strSDFPHM.
                outReturnData.strFPDM = "";
                outReturnData.strFPHM = "";
                outReturnData.strGFMC = strGFMC;
                outReturnData.strGFSH = strGFSH;
                outReturnData.strXFMC = strXFMC;
                outReturnData.strXFSH = strXFSH;
                outReturnData.strJQBH = strJQBH;
                outReturnData.strKPRQ = strKPRQ;
                // This is the serialized XmlFP text that AnalysisXMLFileData logs after a
                // successful parse.
                outReturnData.strXmlData = strStdXmlData;
                outReturnData.strMsg = "成功";
            }
            catch (Exception ex)
            {
                // Only the message is set here. The result code is set by the caller, which gives
                // 2 for this case.
                outMsg = ex.Message;
                return false;
            }
            return true;
        }
        /// <summary>
        /// 获取XML节点数据
        /// </summary>
        /// <param name="rootNode">根节点</param>
        /// <param name="fieldName">要获取的节点名称</param>
        /// <returns></returns>
        public string GetFieldContentData(XmlNode rootNode, string fieldName)
        {
            // Returns the inner text of the first node matched by the relative XPath fieldName. It
            // never returns null: a null root, an empty path, no match or empty text all give an
            // empty string.
            string strData = string.Empty;
            if (string.IsNullOrEmpty(fieldName) || rootNode == null)
            {
                return string.Empty;
            }
            // Example: "Header/UndefinedLabel" selects the first UndefinedLabel under the first
            // Header below rootNode. The node's InnerText joins the text of all its descendants.
            XmlNode childRoot = rootNode.SelectSingleNode(fieldName);
            if (childRoot == null)
            {
                return string.Empty;
            }
            strData = childRoot.InnerText;
            if (string.IsNullOrEmpty(strData))
            {
                return string.Empty;
            }
            return strData;
        }
        /// <summary>
        /// 获取发票类型
        /// </summary>
        /// <param name="strType">电子发票/纸质发票</param>
        /// <param name="strLX">通用发票/专用发票</param>
        /// <returns></returns>
        public string GetXmlFPLXData(string strType, string strLX)
        {
            // Returns a fixed type name based on substrings of the two labels. If either label is
            // empty, the result is the ordinary electronic type.
            string strFPLX = string.Empty;
            if (string.IsNullOrEmpty(strType) || string.IsNullOrEmpty(strLX))
            {
                return "数电普通发票";
            }
            // Example: ("电子发票", "增值税专用发票") gives "数电专用发票", and ("纸质发票", "普通发票") gives "数电纸质普通发票".
            // Any pair that matches no branch, such as an electronic ordinary invoice, falls
            // through to the default.
            if (strType.Contains("电子") && strLX.Contains("专用"))
            {
                strFPLX = "数电专用发票";
            }
            else if (strType.Contains("纸质") && strLX.Contains("专用"))
            {
                strFPLX = "数电纸质专用发票";
            }
            else if (strType.Contains("纸质") && strLX.Contains("普通"))
            {
                strFPLX = "数电纸质普通发票";
            }
            else
            {
                strFPLX = "数电普通发票";
            }
            return strFPLX;
        }
        /// <summary>
        /// 获取xml差额
        /// </summary>
        /// <param name="strBZ"></param>
        /// <returns></returns>
        public string GetXmlKCE(string strBZ)
        {
            // Returns the deducted amount found after a "差额征税" marker in the remark, or an empty
            // string when the remark is empty or has no marker.
            string strKE = string.Empty;
            if (string.IsNullOrEmpty(strBZ))
            {
                return strKE;
            }
            strKE = strBZ;
            // Both the full-width and the ASCII colon forms are accepted; the full-width form is
            // checked first, so a remark holding both uses the text after the full-width one.
            if (strKE.Contains("差额征税："))
            {
                // Works on the text that CommonFun.GetRightSubString returns for this marker, not
                // on the whole remark.
                strKE = CommonFun.GetRightSubString(strKE, "差额征税：");
                // Keeps the first number, cut to two decimals, e.g. "1234.5678元..." becomes
                // "1234.56", "1234元" stays "1234" and "12.5" stays "12.5".
                strKE = System.Text.RegularExpressions.Regex.Match(strKE, @"\d+(\.\d{1,2})?").Value;
                strKE = CommonFun.GetJEDataFormat(strKE);//差额
            }
            else if (strKE.Contains("差额征税:"))
            {
                strKE = CommonFun.GetRightSubString(strKE, "差额征税:");
                // Same cut as the full-width-colon branch.
                strKE = System.Text.RegularExpressions.Regex.Match(strKE, @"\d+(\.\d{1,2})?").Value;
                strKE = CommonFun.GetJEDataFormat(strKE);//差额
            }
            else
            {
                strKE = string.Empty;
            }
            return strKE;
        }
    }


    /// <summary>
    /// 发票明细
    /// </summary>
    public class XmlMX
    {
        private XmlMXData[] _MXXX;
        /// <summary>
        /// Because XmlElement is placed on an array, each item is written as its own
        /// COMMON_FPKJ_MXXX element directly inside the parent, with no wrapper element. A null or
        /// empty array writes nothing.
        /// </summary>
        [System.Xml.Serialization.XmlElement("COMMON_FPKJ_MXXX")]
        public XmlMXData[] MXXX { get { return _MXXX; } set { this._MXXX = value; } }
    }

    /// <summary>
    /// One invoice line. Every field is a string and is written unchanged; fields left null are
    /// left out of the output.
    /// </summary>
    public class XmlMXData
    {
        /// <summary>
        /// GetXmlFileData never assigns FPHXZ, SPSM or HSJBZ, so those three elements do not appear
        /// in what it produces.
        /// </summary>
        private string _FPHXZ;
        private string _SPMC;
        private string _SPSM;
        private string _GGXH;
        private string _JLDW;
        private string _SL;
        private string _DJ;
        private string _JE;
        private string _SLV;
        private string _SE;
        private string _HSJBZ;
        private string _SPBM;
        private string _QYSPBM;
        private string _SYYHZCBZ;
        private string _LSLBZ;
        private string _YHZCSM;
        private string _FLJC;
        /// <summary>
        /// Filled only from the remark through GetXmlKCE, so every item that has a ComTaxAm child
        /// carries the same value.
        /// </summary>
        private string _KCE;
        [System.Xml.Serialization.XmlElement("FPHXZ")]
        public string FPHXZ { get { return _FPHXZ; } set { this._FPHXZ = value; } }
        [System.Xml.Serialization.XmlElement("SPMC")]
        public string SPMC { get { return _SPMC; } set { this._SPMC = value; } }
        [System.Xml.Serialization.XmlElement("SPSM")]
        public string SPSM { get { return _SPSM; } set { this._SPSM = value; } }
        [System.Xml.Serialization.XmlElement("GGXH")]
        public string GGXH { get { return _GGXH; } set { this._GGXH = value; } }
        [System.Xml.Serialization.XmlElement("JLDW")]
        public string JLDW { get { return _JLDW; } set { this._JLDW = value; } }
        [System.Xml.Serialization.XmlElement("SL")]
        public string SL { get { return _SL; } set { this._SL = value; } }
        [System.Xml.Serialization.XmlElement("DJ")]
        public string DJ { get { return _DJ; } set { this._DJ = value; } }
        [System.Xml.Serialization.XmlElement("JE")]
        public string JE { get { return _JE; } set { this._JE = value; } }
        [System.Xml.Serialization.XmlElement("SLV")]
        public string SLV { get { return _SLV; } set { this._SLV = value; } }
        [System.Xml.Serialization.XmlElement("SE")]
        public string SE { get { return _SE; } set { this._SE = value; } }
        [System.Xml.Serialization.XmlElement("HSJBZ")]
        public string HSJBZ { get { return _HSJBZ; } set { this._HSJBZ = value; } }
        [System.Xml.Serialization.XmlElement("SPBM")]
        public string SPBM { get { return _SPBM; } set { this._SPBM = value; } }
        [System.Xml.Serialization.XmlElement("QYSPBM")]
        public string QYSPBM { get { return _QYSPBM; } set { this._QYSPBM = value; } }
        [System.Xml.Serialization.XmlElement("SYYHZCBZ")]
        public string SYYHZCBZ { get { return _SYYHZCBZ; } set { this._SYYHZCBZ = value; } }
        [System.Xml.Serialization.XmlElement("LSLBZ")]
        public string LSLBZ { get { return _LSLBZ; } set { this._LSLBZ = value; } }
        [System.Xml.Serialization.XmlElement("YHZCSM")]
        public string YHZCSM { get { return _YHZCSM; } set { this._YHZCSM = value; } }
        [System.Xml.Serialization.XmlElement("FLJC")]
        public string FLJC { get { return _FLJC; } set { this._FLJC = value; } }
        [System.Xml.Serialization.XmlElement("KCE")]
        public string KCE { get { return _KCE; } set { this._KCE = value; } }
    }

    /// <summary>
    /// Same layout as XmlMX but writes COMMON_FPKJ_QDXX elements.
    /// </summary>
    public class XmlQD
    {
        private XmlQDData[] _QDXX;
        /// <summary>
        /// Written in the same flattened way as MXXX: one COMMON_FPKJ_QDXX element per array item,
        /// with no wrapper.
        /// </summary>
        [System.Xml.Serialization.XmlElement("COMMON_FPKJ_QDXX")]
        public XmlQDData[] QDXX { get { return _QDXX; } set { this._QDXX = value; } }
    }

    /// <summary>
    /// Has the same eighteen string fields and element names as XmlMXData, so an item serializes
    /// the same way under either parent; only the enclosing element name differs.
    /// </summary>
    public class XmlQDData
    {
        private string _FPHXZ;
        private string _SPMC;
        private string _SPSM;
        private string _GGXH;
        private string _JLDW;
        private string _SL;
        private string _DJ;
        private string _JE;
        private string _SLV;
        private string _SE;
        private string _HSJBZ;
        private string _SPBM;
        private string _QYSPBM;
        private string _SYYHZCBZ;
        private string _LSLBZ;
        private string _YHZCSM;
        private string _FLJC;
        private string _KCE;
        [System.Xml.Serialization.XmlElement("FPHXZ")]
        public string FPHXZ { get { return _FPHXZ; } set { this._FPHXZ = value; } }
        [System.Xml.Serialization.XmlElement("SPMC")]
        public string SPMC { get { return _SPMC; } set { this._SPMC = value; } }
        [System.Xml.Serialization.XmlElement("SPSM")]
        public string SPSM { get { return _SPSM; } set { this._SPSM = value; } }
        [System.Xml.Serialization.XmlElement("GGXH")]
        public string GGXH { get { return _GGXH; } set { this._GGXH = value; } }
        [System.Xml.Serialization.XmlElement("JLDW")]
        public string JLDW { get { return _JLDW; } set { this._JLDW = value; } }
        [System.Xml.Serialization.XmlElement("SL")]
        public string SL { get { return _SL; } set { this._SL = value; } }
        [System.Xml.Serialization.XmlElement("DJ")]
        public string DJ { get { return _DJ; } set { this._DJ = value; } }
        [System.Xml.Serialization.XmlElement("JE")]
        public string JE { get { return _JE; } set { this._JE = value; } }
        [System.Xml.Serialization.XmlElement("SLV")]
        public string SLV { get { return _SLV; } set { this._SLV = value; } }
        [System.Xml.Serialization.XmlElement("SE")]
        public string SE { get { return _SE; } set { this._SE = value; } }
        [System.Xml.Serialization.XmlElement("HSJBZ")]
        public string HSJBZ { get { return _HSJBZ; } set { this._HSJBZ = value; } }
        [System.Xml.Serialization.XmlElement("SPBM")]
        public string SPBM { get { return _SPBM; } set { this._SPBM = value; } }
        [System.Xml.Serialization.XmlElement("QYSPBM")]
        public string QYSPBM { get { return _QYSPBM; } set { this._QYSPBM = value; } }
        [System.Xml.Serialization.XmlElement("SYYHZCBZ")]
        public string SYYHZCBZ { get { return _SYYHZCBZ; } set { this._SYYHZCBZ = value; } }
        [System.Xml.Serialization.XmlElement("LSLBZ")]
        public string LSLBZ { get { return _LSLBZ; } set { this._LSLBZ = value; } }
        [System.Xml.Serialization.XmlElement("YHZCSM")]
        public string YHZCSM { get { return _YHZCSM; } set { this._YHZCSM = value; } }
        [System.Xml.Serialization.XmlElement("FLJC")]
        public string FLJC { get { return _FLJC; } set { this._FLJC = value; } }
        [System.Xml.Serialization.XmlElement("KCE")]
        public string KCE { get { return _KCE; } set { this._KCE = value; } }
    }
}
