/*
 * Turns an OFD invoice file into a serialized invoice XML string plus a set of header values
 * stored in a ReturnData object. AnalysisOFDFileData unpacks the file into a temporary folder and
 * then picks one of two parsers. If CommonFun finds an original xml file, the parser walks that
 * single eInvoice document element by element. Otherwise it needs an ID file and a template file
 * and reads the digital-invoice layout, where the ID document names TextObject IDs and the page
 * data holds the text. Both parsers fill an XmlFP tree (header in FPT, line items in MXXXS),
 * serialize it with XmlSerializeUtil and copy selected values into ReturnData, while the lookup
 * helpers work only on the nodes, namespace managers and lists passed to them.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;

namespace PelnoRen
{
    /// <summary>
    /// Has no fields, so results travel only through return values and ref parameters, chiefly the
    /// ReturnData handed to the entry method.
    /// </summary>
    class OFDFun
    {
        //解析OFD文件为数据（OFD解析入口）
        public bool AnalysisOFDFileData(string filePath, ref ReturnData outReturnData)
        {
            // Codes written to strCode here are "1" for an empty path or missing file, "2" when
            // unpacking fails, "3" when the needed xml files are not found, "4" when a parser
            // returns false, and "5" when an exception reaches this method. The parsers set "0"
            // themselves on success. True is returned only after a parser succeeded and the
            // cleanup did not throw.
            string strOFDFolderPath = string.Empty;
            string xmlOriginalFilePath = string.Empty;
            string xmlDataFilePath = string.Empty;
            string xmlIDFilePath = string.Empty;
            string xmlTPLFilePath = string.Empty;
            string strMsg = string.Empty;
            try
            {
                // Called before any check, so even the earliest failure return writes its code and
                // message onto an object InitData has just prepared rather than onto values from
                // an earlier call.
                outReturnData.InitData();
                if (string.IsNullOrEmpty(filePath) || !File.Exists(filePath))
                {
                    outReturnData.strCode = "1";
                    outReturnData.strMsg = "文件格式不正确";
                    return false;
                }
                
                //解压
                strOFDFolderPath = CommonFun.GetOfdTempFolderPath();
                CommonFun.WriteLog("解压目录：" + strOFDFolderPath, true);
                // A leftover folder is deleted first because the early returns below skip the
                // final cleanup, and stale files in it would otherwise be found by the xml file
                // lookups that follow the unpack.
                if (Directory.Exists(strOFDFolderPath))
                {
                    CommonFun.DeleteFolderEx(strOFDFolderPath);
                }
                // UnPackFile may supply its own message through strMsg, and the generic text is
                // used only when it leaves strMsg empty. The parser failures below follow the same
                // pattern with code 4.
                if (!CommonFun.UnPackFile(filePath, strOFDFolderPath, ref strMsg))
                {
                    if (string.IsNullOrEmpty(strMsg))
                    {
                        strMsg = "解压文件失败";
                    }
                    outReturnData.strCode = "2";
                    outReturnData.strMsg = strMsg;
                    return false;
                }
                CommonFun.WriteLog("解压成功", true);

                //读取xml文件
                xmlOriginalFilePath = CommonFun.GetOFDOriginalXmlFilePath(strOFDFolderPath);
                xmlDataFilePath = CommonFun.GetOFDDataXmlFilePath(strOFDFolderPath);
                // Code 3 is returned here only when neither the original xml nor the data xml
                // exists. If only the data xml exists, control goes to the digital-invoice branch.
                // That branch reads page data from the whole folder through GetMoreFPFileData, so
                // the data xml path is used for nothing but this existence test.
                if (string.IsNullOrEmpty(xmlOriginalFilePath) || !File.Exists(xmlOriginalFilePath))
                {
                    if (string.IsNullOrEmpty(xmlDataFilePath) || !File.Exists(xmlDataFilePath))
                    {
                        outReturnData.strCode = "3";
                        outReturnData.strMsg = "未找到xml文件";
                        return false;
                    }
                }
                // File.Exists returns false for a null or empty path, so an empty original path
                // also lands in the else branch.
                if (File.Exists(xmlOriginalFilePath))
                {
                    CommonFun.WriteLog("读取文件：" + xmlOriginalFilePath, true);
                    if (!GetOFDXmlFileData(xmlOriginalFilePath, ref outReturnData, ref strMsg))
                    {
                        if (string.IsNullOrEmpty(strMsg))
                        {
                            strMsg = "解析ofd文件数据失败";
                        }
                        outReturnData.strCode = "4";
                        outReturnData.strMsg = strMsg;
                        return false;
                    }
                    CommonFun.WriteLog("解析数据：" + outReturnData.strXmlData, true);
                }
                else
                {
                    //解析数电发票ofd内容

                    //文件列表内，查找xml文件列表，发票把data，id，template等文件都存在根目录下，再查找根目录下是否多个xml文件
                    xmlIDFilePath = CommonFun.GetOFDIDXmlFilePath(strOFDFolderPath);
                    xmlTPLFilePath = CommonFun.GetOFDTPLXmlFilePath(strOFDFolderPath);
                    // The digital-invoice parser needs both the ID file, which maps field names to
                    // TextObject IDs, and the template file, from which the invoice type is taken;
                    // if either is missing, the result is code 3.
                    if (string.IsNullOrEmpty(xmlIDFilePath) || !File.Exists(xmlIDFilePath) || string.IsNullOrEmpty(xmlTPLFilePath) || !File.Exists(xmlTPLFilePath))
                    {
                        outReturnData.strCode = "3";
                        outReturnData.strMsg = "未找到xml文件";
                        return false;
                    }
                    CommonFun.WriteLog("读取文件：" + xmlIDFilePath, true);
                    if (!GetOFDXmlFileData(strOFDFolderPath, xmlIDFilePath, xmlTPLFilePath, ref outReturnData, ref strMsg))
                    {
                        if (string.IsNullOrEmpty(strMsg))
                        {
                            strMsg = "解析ofd文件数据失败";
                        }
                        outReturnData.strCode = "4";
                        outReturnData.strMsg = strMsg;
                        return false;
                    }
                    CommonFun.WriteLog("解析数据：" + outReturnData.strXmlData, true);
                }
                
                //解析完成，删除目录
                if (Directory.Exists(strOFDFolderPath))
                {
                    CommonFun.DeleteFolderEx(strOFDFolderPath);
                }
            }
            catch (Exception ex)
            {
                // Exceptions inside the two parsers are caught there and come back as code 4. This
                // handler therefore sees failures of unpacking, file lookup, logging or cleanup
                // and reports them as code 5 with the exception text.
                strMsg = ex.Message;
                outReturnData.strCode = "5";
                outReturnData.strMsg = strMsg;
                return false;
            }
            return true;
        }

        //解析xml数据 oldOFDData
        public bool GetOFDXmlFileData(string xmlFilePath, ref ReturnData outReturnData, ref string outMsg)
        {
            // Parses a document whose root is eInvoice by scanning its direct children and
            // matching exact prefixed names such as fp:Seller. Unmatched elements are ignored, and
            // a repeated element overwrites the earlier value. Header values go into an XmlFPData
            // and line items into an XmlMX, while selected header values are also kept in locals
            // for ReturnData. Any exception, including a missing root, comes back through outMsg
            // with false.
            string strOFDXmlData = string.Empty; //读取xml内数据
            string strPartyInfo = string.Empty;
            string strFieldData = string.Empty;
            string strFPLX = string.Empty;
            string strTSPZ = string.Empty;
            string strFPDM = string.Empty;
            string strFPHM = string.Empty;
            string strGFMC = string.Empty;
            string strGFSH = string.Empty;
            string strXFMC = string.Empty;
            string strXFSH = string.Empty;
            string strJQBH = string.Empty;
            string strKPRQ = string.Empty;
            string strKCE = string.Empty;
            string strMsg = string.Empty;
            XmlDocument xmlDoc = null;
            XmlFP xmlFP = new XmlFP();
            XmlFPFPKJ xmlFPKJ = new XmlFPFPKJ();
            try
            {
                xmlDoc = new XmlDocument();
                // With XmlResolver set to null, external entities and DTDs referenced by the
                // loaded text are not resolved.
                xmlDoc.XmlResolver = null;
                strOFDXmlData = CommonFun.GetFPFileData(xmlFilePath);
                xmlDoc.LoadXml(strOFDXmlData);
                // Without a namespace manager this XPath matches only a root element named
                // eInvoice in no namespace. If it is absent, root is null and the foreach below
                // throws, which the catch turns into a false return.
                XmlNode root = xmlDoc.SelectSingleNode("eInvoice");
                XmlFPData fPKJData = new XmlFPData();
                XmlMX xmlMX = new XmlMX();
                foreach (XmlNode node in root.ChildNodes)
                {
                    //发票类型
                    if (node.Name == "fp:GraphCode")
                    {
                        // A plain substring test on the raw text that accepts ASCII or full-width
                        // commas: "01,20,…" or "01，20，…" gives 电子专用发票, and any other text,
                        // including an empty element, gives 电子普通发票.
                        if (node.InnerText.Contains("01,20,") || node.InnerText.Contains("01，20，"))
                        {
                            fPKJData.FPLX = "电子专用发票";
                        }
                        else
                        {
                            fPKJData.FPLX = "电子普通发票";
                        }
                        // The str locals repeat header values so they can be copied into
                        // ReturnData after serialization. Values without a local, such as the
                        // clerk or the totals, appear only in the serialized XML.
                        strFPLX = fPKJData.FPLX;
                    }
                    //特殊票种
                    else if (node.Name == "fp:InvoiceSIA2")
                    {
                        fPKJData.TSPZ = CommonFun.GetOFDFormat(node.InnerText);
                        strTSPZ = CommonFun.GetOFDFormat(node.InnerText);
                        CommonFun.WriteLog("特殊票种", true);
                    }
                    //销方信息
                    else if (node.Name == "fp:Seller")
                    {
                        foreach (XmlNode node2 in node.ChildNodes)
                        {
                            //销方税号
                            if (node2.Name == "fp:SellerTaxID")
                            {
                                fPKJData.XSF_NSRSBH = CommonFun.GetOFDFormat(node2.InnerText);
                                strXFSH = CommonFun.GetOFDFormat(node2.InnerText);
                                CommonFun.WriteLog("销方税号", true);
                            }
                            //销方名称
                            else if (node2.Name == "fp:SellerName")
                            {
                                fPKJData.XSF_MC = CommonFun.GetOFDFormat(node2.InnerText);
                                strXFMC = CommonFun.GetOFDFormat(node2.InnerText);
                                CommonFun.WriteLog("销方名称", true);
                            }
                            //销方地址电话
                            else if (node2.Name == "fp:SellerAddrTel")
                            {
                                // strPartyInfo is scratch text reused for all four address/phone
                                // and bank/account elements. The same cleaned text goes to two
                                // CommonFun splitters, one for each half.
                                strPartyInfo = CommonFun.GetOFDFormat(node2.InnerText);
                                fPKJData.XSF_DZ = CommonFun.GetDZDataFormat(strPartyInfo);
                                fPKJData.XSF_DH = CommonFun.GetDHDataFormat(strPartyInfo);
                                CommonFun.WriteLog("销方地址电话", true);
                            }
                            //销方银行账号
                            else if (node2.Name == "fp:SellerFinancialAccount")
                            {
                                strPartyInfo = CommonFun.GetOFDFormat(node2.InnerText);
                                fPKJData.XSF_YH = CommonFun.GetYHDataFormat(strPartyInfo);
                                fPKJData.XSF_ZH = CommonFun.GetZHDataFormat(strPartyInfo);
                                CommonFun.WriteLog("销方银行账号", true);
                            }
                        }
                    }
                    //购方信息
                    else if (node.Name == "fp:Buyer")
                    {
                        foreach (XmlNode node2 in node.ChildNodes)
                        {
                            //购方税号
                            if (node2.Name == "fp:BuyerTaxID")
                            {
                                fPKJData.GMF_NSRSBH = CommonFun.GetOFDFormat(node2.InnerText);
                                strGFSH = CommonFun.GetOFDFormat(node2.InnerText);
                                CommonFun.WriteLog("购方信息", true);
                            }
                            //购方名称
                            else if (node2.Name == "fp:BuyerName")
                            {
                                fPKJData.GMF_MC = CommonFun.GetOFDFormat(node2.InnerText);
                                strGFMC = CommonFun.GetOFDFormat(node2.InnerText);
                                CommonFun.WriteLog("购方名称", true);
                            }
                            //购方地址电话
                            else if (node2.Name == "fp:BuyerAddrTel")
                            {
                                strPartyInfo = CommonFun.GetOFDFormat(node2.InnerText);
                                fPKJData.GMF_DZ = CommonFun.GetDZDataFormat(strPartyInfo);
                                fPKJData.GMF_DH = CommonFun.GetDHDataFormat(strPartyInfo);
                                CommonFun.WriteLog("购方地址电话", true);
                            }
                            //购方银行账号
                            else if (node2.Name == "fp:BuyerFinancialAccount")
                            {
                                strPartyInfo = CommonFun.GetOFDFormat(node2.InnerText);
                                fPKJData.GMF_YH = CommonFun.GetYHDataFormat(strPartyInfo);
                                fPKJData.GMF_ZH = CommonFun.GetZHDataFormat(strPartyInfo);
                                CommonFun.WriteLog("购方银行账号", true);
                            }
                        }
                    }
                    //开票人
                    else if (node.Name == "fp:InvoiceClerk")
                    {
                        fPKJData.KPR = CommonFun.GetOFDFormat(node.InnerText);
                        CommonFun.WriteLog("开票人", true);
                    }
                    //收款人
                    else if (node.Name == "fp:Payee")
                    {
                        fPKJData.SKR = CommonFun.GetOFDFormat(node.InnerText);
                        CommonFun.WriteLog("收款人", true);
                    }
                    //复核人
                    else if (node.Name == "fp:Checker")
                    {
                        fPKJData.FHR = CommonFun.GetOFDFormat(node.InnerText);
                        CommonFun.WriteLog("复核人", true);
                    }
                    //价税合计
                    else if (node.Name == "fp:TaxInclusiveTotalAmount")
                    {
                        // The three totals are stored as raw inner text, without GetOFDFormat,
                        // unlike the names and codes around them.
                        fPKJData.JSHJ = node.InnerText;
                        CommonFun.WriteLog("价税合计", true);
                    }
                    //合计金额
                    else if (node.Name == "fp:TaxExclusiveTotalAmount")
                    {
                        fPKJData.HJJE = node.InnerText;
                        CommonFun.WriteLog("合计金额", true);
                    }
                    //合计税额
                    else if (node.Name == "fp:TaxTotalAmount")
                    {
                        fPKJData.HJSE = node.InnerText;
                        CommonFun.WriteLog("合计税额", true);
                    }
                    //备注
                    else if (node.Name == "fp:Note")
                    {
                        fPKJData.BZ = node.InnerText;
                        // The deduction amount comes from the note. Line items read it when their
                        // TaxScheme is parsed; GoodsInfos reads the note itself when it comes
                        // first.
                        strKCE = GetOFDKCE(node.InnerText);
                        CommonFun.WriteLog("备注", true);
                    }
                    //发票状态
                    else if (node.Name == "fp:TypeCode")
                    {
                        fPKJData.FPZT = node.InnerText;
                        CommonFun.WriteLog("发票状态", true);
                    }
                    //机器编号
                    else if (node.Name == "fp:MachineNo")
                    {
                        fPKJData.JQBH = CommonFun.GetOFDFormat(node.InnerText);
                        strJQBH = CommonFun.GetOFDFormat(node.InnerText);
                        CommonFun.WriteLog("机器编号", true);
                    }
                    //发票代码
                    else if (node.Name == "fp:InvoiceCode")
                    {
                        fPKJData.FPDM = CommonFun.GetOFDFormat(node.InnerText);
                        strFPDM = CommonFun.GetOFDFormat(node.InnerText);
                        CommonFun.WriteLog("发票代码", true);
                    }
                    //发票号码
                    else if (node.Name == "fp:InvoiceNo")
                    {
                        fPKJData.FPHM = CommonFun.GetOFDFormat(node.InnerText);
                        strFPHM = CommonFun.GetOFDFormat(node.InnerText);
                        CommonFun.WriteLog("发票号码", true);
                    }
                    //开票日期
                    else if (node.Name == "fp:IssueDate")
                    {
                        fPKJData.KPRQ = CommonFun.GetOFDFormat(node.InnerText);
                        strKPRQ = CommonFun.GetOFDFormat(node.InnerText);
                        CommonFun.WriteLog("开票日期", true);
                    }
                    //密文
                    else if (node.Name == "fp:TaxControlCode")
                    {
                        fPKJData.FPMW = CommonFun.GetOFDFormat(node.InnerText);
                        CommonFun.WriteLog("密文", true);
                    }
                    //校验码
                    else if (node.Name == "fp:InvoiceCheckCode")
                    {
                        fPKJData.JYM = CommonFun.GetOFDFormat(node.InnerText);
                        CommonFun.WriteLog("校验码", true);
                    }
                    //发票明细
                    else if (node.Name == "fp:GoodsInfos")
                    {
                        CommonFun.WriteLog("解析明细", true);
                        // If the parent has no fp:Note child, the indexer yields null and the ?.
                        // passes null on. GetOFDKCE then returns an empty string, so the items get
                        // an empty KCE.
                        strKCE = GetOFDKCE(node.ParentNode["fp:Note"]?.InnerText);
                        int inum = 0;
                        // There is one slot per child node of GoodsInfos, filled in order. A child
                        // with no recognised sub-elements still produces an XmlMXData holding only
                        // defaults.
                        xmlMX.MXXX = new XmlMXData[node.ChildNodes.Count];
                        foreach (XmlNode node2 in node.ChildNodes)
                        {
                            CommonFun.WriteLog("解析明细第" + inum.ToString() + "条", true);
                            XmlMXData mxData = new XmlMXData();
                            // Enumerating an XmlNode walks its child nodes, so this visits the
                            // sub-elements of one line item, such as fp:Item or fp:Amount.
                            foreach (XmlNode node3 in node2)
                            {
                                //项目名称
                                if (node3.Name == "fp:Item")
                                {
                                    mxData.SPMC = CommonFun.GetOFDFormat(node3.InnerText);
                                    mxData.FLJC = CommonFun.GetFLJCDataFormat(mxData.SPMC);
                                }
                                //规格
                                else if (node3.Name == "fp:Specification")
                                {
                                    mxData.GGXH = CommonFun.GetOFDFormat(node3.InnerText);
                                }
                                //单位
                                else if (node3.Name == "fp:MeasurementDimension")
                                {
                                    mxData.JLDW = CommonFun.GetOFDFormat(node3.InnerText);
                                }
                                //数量
                                else if (node3.Name == "fp:Quantity")
                                {
                                    mxData.SL = CommonFun.GetNumDataFormat(node3.InnerText);
                                }
                                //单价
                                else if (node3.Name == "fp:Price")
                                {
                                    mxData.DJ = CommonFun.GetDJDataFormat(node3.InnerText);
                                }
                                //金额
                                else if (node3.Name == "fp:Amount")
                                {
                                    mxData.JE = CommonFun.GetJEDataFormat(node3.InnerText);
                                }
                                //税率
                                else if (node3.Name == "fp:TaxScheme")
                                {
                                    // Tax text containing 免税 gives LSLBZ "1", containing 不征税 gives
                                    // "2", and exactly "0%" or "0" gives "3"; anything else leaves
                                    // LSLBZ and YHZCSM empty. SYYHZCBZ is 是 only for the first two
                                    // cases, so "0%" yields 否 with LSLBZ "3". For example, "13%"
                                    // gives 否 and two empty strings. SPBM and QYSPBM are set
                                    // blank.
                                    strFieldData = node3.InnerText;
                                    mxData.SLV = CommonFun.GetRateDataFormat(strFieldData);
                                    mxData.SPBM = "";
                                    mxData.QYSPBM = "";
                                    if (strFieldData.Contains("免税") || strFieldData.Contains("不征税"))
                                    {
                                        mxData.SYYHZCBZ = "是";
                                    }
                                    else
                                    {
                                        mxData.SYYHZCBZ = "否";
                                    }
                                    if (strFieldData.Contains("免税"))
                                    {
                                        mxData.LSLBZ = "1";
                                        mxData.YHZCSM = "免税";
                                    }
                                    else if (strFieldData.Contains("不征税"))
                                    {
                                        mxData.LSLBZ = "2";
                                        mxData.YHZCSM = "不征税";
                                    }
                                    else if (strFieldData == "0%" || strFieldData == "0")
                                    {
                                        mxData.LSLBZ = "3";
                                        mxData.YHZCSM = "普通零税率";
                                    }
                                    else
                                    {
                                        mxData.LSLBZ = "";
                                        mxData.YHZCSM = "";
                                    }
                                    // KCE is assigned only in the TaxScheme branch, from whatever
                                    // strKCE holds at that moment. An item without fp:TaxScheme
                                    // keeps the XmlMXData default.
                                    mxData.KCE = strKCE;
                                }
                                else if (node3.Name == "fp:TaxAmount")
                                {
                                    mxData.SE = CommonFun.GetSEDataFormat(node3.InnerText);
                                }

                            }
                            // inum counts the same children that sized the array, so it never runs
                            // past the last slot.
                            xmlMX.MXXX[inum] = mxData;
                            inum++;
                        }
                        
                    }

                }
                xmlFPKJ.FPT = fPKJData;
                xmlFPKJ.MXXXS = xmlMX;
                xmlFP.FPKJ = xmlFPKJ;
                // strMsg is reused to hold the serialized XML. An empty result counts as failure
                // before anything is written into outReturnData.
                strMsg = XmlSerializeUtil.Serializer(xmlFP.GetType(), xmlFP);
                if (string.IsNullOrEmpty(strMsg))
                {
                    outMsg = "解析数据失败，xml数据为空";
                    return false;
                }

                // ReturnData is written only after serialization succeeded. This layout has no
                // digital invoice number, so strSDFPHM is blanked; the digital-invoice parser does
                // the reverse and blanks strFPDM and strFPHM.
                outReturnData.strCode = "0";
                outReturnData.strFPLX = strFPLX;
                outReturnData.strTSPZ = strTSPZ;
                outReturnData.strSDFPHM = "";
                outReturnData.strFPDM = strFPDM;
                outReturnData.strFPHM = strFPHM;
                outReturnData.strGFMC = strGFMC;
                outReturnData.strGFSH = strGFSH;
                outReturnData.strXFMC = strXFMC;
                outReturnData.strXFSH = strXFSH;
                outReturnData.strJQBH = strJQBH;
                outReturnData.strKPRQ = strKPRQ;
                outReturnData.strXmlData = strMsg;
                outReturnData.strMsg = "成功";
            }
            catch (Exception e)
            {
                outMsg = e.Message;
                return false;
            }
            return true;
        }

        //解析数电xml数据
        public bool GetOFDXmlFileData(string strOFDFolderPath, string xmlIDFilePath, string xmlTPLFilePath, ref ReturnData outReturnData, ref string outMsg)
        {
            // Values in this layout do not sit in named elements. The ID document's ofd:root maps
            // each field name to TextObject IDs through ObjectRef children, and the page data
            // holds TextObject elements under ofd:Page/ofd:Content/ofd:Layer whose TextCode
            // children carry the text. Each header field therefore takes two lookups,
            // GetFieldIDData then GetFieldContentData, and a missing ID or TextObject gives an
            // empty value rather than an error. Line items are resolved the same way from ID lists
            // built by GetMXFieldIDData.
            string strFieldData = string.Empty;
            string strFPLX = string.Empty;
            string strTSPZ = string.Empty;
            string strSDFPHM = string.Empty;
            string strGFMC = string.Empty;
            string strGFSH = string.Empty;
            string strXFMC = string.Empty;
            string strXFSH = string.Empty;
            string strJQBH = string.Empty;
            string strKPRQ = string.Empty;
            string strKCE = string.Empty;
            string strMsg = string.Empty;
            string strFieldID = string.Empty;
            string strInvoiceNoFieldID = string.Empty;
            XmlDocument xmlDataDoc = null;
            XmlDocument xmlIDDoc = null;
            XmlFP xmlFP = new XmlFP();
            XmlFPFPKJ xmlFPKJ = new XmlFPFPKJ();
            List<ItemData> mxItemDataList = new List<ItemData>();
            try
            {
                xmlIDDoc = new XmlDocument();
                xmlIDDoc.XmlResolver = null;
                xmlDataDoc = new XmlDocument();
                xmlDataDoc.XmlResolver = null;

                // The ID document comes from one file, and the lookups below expect its root
                // element to be ofd:root.
                xmlIDDoc.LoadXml(CommonFun.GetFPFileData(xmlIDFilePath));
                // Page data is assembled by GetMoreFPFileData from the whole unpacked folder, not
                // from one file, and the XPath below expects its root element to be ofd:Page.
                xmlDataDoc.LoadXml(CommonFun.GetMoreFPFileData(strOFDFolderPath));

                XmlNamespaceManager xnManagerData = new XmlNamespaceManager(xmlDataDoc.NameTable);
                // The ofd prefix is bound to the OFD namespace URI so that steps like ofd:Page
                // match elements in that namespace. If nothing matches, the root node is null and
                // every field lookup returns empty.
                xnManagerData.AddNamespace("ofd", "http://www.ofdspec.org/2016");
                XmlNode ofdDataRootNode = xmlDataDoc.SelectSingleNode("ofd:Page/ofd:Content/ofd:Layer", xnManagerData);

                XmlNamespaceManager xnManagerID = new XmlNamespaceManager(xmlIDDoc.NameTable);
                xnManagerID.AddNamespace("ofd", "http://www.ofdspec.org/2016");
                XmlNode ofdIDRootNode = xmlIDDoc.SelectSingleNode("ofd:root", xnManagerID);

                XmlFPData fPKJData = new XmlFPData();
                //发票类型
                if (!GetOFDXmlFPLXData(xmlTPLFilePath, ref strFPLX, ref strMsg))
                {
                    outMsg = strMsg;
                    CommonFun.WriteLog("获取发票类型失败，错误信息：" + strMsg, true);
                    return false;
                }
                fPKJData.FPLX = CommonFun.GetOFDFormat(strFPLX);
                //数电发票号码
                strInvoiceNoFieldID = GetFieldIDData(ofdIDRootNode, xnManagerID,"ofd:InvoiceNo");
                fPKJData.SDFPHM = CommonFun.GetOFDFormat(GetFieldContentData(ofdDataRootNode, xnManagerData, strInvoiceNoFieldID));
                strSDFPHM = CommonFun.GetOFDFormat(fPKJData.SDFPHM);
                CommonFun.WriteLog("数电发票号码", true);
                //开票日期
                strFieldID = GetFieldIDData(ofdIDRootNode, xnManagerID, "ofd:IssueDate");
                fPKJData.KPRQ = CommonFun.GetOFDFormat(GetFieldContentData(ofdDataRootNode, xnManagerData, strFieldID));
                strKPRQ = CommonFun.GetOFDFormat(fPKJData.KPRQ);
                CommonFun.WriteLog("开票日期", true);
                //特殊票种
                strFieldID = GetFieldIDData(ofdIDRootNode, xnManagerID, "ofd:InvoiceSIA2");
                // When the ID file has no InvoiceSIA2 entry, the TextObject whose ID is one less
                // than the invoice number's is used instead, so an invoice number ID of "57" leads
                // to "56". A non-numeric ID makes int.Parse throw, which the catch turns into a
                // false return. With both IDs empty, the value stays empty.
                if (string.IsNullOrEmpty(strFieldID) && !string.IsNullOrEmpty(strInvoiceNoFieldID))
                {
                    strFieldID = (int.Parse(strInvoiceNoFieldID) - 1).ToString();
                }
                fPKJData.TSPZ = CommonFun.GetOFDFormat(GetFieldContentData(ofdDataRootNode, xnManagerData, strFieldID));
                strTSPZ = CommonFun.GetOFDFormat(fPKJData.TSPZ);
                CommonFun.WriteLog("特殊票种", true);
                //销方税号
                strFieldID = GetFieldIDData(ofdIDRootNode, xnManagerID, "ofd:Seller/ofd:SellerTaxID");
                fPKJData.XSF_NSRSBH = CommonFun.GetOFDFormat(GetFieldContentData(ofdDataRootNode, xnManagerData, strFieldID));
                strXFSH = CommonFun.GetOFDFormat(fPKJData.XSF_NSRSBH);
                CommonFun.WriteLog("销方税号", true);
                //销方名称
                strFieldID = GetFieldIDData(ofdIDRootNode, xnManagerID, "ofd:Seller/ofd:SellerName");
                fPKJData.XSF_MC = CommonFun.GetOFDFormat(GetFieldContentData(ofdDataRootNode, xnManagerData, strFieldID));
                strXFMC = CommonFun.GetOFDFormat(fPKJData.XSF_MC);
                CommonFun.WriteLog("销方名称", true);
                //购方税号
                strFieldID = GetFieldIDData(ofdIDRootNode, xnManagerID, "ofd:Buyer/ofd:BuyerTaxID");
                fPKJData.GMF_NSRSBH = CommonFun.GetOFDFormat(GetFieldContentData(ofdDataRootNode, xnManagerData, strFieldID));
                strGFSH = CommonFun.GetOFDFormat(fPKJData.GMF_NSRSBH);
                CommonFun.WriteLog("购方税号", true);
                //购方名称
                strFieldID = GetFieldIDData(ofdIDRootNode, xnManagerID, "ofd:Buyer/ofd:BuyerName");
                fPKJData.GMF_MC = CommonFun.GetOFDFormat(GetFieldContentData(ofdDataRootNode, xnManagerData, strFieldID));
                strGFMC = CommonFun.GetOFDFormat(fPKJData.GMF_MC);
                CommonFun.WriteLog("购方名称", true);
                //开票人
                strFieldID = GetFieldIDData(ofdIDRootNode, xnManagerID, "ofd:InvoiceClerk");
                fPKJData.KPR = CommonFun.GetOFDFormat(GetFieldContentData(ofdDataRootNode, xnManagerData, strFieldID));
                CommonFun.WriteLog("开票人", true);
                //价税合计
                strFieldID = GetFieldIDData(ofdIDRootNode, xnManagerID, "ofd:TaxInclusiveTotalAmount");
                fPKJData.JSHJ = CommonFun.GetOFDFormat(GetFieldContentData(ofdDataRootNode, xnManagerData, strFieldID));
                CommonFun.WriteLog("价税合计", true);
                //合计金额
                strFieldID = GetFieldIDData(ofdIDRootNode, xnManagerID, "ofd:TaxExclusiveTotalAmount");
                fPKJData.HJJE = CommonFun.GetOFDFormat(GetFieldContentData(ofdDataRootNode, xnManagerData, strFieldID));
                CommonFun.WriteLog("合计金额", true);
                //合计税额
                strFieldID = GetFieldIDData(ofdIDRootNode, xnManagerID, "ofd:TaxTotalAmount");
                fPKJData.HJSE = CommonFun.GetOFDFormat(GetFieldContentData(ofdDataRootNode, xnManagerData, strFieldID));
                CommonFun.WriteLog("合计税额", true);
                //备注
                strFieldID = GetFieldIDData(ofdIDRootNode, xnManagerID, "ofd:Note");
                fPKJData.BZ = CommonFun.GetOFDFormat(GetFieldContentData(ofdDataRootNode, xnManagerData, strFieldID));
                // The note is read twice from the same TextObject: once for its text and once for
                // the DeltaX attribute of its TextCode, which GetOFDXmlBZData uses to insert line
                // markers. The deduction amount is then taken from the marked-up note.
                fPKJData.BZ = GetOFDXmlBZData(fPKJData.BZ, CommonFun.GetOFDFormat(GetFieldAttributeData(ofdDataRootNode, xnManagerData, strFieldID)));
                strKCE = GetOFDKCE(fPKJData.BZ);
                CommonFun.WriteLog("备注", true);
                //发票状态
                strFieldID = GetFieldIDData(ofdIDRootNode, xnManagerID, "ofd:TypeCode");
                fPKJData.FPZT = CommonFun.GetOFDFormat(GetFieldContentData(ofdDataRootNode, xnManagerData, strFieldID));
                CommonFun.WriteLog("发票状态", true);
                //机器编号
                strFieldID = GetFieldIDData(ofdIDRootNode, xnManagerID, "ofd:MachineNo");
                fPKJData.JQBH = CommonFun.GetOFDFormat(GetFieldContentData(ofdDataRootNode, xnManagerData, strFieldID));
                strJQBH = CommonFun.GetOFDFormat(fPKJData.JQBH);
                CommonFun.WriteLog("机器编号", true);
                //发票明细
                CommonFun.WriteLog("解析明细", true);
                // GetMXFieldIDData clears and refills the list, and its count alone decides how
                // many XmlMXData entries are produced.
                GetMXFieldIDData(ofdIDRootNode, xnManagerID, ref mxItemDataList);

                XmlMX xmlMX = new XmlMX();
                xmlMX.MXXX = new XmlMXData[mxItemDataList.Count];
                for (int i = 0; i < mxItemDataList.Count; i++)
                {
                    ItemData itemData = mxItemDataList[i];
                    CommonFun.WriteLog("解析明细第" + i.ToString() + "条", true);
                    XmlMXData xmlmxData = new XmlMXData();
                    // Name, specification and unit can span several TextObjects, so their IDs
                    // arrive as comma-joined lists and go through GetMXFieldData. The numeric
                    // fields hold a single ID and use GetFieldContentData directly.
                    xmlmxData.SPMC = GetMXFieldData(ofdDataRootNode, xnManagerData, itemData.Item);
                    xmlmxData.GGXH = GetMXFieldData(ofdDataRootNode, xnManagerData, itemData.Specification);
                    xmlmxData.JLDW = GetMXFieldData(ofdDataRootNode, xnManagerData, itemData.MeasurementDimension);
                    xmlmxData.SL = CommonFun.GetNumDataFormat(CommonFun.GetOFDFormat(GetFieldContentData(ofdDataRootNode, xnManagerData, itemData.Quantity)));
                    xmlmxData.DJ = CommonFun.GetDJDataFormat(CommonFun.GetOFDFormat(GetFieldContentData(ofdDataRootNode, xnManagerData, itemData.Price)));
                    xmlmxData.JE = CommonFun.GetJEDataFormat(CommonFun.GetOFDFormat(GetFieldContentData(ofdDataRootNode, xnManagerData, itemData.Amount)));
                    // Unlike the eInvoice parser, the tax text is cleaned with GetOFDFormat first.
                    // The LSLBZ, YHZCSM and SYYHZCBZ rules that follow are the same.
                    strFieldData = CommonFun.GetOFDFormat(GetFieldContentData(ofdDataRootNode, xnManagerData, itemData.TaxScheme));
                    xmlmxData.SLV = CommonFun.GetRateDataFormat(strFieldData);
                    xmlmxData.SPBM = "";
                    xmlmxData.QYSPBM = "";
                    if (strFieldData.Contains("免税") || strFieldData.Contains("不征税"))
                    {
                        xmlmxData.SYYHZCBZ = "是";
                    }
                    else
                    {
                        xmlmxData.SYYHZCBZ = "否";
                    }
                    if (strFieldData.Contains("免税"))
                    {
                        xmlmxData.LSLBZ = "1";
                        xmlmxData.YHZCSM = "免税";
                    }
                    else if (strFieldData.Contains("不征税"))
                    {
                        xmlmxData.LSLBZ = "2";
                        xmlmxData.YHZCSM = "不征税";
                    }
                    else if (strFieldData == "0%" || strFieldData == "0")
                    {
                        xmlmxData.LSLBZ = "3";
                        xmlmxData.YHZCSM = "普通零税率";
                    }
                    else
                    {
                        xmlmxData.LSLBZ = "";
                        xmlmxData.YHZCSM = "";
                    }
                    // Every line item receives the same KCE, taken once from the note above.
                    xmlmxData.KCE = strKCE;
                    xmlmxData.SE = CommonFun.GetSEDataFormat(CommonFun.GetOFDFormat(GetFieldContentData(ofdDataRootNode, xnManagerData, itemData.TaxAmount)));

                    // FLJC is derived from the name after its pieces have been concatenated.
                    xmlmxData.FLJC = CommonFun.GetFLJCDataFormat(xmlmxData.SPMC);
                    xmlMX.MXXX[i] = xmlmxData;
                }
                xmlFPKJ.FPT = fPKJData;
                xmlFPKJ.MXXXS = xmlMX;
                xmlFP.FPKJ = xmlFPKJ;
                strMsg = XmlSerializeUtil.Serializer(xmlFP.GetType(), xmlFP);
                if (string.IsNullOrEmpty(strMsg))
                {
                    outMsg = "解析数据失败，xml数据为空";
                    return false;
                }

                outReturnData.strCode = "0";
                outReturnData.strFPLX = strFPLX;
                outReturnData.strTSPZ = strTSPZ;
                outReturnData.strSDFPHM = strSDFPHM;
                // strFPDM and strFPHM are blanked here, and the invoice number found above goes to
                // strSDFPHM instead.
                outReturnData.strFPDM = "";
                outReturnData.strFPHM = "";
                outReturnData.strGFMC = strGFMC;
                outReturnData.strGFSH = strGFSH;
                outReturnData.strXFMC = strXFMC;
                outReturnData.strXFSH = strXFSH;
                outReturnData.strJQBH = strJQBH;
                outReturnData.strKPRQ = strKPRQ;
                outReturnData.strXmlData = strMsg;
                outReturnData.strMsg = "成功";
            }
            catch (Exception e)
            {
                outMsg = e.Message;
                return false;
            }
            return true;
        }

        //获取ofd中指定元素 节点属性内容
        public string GetFieldAttributeData(XmlNode ofdRootNode, XmlNamespaceManager nsManager, string strID)
        {
            // Finds the TextObject with the given ID among the direct children of ofdRootNode and
            // returns the DeltaX attribute of its TextCode child. A null root, an empty ID or an
            // unmatched ID gives an empty string.
            string xmlNodePath = string.Empty;
            string strFieldData = string.Empty;
            if (string.IsNullOrEmpty(strID) || ofdRootNode == null)
            {
                return string.Empty;
            }
            // The relative path matches only TextObject elements that are direct children of the
            // given node, which in this class is the page's Layer element. The ID is inserted as a
            // quoted XPath literal.
            xmlNodePath = "ofd:TextObject[@ID='" + strID + "']";
            XmlNode elemNode = ofdRootNode.SelectSingleNode(xmlNodePath, nsManager);
            if (elemNode == null)
            {
                return string.Empty;
            }
            foreach (XmlNode node in elemNode.ChildNodes)
            {
                // When a TextObject has several TextCode children, only the last one's DeltaX is
                // returned. A TextCode without DeltaX gives an empty string.
                if (node.Name.Contains("TextCode"))
                {
                    strFieldData = node.Attributes["DeltaX"]?.Value ?? string.Empty;
                }
            }
            return strFieldData;
        }

        //获取ofd中指定元素 节点内容
        public string GetFieldContentData(XmlNode ofdRootNode, XmlNamespaceManager nsManager, string strID)
        {
            // Same lookup as GetFieldAttributeData, but it returns the inner text of the last
            // child whose name contains TextCode, so TextCode children "A" and "B" give "B". No
            // matching TextObject, or one without TextCode, gives an empty string.
            string xmlNodePath = string.Empty;
            string strFieldData = string.Empty;
            if (string.IsNullOrEmpty(strID) || ofdRootNode == null)
            {
                return string.Empty;
            }
            xmlNodePath = "ofd:TextObject[@ID='" + strID + "']";
            XmlNode elemNode = ofdRootNode.SelectSingleNode(xmlNodePath, nsManager);
            if (elemNode == null)
            {
                return string.Empty;
            }
            foreach (XmlNode node in elemNode.ChildNodes)
            {
                if (node.Name.Contains("TextCode"))
                {
                    strFieldData = node.InnerText;
                }
            }
            return strFieldData;
        }

        //获取ofd中开头对应标签内容 oldOFDField
        public string GetFieldIDData(XmlNode ofdRootNode, XmlNamespaceManager nsManager, string fieldName, bool bParentFlag=true)
        {
            // Returns the text of ObjectRef children of a field element in the ID document, which
            // the callers use as TextObject IDs. With bParentFlag true, fieldName is an XPath
            // relative to ofdRootNode. With false, ofdRootNode is already the field element, and
            // fieldName only chooses how several ObjectRef values are combined.
            XmlNode elemNode = null;
            string strFieldData = string.Empty;
            if (string.IsNullOrEmpty(fieldName) || ofdRootNode ==null)
            {
                return string.Empty;
            }
            if (bParentFlag)
            {
                // For these header fields, if the path matches several elements, the last one in
                // document order is used. Any other name falls to SelectSingleNode below, which
                // takes the first match.
                if (fieldName.Contains("ofd:InvoiceNo") || fieldName.Contains("ofd:IssueDate") || fieldName.Contains("ofd:InvoiceSIA2") || fieldName.Contains("ofd:Seller/ofd:SellerTaxID")
                    || fieldName.Contains("ofd:Seller/ofd:SellerName") || fieldName.Contains("ofd:Buyer/ofd:BuyerTaxID") || fieldName.Contains("ofd:Buyer/ofd:BuyerName")
                    || fieldName.Contains("ofd:InvoiceClerk") || fieldName.Contains("ofd:TaxInclusiveTotalAmount") || fieldName.Contains("ofd:TaxExclusiveTotalAmount")
                    || fieldName.Contains("ofd:TaxTotalAmount") || fieldName.Contains("ofd:Note") || fieldName.Contains("ofd:TypeCode") || fieldName.Contains("ofd:MachineNo"))
                {
                    //取xml里最后一项
                    foreach (XmlNode tempFieldNode in ofdRootNode.SelectNodes(fieldName, nsManager))
                    {
                        elemNode = tempFieldNode;
                    }
                }
            }
            if(elemNode == null)
            {
                if (bParentFlag)
                {
                    elemNode = ofdRootNode.SelectSingleNode(fieldName, nsManager);
                }
                else
                {
                    elemNode = ofdRootNode;
                }
            }
            if (elemNode == null)
            {
                return string.Empty;
            }

            // Only children whose name contains ObjectRef contribute, so a field element without
            // one yields an empty string.
            foreach (XmlNode node in elemNode.ChildNodes)
            {
                if (node.Name.Contains("ObjectRef"))
                {
                    // For item name, specification and unit, every ObjectRef is kept and joined by
                    // commas, so texts "12" and "13" give "12,13". For all other fields, each
                    // ObjectRef overwrites the previous one, and only the last survives.
                    if (fieldName.Contains("ofd:Item") || fieldName.Contains("ofd:Specification") || fieldName.Contains("ofd:MeasurementDimension"))
                    {
                        if(!string.IsNullOrEmpty(strFieldData))
                        {
                            strFieldData += ",";
                        }
                        strFieldData += node.InnerText;
                    }
                    else
                    {
                        strFieldData = node.InnerText;
                    }
                }
            }
            return strFieldData;
        }

        //获取数电发票ofd中指定明细对应标签的列表 Item  oldOFDMXField
        public void GetMXFieldIDData(XmlNode ofdRootNode, XmlNamespaceManager nsManager, ref List<ItemData> outMXDataList)
        {
            // Builds ItemData objects from the ID document, each holding the TextObject ID or
            // comma-joined IDs for one line item's fields. Items may appear as direct children of
            // ofd:root or inside an ofd:GoodsInfos element. The current ItemData is added to the
            // list only when a TaxAmount element is met, so an item with no TaxAmount is never
            // added.
            ItemData itemData = null;
            bool bContainsXX = false;
            bool bAppend = true;
            int inum = 0;
            // The caller's list is cleared first, so a null root returns it empty.
            outMXDataList.Clear();
            if (ofdRootNode == null)
            {
                return;
            }
            // The first pass only sets bContainsXX and bAppend. bContainsXX turns true at a
            // GoodsInfos child and stays true for the whole second pass, even for children before
            // it. After that point, each Item bumps inum and clears bAppend, and an Amount met
            // while inum is exactly 1 sets bAppend back to true and stops the scan. For example,
            // Item, Amount leaves bAppend true, while Item, Item, Amount leaves it false.
            foreach (XmlNode node in ofdRootNode.ChildNodes)
            {
                if (node.Name.Contains("ofd:GoodsInfos"))
                {
                    bContainsXX = true;
                }
                if(bContainsXX)
                {
                    if(node.Name.Contains("ofd:Item"))
                    {
                        inum++;
                        bAppend = false;
                    }
                    else if (node.Name.Contains("ofd:Amount"))
                    {
                        if (inum == 1)
                        {
                            bAppend = true;
                            break;
                        }
                    }
                }
            }
            // Without any GoodsInfos, each top-level Item starts a new ItemData, and the following
            // fields fill it until TaxAmount adds it. Children Item, Specification,
            // MeasurementDimension, Quantity, Price, Amount, TaxScheme, TaxAmount, Item, …
            // therefore give one entry per group.
            foreach (XmlNode node in ofdRootNode.ChildNodes)
            {
                if(node.Name.Contains("ofd:GoodsInfos"))
                {
                    //如果明细包含在OFD中，只有一条明细，发票明细未用Sequence区分，将多个item的值，写入一个明细中
                    itemData = null;
                    // Inside GoodsInfos, itemData is reset once, and every Item after the first
                    // non-empty one is appended with a comma to that same ItemData. Specification
                    // and MeasurementDimension are joined the same way, while Quantity, Price,
                    // Amount and TaxScheme overwrite. Each TaxAmount adds the current object, and
                    // itemData is not replaced afterwards.
                    foreach (XmlNode xxnode in node.ChildNodes)
                    {
                        if (xxnode.Name.Contains("ofd:Item"))
                        {
                            if(itemData != null && !string.IsNullOrEmpty(itemData.Item))
                            {
                                itemData.Item += ",";
                                itemData.Item += GetFieldIDData(xxnode, nsManager, xxnode.Name, false);
                            }
                            else
                            {
                                itemData = null;
                                itemData = new ItemData();
                                itemData.Item = GetFieldIDData(xxnode, nsManager, xxnode.Name, false);
                            }
                        }
                        else if (xxnode.Name.Contains("ofd:Specification"))
                        {
                            if (itemData != null && !string.IsNullOrEmpty(itemData.Specification))
                            {
                                itemData.Specification += "," + GetFieldIDData(xxnode, nsManager, xxnode.Name, false);
                            }
                            else
                            {
                                itemData.Specification = GetFieldIDData(xxnode, nsManager, xxnode.Name, false);
                            }
                        }
                        else if (xxnode.Name.Contains("ofd:MeasurementDimension"))
                        {
                            if (itemData != null && !string.IsNullOrEmpty(itemData.MeasurementDimension))
                            {
                                itemData.MeasurementDimension += "," + GetFieldIDData(xxnode, nsManager, xxnode.Name, false);
                            }
                            else
                            {
                                itemData.MeasurementDimension = GetFieldIDData(xxnode, nsManager, xxnode.Name, false);
                            }
                        }
                        else if (xxnode.Name.Contains("ofd:Quantity"))
                        {
                            itemData.Quantity = GetFieldIDData(xxnode, nsManager, xxnode.Name, false);
                        }
                        else if (xxnode.Name.Contains("ofd:Price"))
                        {
                            itemData.Price = GetFieldIDData(xxnode, nsManager, xxnode.Name, false);
                        }
                        else if (xxnode.Name.Contains("ofd:Amount"))
                        {
                            itemData.Amount = GetFieldIDData(xxnode, nsManager, xxnode.Name, false);
                        }
                        else if (xxnode.Name.Contains("ofd:TaxScheme"))
                        {
                            itemData.TaxScheme = GetFieldIDData(xxnode, nsManager, xxnode.Name, false);
                        }
                        else if (xxnode.Name.Contains("ofd:TaxAmount"))
                        {
                            itemData.TaxAmount = GetFieldIDData(xxnode, nsManager, xxnode.Name, false);
                            outMXDataList.Add(itemData);
                        }
                    }
                    // continue keeps the GoodsInfos element itself out of the top-level checks
                    // below, and itemData is left as the last object built inside it.
                    continue;
                }
                if (node.Name.Contains("ofd:Item"))
                {
                    // A top-level Item is merged into the current ItemData only when GoodsInfos
                    // exists, bAppend is still false and the current item has a name. bAppend is
                    // then set to true, so at most one top-level Item is merged this way, and
                    // later ones start new entries.
                    if (bContainsXX && !bAppend && itemData != null && !string.IsNullOrEmpty(itemData.Item))
                    {
                        itemData.Item += ",";
                        itemData.Item += GetFieldIDData(node, nsManager, node.Name, false);
                        bAppend = true;
                    }
                    else
                    {
                        itemData = null;
                        itemData = new ItemData();
                        itemData.Item = GetFieldIDData(node, nsManager, node.Name, false);
                    }
                }
                else if (node.Name.Contains("ofd:Specification"))
                {
                    // For specification and unit, the join depends only on bContainsXX and on the
                    // current value being non-empty. Once GoodsInfos exists, a second
                    // Specification before the next Item extends the current one instead of
                    // replacing it.
                    if (bContainsXX && !string.IsNullOrEmpty(itemData.Specification))
                    {
                        itemData.Specification += "," + GetFieldIDData(node, nsManager, node.Name, false);
                    }
                    else
                    {
                        itemData.Specification = GetFieldIDData(node, nsManager, node.Name, false);
                    }
                }
                else if (node.Name.Contains("ofd:MeasurementDimension"))
                {
                    if (bContainsXX && !string.IsNullOrEmpty(itemData.MeasurementDimension))
                    {
                        itemData.MeasurementDimension += "," + GetFieldIDData(node, nsManager, node.Name, false);
                    }
                    else
                    {
                        itemData.MeasurementDimension = GetFieldIDData(node, nsManager, node.Name, false);
                    }
                }
                else if (node.Name.Contains("ofd:Quantity"))
                {
                    itemData.Quantity = GetFieldIDData(node, nsManager, node.Name, false);
                }
                else if (node.Name.Contains("ofd:Price"))
                {
                    itemData.Price = GetFieldIDData(node, nsManager, node.Name, false);
                }
                else if (node.Name.Contains("ofd:Amount"))
                {
                    itemData.Amount = GetFieldIDData(node, nsManager, node.Name, false);
                }
                else if (node.Name.Contains("ofd:TaxScheme"))
                {
                    itemData.TaxScheme = GetFieldIDData(node, nsManager, node.Name, false);
                }
                else if (node.Name.Contains("ofd:TaxAmount"))
                {
                    itemData.TaxAmount = GetFieldIDData(node, nsManager, node.Name, false);
                    outMXDataList.Add(itemData);
                }
            }
        }

        //获取数电发票OFD发票类型
        public bool GetOFDXmlFPLXData(string xmlTPLFilePath, ref string outFPLX, ref string outMsg)
        {
            // Chooses the invoice type label by substring tests on the whole text of the
            // template's ofd:Page root, and the order of tests matters. 电子发票 with 专用发票 is tried
            // first, then 纸质发票 with 专用发票, then 纸质发票 with 普通发票, and anything else becomes 数电普通发票.
            // For example, text containing 纸质发票 and 普通发票 but not 专用发票 gives 数电纸质普通发票. outFPLX is
            // cleared at the start and set only on success.
            string strOFDXmlData = string.Empty; //读取xml内数据
            string strFPLX = string.Empty;
            XmlDocument xmlDoc = null;
            outFPLX = "";
            outMsg = "";
            try
            {
                xmlDoc = new XmlDocument();
                xmlDoc.XmlResolver = null;
                strOFDXmlData = CommonFun.GetFPFileData(xmlTPLFilePath);
                xmlDoc.LoadXml(strOFDXmlData);

                XmlNamespaceManager xnManagerData = new XmlNamespaceManager(xmlDoc.NameTable);
                xnManagerData.AddNamespace("ofd", "http://www.ofdspec.org/2016");
                // A missing ofd:Page root is the one failure here that is not an exception, and it
                // is reported with its own message.
                XmlNode ofdDataRootNode = xmlDoc.SelectSingleNode("ofd:Page", xnManagerData);

                if (ofdDataRootNode == null)
                {
                    outMsg = "获取发票类型失败";
                    return false;
                }
                if (ofdDataRootNode.InnerText.Contains("电子发票") && ofdDataRootNode.InnerText.Contains("专用发票"))
                {
                    strFPLX = "数电专用发票";
                }
                else if (ofdDataRootNode.InnerText.Contains("纸质发票") && ofdDataRootNode.InnerText.Contains("专用发票"))
                {
                    strFPLX = "数电纸质专用发票";
                }
                else if (ofdDataRootNode.InnerText.Contains("纸质发票") && ofdDataRootNode.InnerText.Contains("普通发票"))
                {
                    strFPLX = "数电纸质普通发票";
                }
                else
                {
                    strFPLX = "数电普通发票";
                }
            }
            catch (Exception e)
            {
                outMsg = e.Message;
                return false;
            }
            outFPLX = strFPLX;
            return true;
        }

        //获取数电OFD明细某字段内容
        public string GetMXFieldData(XmlNode dataRootNode, XmlNamespaceManager nsDataManager, string strID)
        {
            // Splits a comma-joined ID list as built by GetFieldIDData, looks up each TextObject
            // and concatenates the cleaned texts with no separator. For example, IDs "12,13" whose
            // texts are "abc" and "def" give "abcdef". Empty list entries are skipped.
            StringBuilder strFieldData = new StringBuilder();
            if (string.IsNullOrEmpty(strID))
            {
                return string.Empty;
            }
            string[] idList = strID.Split(',');
            //产品与服务对应的id组装
            for (int i=0;i< idList.Length;i++)
            {
                if (!string.IsNullOrEmpty(idList[i]))
                {
                    strFieldData.Append(CommonFun.GetOFDFormat(GetFieldContentData(dataRootNode, nsDataManager, idList[i])));
                }
            }
            return strFieldData.ToString();

        }

        //获取数电OFD备注内容
        public string GetOFDXmlBZData(string strBZ, string strDeltaX)
        {
            // Inserts line markers into the note using the DeltaX spacing of its TextCode. DeltaX
            // is split on 'g', and in each non-empty segment the first space-separated number,
            // truncated to int, is added to a running character count. When the segment has a
            // third number below zero, the count is bumped once more and recorded as a break
            // position. Each recorded position p puts the two characters backslash and n after the
            // p-th character of the note.
            StringBuilder outStr = new StringBuilder();
            List<int> posList = new List<int>();
            int inum = 0;
            int index = 1;
            // Without DeltaX there are no positions, so the note comes back as it is.
            if (string.IsNullOrEmpty(strBZ) || string.IsNullOrEmpty(strDeltaX))
            {
                return strBZ;
            }

            string[] splitStr = strDeltaX.Split('g');
            for (int i=0;i<splitStr.Length;i++)
            {
                string tempstr = splitStr[i];
                if (string.IsNullOrEmpty(tempstr))
                {
                    continue;
                }
                string[] splitSubStr = tempstr.Trim().Split(' ');
                // For example, DeltaX "g 3 5 -100 g 2 5 -100" yields segments "3 5 -100" and "2 5
                // -100", so the count goes 3, then 4 (recorded), then 6, then 7 (recorded). The
                // note "abcdefghij" then becomes "abcd\nefg\nhij" with literal backslash-n
                // markers. A token that Double.Parse cannot read throws to the caller, whose catch
                // fails the parse.
                inum += (int)Double.Parse(splitSubStr[0]);
                if (splitSubStr.Length >= 3 && Double.Parse(splitSubStr[2]) < 0)
                {
                    inum++;
                    posList.Add(inum);
                }
                
            }
            foreach (char nSubChar in strBZ)
            {
                outStr.Append(nSubChar);
                // A position recorded twice produces two markers, and positions beyond the note's
                // length are never reached, so they add nothing.
                for (int i = 0; i < posList.Count; i++)
                {
                    if (index == posList[i])
                    {
                        outStr.Append("\\n");
                    }
                }
                index++;
            }
            return outStr.ToString();
        }

        //获取差额字段
        public string GetOFDKCE(string strBZ)
        {
            // Returns an empty string for an empty note or for one without the 差额征税 prefix in
            // either colon form. Otherwise the text after the prefix, as
            // CommonFun.GetRightSubString yields it, is reduced to its first number and passed
            // through GetJEDataFormat.
            string strKCE = string.Empty;
            if (string.IsNullOrEmpty(strBZ))
            {
                return strKCE;
            }
            strKCE = strBZ;
            // The full-width colon is tested first, so a note containing both forms is cut at the
            // full-width one. If no digits follow the prefix, the regex match is empty, and that
            // empty text is what goes to GetJEDataFormat.
            if (strKCE.Contains("差额征税："))
            {
                strKCE = CommonFun.GetRightSubString(strKCE, "差额征税：");
                // This keeps the first number after the prefix, cut to two decimals. For
                // "差额征税：1234.56元", the result is "1234.56", and "1234元" gives "1234". Both the
                // full-width and the ASCII colon forms are accepted.
                strKCE = System.Text.RegularExpressions.Regex.Match(strKCE, @"\d+(\.\d{1,2})?").Value;
                strKCE = CommonFun.GetJEDataFormat(strKCE);
            }
            else if (strKCE.Contains("差额征税:"))
            {
                strKCE = CommonFun.GetRightSubString(strKCE, "差额征税:");
                strKCE = System.Text.RegularExpressions.Regex.Match(strKCE, @"\d+(\.\d{1,2})?").Value;
                strKCE = CommonFun.GetJEDataFormat(strKCE);
            }
            else
            {
                strKCE = string.Empty;
            }
            return strKCE;
        }
    }
}
