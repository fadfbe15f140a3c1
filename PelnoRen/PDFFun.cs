/*
 * Turns invoice PDFs into header fields, line items and list rows, then serialises them as XML.
 * PDFBox extracts each page as positioned text pieces. The Get*FieldPos methods find label
 * coordinates by searching the growing concatenated text, Init*FieldPos fills in missing ones with
 * layout defaults, and Get*FieldData routes every piece to the field whose region holds it.
 * Whether a field accepts a piece depends on state in FPFieldState, MXFieldState and QDFieldState,
 * which the Is*FieldStateRight methods and UpdateFieldState read and move, so results depend on
 * piece order. AnalysisPDFFileData drives each page, resets that state first, and ends with
 * GetFPXmlDataFormat.
 */
using java.io;
using java.nio;
using java.nio.file;
using java.nio.file.attribute;
using org.apache.pdfbox.pdmodel;
using System;
using System.Collections.Generic;
using System.Text;

namespace PelnoRen
{
    /// <summary>
    /// The class holds no instance fields. Everything one parse needs travels in locals and ref
    /// parameters, or sits in the state classes reached by type name, and AnalysisPDFFileData
    /// resets those at the start of every page.
    /// </summary>
    class PDFFun
    {
        /// <summary>
        /// These six names are the only values GetFPStateData assigns as the invoice type, and the
        /// type tests below compare against them. IsSDFPLXFlag lists only the four classic names,
        /// so these first two count as fully digital, and so does any other string.
        /// </summary>
        public const string FPLXSDDZPPNAME = "数电普通发票";
        /// <summary>
        /// Chosen when page 1 contains 电子发票(专用发票) or 电子发票(增值税专用发票).
        /// </summary>
        public const string FPLXSDDZZPNAME = "数电专用发票";
        /// <summary>
        /// Also the fallback type when no known title is found on page 1, so an unrecognised PDF is
        /// parsed with the classic layouts and their coordinates.
        /// </summary>
        public const string FPLXDZPPNAME = "电子普通发票";
        public const string FPLXDZZPNAME = "电子专用发票";
        /// <summary>
        /// The toll type. IsTXFTYFPLXFlag tests for this exact name, and it switches off several
        /// layout defaults and lets the totals band go entirely to the amount.
        /// </summary>
        public const string FPLXTXFTYDZNAME = "通行费通用电子发票";
        /// <summary>
        /// The general type. IsTYFPLXFlag tests for this exact name. It gets ±9-point bands for the
        /// party fields, and its tax total is read left of the 金额 column.
        /// </summary>
        public const string FPLXTYDZNAME = "通用电子发票";

        /// <summary>
        /// Entry point. It reads the PDF page by page and returns false with strCode set to the
        /// failing step: 1 bad path, 2 text extraction, 3 invoice type, 4 header or totals, 5 line
        /// items, 6 list page, 7 XML, 8 any other exception. Code 0 means success, and only then
        /// are the output fields filled.
        /// </summary>
        public bool AnalysisPDFFileData(string filePath,ref ReturnData outReturnData)
        {            
            // Stays false on every failure path. Only the success block at the end of the try sets
            // it to true.
            bool retResult = false;
            // This object is replaced, not filled in place. GetFPData builds a fresh FPXX and
            // assigns it through its ref parameter only on success, so a failed header parse
            // leaves this object unchanged.
            FPXX readFPXX = new FPXX();
            // Collects line items across all pages. GetSDMXData appends a page's rows at the end
            // of each call, and GetMXData writes into it directly on page 1.
            List<MXXX> listMXXX = new List<MXXX>();
            // Only later pages of a non-digital invoice fill this list, through GetQDData. It is
            // appended to and never cleared.
            List<QDXX> listQDXX = new List<QDXX>();
            // A snapshot of MXFieldState. GetSDMXData restores it before its sorted retry and
            // writes it back at the end of each page, so item column state survives the per-page
            // InitFieldState reset.
            MXState mxState = new MXState();
            // The line item still open at a page break. It is null until GetSDMXData hands back a
            // row.
            MXXX readMXXX = null;
            // Set once from page 1 by GetFPStateData and reused unchanged for every later page.
            string fplx = string.Empty;
            string tspz = string.Empty;
            // These are the same defaults GetFPStateData writes before it inspects the text, so
            // the values are consistent even before page 1 is read.
            string qdbz = "否";
            string mxlx = "货物名称";
            string xmlData = string.Empty;
            string lastMsg = string.Empty;
            // On multi-page digital invoices these receive the page-1 total amount and total tax
            // through GetSDFPHJSEData's outHJJE and outHJSE.
            string strStateData = string.Empty;
            string strStateWidth = string.Empty;
            // Read once from the document. The loop below runs the page index from 1 to this
            // count.
            int pageNum = 0;
            // Tells GetSDMXData whether it may flush the open row. It is reset before every
            // digital page and set only on the last one.
            bool bEndPageFlag = false;
            // Declared outside the try so the code after GotoEnd can close it on every path,
            // including the catch.
            PDDocument document = null;
            try
            {
                
                // Runs before the path check, so even the code-1 return leaves with the fields in
                // the state InitData gives them.
                outReturnData.InitData();
                // Only the path's presence is checked here. A file that exists but cannot be
                // loaded throws inside the try, and the outer catch reports it as code 8.
                if (string.IsNullOrEmpty(filePath)||!System.IO.File.Exists(filePath))
                {
                    outReturnData.strCode = "1";
                    outReturnData.strMsg = "文件格式不正确";
                    retResult = false;
                    // The jump skips the parse but not the close. Here document is still null, so
                    // nothing is closed.
                    goto GotoEnd;
                }                

                // Loads the whole document through PDFBox. The page sizes read in the loop come
                // from this object.
                document = PDDocument.load(new File(filePath));
                // One stripper serves all pages. setStartPage and setEndPage narrow it to a single
                // page before each extraction.
                PDFTextStripperEx stripper = new PDFTextStripperEx();
                pageNum = document.getNumberOfPages();
                // PDFBox orders the extracted text by position. When a stream-order attempt fails,
                // the parsing methods still sort pdfDataList themselves with
                // CommonFun.SortCompare.
                stripper.setSortByPosition(true);
                CommonFun.WriteLog("pdf总页数：" + pageNum.ToString(),true);
                // Pages are 1-based for the stripper. Every page starts with fresh field state, so
                // a page never continues a half-read header field from the page before.
                for (int i = 1; i <= pageNum; i++)
                {
                    // Resets the header, item and list state classes. GetSDMXData restores
                    // MXFieldState from mxState when it retries, so item state can still cross a
                    // page boundary.
                    InitFieldState();
                    // Every parser below reads PDFTextStripperEx.pdfDataList as the pieces of the
                    // current page only, so this reset comes before each extraction.
                    stripper.InitTextData();
                    // The stripper's page numbers are 1-based, while document.getPage further down
                    // is 0-based, which is why those calls pass i - 1.
                    stripper.setStartPage(i);
                    stripper.setEndPage(i);
                    try
                    {                        
                        // The returned string is discarded. The positioned pieces the parsers use
                        // are read from the static PDFTextStripperEx.pdfDataList after this call.
                        stripper.getText(document);
                    }
                    catch (Exception ex)
                    {                        
                        // An extraction error on any page aborts the whole file, and rows already
                        // parsed from earlier pages are discarded with it.
                        outReturnData.strCode = "2";
                        outReturnData.strMsg = ex.Message;
                        CommonFun.WriteLog("pdf读取数据，" + ex.Message, true);
                        retResult = false;
                        goto GotoEnd;
                    }
                    
                    // The invoice type, special kind, list flag and item-column wording come only
                    // from page 1. Later pages reuse those values.
                    if (i == 1)
                    {
                        // The type flags are derived from page 1 only. If the page-1 title is
                        // missed, the whole document is read with the fallback classic type.
                        if (!GetFPStateData(PDFTextStripperEx.pdfDataList,ref fplx, ref tspz, ref qdbz, ref mxlx, ref lastMsg))
                        {
                            outReturnData.strCode = "3";
                            outReturnData.strMsg = lastMsg;
                            retResult = false;
                            goto GotoEnd;
                        }
                    }
                    
                    // A fully digital invoice that spans several pages takes this branch. A
                    // single-page digital invoice falls to the else branch and is read like a
                    // one-page classic invoice.
                    if (IsSDFPLXFlag(fplx) && pageNum>1)
                    {                       
                        // Totals are read from page 1 here because the full header is only parsed
                        // on the last page. strStateWidth carries the page-1 tax total into every
                        // page's line-item check below.
                        if (i==1 && !GetSDFPHJSEData(PDFTextStripperEx.pdfDataList,fplx,mxlx, (float)document.getPage(i-1).getMediaBox().getWidth(), (float)document.getPage(i - 1).getMediaBox().getHeight(),ref strStateData, ref strStateWidth, ref lastMsg))
                        {
                            // On failure GetSDFPHJSEData stores the exception message in lastMsg.
                            // This fallback text only applies when that message was empty.
                            if (string.IsNullOrEmpty(lastMsg))
                            {
                                lastMsg = "处理pdf合计税额失败";
                            }
                                
                            // Code 4 covers both the totals step and the header step, so only
                            // strMsg tells them apart.
                            outReturnData.strCode = "4";
                            outReturnData.strMsg = lastMsg;
                            retResult = false;
                            goto GotoEnd;
                        }                        

                        // The header is parsed from the last page only, so header fields printed
                        // only on page 1 are not picked up by this call.
                        if (i==pageNum && !GetFPData(PDFTextStripperEx.pdfDataList,fplx,mxlx,(float)document.getPage(i - 1).getMediaBox().getWidth(), (float)document.getPage(i - 1).getMediaBox().getHeight(), ref readFPXX,ref lastMsg))
                        {
                            if (string.IsNullOrEmpty(lastMsg))
                            {
                                lastMsg = "处理pdf发票数据失败";
                            }
                                
                            outReturnData.strCode = "4";
                            outReturnData.strMsg = lastMsg;
                            retResult = false;
                            goto GotoEnd;
                        }

                        // For freight invoices, the page-1 totals replace whatever the last-page
                        // header parse produced.
                        if (tspz == "货物运输服务" && i == pageNum)
                        {
                            // For freight invoices only, these replace the totals GetFPData read
                            // from the last page. Other special kinds keep the last-page values.
                            readFPXX.HJJE = strStateData;
                            readFPXX.HJSE = strStateWidth;
                        }

                        // Only the last page may flush the pending line item. On other pages the
                        // open item is carried forward, because a row can continue onto the next
                        // page.
                        bEndPageFlag = false;
                        if (i==pageNum)
                        {
                            // On a two-page invoice this is true on page 2 only. Page 1's open row
                            // reaches page 2 through readMXXX.
                            bEndPageFlag = true;
                        }
                        // mxState and readMXXX are in/out: they hand the column state and the
                        // unfinished row from one page to the next.
                        if (!GetSDMXData(PDFTextStripperEx.pdfDataList, fplx,tspz,mxlx,qdbz, CommonFun.GetHJSEFormat(strStateWidth), bEndPageFlag, ref mxState, ref readMXXX,ref listMXXX,ref lastMsg))
                        {
                            // GetHJSEFormat turns the page-1 tax total into the value
                            // GetMXFieldData compares against with float.Parse. A total that does
                            // not format to a number makes both passes throw, and the step is
                            // reported as code 5.
                            if (string.IsNullOrEmpty(lastMsg))
                            {
                                lastMsg = "处理pdf明细数据失败";
                            }
                                
                            outReturnData.strCode = "5";
                            outReturnData.strMsg = lastMsg;
                            retResult = false;
                            goto GotoEnd;
                        }                        
                    }
                    else
                    {
                        // Classic invoices keep header and items on page 1. Every later page is
                        // treated as an attached list (清单) page.
                        if (i == 1)
                        {
                            // This is page 1 of a classic or single-page invoice. PDFBox pages are
                            // 0-based, so i - 1 picks page 1, and its MediaBox width and height
                            // are used to split buyer labels from seller labels.
                            if (!GetFPData(PDFTextStripperEx.pdfDataList,fplx,mxlx,(float)document.getPage(i - 1).getMediaBox().getWidth(), (float)document.getPage(i - 1).getMediaBox().getHeight(), ref readFPXX,ref lastMsg))
                            {
                                if (string.IsNullOrEmpty(lastMsg))
                                {
                                    lastMsg = "处理pdf发票数据失败";
                                }
                                    
                                outReturnData.strCode = "4";
                                outReturnData.strMsg = lastMsg;
                                retResult = false;
                                goto GotoEnd;
                            }

                            // The seller tax number is passed because IsNewMXDataLine uses it to
                            // decide where a row starts.
                            if (!GetMXData(PDFTextStripperEx.pdfDataList, fplx,readFPXX.XSF_NSRSBH, tspz, mxlx,qdbz, CommonFun.GetHJSEFormat(readFPXX.HJSE), ref listMXXX,ref lastMsg))
                            {
                                if (string.IsNullOrEmpty(lastMsg))
                                {
                                    lastMsg = "处理pdf明细数据失败";
                                }
                                    
                                outReturnData.strCode = "5";
                                outReturnData.strMsg = lastMsg;
                                retResult = false;
                                goto GotoEnd;
                            }
                        }
                        else
                        {
                            // Each list page appends its rows to listQDXX. A page without any
                            // asterisk row adds nothing and still counts as success.
                            if (!GetQDData(PDFTextStripperEx.pdfDataList, fplx, mxlx, ref listQDXX, ref lastMsg))
                            {
                                if (string.IsNullOrEmpty(lastMsg))
                                {
                                    lastMsg = "处理pdf清单数据失败";
                                }                                    
                                    
                                // Code 6 means a list page failed. Rows from earlier list pages
                                // are discarded with everything else.
                                outReturnData.strCode = "6";
                                outReturnData.strMsg = lastMsg;
                                retResult = false;
                                goto GotoEnd;
                            }
                        }
                    }
                }

                CommonFun.WriteLog("获取xml数据格式", true);
                // The deduction amount (KCE) is taken from the remarks text, and the same value is
                // applied to every item in the XML.
                if (!GetFPXmlDataFormat(readFPXX,listMXXX,listQDXX,GetFPKCE(readFPXX),ref xmlData,ref lastMsg))
                {
                    // Fails with code 7 when serialisation yields no text or an exception is
                    // thrown while the XML objects are built.
                    if (string.IsNullOrEmpty(lastMsg))
                    {
                        lastMsg = "pdf发票数据xml格式化失败";
                    }
                        
                    outReturnData.strCode = "7";
                    outReturnData.strMsg = lastMsg;
                    retResult = false;
                    goto GotoEnd;
                }
                // Logs the complete XML, including the buyer and seller details.
                CommonFun.WriteLog("xml数据:" + xmlData, true);
                outReturnData.strCode = "0";
                // The returned fields pass through the same GetFPDataFormat as the XML header, so
                // they match the XML values.
                outReturnData.strFPLX = GetFPDataFormat("FPLX",readFPXX.FPLX);
                outReturnData.strTSPZ = GetFPDataFormat("TSPZ", readFPXX.TSPZ);
                outReturnData.strSDFPHM = GetFPDataFormat("SDFPHM", readFPXX.SDFPHM);
                outReturnData.strFPDM = GetFPDataFormat("FPDM",readFPXX.FPDM);
                outReturnData.strFPHM = GetFPDataFormat("FPHM", readFPXX.FPHM);
                outReturnData.strGFMC = GetFPDataFormat("GMF_MC", readFPXX.GMF_MC);
                outReturnData.strGFSH= GetFPDataFormat("GMF_NSRSBH", readFPXX.GMF_NSRSBH);
                outReturnData.strXFMC = GetFPDataFormat("XSF_MC", readFPXX.XSF_MC);
                outReturnData.strXFSH = GetFPDataFormat("XSF_NSRSBH", readFPXX.XSF_NSRSBH);
                outReturnData.strJQBH = GetFPDataFormat("JQBH", readFPXX.JQBH);
                outReturnData.strKPRQ = GetFPDataFormat("KPRQ", readFPXX.KPRQ);
                outReturnData.strXmlData = xmlData;
                outReturnData.strMsg = "成功";
                // Reached only when every page and the XML step succeeded.
                retResult = true;                
            }
            catch (Exception ex)
            {
                // Catches anything the inner steps did not, such as load failures or errors
                // reading a page's MediaBox.
                lastMsg = ex.Message;
                outReturnData.strCode = "8";
                outReturnData.strMsg = lastMsg;
                retResult = false;
            }
            // Every failure path jumps here with strCode and strMsg already set.
            GotoEnd:           
            if (document != null)
            {
                // Releases the PDFBox document on every path that reaches here, success or
                // failure.
                document.close();
            }
            return retResult;
        }

        /// <summary>
        /// Reads only the total amount and total tax of a fully digital invoice. Header labels are
        /// located first, then each text piece is tested against the totals row.
        /// </summary>
        public bool GetSDFPHJSEData(List<PDFData> pdfDataList, string strFPLX, string strMXLX, float nPageWidth, float nPageHeight, ref string outHJJE, ref string outHJSE, ref string outMsg)
        {
            // The label search text. After each match GetFPFieldPos replaces it with what
            // GetLeftSubString returns for the label, so the next step searches the shortened
            // text.
            string searchString = string.Empty;
            string strHJJE = string.Empty;
            string strHJSE = string.Empty;
            FPPage fpPage = new FPPage();
            // A working list that grows by one piece per step. GetFPTextPos removes pieces from it
            // as it walks back over a label, so the caller's list is never shortened.
            List<PDFData> tempPDFDataList = new List<PDFData>();
            
            // Cleared up front, so a failing call hands back empty totals rather than values from
            // an earlier call.
            outHJJE = string.Empty;
            outHJSE = string.Empty;
            outMsg = string.Empty;
            try
            {                
                // GetSDFPHJSEFieldData calls UpdateFieldState, which moves the header states, so
                // those states start fresh for this pass.
                FPFieldState.InitFPFieldState();
                // The page positions start from InitFPPage's values. Each GetFPFieldPos branch
                // with an empty-LeftX guard fires only while that slot is still empty.
                FPPage.InitFPPage(ref fpPage);
                // Only classic invoice types have a page taller than 600 points halved, so the
                // upper/lower-half tests in GetFPFieldPos look at the top half of the page. The
                // caller only uses this method for digital types, so the branch does not fire from
                // there.
                if (!IsSDFPLXFlag(strFPLX) && nPageHeight > 600)
                {
                    nPageHeight = nPageHeight / 2;
                }
                // Labels are searched incrementally: after each piece is appended, GetFPFieldPos
                // looks at the text gathered so far. A label is therefore located as soon as its
                // last character arrives.
                for (int i = 0; i < pdfDataList.Count; i++)
                {
                    tempPDFDataList.Add(pdfDataList[i]);
                    // Pieces are formatted before they join the search text. Label matching
                    // therefore works on the formatted form, while positions still come from the
                    // raw pieces in the working list.
                    searchString += CommonFun.GetPDFFieldFormat(pdfDataList[i].Data);
                    GetFPFieldPos(tempPDFDataList, strFPLX, nPageWidth, nPageHeight, ref searchString, ref fpPage);
                }

                // Any label not found on the page keeps the fixed default coordinates. Coordinates
                // that were found are kept.
                InitFPFieldPos(strFPLX, strMXLX, ref fpPage);

                // The second pass runs over the caller's list in its own order, and each piece is
                // tested once against the totals row.
                for (int i = 0; i < pdfDataList.Count; i++)
                {
                    // Pieces are appended in list order, so the order of pdfDataList decides the
                    // order of characters in each total.
                    GetSDFPHJSEFieldData(pdfDataList[i].XPos, pdfDataList[i].YPos, pdfDataList[i].Width, pdfDataList[i].Height, pdfDataList[i].Data, ref strHJJE, ref strHJSE, ref fpPage);
                }
                outHJJE = strHJJE;
                outHJSE = strHJSE;
            }
            catch (Exception ex)
            {
                // Any exception ends the pass with its message in outMsg. A float.Parse on a
                // coordinate or on an empty position is the usual cause.
                outMsg = ex.Message;
                CommonFun.WriteLog("解析PDF失败，错误信息：" + outMsg,true);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Parses the header fields into an FPXX. Label positions come from the page where possible
        /// and from layout defaults otherwise. Every text piece is then routed to the field whose
        /// region holds it.
        /// </summary>
        public bool GetFPData(List<PDFData> pdfDataList,string strFPLX,string strMXLX, float nPageWidth, float nPageHeight, ref FPXX outFPXX, ref string outMsg)
        {
            string fieldData = string.Empty;
            FPPage fpPage = new FPPage();
            // Built locally and handed out only at the end, so a failed parse leaves the caller's
            // FPXX untouched.
            FPXX tempFPXX = new FPXX();
            List<PDFData> tempPDFDataList = new List<PDFData>();
            List<PDFData> sortPDFDataList = new List<PDFData>();
            try
            {                
                FPFieldState.InitFPFieldState();
                FPPage.InitFPPage(ref fpPage);
                // Classic invoices on a page taller than 600 points count only the upper half.
                // That way the buyer/seller split at half height falls inside the printed invoice.
                if (!IsSDFPLXFlag(strFPLX) && nPageHeight > 600)
                {
                    nPageHeight = nPageHeight / 2;
                }
                CommonFun.WriteLog("获取发票字段坐标", true);
                for (int i=0;i< pdfDataList.Count;i++)
                {
                    tempPDFDataList.Add(pdfDataList[i]);
                    fieldData += CommonFun.GetPDFFieldFormat(pdfDataList[i].Data);
                    GetFPFieldPos(tempPDFDataList, strFPLX, nPageWidth, nPageHeight, ref fieldData, ref fpPage);
                }
                // When either name label was not found in stream order, the pieces are sorted by
                // position and the search is run again from scratch.
                if (string.IsNullOrEmpty(fpPage.GFMC.LeftX) || string.IsNullOrEmpty(fpPage.XFMC.LeftX))
                {
                    // This is an alias, not a copy. The sort below reorders the caller's list, so
                    // every later pass over pdfDataList on this page sees the sorted order.
                    sortPDFDataList = pdfDataList;
                    CommonFun.WriteLog("获取发票字段排序", true);
                    sortPDFDataList.Sort(CommonFun.SortCompare);
                    // The partial result of the first attempt is discarded, so a label found in
                    // the unsorted order cannot mix with ones found after sorting.
                    FPPage.InitFPPage(ref fpPage);
                    // The working list and the search text are rebuilt as well, because
                    // GetFPTextPos already removed pieces from the old working list during the
                    // first attempt.
                    tempPDFDataList.Clear();
                    fieldData = string.Empty;
                    for (int i=0;i< sortPDFDataList.Count;i++)
                    {
                        tempPDFDataList.Add(sortPDFDataList[i]);
                        fieldData += CommonFun.GetPDFFieldFormat(sortPDFDataList[i].Data);
                        GetFPFieldPos(tempPDFDataList, strFPLX, nPageWidth,nPageHeight, ref fieldData,ref fpPage);
                    }
                }
                // Logged before the defaults are applied, so the log shows only the positions
                // actually found on the page.
                WriteFPPagePosLog(fpPage);

                // Defaults are filled in before data extraction, because GetFPFieldData parses the
                // coordinates of every field and needs them set.
                InitFPFieldPos(strFPLX,strMXLX, ref fpPage);
                // The type goes through GetFPLXDataFormat. GetFPXmlDataFormat later tests this
                // formatted value, not strFPLX, when it chooses the item layout.
                tempFPXX.FPLX = CommonFun.GetFPLXDataFormat(strFPLX);
                CommonFun.WriteLog("通过发票字段坐标获取发票数据",true);
                // Routing order matters, because every field-state change depends on the pieces
                // routed before. If the sort above ran, this loop sees the sorted order.
                for (int i = 0; i < pdfDataList.Count; i++)
                {
                    CommonFun.WriteLog("发票数据第" + i.ToString() + "个", true);
                    // The return value is ignored. Pieces that no field takes are simply dropped.
                    GetFPFieldData(strFPLX, pdfDataList[i].XPos, pdfDataList[i].YPos, pdfDataList[i].Width, pdfDataList[i].Height, pdfDataList[i].Data, ref tempFPXX, ref fpPage);
                }
                outFPXX = tempFPXX;                
            }
            catch (Exception ex)
            {
                outMsg = ex.Message;
                CommonFun.WriteLog("解析PDF失败，错误信息：" + outMsg,true);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Line items of a multi-page digital invoice. It first tries the stream order; if any row
        /// looks wrong, it retries in sorted position order. The unfinished row and the column
        /// state are carried between pages through dataMXXX and mxState.
        /// </summary>
        public bool GetSDMXData(List<PDFData> pdfDataList, string strFPLX, string strTSPZ, string strMXLX, string strQDBZ, string strHJSE, bool bEndPageFlag, ref MXState mxState, ref MXXX dataMXXX, ref List<MXXX> outMXDataList, ref string outMsg)
        {            
            string fieldData = string.Empty;
            // An FPPage that holds item column positions. It is prepared with InitMXPage instead
            // of InitFPPage.
            FPPage mxPage = new FPPage();
            // The first pass works on a copy of the open row, so the retry can start again from the
            // row as the previous page left it.
            MXXX tempMXXX = dataMXXX?.Clone();
            List<PDFData> tempPDFDataList = new List<PDFData>();
            // The label search works on a sorted copy, so the first data pass can still use the
            // original stream order.
            List<PDFData> sortPDFDataList = new List<PDFData>(pdfDataList);            
            // Rows found on this page are held here and reach outMXDataList only at the very end,
            // so the retry's Clear never touches rows from earlier pages.
            List<MXXX> outMXXXList = new List<MXXX>();
            // Turns false when any row's amount looks wrong or the first pass throws. Either case
            // forces the sorted retry.
            bool bTrueMXData = true;
            try
            {                
                FPPage.InitMXPage(ref mxPage);                
                CommonFun.WriteLog("获取明细字段排序", true);
                // Sorting the copy keeps pdfDataList in stream order for the first data pass.
                sortPDFDataList.Sort(CommonFun.SortCompare);
                CommonFun.WriteLog("获取明细字段坐标", true);
                for (int i = 0; i < sortPDFDataList.Count; i++)
                {
                    tempPDFDataList.Add(sortPDFDataList[i]);                    
                    fieldData += CommonFun.GetPDFFieldFormat(sortPDFDataList[i].Data);
                    GetMXFieldPos(tempPDFDataList,strFPLX, ref fieldData,ref mxPage);
                }
                WriteMXPagePosLog(mxPage);
                // A freight invoice page without an item-name header carries no item table, so
                // nothing is read and the pending row stays untouched; the last page adds it.
                if (strTSPZ == "货物运输服务" && string.IsNullOrEmpty(mxPage.HWMC.RightX))
                {
                    if (bEndPageFlag && tempMXXX != null)
                    {
                        // Here tempMXXX is the clone, so the list receives a copy of the open row
                        // rather than the caller's object.
                        outMXDataList.Add(tempMXXX);
                    }
                    // Returns before dataMXXX and mxState are written back, so the next page
                    // resumes from the row and column state this page was given.
                    return true;
                }
                    
                // Freight and construction kinds get no default for some columns. GetMXFieldData
                // skips any spec, unit, quantity or price column whose LeftX is still empty.
                InitMXFieldPos(strFPLX,strTSPZ,strMXLX, ref mxPage);
                try
                {
                    CommonFun.WriteLog("通过明细字段坐标获取明细数据", true);
                    // First pass: the caller's pieces in stream order.
                    for (int i = 0; i < pdfDataList.Count; i++)
                    {
                        CommonFun.WriteLog("明细数据第" + i.ToString() + "个", true);
                        // A new row starts when a name-column piece begins a new item. The row
                        // being built is then closed and the per-row column state reset.
                        if (IsNewMXDataLine(strFPLX,"",strTSPZ,strQDBZ, pdfDataList[i].XPos, pdfDataList[i].YPos, pdfDataList[i].Width, pdfDataList[i].Height, pdfDataList[i].Data, ref mxPage))
                        {
                            // tempMXXX is null only when no row came in from the previous page and
                            // no row has started yet.
                            if (tempMXXX!=null)
                            {
                                // A row counts as good only if its amount parses to a non-zero
                                // number with no exemption text, asterisk or percent sign. Any
                                // other amount means the columns were probably mixed up in this
                                // order, and the retry is forced.
                                if (string.IsNullOrEmpty(tempMXXX.JE) || tempMXXX.JE.Contains("免税") || tempMXXX.JE.Contains("不征税") || tempMXXX.JE.Contains("*") || tempMXXX.JE.Contains("＊") || tempMXXX.JE.Contains("%") || float.Parse(tempMXXX.JE)==0)
                                {
                                    // Example: an amount of "0.00" or "13%" sets the flag. An
                                    // amount such as "12.5x" never gets this far, because
                                    // float.Parse throws and the catch below marks the pass as
                                    // failed.
                                    bTrueMXData = false;
                                }                                  
                                // Flagged rows are still kept. The flag only decides whether the
                                // whole page is read again.
                                outMXXXList.Add(tempMXXX);
                                // Column state is reset between rows, as GetMXFieldData also does
                                // after each tax value.
                                MXFieldState.InitMXFieldState(false);
                            }
                            // The new row starts empty. The piece that started it is routed into
                            // it by the call just below.
                            tempMXXX = new MXXX();
                        }
                        // With bSDQDFlag true, rows end above 小计 when the page has one, so pieces
                        // at or below that row are not taken.
                        GetMXFieldData(strFPLX, pdfDataList[i].XPos, pdfDataList[i].YPos, pdfDataList[i].Width, pdfDataList[i].Height, pdfDataList[i].Data, strHJSE, true, ref tempMXXX,ref mxPage);
                    }
                    // The last row on the page gets the same check, even when it is not flushed
                    // here.
                    if (string.IsNullOrEmpty(tempMXXX.JE) || tempMXXX.JE.Contains("免税") || tempMXXX.JE.Contains("不征税") || tempMXXX.JE.Contains("*") || tempMXXX.JE.Contains("＊") || tempMXXX.JE.Contains("%") || float.Parse(tempMXXX.JE) == 0)
                    {
                        // If tempMXXX is still null here, the dereference throws and the catch
                        // below treats it as a failed first pass.
                        bTrueMXData = false;
                    }
                    // Only the last page adds the final row. On other pages it is kept in tempMXXX
                    // and continues on the next page.
                    if (bEndPageFlag)
                    {
                        outMXXXList.Add(tempMXXX);
                    }                        
                }
                catch (Exception ex)
                {
                    CommonFun.WriteLog("解析明细数据方式1失败，错误信息：" + ex.Message,true);
                    bTrueMXData = false;
                }
                // Freight invoices always take the sorted pass, whatever the first pass found.
                if (!bTrueMXData || strTSPZ=="货物运输服务")
                {
                    // Only this page's rows are dropped. Earlier pages are already in
                    // outMXDataList.
                    outMXXXList.Clear();
                    // The retry starts again from the row and column state handed in from the
                    // previous page, not from what the first pass built.
                    tempMXXX = dataMXXX;
                    // SetMXFieldState loads the column state from the mxState snapshot and is the
                    // counterpart of SetMXState at the end. On page 1 the snapshot is a fresh
                    // MXState, and the retry writes into the caller's own row object, not into a
                    // clone.
                    MXFieldState.SetMXFieldState(mxState);
                    
                    CommonFun.WriteLog("明细字段排序", true);
                    // This sorts the caller's list in place.
                    pdfDataList.Sort(CommonFun.SortCompare);
                    
                    CommonFun.WriteLog("通过明细字段坐标获取明细数据", true);
                    // Second pass: the same row logic as the first, but without the amount checks.
                    // Its result is kept whatever it looks like.
                    for (int i = 0; i < pdfDataList.Count; i++)
                    {
                        CommonFun.WriteLog("明细数据第" + i.ToString() + "个", true);
                        if (IsNewMXDataLine(strFPLX, "", strTSPZ, strQDBZ, pdfDataList[i].XPos, pdfDataList[i].YPos, pdfDataList[i].Width, pdfDataList[i].Height, pdfDataList[i].Data, ref mxPage))
                        {
                            if (tempMXXX != null)
                            {
                                outMXXXList.Add(tempMXXX);
                                MXFieldState.InitMXFieldState(false);
                            }
                            tempMXXX = new MXXX();
                        }
                        GetMXFieldData(strFPLX, pdfDataList[i].XPos, pdfDataList[i].YPos, pdfDataList[i].Width, pdfDataList[i].Height, pdfDataList[i].Data, strHJSE, true,ref tempMXXX,ref mxPage);
                    }
                    // As in the first pass, the open row leaves the page only on the last page.
                    if (bEndPageFlag)
                    {
                        outMXXXList.Add(tempMXXX);
                    }                        
                }
            }
            catch (Exception ex)
            {
                // On failure dataMXXX and mxState are not written back, and no row from this page
                // reaches the caller.
                CommonFun.WriteLog("解析明细数据方式2失败，错误信息：" + ex.Message,true);
                outMsg = ex.Message;
                return false;
            }
            // Handed back so the next page can continue the open row and the column positions.
            dataMXXX = tempMXXX;
            // Saves the column state into mxState, which the next page's retry restores.
            MXFieldState.SetMXState(ref mxState);
            // Only here do this page's rows reach the caller's list.
            for (int i=0;i< outMXXXList.Count;i++)
            {
                outMXDataList.Add(outMXXXList[i]);
            }            
            return true;
        }

        /// <summary>
        /// Line items of a classic invoice, which all sit on page 1. It uses the same two-pass
        /// approach as GetSDMXData but always flushes the last row and starts with no pending row.
        /// </summary>
        public bool GetMXData(List<PDFData> pdfDataList, string strFPLX, string strXFSH, string strTSPZ, string strMXLX, string strQDBZ, string strHJSE,  ref List<MXXX> outMXDataList, ref string outMsg)
        {
            string fieldData = string.Empty;
            FPPage mxPage = new FPPage();
            // No row is carried in, because classic items all sit on page 1.
            MXXX tempMXXX = null;
            List<PDFData> tempPDFDataList = new List<PDFData>();
            List<PDFData> sortPDFDataList = new List<PDFData>(pdfDataList);
            bool bTrueMXData = true;
            try
            {                
                FPPage.InitMXPage(ref mxPage);
                CommonFun.WriteLog("获取明细字段排序", true);
                sortPDFDataList.Sort(CommonFun.SortCompare);
                CommonFun.WriteLog("获取明细字段坐标", true);
                for (int i=0;i< sortPDFDataList.Count;i++)
                {
                    tempPDFDataList.Add(sortPDFDataList[i]);                    
                    fieldData += CommonFun.GetPDFFieldFormat(sortPDFDataList[i].Data);
                    // GetMXFieldPos searches for the column headers in sorted order. The data
                    // passes below use their own orders.
                    GetMXFieldPos(tempPDFDataList, strFPLX, ref fieldData, ref mxPage);
                }                
                WriteMXPagePosLog(mxPage);                
                InitMXFieldPos(strFPLX, strTSPZ, strMXLX,ref mxPage);
                try
                {
                    CommonFun.WriteLog("通过明细字段坐标获取明细数据", true);
                    for (int i = 0; i < pdfDataList.Count; i++)
                    {
                        CommonFun.WriteLog("明细数据第" + i.ToString() + "个", true);
                        // Unlike GetSDMXData, this call passes strXFSH, so a seller tax number can
                        // let 发 start a row.
                        if (IsNewMXDataLine(strFPLX, strXFSH, strTSPZ, strQDBZ, pdfDataList[i].XPos, pdfDataList[i].YPos, pdfDataList[i].Width, pdfDataList[i].Height, pdfDataList[i].Data, ref mxPage))
                        {
                            // Pieces that come before the first row start are offered to
                            // GetMXFieldData with a null row, and every column test there rejects
                            // a null row.
                            if (tempMXXX != null)
                            {
                                if (string.IsNullOrEmpty(tempMXXX.JE) || tempMXXX.JE.Contains("免税") || tempMXXX.JE.Contains("不征税") || tempMXXX.JE.Contains("*") || tempMXXX.JE.Contains("＊") || tempMXXX.JE.Contains("%") || float.Parse(tempMXXX.JE)==0)
                                {
                                    bTrueMXData = false;
                                }                                    
                                // Rows go straight into the caller's list, which is why the retry
                                // clears that list.
                                outMXDataList.Add(tempMXXX);
                                MXFieldState.InitMXFieldState(false);
                            }
                            tempMXXX = new MXXX();
                        }
                        // With bSDQDFlag false, rows always end above the 合计 row.
                        GetMXFieldData(strFPLX, pdfDataList[i].XPos, pdfDataList[i].YPos, pdfDataList[i].Width, pdfDataList[i].Height, pdfDataList[i].Data, strHJSE, false,ref tempMXXX,ref mxPage);
                    }
                    // tempMXXX is still null if no row start was ever seen. The dereference then
                    // throws and sends the method to the sorted retry.
                    if (string.IsNullOrEmpty(tempMXXX.JE) || tempMXXX.JE.Contains("免税") || tempMXXX.JE.Contains("不征税") || tempMXXX.JE.Contains("*") || tempMXXX.JE.Contains("＊") || tempMXXX.JE.Contains("%") || float.Parse(tempMXXX.JE) == 0)
                    {
                        bTrueMXData = false;
                    }
                    // The last row is always flushed, because a classic invoice has no following
                    // page.
                    outMXDataList.Add(tempMXXX);
                }
                catch(Exception ex)
                {
                    CommonFun.WriteLog("解析明细数据方式1失败，错误信息：" + ex.Message,true);
                    bTrueMXData = false;
                }
                // outMXDataList is the caller's list. Clearing it drops the rows the first pass
                // appended.
                if (!bTrueMXData || strTSPZ=="货物运输服务")
                {
                    outMXDataList.Clear();
                    // The retry starts with no row at all, since no carried state exists to
                    // restore.
                    tempMXXX = null;
                    MXFieldState.InitMXFieldState(false);

                    CommonFun.WriteLog("明细字段排序", true);
                    // Sorts the caller's list in place, so any later use of pdfDataList sees the
                    // sorted order.
                    pdfDataList.Sort(CommonFun.SortCompare);

                    CommonFun.WriteLog("通过明细字段坐标获取明细数据", true);
                    for (int i = 0; i < pdfDataList.Count; i++)
                    {
                        CommonFun.WriteLog("明细数据第" + i.ToString() + "个", true);
                        if (IsNewMXDataLine(strFPLX, strXFSH, strTSPZ, strQDBZ, pdfDataList[i].XPos, pdfDataList[i].YPos, pdfDataList[i].Width, pdfDataList[i].Height, pdfDataList[i].Data, ref mxPage))
                        {
                            if (tempMXXX != null)
                            {
                                outMXDataList.Add(tempMXXX);
                                MXFieldState.InitMXFieldState(false);
                            }
                            tempMXXX = new MXXX();
                        }
                        GetMXFieldData(strFPLX, pdfDataList[i].XPos, pdfDataList[i].YPos, pdfDataList[i].Width, pdfDataList[i].Height, pdfDataList[i].Data, strHJSE, false,ref tempMXXX,ref mxPage);
                    }
                    // Flushes the last row of the sorted pass.
                    outMXDataList.Add(tempMXXX);
                }
            }
            catch (Exception ex)
            {
                CommonFun.WriteLog("解析明细数据方式2失败，错误信息：" + ex.Message, true);
                outMsg = ex.Message;
                return false;
            }
            return true;
        }

        /// <summary>
        /// Items on an attached list page. Column labels come from the page or from the list layout
        /// defaults, and a row starts at each piece that carries an asterisk.
        /// </summary>
        public bool GetQDData(List<PDFData> pdfDataList, string strFPLX, string strMXLX, ref List<QDXX> outQDDataList, ref string outMsg)
        {
            string fieldData = string.Empty;
            QDPage qdPage = new QDPage();
            // Null until the first asterisk row start. Earlier pieces are offered to
            // GetQDFieldData with a null row, and every column test rejects them.
            QDXX tempQDXX = null;
            List<PDFData> tempPDFDataList = new List<PDFData>();
            
            try
            {
                QDPage.InitQDPage(ref qdPage);
                // There is no sorted retry here. Labels are searched in stream order only.
                for (int i = 0; i < pdfDataList.Count; i++)
                {
                    tempPDFDataList.Add(pdfDataList[i]);
                    fieldData += CommonFun.GetPDFFieldFormat(pdfDataList[i].Data);
                    GetQDFieldPos(tempPDFDataList,strFPLX, ref fieldData, ref qdPage);
                }
                WriteQDPagePosLog(qdPage);

                // Digital types get no defaults. A column label missing from the page leaves its
                // slot as InitQDPage left it, and an empty slot makes float.Parse throw in the
                // loop below, so the method returns false.
                InitQDFieldPos(strFPLX, strMXLX,ref qdPage);
                for (int i = 0; i < pdfDataList.Count; i++)
                {
                    if (IsNewQDDataLine(pdfDataList[i].XPos, pdfDataList[i].YPos, pdfDataList[i].Width, pdfDataList[i].Height, pdfDataList[i].Data, ref qdPage))
                    {
                        if (tempQDXX != null)
                        {
                            outQDDataList.Add(tempQDXX);
                            // Resets the list column state between rows, as GetQDFieldData also
                            // does after each tax value.
                            QDFieldState.InitQDFieldState();
                        }
                        tempQDXX = new QDXX();
                    }
                    // The return value is ignored. Pieces outside every column are dropped.
                    GetQDFieldData(pdfDataList[i].XPos, pdfDataList[i].YPos, pdfDataList[i].Width, pdfDataList[i].Height, pdfDataList[i].Data, ref tempQDXX, ref qdPage);
                }
                // A page with no row start adds nothing.
                if (tempQDXX != null)
                {
                    outQDDataList.Add(tempQDXX);
                }
            }
            catch (Exception ex)
            {
                outMsg = ex.Message;                
                return false;
            }
            return true;
        }

        /// <summary>
        /// Adds one piece to the total amount or the total tax of a digital invoice and reports
        /// whether it took the piece. Unlike GetFPFieldData it applies no field-state checks, so
        /// every piece in either region is appended.
        /// </summary>
        public bool GetSDFPHJSEFieldData(string xPos, string yPos, string width, string height, string strData, ref string outHJJE, ref string outHJSE, ref FPPage fpPage)
        {
            // The totals row: pieces to the right of the 合计 label and no further right than the
            // tax-rate column belong to the amount. Anything right of the rate column belongs to
            // the tax. The vertical tolerance is ±5 points around the label line.
            if (float.Parse(xPos) >= float.Parse(fpPage.HJJE.RightX) - 3.6 && float.Parse(yPos) >= float.Parse(fpPage.HJJE.TopY) - 5 && float.Parse(yPos) <= float.Parse(fpPage.HJJE.TopY) + 5 && float.Parse(xPos) <= float.Parse(fpPage.Rate.RightX))
            {
                // Example with the digital defaults: 合计 ends at 110.5379 on y 269.3396, and the
                // rate column ends at 496.0592. A piece at x 300, y 271 lies at or right of
                // 106.9379, between 264.3396 and 274.3396, and left of 496.0592, so it joins the
                // amount.
                outHJJE += strData;
                // 合计金额 has no state of its own in UpdateFieldState. The call only closes whichever
                // header fields were still collecting.
                UpdateFieldState("合计金额");
                return true;
            }
            else if (float.Parse(xPos) > float.Parse(fpPage.Rate.RightX) && float.Parse(yPos) >= float.Parse(fpPage.HJSE.TopY) - 5 && float.Parse(yPos) <= float.Parse(fpPage.HJSE.TopY) + 5)
            {
                // Example with the same defaults: a piece at x 540, y 269 lies right of 496.0592
                // and within ±5 of 269.3396, so it joins the tax.
                outHJSE += strData;
                UpdateFieldState("合计税额");
                return true;
            }            
            return false;
        }

        /// <summary>
        /// Routes one text piece to the header field whose region contains it. The first matching
        /// test wins, so the order of the tests decides which field gets pieces that fall where
        /// regions overlap. Returns false when no field takes the piece.
        /// </summary>
        public bool GetFPFieldData(string strFPLX, string xPos, string yPos, string width, string height, string strData, ref FPXX itemFPXX, ref FPPage fpPage)
        {
            // On classic invoices, text up to 120 points right of the machine-number label and
            // above its line goes into the special-kind field.
            if (!IsSDFPLXFlag(strFPLX) && !string.IsNullOrEmpty(fpPage.JQBH.RightX) && float.Parse(xPos) <= float.Parse(fpPage.JQBH.RightX) + 120 && float.Parse(yPos) <= float.Parse(fpPage.JQBH.TopY) - 1)
            {
                // This test runs first and has no state check or left bound. Every piece in that
                // band therefore goes to TSPZ, and no later field can take it. GetFPDataFormat
                // later drops a TSPZ of one character or less.
                itemFPXX.TSPZ += strData;
                return true;
            }
            // On digital invoices, text above the buyer-name line and no more than 104 points
            // right of that label goes into the special-kind field.
            if (IsSDFPLXFlag(strFPLX) && !string.IsNullOrEmpty(fpPage.GFMC.RightX) && float.Parse(xPos) <= float.Parse(fpPage.GFMC.RightX) + 104 && float.Parse(yPos) <= float.Parse(fpPage.GFMC.TopY) - 5)
            {
                // Example with the digital defaults: GFMC ends at 57.67259 on y 103.5155, so
                // pieces with x ≤ 161.67259 and y ≤ 98.5155 go to TSPZ.
                itemFPXX.TSPZ += strData;
                return true;
            }
            // Invoice code, classic types only: from 10 points left of the label end, within ±2
            // points of its line. Example with the 项目名称 defaults: RightX 460.313 and TopY 28.16
            // admit pieces at x ≥ 450.313 and y from 26.16 to 30.16.
            if (!IsSDFPLXFlag(strFPLX) && float.Parse(xPos) >= float.Parse(fpPage.FPDM.RightX) - 10 && float.Parse(yPos) >= float.Parse(fpPage.FPDM.TopY) - 2 && float.Parse(yPos) <= float.Parse(fpPage.FPDM.TopY) + 2 && IsFPFieldStateRight(strFPLX, "发票代码", fpPage.FPDM.LeftX, fpPage.FPDM.RightX, xPos, yPos, width, itemFPXX, strData))
            {
                itemFPXX.FPDM += strData;
                UpdateFieldState("发票代码");
                return true;
            }
            // The number line allows 3 points above and 2 below. Digital invoices store the value
            // in SDFPHM and classic ones in FPHM, but both are found by this one region test.
            if (float.Parse(xPos) >= float.Parse(fpPage.FPHM.RightX) - 10 && float.Parse(yPos) >= float.Parse(fpPage.FPHM.TopY) - 3 && float.Parse(yPos) <= float.Parse(fpPage.FPHM.TopY) + 2 && IsFPFieldStateRight(strFPLX, "发票号码", fpPage.FPHM.LeftX, fpPage.FPHM.RightX, xPos, yPos, width, itemFPXX, strData))
            {
                if (!IsSDFPLXFlag(strFPLX))
                {                    
                    itemFPXX.FPHM += strData;
                }
                else
                {                    
                    itemFPXX.SDFPHM += strData;
                }
                UpdateFieldState("发票号码");
                return true;
            }
            // Example with the digital defaults: KPRQ ends at 481.4073 on y 56.74463, so the date
            // is read from x ≥ 471.4073 and y from 54.74463 to 58.74463.
            if (float.Parse(xPos) >= float.Parse(fpPage.KPRQ.RightX) - 10 && float.Parse(yPos) >= float.Parse(fpPage.KPRQ.TopY) - 2 && float.Parse(yPos) <= float.Parse(fpPage.KPRQ.TopY) + 2 && IsFPFieldStateRight(strFPLX, "开票日期", fpPage.KPRQ.LeftX, fpPage.KPRQ.RightX, xPos, yPos, width, itemFPXX, strData))
            {
                itemFPXX.KPRQ += strData;
                UpdateFieldState("开票日期");
                return true;
            }
            // The empty-RightX check matters on general and toll invoices, whose defaults set no
            // check-code position. Without it, float.Parse would throw on the empty slot.
            if (!IsSDFPLXFlag(strFPLX) && !string.IsNullOrEmpty(fpPage.JYM.RightX) && float.Parse(xPos) >= float.Parse(fpPage.JYM.RightX) - 10 && float.Parse(yPos) >= float.Parse(fpPage.JYM.TopY) - 2 && float.Parse(yPos) <= float.Parse(fpPage.JYM.TopY) + 2 && IsFPFieldStateRight(strFPLX, "校验码", fpPage.JYM.LeftX, fpPage.JYM.RightX, xPos, yPos, width, itemFPXX, strData))
            {
                itemFPXX.JYM += strData;
                UpdateFieldState("校验码");
                return true;
            }
            // This band overlaps the TSPZ test at the top, which runs first. A piece up to 1 point
            // above the machine-number line and left of RightX + 120 therefore goes to TSPZ, not
            // here.
            if (!IsSDFPLXFlag(strFPLX) && !string.IsNullOrEmpty(fpPage.JQBH.RightX) && float.Parse(xPos) >= float.Parse(fpPage.JQBH.RightX) - 17 && float.Parse(xPos) <= float.Parse(fpPage.JQBH.RightX)+150 && float.Parse(yPos) >= float.Parse(fpPage.JQBH.TopY) - 2 && float.Parse(yPos) <= float.Parse(fpPage.JQBH.TopY) + 2 && IsFPFieldStateRight(strFPLX, "机器编号", fpPage.JQBH.LeftX, fpPage.JQBH.RightX, xPos, yPos, width, itemFPXX, strData))
            {
                itemFPXX.JQBH += strData;
                UpdateFieldState("机器编号");
                return true;
            }            
            // The name region spans from 139 points left to 320 points right of the label end,
            // within ±8 points vertically. The general (通用) type gets ±9.
            if (float.Parse(xPos) >= float.Parse(fpPage.GFMC.RightX) - 139 && float.Parse(xPos) <= float.Parse(fpPage.GFMC.RightX) + 320)
            {
                // The ±9 alternative only widens the band for the general type. Example with the
                // 项目名称 defaults: GFMC RightX 100.2439 and TopY 98.81 give x from -38.7561 to
                // 420.2439 and y from 90.81 to 106.81.
                if (float.Parse(yPos) >= float.Parse(fpPage.GFMC.TopY) - 8 || (IsTYFPLXFlag(strFPLX) && float.Parse(yPos) >= float.Parse(fpPage.GFMC.TopY) - 9))
                {
                    if (float.Parse(yPos) <= float.Parse(fpPage.GFMC.TopY) + 8 || (IsTYFPLXFlag(strFPLX) && float.Parse(yPos) <= float.Parse(fpPage.GFMC.TopY) + 9))
                    {
                        // The 139-point left slack reaches under the label itself, so label and
                        // caption characters arrive here too. IsFPFieldStateRight filters them
                        // out.
                        if (IsFPFieldStateRight(strFPLX, "购方名称", fpPage.GFMC.LeftX, fpPage.GFMC.RightX, xPos, yPos, width, itemFPXX, strData))
                        {
                            itemFPXX.GMF_MC += strData;
                            // The field is marked as started only once a piece lies right of the
                            // label. Label characters themselves never open it.
                            if (float.Parse(xPos) >= float.Parse(fpPage.GFMC.RightX))
                            {
                                UpdateFieldState("购方名称");
                            }
                            return true;
                        }                        
                    }
                }
            }
            // The tax-number region starts only 40 points left of the label end, much narrower
            // than the name's 139, so fewer label characters reach the state check.
            if (float.Parse(xPos) >= float.Parse(fpPage.GFSH.RightX) - 40 && float.Parse(xPos) <= float.Parse(fpPage.GFSH.RightX) + 320)
            {
                if (float.Parse(yPos) >= float.Parse(fpPage.GFSH.TopY) - 8 || (IsTYFPLXFlag(strFPLX) && float.Parse(yPos) >= float.Parse(fpPage.GFSH.TopY) - 9))
                {
                    // Blank pieces are kept out of tax numbers, so spaces cannot be appended to
                    // one.
                    if ((float.Parse(yPos) <= float.Parse(fpPage.GFSH.TopY) + 8 || (IsTYFPLXFlag(strFPLX) && float.Parse(yPos) <= float.Parse(fpPage.GFSH.TopY) + 9))&& !(string.IsNullOrEmpty(strData) || strData==" "))
                    {
                        if (IsFPFieldStateRight(strFPLX, "购方税号", fpPage.GFSH.LeftX, fpPage.GFSH.RightX, xPos, yPos, width, itemFPXX, strData))
                        {
                            itemFPXX.GMF_NSRSBH += strData;
                            if (float.Parse(xPos) >= float.Parse(fpPage.GFSH.RightX))
                            {
                                UpdateFieldState("购方税号");
                            }
                            return true;
                        }                        
                    }
                }
            }
            // Address and phone, classic types only. The window is the same 40/320 as the tax
            // number, with a ±8 band, ±9 for the general type.
            if (!IsSDFPLXFlag(strFPLX) && float.Parse(xPos) >= float.Parse(fpPage.GFDZDH.RightX) - 40 && float.Parse(xPos) <= float.Parse(fpPage.GFDZDH.RightX) + 320)
            {
                if (float.Parse(yPos) >= float.Parse(fpPage.GFDZDH.TopY) - 8 || (IsTYFPLXFlag(strFPLX) && float.Parse(yPos) >= float.Parse(fpPage.GFDZDH.TopY) - 9))
                {
                    if (float.Parse(yPos) <= float.Parse(fpPage.GFDZDH.TopY) + 8 || (IsTYFPLXFlag(strFPLX) && float.Parse(yPos) <= float.Parse(fpPage.GFDZDH.TopY) + 9)) 
                    {
                        if (IsFPFieldStateRight(strFPLX, "购方地址电话", fpPage.GFDZDH.LeftX, fpPage.GFDZDH.RightX, xPos, yPos, width, itemFPXX, strData))
                        {
                            itemFPXX.GMF_DZDH += strData;
                            if (float.Parse(xPos) >= float.Parse(fpPage.GFDZDH.RightX))
                            {
                                UpdateFieldState("购方地址电话");
                            }
                            return true;
                        }
                    }
                }
            }
            if (!IsSDFPLXFlag(strFPLX) && !string.IsNullOrEmpty(fpPage.GFYHZH.RightX) && float.Parse(xPos) >= float.Parse(fpPage.GFYHZH.RightX) - 40 && float.Parse(xPos) <= float.Parse(fpPage.GFYHZH.RightX) + 320)
            {
                if (float.Parse(yPos) >= float.Parse(fpPage.GFYHZH.TopY) - 8 || (IsTYFPLXFlag(strFPLX) && float.Parse(yPos) >= float.Parse(fpPage.GFYHZH.TopY) - 9))
                {
                    if (float.Parse(yPos) <= float.Parse(fpPage.GFYHZH.TopY) + 8 || (IsTYFPLXFlag(strFPLX) && float.Parse(yPos) <= float.Parse(fpPage.GFYHZH.TopY) + 9))
                    {
                        if (IsFPFieldStateRight(strFPLX, "购方银行账号", fpPage.GFYHZH.LeftX, fpPage.GFYHZH.RightX, xPos, yPos, width, itemFPXX, strData))
                        {
                            itemFPXX.GMF_YHZH += strData;
                            if (float.Parse(xPos) >= float.Parse(fpPage.GFYHZH.RightX))
                            {
                                UpdateFieldState("购方银行账号");
                            }
                            return true;
                        }
                    }
                }                
            }
            // The cipher block is a tall area from 9 points above its label top to 9 points below
            // its label bottom. Leading blanks are stored but do not open the field, so the
            // 20/51-point start window still applies to the first real character.
            if (!IsSDFPLXFlag(strFPLX) && !string.IsNullOrEmpty(fpPage.MW.RightX) && float.Parse(xPos) >= float.Parse(fpPage.MW.RightX) - 3.6 && float.Parse(yPos) >= float.Parse(fpPage.MW.TopY) - 9 && float.Parse(yPos) <= float.Parse(fpPage.MW.BottomY) + 9 && IsFPFieldStateRight(strFPLX, "密文", fpPage.MW.LeftX, fpPage.MW.RightX, xPos, yPos, width, itemFPXX, strData))
            {
                // The cipher may cover several lines, which is why this test uses BottomY. Example
                // with the 项目名称 defaults: TopY 106.18 and BottomY 139.1655 admit y from 97.18 to
                // 148.1655, for x ≥ 343.5404.
                itemFPXX.FPMW += strData;
                if (FPFieldState.mwstate == 0 && (string.IsNullOrEmpty(strData) || strData == " "))
                {
                    return true;
                }
                // A real cipher character opens the field, moving it from 0 to 1, and closes any
                // other field still collecting.
                UpdateFieldState("密文");                
                return true;
            }
            // Totals for types other than general and toll invoices. The rate column's right edge
            // splits amount from tax, as in GetSDFPHJSEFieldData.
            if (!IsTYFPLXFlag(strFPLX) && !IsTXFTYFPLXFlag(strFPLX)&&float.Parse(xPos) >= float.Parse(fpPage.HJJE.RightX) - 3.6 && float.Parse(yPos) >= float.Parse(fpPage.HJJE.TopY) - 5 && float.Parse(yPos) <= float.Parse(fpPage.HJJE.TopY) + 5 && float.Parse(xPos) <= float.Parse(fpPage.Rate.RightX) && IsFPFieldStateRight(strFPLX, "合计金额", fpPage.HJJE.LeftX, fpPage.HJJE.RightX, xPos, yPos, width, itemFPXX, strData))
            {
                // Example with the 货物名称 defaults: HJJE ends at 108.675 on y 265.279 and Rate ends
                // at 501.598. The amount therefore takes x from 105.075 to 501.598 and y from
                // 260.279 to 270.279.
                itemFPXX.HJJE += strData;
                UpdateFieldState("合计金额");
                return true;
            }
            if (!IsTYFPLXFlag(strFPLX) && !IsTXFTYFPLXFlag(strFPLX) && float.Parse(xPos) > float.Parse(fpPage.Rate.RightX) && float.Parse(yPos) >= float.Parse(fpPage.HJSE.TopY) - 5 && float.Parse(yPos) <= float.Parse(fpPage.HJSE.TopY) + 5 && IsFPFieldStateRight(strFPLX, "合计税额", fpPage.HJSE.LeftX, fpPage.HJSE.RightX, xPos, yPos, width, itemFPXX, strData))
            {
                // Tax total: anything right of the rate column on the same ±5 band. HJSE shares
                // HJJE's point, because GetFPFieldPos gives both the one 合计 label.
                itemFPXX.HJSE += strData;
                UpdateFieldState("合计税额");
                return true;
            }
            if (IsTYFPLXFlag(strFPLX))
            {
                // The general type prints the tax total left of the amount column. Pieces must lie
                // at least 30 points left of the 金额 label to count as tax.
                if (float.Parse(xPos) > float.Parse(fpPage.Rate.RightX) && float.Parse(yPos) >= float.Parse(fpPage.HJSE.TopY) - 5 && float.Parse(yPos) <= float.Parse(fpPage.HJSE.TopY) + 5 && float.Parse(xPos) <=float.Parse(fpPage.JE.LeftX)-30 && IsFPFieldStateRight(strFPLX, "合计税额", fpPage.HJSE.LeftX, fpPage.HJSE.RightX, xPos, yPos, width, itemFPXX, strData))
                {
                    // Example: with Rate.RightX 300 and the 金额 label starting at x 400, tax pieces
                    // must lie right of 300 and at or left of 370.
                    itemFPXX.HJSE += strData;
                    UpdateFieldState("合计税额");
                    return true;
                }
            }
            // For general and toll invoices the amount test has no rate-column bound. It runs
            // after the tax test, so a piece only lands here if the tax test rejected it.
            if (IsTYFPLXFlag(strFPLX) || IsTXFTYFPLXFlag(strFPLX)) 
            {
                // Toll invoices never reach a tax test: the two earlier ones exclude them, and the
                // general-type one needs IsTYFPLXFlag. On toll invoices the whole totals band
                // therefore goes to HJJE, HJSE stays empty, and GetFPDataFormat later writes it as
                // 0.00.
                if (float.Parse(xPos) >= float.Parse(fpPage.HJJE.RightX) - 3.6 && float.Parse(yPos) >= float.Parse(fpPage.HJJE.TopY) - 5 && float.Parse(yPos) <= float.Parse(fpPage.HJJE.TopY) + 5 && IsFPFieldStateRight(strFPLX, "合计金额", fpPage.HJJE.LeftX, fpPage.HJJE.RightX, xPos, yPos, width, itemFPXX, strData))
                {
                    itemFPXX.HJJE += strData;
                    UpdateFieldState("合计金额");
                    return true;
                }
            }
            // Example with the digital defaults: the (小写) label ends at 440.8397 on y 287.7645, so
            // the total with tax is read from x ≥ 437.2397 and y from 284.7645 to 290.7645.
            if (float.Parse(xPos) >= float.Parse(fpPage.JSHJ.RightX) - 3.6 && float.Parse(yPos) >= float.Parse(fpPage.JSHJ.TopY) - 3 && float.Parse(yPos) <= float.Parse(fpPage.JSHJ.TopY) + 3 && IsFPFieldStateRight(strFPLX, "价税合计", fpPage.JSHJ.LeftX, fpPage.JSHJ.RightX, xPos, yPos, width, itemFPXX, strData))
            {
                itemFPXX.JSHJ += strData;
                UpdateFieldState("价税合计");
                return true;
            }
            // Seller name, with the same window as the buyer name. On digital invoices both labels
            // sit at y 103.5155 by default, and the buyer window reaches x 377.67. A seller piece
            // left of that meets the buyer test first and lands here only when IsFPFieldStateRight
            // refuses it for the buyer.
            if (float.Parse(xPos) >= float.Parse(fpPage.XFMC.RightX) - 139 && float.Parse(xPos) <= float.Parse(fpPage.XFMC.RightX) + 320)
            {
                if (float.Parse(yPos) >= float.Parse(fpPage.XFMC.TopY) - 8 || (IsTYFPLXFlag(strFPLX) && float.Parse(yPos) >= float.Parse(fpPage.XFMC.TopY) - 9))
                {
                    if (float.Parse(yPos) <= float.Parse(fpPage.XFMC.TopY) + 8 || (IsTYFPLXFlag(strFPLX) && float.Parse(yPos) <= float.Parse(fpPage.XFMC.TopY) + 9))
                    {
                        if (IsFPFieldStateRight(strFPLX, "销方名称", fpPage.XFMC.LeftX, fpPage.XFMC.RightX, xPos, yPos, width, itemFPXX, strData))
                        {
                            itemFPXX.XSF_MC += strData;
                            if (float.Parse(xPos) >= float.Parse(fpPage.XFMC.RightX))
                            {
                                UpdateFieldState("销方名称");
                            }
                            return true;
                        }                        
                    }
                }
            }
            if (float.Parse(xPos) >= float.Parse(fpPage.XFSH.RightX) - 40 && float.Parse(xPos) <= float.Parse(fpPage.XFSH.RightX) + 320)
            {
                if (float.Parse(yPos) >= float.Parse(fpPage.XFSH.TopY) - 8 || (IsTYFPLXFlag(strFPLX) && float.Parse(yPos) >= float.Parse(fpPage.XFSH.TopY) - 9))
                {
                    // The seller tax number's lower bound is TopY + 7, one point tighter than the
                    // buyer's + 8. The general type still gets + 9.
                    if ((float.Parse(yPos) <= float.Parse(fpPage.XFSH.TopY) + 7 || (IsTYFPLXFlag(strFPLX) && float.Parse(yPos) <= float.Parse(fpPage.XFSH.TopY) + 9)) && !(string.IsNullOrEmpty(strData) || strData == " "))
                    {
                        if (IsFPFieldStateRight(strFPLX, "销方税号", fpPage.XFSH.LeftX, fpPage.XFSH.RightX, xPos, yPos, width, itemFPXX, strData))
                        {
                            itemFPXX.XSF_NSRSBH += strData;
                            if (float.Parse(xPos) >= float.Parse(fpPage.XFSH.RightX))
                            {
                                UpdateFieldState("销方税号");
                            }
                            return true;
                        }                        
                    }
                }
            }
            if (!IsSDFPLXFlag(strFPLX) && float.Parse(xPos) >= float.Parse(fpPage.XFDZDH.RightX) - 40 && float.Parse(xPos) <= float.Parse(fpPage.XFDZDH.RightX) + 320)
            {
                if (float.Parse(yPos) >= float.Parse(fpPage.XFDZDH.TopY) - 8 || (IsTYFPLXFlag(strFPLX) && float.Parse(yPos) >= float.Parse(fpPage.XFDZDH.TopY) - 9))
                {
                    if (float.Parse(yPos) <= float.Parse(fpPage.XFDZDH.TopY) + 8 || (IsTYFPLXFlag(strFPLX) && float.Parse(yPos) <= float.Parse(fpPage.XFDZDH.TopY) + 9))
                    {
                        if (IsFPFieldStateRight(strFPLX, "销方地址电话", fpPage.XFDZDH.LeftX, fpPage.XFDZDH.RightX, xPos, yPos, width, itemFPXX, strData))
                        {
                            itemFPXX.XSF_DZDH += strData;
                            if (float.Parse(xPos) >= float.Parse(fpPage.XFDZDH.RightX))
                            {
                                UpdateFieldState("销方地址电话");
                            }
                            return true;
                        }
                    }
                    
                }
            }
            if (!IsSDFPLXFlag(strFPLX) && float.Parse(xPos) >= float.Parse(fpPage.XFYHZH.RightX) - 40 && float.Parse(xPos) <= float.Parse(fpPage.XFYHZH.RightX) + 320)
            {
                if (float.Parse(yPos) >= float.Parse(fpPage.XFYHZH.TopY) - 8 || (IsTYFPLXFlag(strFPLX) && float.Parse(yPos) >= float.Parse(fpPage.XFYHZH.TopY) - 9))
                {
                    if (float.Parse(yPos) <= float.Parse(fpPage.XFYHZH.TopY) + 8 || (IsTYFPLXFlag(strFPLX) && float.Parse(yPos) <= float.Parse(fpPage.XFYHZH.TopY) + 9))
                    {
                        if (IsFPFieldStateRight(strFPLX, "销方银行账号", fpPage.XFYHZH.LeftX, fpPage.XFYHZH.RightX, xPos, yPos, width, itemFPXX, strData))
                        {
                            itemFPXX.XSF_YHZH += strData;
                            if (float.Parse(xPos) >= float.Parse(fpPage.XFYHZH.RightX))
                            {
                                UpdateFieldState("销方银行账号");
                            }
                            return true;
                        }
                    }
                }
            }
            // The remark area is widened vertically by type: ±9 by default, ±13.5 for digital
            // invoices, ±15.5 for general and toll invoices.
            if (float.Parse(xPos) >= float.Parse(fpPage.BZ.RightX) - 3.6 && (float.Parse(yPos) >= float.Parse(fpPage.BZ.TopY) - 9||(IsSDFPLXFlag(strFPLX) && float.Parse(yPos) >= float.Parse(fpPage.BZ.TopY) - 13.5) || (IsTYFPLXFlag(strFPLX)||IsTXFTYFPLXFlag(strFPLX)) && float.Parse(yPos) >= float.Parse(fpPage.BZ.TopY) - 15.5))
            {
                // Example with the digital defaults: the vertical label spans y 317.5278 to
                // 337.2243 and ends at x 24.08257, so remarks come from x ≥ 20.48257 and y from
                // 304.0278 to 350.7243. There is no right bound.
                if ((float.Parse(yPos) <= float.Parse(fpPage.BZ.BottomY) + 9||(IsSDFPLXFlag(strFPLX) && float.Parse(yPos) <= float.Parse(fpPage.BZ.BottomY) + 13.5) || (IsTYFPLXFlag(strFPLX) || IsTXFTYFPLXFlag(strFPLX)) && float.Parse(yPos) <= float.Parse(fpPage.BZ.BottomY) + 15.5) && IsFPFieldStateRight(strFPLX, "备注", fpPage.BZ.LeftX, fpPage.BZ.RightX, xPos, yPos, width, itemFPXX, strData))
                {
                    itemFPXX.BZ += strData;
                    UpdateFieldState("备注");
                    return true;
                }
            }
            // Signer names on classic invoices are taken on the label's line (±2 points), from 15
            // points left to 80 points right of the label end.
            if (!IsSDFPLXFlag(strFPLX) && float.Parse(xPos) >= float.Parse(fpPage.SKR.RightX) - 15 && float.Parse(xPos) <= float.Parse(fpPage.SKR.RightX) + 80 && float.Parse(yPos) >= float.Parse(fpPage.SKR.TopY)-2 && float.Parse(yPos) <= float.Parse(fpPage.SKR.TopY)+2 && IsFPFieldStateRight(strFPLX, "收款人", fpPage.SKR.LeftX, fpPage.SKR.RightX, xPos, yPos, width, itemFPXX, strData))
            {
                // Example with the 项目名称 defaults: 收款人 ends at 75.14854 on y 362.43, so the payee
                // is read from x 60.14854 to 155.14854 and y 360.43 to 364.43.
                itemFPXX.SKR += strData;
                UpdateFieldState("收款人");
                return true;
            }
            if (!IsSDFPLXFlag(strFPLX) && float.Parse(xPos) >= float.Parse(fpPage.FHR.RightX) - 15 && float.Parse(xPos) <= float.Parse(fpPage.FHR.RightX) + 80 && float.Parse(yPos) >= float.Parse(fpPage.FHR.TopY) - 2 && float.Parse(yPos) <= float.Parse(fpPage.FHR.TopY) + 2 && IsFPFieldStateRight(strFPLX, "复核人", fpPage.FHR.LeftX, fpPage.FHR.RightX, xPos, yPos, width, itemFPXX, strData))
            {
                itemFPXX.FHR += strData;
                UpdateFieldState("复核人");
                return true;
            }
            // The issuer test has no type guard. Digital invoices default KPR to end at 89.34924
            // on y 375.6371, so the name is read from x 74.34924 to 169.34924.
            if (float.Parse(xPos) >= float.Parse(fpPage.KPR.RightX) - 15 && float.Parse(xPos) <= float.Parse(fpPage.KPR.RightX) + 80 && float.Parse(yPos) >= float.Parse(fpPage.KPR.TopY) - 2 && float.Parse(yPos) <= float.Parse(fpPage.KPR.TopY) + 2 && IsFPFieldStateRight(strFPLX, "开票人", fpPage.KPR.LeftX, fpPage.KPR.RightX, xPos, yPos, width, itemFPXX, strData))
            {
                itemFPXX.KPR += strData;
                UpdateFieldState("开票人");
                return true;
            }
            // Pieces that fit no region, or that a state check refused, end up here and are
            // dropped by the caller.
            return false;
        }

        /// <summary>
        /// Routes one text piece to a line-item column of itemMXXX. Each column has its own
        /// horizontal slack around its header label. Only pieces below the header row and above the
        /// closing row count.
        /// </summary>
        public bool GetMXFieldData(string strFPLX, string xPos, string yPos, string width, string height, string strData, string strHJSE, bool bSDQDFlag, ref MXXX itemMXXX, ref FPPage fpPage)
        {
            string stateTopY = string.Empty;

            // bSDQDFlag picks the closing row: digital pages end at 小计 when present and at 合计
            // otherwise. Classic invoices always end at 合计.
            if (!bSDQDFlag)
            {
                stateTopY = fpPage.HJ.TopY;
            }
            else
            {
                // InitSDMXFieldPos sets no XJ default. When XJ is still empty, rows end above 合计,
                // which has a default.
                if (string.IsNullOrEmpty(fpPage.XJ.TopY))
                {
                    stateTopY = fpPage.HJ.TopY;
                }
                else
                {
                    stateTopY = fpPage.XJ.TopY;
                }
            }

            // Example with the digital defaults: name pieces need x ≤ 181.42813, y ≥ 161.4791 and
            // y < 266.3396, which is 合计 at 269.3396 minus 3. There is no left bound.
            if (float.Parse(xPos) <= float.Parse(fpPage.HWMC.RightX) + 100 && float.Parse(yPos) >= float.Parse(fpPage.HWMC.BottomY) - 2 && float.Parse(yPos) < float.Parse(stateTopY) - 3 && itemMXXX!=null && IsMXFieldStateRight(strFPLX, "货物或应税劳务、服务名称", fpPage.HWMC.LeftX, fpPage.HWMC.RightX, xPos, width, ref itemMXXX))
            {
                itemMXXX.SPMC += strData;
                UpdateFieldState("货物或应税劳务、服务名称");
                return true;
            }
            else if (!string.IsNullOrEmpty(fpPage.GGXH.LeftX) && float.Parse(xPos) >= float.Parse(fpPage.GGXH.LeftX) - 35 && float.Parse(xPos) <= float.Parse(fpPage.GGXH.RightX) + 35 && float.Parse(yPos) >= float.Parse(fpPage.GGXH.BottomY) - 2 && float.Parse(yPos) < float.Parse(stateTopY) - 3 && itemMXXX!=null && IsMXFieldStateRight(strFPLX, "规格型号", fpPage.GGXH.LeftX, fpPage.GGXH.RightX, xPos, width, ref itemMXXX))
            {
                itemMXXX.GGXH += strData;
                UpdateFieldState("规格型号");
                return true;
            }
            else if (!string.IsNullOrEmpty(fpPage.JLDW.LeftX) && float.Parse(xPos) >= float.Parse(fpPage.JLDW.LeftX) - 10 && float.Parse(xPos) <= float.Parse(fpPage.JLDW.RightX) + 10 && float.Parse(yPos) >= float.Parse(fpPage.JLDW.BottomY) - 2 && float.Parse(yPos) < float.Parse(stateTopY) - 3 && !strData.Contains("样") && itemMXXX!=null && IsMXFieldStateRight(strFPLX, "单位", fpPage.JLDW.LeftX, fpPage.JLDW.RightX, xPos, width, ref itemMXXX))
            {
                itemMXXX.JLDW += strData;
                UpdateFieldState("单位");
                return true;
            }
            else if (!string.IsNullOrEmpty(fpPage.SL.LeftX) && float.Parse(xPos) >= float.Parse(fpPage.SL.LeftX) - 45 && float.Parse(xPos) <= float.Parse(fpPage.SL.RightX) + 52 && float.Parse(yPos) >= float.Parse(fpPage.SL.BottomY) - 2 && float.Parse(yPos) < float.Parse(stateTopY) - 3 && !strData.Contains("样") && !strData.Contains("票") && itemMXXX!=null && IsMXFieldStateRight(strFPLX, "数量", fpPage.SL.LeftX, fpPage.SL.RightX, xPos, width, ref itemMXXX))
            {
                itemMXXX.SL += strData;
                UpdateFieldState("数量");
                return true;
            }
            else if (!string.IsNullOrEmpty(fpPage.DJ.LeftX) && itemMXXX!=null && (!IsSDFPLXFlag(strFPLX) || (IsSDFPLXFlag(strFPLX) && !string.IsNullOrEmpty(itemMXXX.SL))) && float.Parse(xPos) >= float.Parse(fpPage.DJ.LeftX) - 90 && float.Parse(xPos) <= float.Parse(fpPage.DJ.RightX) + 90 && float.Parse(yPos) >= float.Parse(fpPage.DJ.BottomY) - 2 && float.Parse(yPos) < float.Parse(stateTopY) - 7 && !strData.Contains("票") && !strData.Contains("-") && IsMXFieldStateRight(strFPLX, "单价", fpPage.DJ.LeftX, fpPage.DJ.RightX, xPos, width, ref itemMXXX))
            {
                itemMXXX.DJ += strData;
                UpdateFieldState("单价");
                return true;
            }
            else if (float.Parse(xPos) >= float.Parse(fpPage.JE.LeftX) - 50 && float.Parse(xPos) <= float.Parse(fpPage.JE.RightX) + 60 && float.Parse(yPos) >= float.Parse(fpPage.JE.BottomY) - 2 && float.Parse(yPos) < float.Parse(stateTopY) - 7 && !strData.Contains("票") && itemMXXX!=null && IsMXFieldStateRight(strFPLX, "金额", fpPage.JE.LeftX, fpPage.JE.RightX, xPos, width, ref itemMXXX))
            {
                itemMXXX.JE += strData;
                UpdateFieldState("金额");
                return true;
            }
            else if (!string.IsNullOrEmpty(fpPage.Rate.LeftX) && float.Parse(xPos) >= float.Parse(fpPage.Rate.LeftX) - 6 && float.Parse(xPos) <= float.Parse(fpPage.Rate.RightX) + 8 && float.Parse(yPos) >= float.Parse(fpPage.Rate.BottomY) - 2 && float.Parse(yPos) < float.Parse(stateTopY) - 7 && !strData.Contains("票") && itemMXXX!=null && IsMXFieldStateRight(strFPLX, "税率", fpPage.Rate.LeftX, fpPage.Rate.RightX, xPos, width, ref itemMXXX))
            {
                itemMXXX.SLV += strData;
                UpdateFieldState("税率");
                return true;
            }
            else if (!string.IsNullOrEmpty(fpPage.SE.LeftX) && float.Parse(xPos) >= float.Parse(fpPage.SE.LeftX) - 50 && float.Parse(xPos) <= float.Parse(fpPage.SE.RightX) + 60 && float.Parse(yPos) >= float.Parse(fpPage.SE.BottomY) - 2 && float.Parse(yPos) < float.Parse(stateTopY) - 7 && !strData.Contains("票") && itemMXXX!=null && IsMXFieldStateRight(strFPLX, "税额", fpPage.SE.LeftX, fpPage.SE.RightX, xPos, width, ref itemMXXX))
            {
                itemMXXX.SE += strData;
                // Only well-formed, unmasked tax values are added to the running sum of item
                // taxes.
                if (CommonFun.IsRightJEFormat(itemMXXX.SE)&& !itemMXXX.SE.Contains("*")&& !itemMXXX.SE.Contains("＊"))
                {
                    // Each time a tax piece is accepted, the whole SE text collected so far is
                    // parsed and added to the running sum.
                    MXFieldState.hjse += float.Parse(itemMXXX.SE);
                }
                // A tax value closes every text column of the row; UpdateFieldState handles 税额
                // that way.
                UpdateFieldState("税额");
                // The column state is reset to true only while the running item tax equals the
                // stated total. A total of 0 or any mismatch resets it to false. float.Parse
                // throws if strHJSE is empty or not a number.
                if (float.Parse(strHJSE) == 0 || MXFieldState.hjse != float.Parse(strHJSE))
                {
                    MXFieldState.InitMXFieldState(false);
                }
                else
                {
                    MXFieldState.InitMXFieldState(true);
                }
                return true;
            }
            return false;
        }        

        /// <summary>
        /// Same routing as GetMXFieldData for list pages. The name column starts 2 points right of
        /// the serial-number column, so row numbers stay out of item names. Every row ends above
        /// 小计.
        /// </summary>
        public bool GetQDFieldData(string xPos, string yPos, string width, string height, string strData, ref QDXX itemQDXX, ref QDPage qdPage)
        {
            // Example with the list defaults: XH ends at 35.01, HWMC ends at 131.03 with bottom
            // 184.499, and XJ sits at 716.41. Names therefore come from x 37.01 to 231.03 and y
            // from 182.499 up to, but not including, 713.41.
            if (float.Parse(xPos) >= float.Parse(qdPage.XH.RightX) + 2 && float.Parse(xPos) <= float.Parse(qdPage.HWMC.RightX) + 100 && float.Parse(yPos) >= float.Parse(qdPage.HWMC.BottomY) - 2 && float.Parse(yPos) < float.Parse(qdPage.XJ.TopY) - 3 && itemQDXX != null && IsQDFieldStateRight("货物(劳务)名称", qdPage.HWMC.LeftX, qdPage.HWMC.RightX, xPos, width, ref itemQDXX))
            {
                itemQDXX.SPMC += strData;
                UpdateFieldState("货物(劳务)名称");
                return true;
            }
            else if (float.Parse(xPos) >= float.Parse(qdPage.GGXH.LeftX) - 35 && float.Parse(xPos) <= float.Parse(qdPage.GGXH.RightX) + 35 && float.Parse(yPos) >= float.Parse(qdPage.GGXH.BottomY) - 2 && float.Parse(yPos) < float.Parse(qdPage.XJ.TopY) - 3 && itemQDXX != null && IsQDFieldStateRight("规格型号", qdPage.GGXH.LeftX, qdPage.GGXH.RightX, xPos, width, ref itemQDXX))
            {
                itemQDXX.GGXH += strData;
                UpdateFieldState("规格型号");
                return true;
            }
            else if (float.Parse(xPos) >= float.Parse(qdPage.JLDW.LeftX) - 10 && float.Parse(xPos) <= float.Parse(qdPage.JLDW.RightX) + 10 && float.Parse(yPos) >= float.Parse(qdPage.JLDW.BottomY) - 2 && float.Parse(yPos) < float.Parse(qdPage.XJ.TopY) - 3 && itemQDXX != null && IsQDFieldStateRight("单位", qdPage.JLDW.LeftX, qdPage.JLDW.RightX, xPos, width, ref itemQDXX))
            {
                itemQDXX.JLDW += strData;
                UpdateFieldState("单位");
                return true;
            }
            else if (float.Parse(xPos) >= float.Parse(qdPage.SL.LeftX) - 45 && float.Parse(xPos) <= float.Parse(qdPage.SL.RightX) + 52 && float.Parse(yPos) >= float.Parse(qdPage.SL.BottomY) - 2 && float.Parse(yPos) < float.Parse(qdPage.XJ.TopY) - 3 && itemQDXX != null && IsQDFieldStateRight("数量", qdPage.SL.LeftX, qdPage.SL.RightX, xPos, width, ref itemQDXX))
            {
                itemQDXX.SL += strData;
                UpdateFieldState("数量");
                return true;
            }
            else if (float.Parse(xPos) >= float.Parse(qdPage.DJ.LeftX) - 90 && float.Parse(xPos) <= float.Parse(qdPage.DJ.RightX) + 90 && float.Parse(yPos) >= float.Parse(qdPage.DJ.BottomY) - 2 && float.Parse(yPos) < float.Parse(qdPage.XJ.TopY) - 3 && itemQDXX != null && IsQDFieldStateRight("单价", qdPage.DJ.LeftX, qdPage.DJ.RightX, xPos, width, ref itemQDXX))
            {
                itemQDXX.DJ += strData;
                UpdateFieldState("单价");
                return true;
            }
            else if (float.Parse(xPos) >= float.Parse(qdPage.JE.LeftX) - 50 && float.Parse(xPos) <= float.Parse(qdPage.JE.RightX) + 60 && float.Parse(yPos) >= float.Parse(qdPage.JE.BottomY) - 2 && float.Parse(yPos) < float.Parse(qdPage.XJ.TopY) - 4 && itemQDXX != null && IsQDFieldStateRight("金额", qdPage.JE.LeftX, qdPage.JE.RightX, xPos, width, ref itemQDXX))
            {
                itemQDXX.JE += strData;
                UpdateFieldState("金额");
                return true;
            }
            else if (float.Parse(xPos) >= float.Parse(qdPage.Rate.LeftX) - 6 && float.Parse(xPos) <= float.Parse(qdPage.Rate.RightX) + 8 && float.Parse(yPos) >= float.Parse(qdPage.Rate.BottomY) - 2 && float.Parse(yPos) < float.Parse(qdPage.XJ.TopY) - 3 && itemQDXX != null && IsQDFieldStateRight("税率", qdPage.Rate.LeftX, qdPage.Rate.RightX, xPos, width, ref itemQDXX))
            {
                itemQDXX.SLV += strData;
                UpdateFieldState("税率");
                return true;
            }
            else if (float.Parse(xPos) >= float.Parse(qdPage.SE.LeftX) - 50 && float.Parse(xPos) <= float.Parse(qdPage.SE.RightX) + 60 && float.Parse(yPos) >= float.Parse(qdPage.SE.BottomY) - 2 && float.Parse(yPos) < float.Parse(qdPage.XJ.TopY) - 4 && itemQDXX != null && IsQDFieldStateRight("税额", qdPage.SE.LeftX, qdPage.SE.RightX, xPos, width, ref itemQDXX))
            {
                itemQDXX.SE += strData;                
                UpdateFieldState("税额");
                // A tax value is the last column of a row, so the column positions are reset for
                // the next row.
                QDFieldState.InitQDFieldState();
                return true;
            }            
            return false;
        }

        /// <summary>
        /// Decides whether a piece may be appended to a header field. It applies the per-field
        /// state (0 not started, 1 collecting, 2 closed), skips label characters, and checks that
        /// pieces run left to right without large gaps.
        /// </summary>
        public bool IsFPFieldStateRight(string strFPLX,string fieldName, string leftX, string rightX, string xPos, string yPos, string width, FPXX itemFPXX, string strData)
        {
            // A closed field never takes more text, even if a later piece falls in its region.
            if ((fieldName == "购方名称" && FPFieldState.gfmcstate == 2) ||
                (fieldName == "购方税号" && FPFieldState.gfshstate == 2) ||
                (fieldName == "购方地址电话" && FPFieldState.gfdzdhstate == 2) ||
                (fieldName == "购方银行账号" && FPFieldState.gfyhzhstate == 2) ||
                (fieldName == "密文" && FPFieldState.mwstate == 2) ||
                (fieldName == "销方名称" && FPFieldState.xfmcstate == 2) ||
                (fieldName == "销方税号" && FPFieldState.xfshstate == 2) ||
                (fieldName == "销方地址电话" && FPFieldState.xfdzdhstate == 2) ||
                (fieldName == "销方银行账号" && FPFieldState.xfyhzhstate == 2) ||
                (fieldName == "备注" && FPFieldState.bzstate == 2))
            {
                // Fields not listed here have no closed state. The signers still face the position
                // rules below, while code, number, date, check code, machine number and totals
                // face none.
                return false;
            }
            else if ((fieldName == "购方名称" && FPFieldState.gfmcstate == 0) ||
                (fieldName == "购方税号" && FPFieldState.gfshstate == 0) ||
                (fieldName == "购方地址电话" && FPFieldState.gfdzdhstate == 0) ||
                (fieldName == "购方银行账号" && FPFieldState.gfyhzhstate == 0) ||
                (fieldName == "密文" && FPFieldState.mwstate == 0) ||
                (fieldName == "销方名称" && FPFieldState.xfmcstate == 0) ||
                (fieldName == "销方税号" && FPFieldState.xfshstate == 0) ||
                (fieldName == "销方地址电话" && FPFieldState.xfdzdhstate == 0) ||
                (fieldName == "销方银行账号" && FPFieldState.xfyhzhstate == 0) ||
                (fieldName == "备注" && FPFieldState.bzstate == 0))
            {
                // Start window for an unopened field: the first piece must begin less than 20
                // points right of the label end, or 51 for the cipher. Example: a buyer-name label
                // ending at 100.2439 admits a first piece only below x 120.2439. A piece at 130 is
                // refused here and may fall through to a later region test.
                if (fieldName == "密文")
                {
                    if (float.Parse(xPos) >= float.Parse(rightX) + 51)
                    {
                        return false;
                    }
                }
                else
                {
                    if (float.Parse(xPos) >= float.Parse(rightX) + 20)
                    {
                        return false;
                    }
                }                
            }
            // The per-field checks follow. Each remembers the x, and for the party fields the y,
            // of the last accepted piece that lay right of the label. A value of 0 is read as
            // nothing accepted yet.
            if (fieldName == "购方名称")
            {
                // An empty field never starts with a blank or a character of the 购买方 block
                // caption.
                if (string.IsNullOrEmpty(itemFPXX.GMF_MC) && (string.IsNullOrEmpty(strData) || strData == " " || strData == "购" || strData == "买" || strData == "方"))
                {
                    // Once GMF_MC holds text these characters are no longer refused, so a caption
                    // character further right can still join the value.
                    return false;
                }
                // Until the first value piece is seen (X still 0), the characters of the label
                // itself are skipped.
                if (FPFieldState.gfmcX == 0 && (strData == "名" || strData == "称" || strData == ":"|| strData == "："))
                {
                    return false;
                }
                // A piece left of the last accepted one, but still right of the label start, is
                // read as stray text and rejected. A piece more than GetFieldDataMaxWidth past the
                // last one is rejected as belonging to another field. On general invoices a move
                // back left is allowed once the piece is more than 10 points lower, which is a
                // wrapped line.
                if ((float.Parse(xPos) < FPFieldState.gfmcX && (float.Parse(xPos) > float.Parse(leftX) || strData == "名" || strData == "称" || strData == ":" || strData == "：") && (!IsTYFPLXFlag(strFPLX) ||( IsTYFPLXFlag(strFPLX) && float.Parse(yPos) - FPFieldState.gfmcY > 10))) || (FPFieldState.gfmcX != 0 && float.Parse(xPos) - FPFieldState.gfmcX > GetFieldDataMaxWidth(width)))
                {
                    return false;
                }
                // Only pieces right of the label end update the last position. Pieces under the
                // label keep the position unchanged.
                if (float.Parse(xPos) > float.Parse(rightX))
                {
                    // Gap rule example: GetFieldDataMaxWidth gives 10.8, so after a piece at x 120
                    // the next one must start at or before x 130.8. One at 131 is refused.
                    FPFieldState.gfmcX = float.Parse(xPos);
                    FPFieldState.gfmcY = float.Parse(yPos);
                }
            }
            else if (fieldName == "购方税号")
            {
                // The tax-number branch mirrors the name branch, except that a piece left of the
                // last one is refused only when it also lies right of leftX. The name branch also
                // refuses label characters there.
                if (string.IsNullOrEmpty(itemFPXX.GMF_NSRSBH) && (string.IsNullOrEmpty(strData) || strData == " " || strData == "购" || strData == "买" || strData == "方"))
                {
                    return false;
                }
                // Until a value piece has been seen, the characters of the 纳税人识别号 label and either
                // colon are skipped.
                if (FPFieldState.gfshX == 0 && (strData == "人" || strData == "识" || strData == "别" || strData == "号" || strData == ":" || strData == "：")) 
                {
                    return false;
                }
                if ((float.Parse(xPos) < FPFieldState.gfshX && float.Parse(xPos) > float.Parse(leftX) && (!IsTYFPLXFlag(strFPLX) || (IsTYFPLXFlag(strFPLX) && float.Parse(yPos) - FPFieldState.gfshY > 10))) || ((FPFieldState.gfshX != 0 && float.Parse(xPos) - FPFieldState.gfshX > GetFieldDataMaxWidth(width))))
                {
                    return false;
                }
                if (float.Parse(xPos) > float.Parse(rightX))
                {
                    FPFieldState.gfshX = float.Parse(xPos);
                    FPFieldState.gfshY = float.Parse(yPos);
                }
            }
            else if (fieldName == "购方地址电话")
            {
                // Address and phone follow the same pattern and skip the 地址、电话 label characters
                // instead.
                if (string.IsNullOrEmpty(itemFPXX.GMF_DZDH) && (string.IsNullOrEmpty(strData) || strData == " " || strData == "购" || strData == "买" || strData == "方"))
                {
                    return false;
                }
                if (FPFieldState.gfdzdhX == 0 && (strData == "址" || strData == "、" || strData == "电" || strData == "话" || strData == ":" || strData == "："))
                {
                    return false;
                }
                if ((float.Parse(xPos) < FPFieldState.gfdzdhX && float.Parse(xPos) > float.Parse(leftX) && (!IsTYFPLXFlag(strFPLX) || (IsTYFPLXFlag(strFPLX) && float.Parse(yPos) - FPFieldState.gfdzdhY > 10))) || ((FPFieldState.gfdzdhX != 0 && float.Parse(xPos) - FPFieldState.gfdzdhX > GetFieldDataMaxWidth(width))))
                {
                    return false;
                }
                if (float.Parse(xPos) > float.Parse(rightX))
                {
                    FPFieldState.gfdzdhX = float.Parse(xPos);
                    FPFieldState.gfdzdhY = float.Parse(yPos);
                }
            }
            else if (fieldName == "购方银行账号")
            {
                // Bank and account follow the same pattern and skip the 开户行及账号 label characters.
                if (string.IsNullOrEmpty(itemFPXX.GMF_YHZH) && (string.IsNullOrEmpty(strData) || strData == " " || strData == "购" || strData == "买" || strData == "方"))
                {
                    return false;
                }
                if (FPFieldState.gfyhzhX == 0 && (strData == "行" || strData == "及" || strData == "账" || strData == "号" || strData == ":" || strData == "："))
                {
                    return false;
                }
                if ((float.Parse(xPos) < FPFieldState.gfyhzhX && float.Parse(xPos) > float.Parse(leftX) && (!IsTYFPLXFlag(strFPLX) || (IsTYFPLXFlag(strFPLX) && float.Parse(yPos) - FPFieldState.gfyhzhY > 10))) || ((FPFieldState.gfyhzhX != 0 && float.Parse(xPos) - FPFieldState.gfyhzhX > GetFieldDataMaxWidth(width))))
                {
                    return false;
                }
                if (float.Parse(xPos) > float.Parse(rightX))
                {
                    FPFieldState.gfyhzhX = float.Parse(xPos);
                    FPFieldState.gfyhzhY = float.Parse(yPos);
                }
            }
            else if (fieldName == "销方名称")
            {
                // The seller fields repeat the buyer checks, with the 销售方 caption characters in
                // place of 购买方.
                if (string.IsNullOrEmpty(itemFPXX.XSF_MC) && (string.IsNullOrEmpty(strData) || strData == " " || strData == "销" || strData == "售" || strData == "方"))
                {
                    return false;
                }
                if (FPFieldState.xfmcX == 0 && (strData == "名" || strData == "称" || strData == ":" || strData == "："))
                {
                    return false;
                }
                if ((float.Parse(xPos) < FPFieldState.xfmcX && (float.Parse(xPos) > float.Parse(leftX) || strData == "名" || strData == "称" || strData == ":" || strData == "：") && (!IsTYFPLXFlag(strFPLX) || (IsTYFPLXFlag(strFPLX) && float.Parse(yPos) - FPFieldState.xfmcY > 10))) || ((FPFieldState.xfmcX != 0 && float.Parse(xPos) - FPFieldState.xfmcX > GetFieldDataMaxWidth(width))))
                {
                    return false;
                }
                if (float.Parse(xPos) > float.Parse(rightX))
                {
                    FPFieldState.xfmcX = float.Parse(xPos);
                    FPFieldState.xfmcY = float.Parse(yPos);
                }
            }
            else if (fieldName == "销方税号")
            {
                if (string.IsNullOrEmpty(itemFPXX.XSF_NSRSBH) && (string.IsNullOrEmpty(strData) || strData == " " || strData == "销" || strData == "售" || strData == "方"))
                {
                    return false;
                }
                if (FPFieldState.xfshX == 0 && (strData == "人" || strData == "识" || strData == "别" || strData == "号" || strData == ":" || strData == "："))
                {
                    return false;
                }
                if ((float.Parse(xPos) < FPFieldState.xfshX && float.Parse(xPos) > float.Parse(leftX) && (!IsTYFPLXFlag(strFPLX) || (IsTYFPLXFlag(strFPLX) && float.Parse(yPos) - FPFieldState.xfshY > 10))) || ((FPFieldState.xfshX != 0 && float.Parse(xPos) - FPFieldState.xfshX > GetFieldDataMaxWidth(width))))
                {
                    return false;
                }
                if (float.Parse(xPos) > float.Parse(rightX))
                {
                    FPFieldState.xfshX = float.Parse(xPos);
                    FPFieldState.xfshY = float.Parse(yPos);
                }
            }
            else if (fieldName == "销方地址电话")
            {
                if (string.IsNullOrEmpty(itemFPXX.XSF_DZDH) && (string.IsNullOrEmpty(strData) || strData == " " || strData == "销" || strData == "售" || strData == "方"))
                {
                    return false;
                }
                if (FPFieldState.xfdzdhX == 0 && (strData == "址" || strData == "、" || strData == "电" || strData == "话" || strData == ":" || strData == "："))
                {
                    return false;
                }
                if ((float.Parse(xPos) < FPFieldState.xfdzdhX && float.Parse(xPos) > float.Parse(leftX) && (!IsTYFPLXFlag(strFPLX) || (IsTYFPLXFlag(strFPLX) && float.Parse(yPos) - FPFieldState.xfdzdhY > 10))) || ((FPFieldState.xfdzdhX != 0 && float.Parse(xPos) - FPFieldState.xfdzdhX > GetFieldDataMaxWidth(width))))
                {
                    return false;
                }
                if (float.Parse(xPos) > float.Parse(rightX))
                {
                    FPFieldState.xfdzdhX = float.Parse(xPos);
                    FPFieldState.xfdzdhY = float.Parse(yPos);
                }
            }
            else if (fieldName == "销方银行账号")
            {
                if (string.IsNullOrEmpty(itemFPXX.XSF_YHZH) && (string.IsNullOrEmpty(strData) || strData == " " || strData == "销" || strData == "售" || strData == "方"))
                {
                    return false;
                }
                if (FPFieldState.xfyhzhX == 0 && (strData == "行" || strData == "及" || strData == "账" || strData == "号" || strData == ":" || strData == "："))
                {
                    return false;
                }
                if ((float.Parse(xPos) < FPFieldState.xfyhzhX && float.Parse(xPos) > float.Parse(leftX) && (!IsTYFPLXFlag(strFPLX) || (IsTYFPLXFlag(strFPLX) && float.Parse(yPos) - FPFieldState.xfyhzhY > 10))) || ((FPFieldState.xfyhzhX != 0 && float.Parse(xPos) - FPFieldState.xfyhzhX > GetFieldDataMaxWidth(width))))
                {
                    return false;
                }
                if (float.Parse(xPos) > float.Parse(rightX))
                {
                    FPFieldState.xfyhzhX = float.Parse(xPos);
                    FPFieldState.xfyhzhY = float.Parse(yPos);
                }
            }
            else if (fieldName == "收款人")
            {
                // Signer fields have no caption to skip and no wrap allowance. While the field is
                // empty, only blanks are refused.
                if (string.IsNullOrEmpty(itemFPXX.SKR) && (string.IsNullOrEmpty(strData) || strData == " "))
                {
                    return false;
                }
                // "收" is only treated as a label character at the exact label start, so a payee
                // name containing 收 is still taken.
                if (FPFieldState.skrX == 0 && ((strData == "收" && float.Parse(xPos) == float.Parse(leftX)) || strData == "款" || strData == "人" || strData == ":" || strData == "："))
                {
                    return false;
                }
                if ((float.Parse(xPos) < FPFieldState.skrX && float.Parse(xPos) > float.Parse(leftX)) || ((FPFieldState.skrX != 0 && float.Parse(xPos) - FPFieldState.skrX > GetFieldDataMaxWidth(width))))
                {
                    return false;
                }
                // Uses >= where the party fields use >, so a piece that starts exactly at the
                // label end also moves the last position.
                if (float.Parse(xPos) >= float.Parse(rightX))
                {
                    FPFieldState.skrX = float.Parse(xPos);
                }                
            }
            else if (fieldName == "复核人")
            {
                if (string.IsNullOrEmpty(itemFPXX.FHR) && (string.IsNullOrEmpty(strData) || strData == " "))
                {
                    return false;
                }
                // As with 收 above, 复 counts as a label character only at the exact label start.
                if (FPFieldState.fhrX == 0 && ((strData == "复" && float.Parse(xPos) == float.Parse(leftX)) || strData == "核" || strData == ":" || strData == "："))
                {
                    return false;
                }
                if ((float.Parse(xPos) < FPFieldState.fhrX && float.Parse(xPos) > float.Parse(leftX)) || ((FPFieldState.fhrX != 0 && float.Parse(xPos) - FPFieldState.fhrX > GetFieldDataMaxWidth(width))))
                {
                    return false;
                }
                if (float.Parse(xPos) >= float.Parse(rightX))
                {
                    FPFieldState.fhrX = float.Parse(xPos);
                }
            }
            else if (fieldName == "开票人")
            {
                if (string.IsNullOrEmpty(itemFPXX.KPR) && (string.IsNullOrEmpty(strData) || strData == " "))
                {
                    return false;
                }
                if (FPFieldState.kprX == 0 && ((strData == "开" && float.Parse(xPos) == float.Parse(leftX)) || strData == "票" || strData == "人" || strData == ":" || strData == "："))
                {
                    return false;
                }
                if ((float.Parse(xPos) < FPFieldState.kprX && float.Parse(xPos) > float.Parse(leftX)) || ((FPFieldState.kprX != 0 && float.Parse(xPos) - FPFieldState.kprX > GetFieldDataMaxWidth(width))))
                {
                    return false;
                }
                if (float.Parse(xPos) >= float.Parse(rightX))
                {
                    FPFieldState.kprX = float.Parse(xPos);
                }
            }
            // Fields with no branch above, such as the code, number, date and totals, pass with no
            // further check.
            return true;
        }

        /// <summary>
        /// Column rules for line items, in the style of IsFPFieldStateRight. Spec, quantity and
        /// price must also be contiguous: each piece has to start where the previous one ended.
        /// </summary>
        public bool IsMXFieldStateRight(string strFPLX,string fieldName, string leftX, string rightX, string xPos, string width, ref MXXX itemMXXX)
        {
            string s;
            
            if ((fieldName == "货物或应税劳务、服务名称" && MXFieldState.hwmcstate == 2) ||
                (fieldName == "规格型号" && MXFieldState.ggxhstate == 2) ||
                (fieldName == "单位" && MXFieldState.jldwstate == 2) ||
                (fieldName == "数量" && MXFieldState.slstate == 2) ||
                (fieldName == "单价" && MXFieldState.djstate == 2))
            {
                // Amount, rate and tax have no closed state here, so only position and the rules
                // further down limit them.
                return false;
            }
            else if ((fieldName == "货物或应税劳务、服务名称" && MXFieldState.hwmcstate == 0) ||
               (fieldName == "规格型号" && MXFieldState.ggxhstate == 0) ||
               (fieldName == "单位" && MXFieldState.jldwstate == 0))
            {
                // Toll invoices get a 32-point start window for name, plate and type, because
                // their values start further right of the label. Other types get 10 points.
                if (IsTXFTYFPLXFlag(strFPLX))
                {
                    // Example: a toll name label starting at 68.33 accepts a first piece below x
                    // 100.33. Other types accept one below 78.33.
                    if(float.Parse(xPos) >= float.Parse(leftX) + 32)
                    {
                        return false;
                    }
                }
                else
                {
                    if (float.Parse(xPos) >= float.Parse(leftX) + 10)
                    {
                        return false;
                    }
                }                
            }
            // A unit price must start within 60 points of the label's left edge.
            if (fieldName == "单价" && MXFieldState.djstate == 0 && float.Parse(xPos) >= float.Parse(leftX) + 60)
            {
                // Example with the digital defaults: DJ starts at 334.5579, so the first price
                // piece must lie left of 394.5579.
                return false;
            }
            if (fieldName == "货物或应税劳务、服务名称")
            {
                // A piece may move back left only to the label's left edge or beyond, which is
                // where a wrapped name line starts. Example: after a piece at 150 with leftX
                // 45.43, a piece at 46 is refused and one at 45.43 is accepted.
                if ((float.Parse(xPos) < MXFieldState.hwmcX && float.Parse(xPos) > float.Parse(leftX)) || (MXFieldState.hwmcX != 0 && float.Parse(xPos) - MXFieldState.hwmcX > GetFieldDataMaxWidth(width)))
                {
                    return false;
                }
                // Unlike the header rules, every accepted name piece updates the last x, including
                // pieces under the label.
                MXFieldState.hwmcX = float.Parse(xPos);
            }
            else if (fieldName == "规格型号")
            {
                // For spec the move-back test compares with the label's right edge, so a wrapped
                // line may restart anywhere up to rightX.
                if ((float.Parse(xPos) < MXFieldState.ggxhX && (float.Parse(xPos) > float.Parse(rightX))) || (MXFieldState.ggxhX != 0 && float.Parse(xPos) - MXFieldState.ggxhX > GetFieldDataMaxWidth(width)))
                {
                    return false;
                }
                // Once started, the next piece has to begin within 0.1 of the previous x plus
                // width. Example: last piece at 200.000 with width 4.500 means the next piece must
                // start between 204.4 and 204.6.
                if (MXFieldState.ggxhstate != 0)
                {
                    // Rounding to three decimals keeps float noise inside the 0.1 tolerance.
                    s = (MXFieldState.ggxhX + MXFieldState.ggxhW).ToString("f3");
                    if (float.Parse(xPos) - float.Parse(s) < -0.1 || float.Parse(xPos) - float.Parse(s) > 0.1)
                    {
                        return false;
                    }
                }
                MXFieldState.ggxhX = float.Parse(xPos);
                MXFieldState.ggxhW = float.Parse(width);
            }
            else if (fieldName == "单位")
            {
                if ((float.Parse(xPos) < MXFieldState.jldwX && float.Parse(xPos) > float.Parse(rightX)) || (MXFieldState.jldwX != 0 && float.Parse(xPos) - MXFieldState.jldwX > GetFieldDataMaxWidth(width)))
                {
                    return false;
                }
                MXFieldState.jldwX = float.Parse(xPos);
            }
            else if (fieldName == "数量")
            {
                // Quantity may restart left of the last piece as long as it stays within rightX +
                // 20.
                if ((float.Parse(xPos) < MXFieldState.slX && (float.Parse(xPos) > float.Parse(rightX)+20)) || (MXFieldState.slX != 0 && float.Parse(xPos) - MXFieldState.slX > GetFieldDataMaxWidth(width)))
                {
                    return false;
                }
                if (MXFieldState.slstate != 0)
                {
                    // Example: after "12" at x 280 with width 10, s is "290.000", so the next
                    // quantity piece must start between 289.9 and 290.1.
                    s = (MXFieldState.slX + MXFieldState.slW).ToString("f3");
                    if (float.Parse(xPos) - float.Parse(s) < -0.1 || float.Parse(xPos) - float.Parse(s) > 0.1)
                    {
                        return false;
                    }
                }
                MXFieldState.slX = float.Parse(xPos);
                MXFieldState.slW = float.Parse(width);
            }
            else if (fieldName == "单价")
            {
                // Prices never move back left. Any piece left of the last accepted one is refused.
                if ((float.Parse(xPos) < MXFieldState.djX) || (MXFieldState.djX != 0 && float.Parse(xPos) - MXFieldState.djX > GetFieldDataMaxWidth(width)))
                {
                    return false;
                }
                if (MXFieldState.djstate != 0)
                {
                    s = (MXFieldState.djX + MXFieldState.djW).ToString("f3");
                    if (float.Parse(xPos) - float.Parse(s) < -0.1 || float.Parse(xPos) - float.Parse(s) > 0.1)
                    {
                        return false;
                    }
                }
                MXFieldState.djX = float.Parse(xPos);
                MXFieldState.djW = float.Parse(width);
            }
            else if (fieldName == "金额")
            {
                // An amount that already has two decimal digits takes no further characters.
                // Example: "123.45" is complete, so a trailing piece is rejected.
                if (itemMXXX != null && !string.IsNullOrEmpty(itemMXXX.JE) && itemMXXX.JE.Contains("."))
                {
                    // Example: JE "45.6" has one digit after the point, so one more piece may
                    // still join. At "45.60" the amount is closed.
                    s = CommonFun.GetRightSubString(itemMXXX.JE, ".");
                    if (s.Length >= 2)
                    {
                        return false;
                    }
                }
                // Amount pieces must run left to right, so a second amount further left in the
                // same row is refused.
                if ((float.Parse(xPos) < MXFieldState.jeX) || (MXFieldState.jeX != 0 && float.Parse(xPos) - MXFieldState.jeX > GetFieldDataMaxWidth(width)))
                {
                    return false;
                }
                MXFieldState.jeX = float.Parse(xPos);
            }
            else if (fieldName == "税率")
            {
                if ((float.Parse(xPos) < MXFieldState.slvX) || (MXFieldState.slvX != 0 && float.Parse(xPos) - MXFieldState.slvX > GetFieldDataMaxWidth(width)))
                {
                    return false;
                }
                MXFieldState.slvX = float.Parse(xPos);
            }            
            // 税额 has no branch here and is always accepted. GetMXFieldData limits it by position
            // only.
            return true;
        }

        /// <summary>
        /// Same rules for list rows. It shares the MXFieldState positions with the item parser.
        /// </summary>
        public bool IsQDFieldStateRight(string fieldName, string leftX, string rightX, string xPos, string width, ref QDXX itemQDXX)
        {         
            string s;            
            // The closed-state test reads the same MXFieldState flags that UpdateFieldState sets
            // for list columns, because 货物(劳务)名称 opens hwmcstate there.
            if ((fieldName == "货物(劳务)名称" && MXFieldState.hwmcstate == 2) ||
                (fieldName == "规格型号" && MXFieldState.ggxhstate == 2) ||
                (fieldName == "单位" && MXFieldState.jldwstate == 2) ||
                (fieldName == "数量" && MXFieldState.slstate == 2) ||
                (fieldName == "单价" && MXFieldState.djstate == 2)) 
            {
                return false;
            }
            else if ((fieldName == "货物(劳务)名称" && MXFieldState.hwmcstate == 0) ||
                (fieldName == "规格型号" && MXFieldState.ggxhstate == 0) ||
                (fieldName == "单位" && MXFieldState.jldwstate == 0))
            {
                // There is no toll-type window here: list pages always use 10 points.
                if (float.Parse(xPos) >= float.Parse(leftX) + 10)
                {
                    return false;
                }
            }
            if (fieldName == "单价" && MXFieldState.djstate == 0 && float.Parse(xPos) >= float.Parse(leftX) + 60)
            {
                return false;
            }
            if (fieldName == "货物(劳务)名称")
            {
                if ((float.Parse(xPos) < MXFieldState.hwmcX && float.Parse(xPos) > float.Parse(leftX)) || (MXFieldState.hwmcX != 0 && float.Parse(xPos) - MXFieldState.hwmcX > GetFieldDataMaxWidth(width)))
                {
                    return false;
                }
                MXFieldState.hwmcX = float.Parse(xPos);
            }
            else if (fieldName == "规格型号")
            {
                if ((float.Parse(xPos) < MXFieldState.ggxhX && (float.Parse(xPos) > float.Parse(rightX))) || (MXFieldState.ggxhX != 0 && float.Parse(xPos) - MXFieldState.ggxhX > GetFieldDataMaxWidth(width)))
                {
                    return false;
                }
                if (MXFieldState.ggxhstate != 0)
                {
                    s = (MXFieldState.ggxhX + MXFieldState.ggxhW).ToString("f3");
                    if (float.Parse(xPos) - float.Parse(s) < -0.1 || float.Parse(xPos) - float.Parse(s) > 0.1)
                    {
                        return false;
                    }
                }
                MXFieldState.ggxhX = float.Parse(xPos);
                MXFieldState.ggxhW = float.Parse(width);
            }
            else if (fieldName == "单位")
            {
                if ((float.Parse(xPos) < MXFieldState.jldwX && float.Parse(xPos) > float.Parse(rightX)) || (MXFieldState.jldwX != 0 && float.Parse(xPos) - MXFieldState.jldwX > GetFieldDataMaxWidth(width)))
                {
                    return false;
                }
                MXFieldState.jldwX = float.Parse(xPos);
            }
            else if (fieldName == "数量")
            {
                if ((float.Parse(xPos) < MXFieldState.slX && (float.Parse(xPos) > float.Parse(rightX) + 20)) || MXFieldState.slX !=0 && float.Parse(xPos) - MXFieldState.slX > GetFieldDataMaxWidth(width))
                {
                    return false;
                }
                if (MXFieldState.slstate != 0)
                {
                    s = (MXFieldState.slX + MXFieldState.slW).ToString("f3");
                    if (float.Parse(xPos) - float.Parse(s) < -0.1 || float.Parse(xPos) - float.Parse(s) > 0.1)
                    {
                        return false;
                    }
                }
                MXFieldState.slX = float.Parse(xPos);
                MXFieldState.slW = float.Parse(width);
            }
            else if (fieldName == "单价")
            {
                if ((float.Parse(xPos) < MXFieldState.djX) || (MXFieldState.djX != 0 && float.Parse(xPos) - MXFieldState.djX > GetFieldDataMaxWidth(width)))
                {
                    return false;
                }
                if (MXFieldState.djstate != 0)
                {
                    s = (MXFieldState.djX + MXFieldState.djW).ToString("f3");
                    if (float.Parse(xPos) - float.Parse(s) < -0.1 || float.Parse(xPos) - float.Parse(s) > 0.1)
                    {
                        return false;
                    }
                }
                MXFieldState.djX = float.Parse(xPos);
                MXFieldState.djW = float.Parse(width);
            }
            else if (fieldName == "金额")
            {
                if (itemQDXX != null && !string.IsNullOrEmpty(itemQDXX.JE) && itemQDXX.JE.Contains("."))
                {
                    s = CommonFun.GetRightSubString(itemQDXX.JE, ".");
                    if (s.Length >= 2)
                    {
                        return false;
                    }
                }
                if ((float.Parse(xPos) < MXFieldState.jeX) || (MXFieldState.jeX != 0 && float.Parse(xPos) - MXFieldState.jeX > GetFieldDataMaxWidth(width)))
                {
                    return false;
                }
                MXFieldState.jeX = float.Parse(xPos);
            }
            else if (fieldName == "税率")
            {
                if ((float.Parse(xPos) < MXFieldState.slvX) || (MXFieldState.slvX != 0 && float.Parse(xPos) - MXFieldState.slvX > GetFieldDataMaxWidth(width)))
                {
                    return false;
                }
                MXFieldState.slvX = float.Parse(xPos);
            }            
            return true;
        }

        /// <summary>
        /// Moves field states forward. The named field goes from 0 to 1, and every other field that
        /// was collecting (1) is closed (2). Each header field therefore gathers one contiguous run
        /// of pieces.
        /// </summary>
        public void UpdateFieldState(string fieldName)
        {
            // At most one field opens per call. The else-if chain stops at the first name that
            // matches, and only a field in state 0 opens.
            if (fieldName == "购方名称" && FPFieldState.gfmcstate == 0)
            {
                FPFieldState.gfmcstate = 1;
            }
            else if (fieldName == "购方税号" && FPFieldState.gfshstate == 0)
            {
                FPFieldState.gfshstate = 1;
            }
            else if (fieldName == "购方地址电话" && FPFieldState.gfdzdhstate == 0)
            {
                FPFieldState.gfdzdhstate = 1;
            }
            else if (fieldName == "购方银行账号" && FPFieldState.gfyhzhstate == 0)
            {
                FPFieldState.gfyhzhstate = 1;
            }
            else if (fieldName == "密文" && FPFieldState.mwstate== 0)
            {
                FPFieldState.mwstate = 1;
            }
            else if (fieldName == "销方名称" && FPFieldState.xfmcstate == 0)
            {
                FPFieldState.xfmcstate = 1;
            }
            else if (fieldName == "销方税号" && FPFieldState.xfshstate == 0)
            {
                FPFieldState.xfshstate = 1;
            }
            else if (fieldName == "销方地址电话" && FPFieldState.xfdzdhstate == 0)
            {
                FPFieldState.xfdzdhstate = 1;
            }
            else if (fieldName == "销方银行账号" && FPFieldState.xfyhzhstate == 0)
            {
                FPFieldState.xfyhzhstate = 1;
            }
            else if (fieldName == "备注" && FPFieldState.bzstate == 0)
            {
                FPFieldState.bzstate = 1;
            }
            else if (fieldName == "货物或应税劳务、服务名称" || fieldName=="货物(劳务)名称")
            {
                if (MXFieldState.hwmcstate == 0)
                {
                    MXFieldState.hwmcstate = 1;
                }
            }
            else if (fieldName == "规格型号" || fieldName == "规格型号")
            {
                if (MXFieldState.ggxhstate == 0)
                {
                    MXFieldState.ggxhstate = 1;
                }
            }
            else if (fieldName == "单位" || fieldName == "单位")
            {
                if (MXFieldState.jldwstate == 0)
                {
                    MXFieldState.jldwstate = 1;
                }
            }
            else if (fieldName == "数量" || fieldName == "数量")
            {
                if (MXFieldState.slstate == 0)
                {
                    MXFieldState.slstate = 1;
                }
            }
            else if (fieldName == "单价" || fieldName == "单价")
            {
                if (MXFieldState.djstate == 0)
                {
                    MXFieldState.djstate = 1;
                }
            }

            // Closing pass: every field still at 1 that is not the one just named moves to 2.
            // Example: a buyer-name piece leaves gfmcstate at 1, and the next buyer tax-number
            // piece opens gfshstate and closes gfmcstate, so later name pieces are refused.
            if (fieldName != "购方名称" && FPFieldState.gfmcstate==1)
            {
                FPFieldState.gfmcstate = 2;
            }
            if (fieldName != "购方税号" && FPFieldState.gfshstate == 1)
            {
                FPFieldState.gfshstate = 2;
            }
            if (fieldName != "购方地址电话" && FPFieldState.gfdzdhstate == 1)
            {
                FPFieldState.gfdzdhstate = 2;
            }
            if (fieldName != "购方银行账号" && FPFieldState.gfyhzhstate == 1)
            {
                FPFieldState.gfyhzhstate = 2;
            }
            // The cipher block sits beside the buyer block, so their pieces alternate in the text
            // stream. A buyer-field piece returns the cipher to 0 instead of closing it, and the
            // cipher can resume later.
            if ((fieldName == "购方名称" || fieldName == "购方税号" || fieldName == "购方地址电话" || fieldName == "购方银行账号")&&(fieldName!="密文" && FPFieldState.mwstate == 1))
            {
                // Example: the cipher is at 1 when a buyer-name piece arrives. mwstate returns to
                // 0, so the next cipher piece is judged again by the 51-point start window.
                FPFieldState.mwstate = 0;
            }
            else if (fieldName != "密文" && FPFieldState.mwstate == 1)
            {
                FPFieldState.mwstate = 2;
            }
            if (fieldName != "销方名称" && FPFieldState.xfmcstate == 1)
            {
                FPFieldState.xfmcstate = 2;
            }
            if (fieldName != "销方税号" && FPFieldState.xfshstate == 1)
            {
                FPFieldState.xfshstate = 2;
            }
            if (fieldName != "销方地址电话" && FPFieldState.xfdzdhstate == 1)
            {
                FPFieldState.xfdzdhstate = 2;
            }
            if (fieldName != "销方银行账号" && FPFieldState.xfyhzhstate == 1)
            {
                FPFieldState.xfyhzhstate = 2;
            }
            // The same applies to remarks beside the seller block: seller-field pieces return
            // remarks to 0.
            if ((fieldName == "销方名称" || fieldName == "销方税号" || fieldName == "销方地址电话" || fieldName == "销方银行账号")&&(fieldName!="备注" && FPFieldState.bzstate == 1))
            {
                FPFieldState.bzstate = 0;
            }
            else if (fieldName != "备注" && FPFieldState.bzstate == 1)
            {
                FPFieldState.bzstate = 2;
            }
            // Item name and spec wrap across lines in turn, so each puts the other back to 0
            // instead of closing it.
            if ((fieldName == "规格型号" || fieldName == "规格型号")&&( fieldName != "货物或应税劳务、服务名称" && fieldName!="货物(劳务)名称" && MXFieldState.hwmcstate==1))
            {
                // A spec piece returns an open name to 0, so the next name piece faces the
                // 10-point start window again.
                MXFieldState.hwmcstate = 0;
            }
            else if (fieldName != "货物或应税劳务、服务名称" && fieldName != "货物(劳务)名称" && MXFieldState.hwmcstate == 1)
            {
                MXFieldState.hwmcstate = 2;
            }
            if ((fieldName == "货物或应税劳务、服务名称" || fieldName == "货物(劳务)名称") && ( fieldName != "规格型号" && fieldName != "规格型号" && MXFieldState.ggxhstate==1))
            {
                MXFieldState.ggxhstate = 0;
            }
            else if (fieldName != "规格型号" && fieldName != "规格型号" && MXFieldState.ggxhstate == 1)
            {
                MXFieldState.ggxhstate = 2;
            }
            if (fieldName != "单位" && fieldName != "单位" && MXFieldState.jldwstate == 1)
            {
                MXFieldState.jldwstate = 2;
            }
            if (fieldName != "数量" && fieldName != "数量" && MXFieldState.slstate == 1)
            {
                MXFieldState.slstate = 2;
            }
            if (fieldName != "单价" && fieldName != "单价" && MXFieldState.djstate == 1)
            {
                MXFieldState.djstate = 2;
            }
            // A tax value ends the row, so all text columns are closed until the next row resets
            // them.
            if (fieldName == "税额" || fieldName == "税额")
            {
                // Applied after the closing pass, so even a column that was still 0 is set to 2
                // until the row's state is reset.
                MXFieldState.hwmcstate = 2;
                MXFieldState.ggxhstate = 2;
                MXFieldState.jldwstate = 2;
                MXFieldState.slstate = 2;
                MXFieldState.djstate = 2;
            }
            return;
        }

        /// <summary>
        /// Gives the largest x step allowed between two accepted pieces of one field. width is set
        /// to 10 right before the sum, so every width that parses gives 10 + 0.8 = 10.8. A width
        /// that does not parse throws in the first comparison.
        /// </summary>
        public float GetFieldDataMaxWidth(string width)
        {            
            if (float.Parse(width) < 9)
            {
                width = "9";
            }
            else if (float.Parse(width) > 10)
            {
                width = "10";
            }
            width = "10";
            // Example: width "4.5" gives 10.8, and so does width "12".
            return (float)(float.Parse(width) + 0.8);
        }

        /// <summary>
        /// Fills every label position that the page did not provide with the layout defaults for
        /// the invoice kind.
        /// </summary>
        public void InitFPFieldPos(string strFPLX,string strMXLX, ref FPPage fpPage)
        {
            // A type that is not one of the four classic names, including an empty one, gets the
            // digital defaults.
            if (!IsSDFPLXFlag(strFPLX))
            {
                InitZZSFPFieldPos(strFPLX,strMXLX, ref fpPage);
            }
            else
            {
                InitSDFPFieldPos(ref fpPage);
            }
        }

        /// <summary>
        /// Fills missing item-column positions with layout defaults. Classic types are split by
        /// item wording, digital types by special kind.
        /// </summary>
        public void InitMXFieldPos(string strFPLX, string strTSPZ, string strMXLX, ref FPPage mxPage)
        {            
            if (!IsSDFPLXFlag(strFPLX))
            {
                InitZZSMXFieldPos(strFPLX, strMXLX, ref mxPage);
            }
            else
            {
                InitSDMXFieldPos(strTSPZ, ref mxPage);
            }
        }

        /// <summary>
        /// Digital types have no list-page layout defaults, so only positions read from the page
        /// apply there.
        /// </summary>
        public void InitQDFieldPos(string strFPLX, string strMXLX, ref QDPage qdPage)
        {            
            if (!IsSDFPLXFlag(strFPLX))
            {
                InitZZSQDFieldPos(strMXLX, ref qdPage);
            }
        }

        /// <summary>
        /// Default label positions for the digital layout, in PDF text coordinates with y growing
        /// downward. An empty string means the field does not exist on this layout.
        /// </summary>
        public void InitSDFPFieldPos(ref FPPage fpPage)
        {
            // SetTextPoint takes the point by value and returns it through the ref parameter, so
            // storing the result back works whether TextPoint is a class or a struct.
            TextPoint tempFieldName = new TextPoint();

            // An empty default leaves a found position as it is and an absent one empty.
            SetTextPoint("", "", "", "", "", "", fpPage.FPLX, ref tempFieldName);
            fpPage.FPLX = tempFieldName;
            SetTextPoint("", "", "", "", "", "", fpPage.TSPZ, ref tempFieldName);
            fpPage.TSPZ = tempFieldName;
            SetTextPoint("", "", "", "", "", "", fpPage.FPDM, ref tempFieldName);
            fpPage.FPDM = tempFieldName;
            // Number and date share the same x range, and only their y differs.
            SetTextPoint("438.0208", "39.73703", "481.4073", "39.73703", "9.354156", "4.873528", fpPage.FPHM, ref tempFieldName);
            fpPage.FPHM = tempFieldName;
            SetTextPoint("438.0208", "56.74463", "481.4073", "56.74463", "9.354156", "4.873528", fpPage.KPRQ, ref tempFieldName);
            fpPage.KPRQ = tempFieldName;
            SetTextPoint("", "", "", "", "", "", fpPage.JYM, ref tempFieldName);
            fpPage.JYM = tempFieldName;
            SetTextPoint("", "", "", "", "", "", fpPage.JQBH, ref tempFieldName);
            fpPage.JQBH = tempFieldName;
            // Buyer and seller name labels share y 103.5155, and the tax-number labels share y
            // 133.2788. GetFPFieldPos tells them apart by x on digital invoices.
            SetTextPoint("32.67302", "103.5155", "57.67259", "103.5155", "8.999855", "4.688925", fpPage.GFMC, ref tempFieldName);
            fpPage.GFMC = tempFieldName;
            SetTextPoint("100.6243", "133.2788", "154.6934", "133.2788", "8.009872", "4.688925", fpPage.GFSH, ref tempFieldName);
            fpPage.GFSH = tempFieldName;
            SetTextPoint("", "", "", "", "", "", fpPage.GFDZDH, ref tempFieldName);
            fpPage.GFDZDH = tempFieldName;
            SetTextPoint("", "", "", "", "", "", fpPage.GFYHZH, ref tempFieldName);
            fpPage.GFYHZH = tempFieldName;
            SetTextPoint("", "", "", "", "", "", fpPage.MW, ref tempFieldName);
            fpPage.MW = tempFieldName;
            // The amount and tax totals share one point, just as GetFPFieldPos gives both the one
            // 合计 label. The rate column's right edge splits the row between them.
            SetTextPoint("58.18442", "269.3396", "110.5379", "269.3396", "8.999855", "4.688925", fpPage.HJJE, ref tempFieldName);
            fpPage.HJJE = tempFieldName;
            SetTextPoint("58.18442", "269.3396", "110.5379", "269.3396", "8.999855", "4.688925", fpPage.HJSE, ref tempFieldName);
            fpPage.HJSE = tempFieldName;
            SetTextPoint("406.8402", "287.7645", "440.8397", "287.7645", "8.999847", "4.688925", fpPage.JSHJ, ref tempFieldName);
            fpPage.JSHJ = tempFieldName;
            SetTextPoint("317.5503", "103.5155", "342.5498", "103.5155", "8.999847", "4.688925", fpPage.XFMC, ref tempFieldName);
            fpPage.XFMC = tempFieldName;
            SetTextPoint("385.5016", "133.2788", "439.5707", "133.2788", "8.009857", "4.688925", fpPage.XFSH, ref tempFieldName);
            fpPage.XFSH = tempFieldName;
            SetTextPoint("", "", "", "", "", "", fpPage.XFDZDH, ref tempFieldName);
            fpPage.XFDZDH = tempFieldName;
            SetTextPoint("", "", "", "", "", "", fpPage.XFYHZH, ref tempFieldName);
            fpPage.XFYHZH = tempFieldName;
            // The remark label is vertical, so its top and bottom differ.
            SetTextPoint("17.08272", "317.5278", "24.08257", "337.2243", "8.999855", "4.688925", fpPage.BZ, ref tempFieldName);
            fpPage.BZ = tempFieldName;
            SetTextPoint("", "", "", "", "", "", fpPage.SKR, ref tempFieldName);
            fpPage.SKR = tempFieldName;
            SetTextPoint("", "", "", "", "", "", fpPage.FHR, ref tempFieldName);
            fpPage.FHR = tempFieldName;
            // KPR is the only signer with a digital default. SKR and FHR stay empty, and their
            // tests in GetFPFieldData are limited to classic types.
            SetTextPoint("55.34982", "375.6371", "89.34924", "375.6371", "8.999855", "4.688925", fpPage.KPR, ref tempFieldName);
            fpPage.KPR = tempFieldName;
            // The header needs Rate as well, because the totals row is split at its right edge.
            // This default equals the digital item-table rate column.
            SetTextPoint("446.5246", "158.7902", "496.0592", "163.4791", "8.999847", "4.688925", fpPage.Rate, ref tempFieldName);
            fpPage.Rate = tempFieldName;
        }

        /// <summary>
        /// Defaults for classic layouts. strMXLX picks between the 项目名称 wording and the 货物名称
        /// wording, and each has its own coordinates.
        /// </summary>
        public void InitZZSFPFieldPos(string strFPLX, string strMXLX, ref FPPage fpPage)
        {
            TextPoint tempFieldName = new TextPoint();
            // strMXLX is 项目名称 unless page 1 contains 货物或应税劳务, as decided in GetFPStateData.
            if (strMXLX == "项目名称")
            {
                SetTextPoint("", "", "", "", "", "", fpPage.FPLX, ref tempFieldName);
                fpPage.FPLX = tempFieldName;
                SetTextPoint("", "", "", "", "", "", fpPage.TSPZ, ref tempFieldName);
                fpPage.TSPZ = tempFieldName;
                SetTextPoint("417.313", "28.16", "460.313", "28.16", "9", "5.6565", fpPage.FPDM, ref tempFieldName);
                fpPage.FPDM = tempFieldName;
                SetTextPoint("417.5045", "43.75", "460.5045", "43.75", "9", "5.6565", fpPage.FPHM, ref tempFieldName);
                fpPage.FPHM = tempFieldName;
                SetTextPoint("417.5045", "58.62997", "460.5045", "58.62997", "9", "5.6565", fpPage.KPRQ, ref tempFieldName);
                fpPage.KPRQ = tempFieldName;
                // General and toll invoices print no check code or machine number.
                if (!IsTYFPLXFlag(strFPLX) && !IsTXFTYFPLXFlag(strFPLX))
                {
                    // Left unset for general and toll invoices, which is why GetFPFieldData checks
                    // JYM.RightX and JQBH.RightX for emptiness before parsing them.
                    SetTextPoint("416.0868", "74.92999", "460.0948", "74.92999", "9", "5.6565", fpPage.JYM, ref tempFieldName);
                    fpPage.JYM = tempFieldName;
                    SetTextPoint("16.47477", "74.21997", "59.47477", "74.21997", "9", "5.6565", fpPage.JQBH, ref tempFieldName);
                    fpPage.JQBH = tempFieldName;
                }
                SetTextPoint("40.21594", "98.81", "100.2439", "98.81", "9", "5.6565", fpPage.GFMC, ref tempFieldName);
                fpPage.GFMC = tempFieldName;
                SetTextPoint("39.74523", "112.42", "100.7452", "112.42", "9", "5.6565", fpPage.GFSH, ref tempFieldName);
                fpPage.GFSH = tempFieldName;
                SetTextPoint("40.48938", "125.46", "99.99538", "125.46", "9", "5.6565", fpPage.GFDZDH, ref tempFieldName);
                fpPage.GFDZDH = tempFieldName;
                SetTextPoint("39.74523", "139.65", "100.7452", "139.65", "9", "5.6565", fpPage.GFYHZH, ref tempFieldName);
                fpPage.GFYHZH = tempFieldName;
                // General invoices get no cipher default, while toll invoices do.
                if (!IsTYFPLXFlag(strFPLX))
                {
                    SetTextPoint("340.1404", "106.18", "347.1404", "139.1655", "9", "5.6565", fpPage.MW, ref tempFieldName);
                    fpPage.MW = tempFieldName;

                }
                SetTextPoint("66.62", "269.54", "100.134", "269.54", "9", "5.6565", fpPage.HJJE, ref tempFieldName);
                fpPage.HJJE = tempFieldName;
                // Toll invoices have no separate tax total position.
                if (!IsTXFTYFPLXFlag(strFPLX))
                {
                    // Toll invoices get no HJSE default, which matches GetFPFieldPos, since it
                    // never assigns HJSE for them either.
                    SetTextPoint("66.62", "269.54", "100.134", "269.54", "9", "5.6565", fpPage.HJSE, ref tempFieldName);
                    fpPage.HJSE = tempFieldName;
                }
                SetTextPoint("444.68", "285.85", "478.68", "285.85", "9", "5.6565", fpPage.JSHJ, ref tempFieldName);
                fpPage.JSHJ = tempFieldName;
                SetTextPoint("38.77469", "305.74", "98.80268", "305.74", "9", "5.6565", fpPage.XFMC, ref tempFieldName);
                fpPage.XFMC = tempFieldName;
                SetTextPoint("38.51648", "318.21", "99.51648", "318.21", "9", "5.6565", fpPage.XFSH, ref tempFieldName);
                fpPage.XFSH = tempFieldName;
                SetTextPoint("39.06422", "331.82", "98.57022", "331.82", "9", "5.6565", fpPage.XFDZDH, ref tempFieldName);
                fpPage.XFDZDH = tempFieldName;
                SetTextPoint("38.32", "345.14", "99.32001", "345.14", "9", "5.6565", fpPage.XFYHZH, ref tempFieldName);
                fpPage.XFYHZH = tempFieldName;
                // The remark label is vertical: its top is 314.6323 and its bottom 340.4616.
                SetTextPoint("340.1504", "314.6323", "347.1504", "340.4616", "9", "5.6565", fpPage.BZ, ref tempFieldName);
                fpPage.BZ = tempFieldName;
                SetTextPoint("31.14055", "362.43", "75.14854", "362.43", "9", "5.6565", fpPage.SKR, ref tempFieldName);
                fpPage.SKR = tempFieldName;
                SetTextPoint("190.0481", "362.57", "220.0521", "362.57", "9", "5.6565", fpPage.FHR, ref tempFieldName);
                fpPage.FHR = tempFieldName;
                SetTextPoint("309.83", "362.16", "348.834", "362.16", "9", "5.6565", fpPage.KPR, ref tempFieldName);
                fpPage.KPR = tempFieldName;
                SetTextPoint("472.92", "155.98", "490.92", "161.6365", "9", "5.6565", fpPage.Rate, ref tempFieldName);
                fpPage.Rate = tempFieldName;
            }
            else
            {
                SetTextPoint("", "", "", "", "", "", fpPage.FPLX, ref tempFieldName);
                fpPage.FPLX = tempFieldName;
                SetTextPoint("", "", "", "", "", "", fpPage.TSPZ, ref tempFieldName);
                fpPage.TSPZ = tempFieldName;
                SetTextPoint("434.921", "20.61401", "473.421", "20.61401", "9", "4.4775", fpPage.FPDM, ref tempFieldName);
                fpPage.FPDM = tempFieldName;
                SetTextPoint("434.809", "38.129", "473.309", "38.129", "9", "4.4775", fpPage.FPHM, ref tempFieldName);
                fpPage.FPHM = tempFieldName;
                SetTextPoint("434.342", "55.33301", "472.842", "55.33301", "9", "4.4775", fpPage.KPRQ, ref tempFieldName);
                fpPage.KPRQ = tempFieldName;
                if (!IsTYFPLXFlag(strFPLX) && !IsTXFTYFPLXFlag(strFPLX))
                {
                    SetTextPoint("434.559", "73.02802", "473.059", "73.02802", "9", "4.4775", fpPage.JYM, ref tempFieldName);
                    fpPage.JYM = tempFieldName;
                    SetTextPoint("31.098", "72.871", "69.598", "72.871", "9", "4.4775", fpPage.JQBH, ref tempFieldName);
                    fpPage.JQBH = tempFieldName;
                }
                SetTextPoint("48.26", "94.51102", "104.76", "94.51102", "9", "4.4775", fpPage.GFMC, ref tempFieldName);
                fpPage.GFMC = tempFieldName;
                SetTextPoint("48.519", "109.662", "105.019", "109.662", "9", "4.4775", fpPage.GFSH, ref tempFieldName);
                fpPage.GFSH = tempFieldName;
                SetTextPoint("48.407", "124.7", "104.907", "124.7", "9", "4.4775", fpPage.GFDZDH, ref tempFieldName);
                fpPage.GFDZDH = tempFieldName;
                SetTextPoint("48.37", "139.866", "104.87", "139.866", "9", "4.4775", fpPage.GFYHZH, ref tempFieldName);
                fpPage.GFYHZH = tempFieldName;
                if (!IsTYFPLXFlag(strFPLX))
                {
                    SetTextPoint("351.453", "97.63901", "358.453", "139.1655", "9", "4.4775", fpPage.MW, ref tempFieldName);
                    fpPage.MW = tempFieldName;
                }
                SetTextPoint("61.175", "265.279", "108.675", "265.279", "9.000004", "4.4775", fpPage.HJJE, ref tempFieldName);
                fpPage.HJJE = tempFieldName;
                if (!IsTXFTYFPLXFlag(strFPLX))
                {
                    SetTextPoint("61.175", "265.279", "108.675", "265.279", "9.000004", "4.4775", fpPage.HJSE, ref tempFieldName);
                    fpPage.HJSE = tempFieldName;
                }
                // The total-with-tax default here has width 4.5, half the 9 used for the other
                // labels in this layout.
                SetTextPoint("448.362", "283.779", "473.362", "283.779", "4.5", "4.4775", fpPage.JSHJ, ref tempFieldName);
                fpPage.JSHJ = tempFieldName;
                SetTextPoint("47.871", "303.06", "104.371", "303.06", "9", "4.4775", fpPage.XFMC, ref tempFieldName);
                fpPage.XFMC = tempFieldName;
                SetTextPoint("48.002", "317.449", "104.502", "317.449", "9", "4.4775", fpPage.XFSH, ref tempFieldName);
                fpPage.XFSH = tempFieldName;
                SetTextPoint("47.978", "331.699", "104.478", "331.699", "9", "4.4775", fpPage.XFDZDH, ref tempFieldName);
                fpPage.XFDZDH = tempFieldName;
                SetTextPoint("47.975", "345.2", "104.475", "345.2", "9", "4.4775", fpPage.XFYHZH, ref tempFieldName);
                fpPage.XFYHZH = tempFieldName;
                SetTextPoint("351.317", "309.864", "358.317", "342.5395", "9", "4.4775", fpPage.BZ, ref tempFieldName);
                fpPage.BZ = tempFieldName;
                SetTextPoint("32.94", "363.751", "62.44", "363.751", "9", "4.4775", fpPage.SKR, ref tempFieldName);
                fpPage.SKR = tempFieldName;
                SetTextPoint("191.894", "364.376", "212.394", "364.376", "9", "4.4775", fpPage.FHR, ref tempFieldName);
                fpPage.FHR = tempFieldName;
                SetTextPoint("314.027", "364.14", "343.527", "364.14", "9", "4.4775", fpPage.KPR, ref tempFieldName);
                fpPage.KPR = tempFieldName;
                SetTextPoint("483.598", "155.472", "501.598", "159.9495", "9", "4.4775", fpPage.Rate, ref tempFieldName);
                fpPage.Rate = tempFieldName;
            }
        }
        
        /// <summary>
        /// Default column positions for digital item tables. Freight has no spec column, and
        /// construction has no quantity or price.
        /// </summary>
        public void InitSDMXFieldPos(string strTSPZ, ref FPPage mxPage)
        {
            TextPoint tempFieldName = new TextPoint();
            SetTextPoint("45.42871", "158.7902", "81.42813", "163.4791", "8.999855", "4.688925", mxPage.HWMC, ref tempFieldName);
            mxPage.HWMC = tempFieldName;
            // Freight invoices get no spec default, so GetMXFieldData skips that column unless the
            // page printed a header that GetMXFieldPos maps to it.
            if (!strTSPZ.Contains("货物运输服务"))
            {
                SetTextPoint("119.4118", "158.7902", "155.4111", "163.4791", "8.999847", "4.688925", mxPage.GGXH, ref tempFieldName);
                mxPage.GGXH = tempFieldName;
            }
            SetTextPoint("189.9933", "158.7902", "216.9929", "163.4791", "8.999847", "4.688925", mxPage.JLDW, ref tempFieldName);
            mxPage.JLDW = tempFieldName;
            // Construction invoices get neither a quantity nor a price default.
            if (!strTSPZ.Contains("建筑服务"))
            {
                SetTextPoint("263.6929", "158.7902", "290.6924", "163.4791", "8.999847", "4.688925", mxPage.SL, ref tempFieldName);
                mxPage.SL = tempFieldName;
                SetTextPoint("334.5579", "158.7902", "361.5574", "163.4791", "8.999847", "4.688925", mxPage.DJ, ref tempFieldName);
                mxPage.DJ = tempFieldName;
            }
            // This bottom value is far lower than the other columns'. It only affects the BottomY
            // of JE, not the lower bound that GetMXFieldData uses.
            SetTextPoint("406.8402", "158.7902", "434.1592", "433.8398", "8.999847", "4.688925", mxPage.JE, ref tempFieldName);
            mxPage.JE = tempFieldName;
            SetTextPoint("446.5246", "158.7902", "496.0592", "163.4791", "8.999847", "4.688925", mxPage.Rate, ref tempFieldName);
            mxPage.Rate = tempFieldName;
            // The tax window with these defaults runs from 501.4048 to 638.4044. It overlaps the
            // rate window, which ends at 504.0592, and rate is tested first.
            SetTextPoint("551.4048", "158.7902", "578.4044", "163.4791", "8.999847", "4.688925", mxPage.SE, ref tempFieldName);
            mxPage.SE = tempFieldName;
            // The closing row defaults to the header's 合计 point. No 小计 default is set, so the XJ
            // branch in GetMXFieldData depends on the page.
            SetTextPoint("58.18442", "269.3396", "110.5379", "269.3396", "8.999855", "4.688925", mxPage.HJ, ref tempFieldName);
            mxPage.HJ = tempFieldName;
        }

        /// <summary>
        /// Default item-column positions for classic layouts, one set for each item wording.
        /// General and toll invoices get no spec or unit defaults, and toll invoices also get no
        /// price, rate or tax defaults, so those columns are read only when the page prints a
        /// header that GetMXFieldPos maps to them.
        /// </summary>
        public void InitZZSMXFieldPos(string strFPLX, string strMXLX, ref FPPage mxPage)
        {
            TextPoint tempFieldName = new TextPoint();
            if (strMXLX == "项目名称")
            {
                SetTextPoint("68.33", "155.9", "104.33", "161.5565", "9", "5.6565", mxPage.HWMC, ref tempFieldName);
                mxPage.HWMC = tempFieldName;
                if (!IsTYFPLXFlag(strFPLX) && !IsTXFTYFPLXFlag(strFPLX))
                {
                    SetTextPoint("178.73", "156.06", "214.73", "161.7165", "9", "5.6565", mxPage.GGXH, ref tempFieldName);
                    mxPage.GGXH = tempFieldName;
                    SetTextPoint("241.4161", "155.65", "259.4161", "161.3065", "9", "5.6565", mxPage.JLDW, ref tempFieldName);
                    mxPage.JLDW = tempFieldName;
                }
                // Every classic type gets a quantity default. On toll invoices GetMXFieldPos may
                // fill this slot from 通行日期起 first.
                SetTextPoint("284.74", "155.82", "307.744", "161.4765", "9", "5.6565", mxPage.SL, ref tempFieldName);
                mxPage.SL = tempFieldName;
                if (!IsTXFTYFPLXFlag(strFPLX))
                {
                    SetTextPoint("341.46", "155.9", "364.464", "161.5565", "9", "5.6565", mxPage.DJ, ref tempFieldName);
                    mxPage.DJ = tempFieldName;
                }
                SetTextPoint("411.1552", "155.64", "434.1592", "161.2965", "9", "5.6565", mxPage.JE, ref tempFieldName);
                mxPage.JE = tempFieldName;
                if (!IsTXFTYFPLXFlag(strFPLX))
                {
                    SetTextPoint("472.92", "155.98", "490.92", "161.6365", "9", "5.6565", mxPage.Rate, ref tempFieldName);
                    mxPage.Rate = tempFieldName;
                    SetTextPoint("527.6494", "155.97", "550.6534", "161.6265", "9", "5.6565", mxPage.SE, ref tempFieldName);
                    mxPage.SE = tempFieldName;
                }
                SetTextPoint("66.62", "269.54", "100.134", "269.54", "9", "5.6565", mxPage.HJ, ref tempFieldName);
                mxPage.HJ = tempFieldName;
            }
            else
            {
                // The 货物名称 wording has a much wider name label, 108 points, against 36 for 项目名称.
                SetTextPoint("43.977", "155.396", "151.977", "159.8735", "9", "4.4775", mxPage.HWMC, ref tempFieldName);
                mxPage.HWMC = tempFieldName;
                if (!IsTYFPLXFlag(strFPLX) && !IsTXFTYFPLXFlag(strFPLX))
                {
                    SetTextPoint("180.351", "155.194", "216.351", "159.6715", "9", "4.4775", mxPage.GGXH, ref tempFieldName);
                    mxPage.GGXH = tempFieldName;
                    SetTextPoint("226.712", "155.077", "244.712", "159.5545", "9", "4.4775", mxPage.JLDW, ref tempFieldName);
                    mxPage.JLDW = tempFieldName;
                }
                SetTextPoint("275.288", "155.571", "297.788", "160.0485", "9", "4.4775", mxPage.SL, ref tempFieldName);
                mxPage.SL = tempFieldName;
                if (!IsTXFTYFPLXFlag(strFPLX))
                {
                    SetTextPoint("343.933", "155.768", "366.433", "160.2455", "9", "4.4775", mxPage.DJ, ref tempFieldName);
                    mxPage.DJ = tempFieldName;
                }
                SetTextPoint("423.427", "155.846", "450.427", "160.3235", "9", "4.4775", mxPage.JE, ref tempFieldName);
                mxPage.JE = tempFieldName;
                if(!IsTXFTYFPLXFlag(strFPLX))
                {
                    SetTextPoint("483.598", "155.472", "501.598", "159.9495", "9", "4.4775", mxPage.Rate, ref tempFieldName);
                    mxPage.Rate = tempFieldName;
                    SetTextPoint("536.82", "155.735", "563.82", "160.2125", "9", "4.4775", mxPage.SE, ref tempFieldName);
                    mxPage.SE = tempFieldName;
                }                
                SetTextPoint("61.175", "265.279", "108.675", "265.279", "9.000004", "4.4775", mxPage.HJ, ref tempFieldName);
                mxPage.HJ = tempFieldName;
            }
        }

        /// <summary>
        /// Defaults for list pages. The 项目名称 and 货物名称 layouts use the same coordinates.
        /// </summary>
        public void InitZZSQDFieldPos(string strMXLX, ref QDPage qdPage)
        {            
            TextPoint tempFieldName = new TextPoint();
            if (strMXLX == "项目名称")
            {
                // XH is the serial-number column. List names and row starts must lie at least 2
                // points right of its end.
                SetTextPoint("17.01", "179.81", "35.01", "184.499", "9", "4.689", qdPage.XH, ref tempFieldName);
                qdPage.XH = tempFieldName;
                SetTextPoint("68.03", "179.81", "131.03", "184.499", "9", "4.689", qdPage.HWMC, ref tempFieldName);
                qdPage.HWMC = tempFieldName;
                SetTextPoint("180", "179.81", "216", "184.499", "9", "4.689", qdPage.GGXH, ref tempFieldName);
                qdPage.GGXH = tempFieldName;
                SetTextPoint("242.36", "179.81", "260.36", "184.499", "9", "4.689", qdPage.JLDW, ref tempFieldName);
                qdPage.JLDW = tempFieldName;
                SetTextPoint("284.88", "179.81", "311.88", "184.499", "9", "4.689", qdPage.SL, ref tempFieldName);
                qdPage.SL = tempFieldName;
                SetTextPoint("338.74", "179.81", "365.74", "184.499", "9", "4.689", qdPage.DJ, ref tempFieldName);
                qdPage.DJ = tempFieldName;
                SetTextPoint("409.61", "179.81", "441.11", "184.499", "9", "4.689", qdPage.JE, ref tempFieldName);
                qdPage.JE = tempFieldName;
                SetTextPoint("473.39", "179.81", "491.39", "184.499", "9", "4.689", qdPage.Rate, ref tempFieldName);
                qdPage.Rate = tempFieldName;
                SetTextPoint("518.74", "179.81", "554.74", "184.499", "9", "4.689", qdPage.SE, ref tempFieldName);
                qdPage.SE = tempFieldName;
                // XJ closes the list table, and every list column ends a few points above this y.
                SetTextPoint("17.01", "716.41", "33.01", "716.41", "9", "4.689", qdPage.XJ, ref tempFieldName);
                qdPage.XJ = tempFieldName;
            }
            else
            {
                SetTextPoint("17.01", "179.81", "35.01", "184.499", "9", "4.689", qdPage.XH, ref tempFieldName);
                qdPage.XH = tempFieldName;
                SetTextPoint("68.03", "179.81", "131.03", "184.499", "9", "4.689", qdPage.HWMC, ref tempFieldName);
                qdPage.HWMC = tempFieldName;
                SetTextPoint("180", "179.81", "216", "184.499", "9", "4.689", qdPage.GGXH, ref tempFieldName);
                qdPage.GGXH = tempFieldName;
                SetTextPoint("242.36", "179.81", "260.36", "184.499", "9", "4.689", qdPage.JLDW, ref tempFieldName);
                qdPage.JLDW = tempFieldName;
                SetTextPoint("284.88", "179.81", "311.88", "184.499", "9", "4.689", qdPage.SL, ref tempFieldName);
                qdPage.SL = tempFieldName;
                SetTextPoint("338.74", "179.81", "365.74", "184.499", "9", "4.689", qdPage.DJ, ref tempFieldName);
                qdPage.DJ = tempFieldName;
                SetTextPoint("409.61", "179.81", "441.11", "184.499", "9", "4.689", qdPage.JE, ref tempFieldName);
                qdPage.JE = tempFieldName;
                SetTextPoint("473.39", "179.81", "491.39", "184.499", "9", "4.689", qdPage.Rate, ref tempFieldName);
                qdPage.Rate = tempFieldName;
                SetTextPoint("518.74", "179.81", "554.74", "184.499", "9", "4.689", qdPage.SE, ref tempFieldName);
                qdPage.SE = tempFieldName;
                SetTextPoint("17.01", "716.41", "33.01", "716.41", "9", "4.689", qdPage.XJ, ref tempFieldName);
                qdPage.XJ = tempFieldName;
            }
        }

        /// <summary>
        /// Copies a default only into the empty parts of the point and hands the same object back,
        /// so values read from the page always win over defaults.
        /// </summary>
        public void SetTextPoint(string leftX, string topY, string rightX, string bottomY, string width, string height, TextPoint inTextPoint,ref TextPoint outTextPoint)
        {
            // Each part is filled on its own, so a point can mix sources. Example: a label found
            // with LeftX "40" but no RightX keeps 40 and takes the default RightX.
            if (string.IsNullOrEmpty(inTextPoint.LeftX))
            {
                inTextPoint.LeftX = leftX;
            }
            if (string.IsNullOrEmpty(inTextPoint.TopY))
            {
                inTextPoint.TopY = topY;
            }
            if (string.IsNullOrEmpty(inTextPoint.RightX))
            {
                inTextPoint.RightX = rightX;
            }
            if (string.IsNullOrEmpty(inTextPoint.BottomY))
            {
                inTextPoint.BottomY = bottomY;
            }
            if (string.IsNullOrEmpty(inTextPoint.Width))
            {
                inTextPoint.Width = width;
            }
            if (string.IsNullOrEmpty(inTextPoint.Height))
            {
                inTextPoint.Height = height;
            }
            outTextPoint = inTextPoint;
        }
        
        /// <summary>
        /// Looks for one header label at the end of the text gathered so far and records its
        /// position. Each label is taken at most once, guarded by an empty LeftX, and the method
        /// stops at the first match.
        /// </summary>
        public bool GetFPFieldPos(List<PDFData> tempPDFDataList,string strFPLX, float nPageWidth, float nPageHeight, ref string strFieldData, ref FPPage fpPage)
        {
            // A fresh point for every call, so a match never writes into a point already stored in
            // another slot.
            TextPoint tempPoint = new TextPoint();
            // Receives the exact label text that IsMWFieldName or IsBZFieldName matched, so that
            // text can be cut from the search string.
            string strNextFieldData = string.Empty;
            // Only the first matching branch runs per call. Because the method runs after every
            // appended piece, a label is caught on the step its last character arrives.
            if (!IsSDFPLXFlag(strFPLX) && string.IsNullOrEmpty(fpPage.FPDM.LeftX) && strFieldData.Contains("发票代码:"))
            {
                GetFPTextPos("发", "", ":", "：", false, false,ref tempPDFDataList,ref tempPoint);
                fpPage.FPDM = tempPoint;
                // The search text is cut at the label through GetLeftSubString, so later steps
                // search the shortened text plus new pieces.
                strFieldData = CommonFun.GetLeftSubString(strFieldData, "发票代码:");
                return true;
            }
            else if (!IsSDFPLXFlag(strFPLX) && string.IsNullOrEmpty(fpPage.FPDM.LeftX) && strFieldData.Contains(":发票代码"))
            {
                // Here the colon arrives before the label characters. With bDecFlag set,
                // GetFPTextPos scans past 发 and stops at the colon instead.
                GetFPTextPos("发", "", ":", "：", false, true,ref tempPDFDataList, ref tempPoint);
                fpPage.FPDM = tempPoint;
                strFieldData = CommonFun.GetLeftSubString(strFieldData, ":发票代码");
                return true;
            }
            else if (string.IsNullOrEmpty(fpPage.FPHM.LeftX) && strFieldData.Contains("发票号码:"))
            {
                GetFPTextPos("发", "", ":", "：", false, false, ref tempPDFDataList, ref tempPoint);
                fpPage.FPHM = tempPoint;
                strFieldData = CommonFun.GetLeftSubString(strFieldData, "发票号码:");
                return true;
            }
            else if (string.IsNullOrEmpty(fpPage.KPRQ.LeftX) && strFieldData.Contains("开票日期:"))
            {
                // 开 also starts 开票人 and 开户行及账号, but this branch needs the full 开票日期: text, so
                // those labels never reach it.
                GetFPTextPos("开", "", ":", "：", false, false, ref tempPDFDataList, ref tempPoint);
                fpPage.KPRQ = tempPoint;
                strFieldData = CommonFun.GetLeftSubString(strFieldData, "开票日期:");
                return true;
            }
            else if (!IsSDFPLXFlag(strFPLX) && string.IsNullOrEmpty(fpPage.JQBH.LeftX) && strFieldData.Contains("机器编号:"))
            {
                GetFPTextPos("机", "", ":", "：", false, false, ref tempPDFDataList, ref tempPoint);
                fpPage.JQBH = tempPoint;
                strFieldData = CommonFun.GetLeftSubString(strFieldData, "机器编号:");
                return true;
            }
            else if (!IsSDFPLXFlag(strFPLX) && string.IsNullOrEmpty(fpPage.JYM.LeftX) && strFieldData.Contains("校验码:"))
            {
                GetFPTextPos("校", "", ":", "：", false, false, ref tempPDFDataList, ref tempPoint);
                fpPage.JYM = tempPoint;
                strFieldData = CommonFun.GetLeftSubString(strFieldData, "校验码:");
                return true;
            }
            else if (strFieldData.Contains("名称:"))
            {
                // One branch serves both names. It keeps matching while either slot is empty, and
                // the slot is chosen by position, not by the order the labels appear. If the
                // second match lands in the same half as the first, it replaces that point and the
                // other slot stays empty.
                if (string.IsNullOrEmpty(fpPage.GFMC.LeftX) || string.IsNullOrEmpty(fpPage.XFMC.LeftX)) 
                {
                    GetFPTextPos("名", "", ":", "：", false, false, ref tempPDFDataList, ref tempPoint);
                    if (IsSDFPLXFlag(strFPLX))
                    {
                        // The false return here is not a match, so the text stays as it is and is
                        // searched again with the next piece.
                        if (float.Parse(tempPoint.TopY) >= nPageHeight / 2)
                        {
                            // Example: on a page 800 high, a 名称: label with TopY 500 lies at or
                            // beyond half height, 400, and is skipped.
                            return false;
                        }
                        else if (float.Parse(tempPoint.RightX) < nPageWidth/2)
                        {
                            // Example: on a page 600 wide, a label ending at 57.67 goes to GFMC,
                            // and one ending at 342.55 goes to XFMC.
                            fpPage.GFMC = tempPoint;
                        }
                        else
                        {
                            fpPage.XFMC = tempPoint;
                        }
                        goto End;
                    }
                    // Classic layouts stack the buyer block above the seller block. Example:
                    // GetFPData halves a page 792 high to 396, so labels with TopY ≤ 198, such as
                    // 98.81, are the buyer's, and one at 305.74 is the seller's.
                    if (float.Parse(tempPoint.TopY) <= nPageHeight / 2)
                    {
                        fpPage.GFMC = tempPoint;
                    }
                    else
                    {
                        fpPage.XFMC = tempPoint;
                    }
                    End:
                    strFieldData = CommonFun.GetLeftSubString(strFieldData, "名称:");
                    return true;
                }                
            }
            // A plain if, not else-if: this test runs whenever the 名称: branch above did not
            // return, for example once both names are set.
            if (strFieldData.Contains("纳税人识别号:"))
            {
                if (string.IsNullOrEmpty(fpPage.GFSH.LeftX) || string.IsNullOrEmpty(fpPage.XFSH.LeftX))
                {
                    GetFPTextPos("纳", "", ":", "：", false, false, ref tempPDFDataList, ref tempPoint);
                    if (IsSDFPLXFlag(strFPLX))
                    {
                        if (float.Parse(tempPoint.TopY) >= nPageHeight / 2)
                        {
                            return false;
                        }
                        else if (float.Parse(tempPoint.RightX) < nPageWidth / 2)
                        {
                            fpPage.GFSH = tempPoint;
                        }
                        else
                        {
                            fpPage.XFSH = tempPoint;
                        }
                        goto End;
                    }
                    if (float.Parse(tempPoint.TopY) <= nPageHeight / 2)
                    {
                        fpPage.GFSH = tempPoint;
                    }
                    else
                    {
                        fpPage.XFSH = tempPoint;
                    }
                    End:
                    strFieldData = CommonFun.GetLeftSubString(strFieldData, "纳税人识别号:");
                    return true;
                }                
            }
            // There is no empty-slot guard here, so a later match in the same half replaces the
            // earlier point.
            if (!IsSDFPLXFlag(strFPLX) && strFieldData.Contains("地址、电话:"))
            {
                GetFPTextPos("地", "", ":", "：", false, false, ref tempPDFDataList, ref tempPoint);
                if (float.Parse(tempPoint.TopY) <= nPageHeight / 2)
                {
                    fpPage.GFDZDH = tempPoint;
                }
                else
                {
                    fpPage.XFDZDH = tempPoint;
                }
                strFieldData = CommonFun.GetLeftSubString(strFieldData, "地址、电话:");
                return true;
            }
            else if (!IsSDFPLXFlag(strFPLX) && strFieldData.Contains("开户行及账号:"))
            {
                GetFPTextPos("开", "", ":", "：", false, false, ref tempPDFDataList, ref tempPoint);
                if (float.Parse(tempPoint.TopY) <= nPageHeight / 2)
                {
                    fpPage.GFYHZH = tempPoint;
                }
                else
                {
                    fpPage.XFYHZH = tempPoint;
                }
                strFieldData = CommonFun.GetLeftSubString(strFieldData, "开户行及账号:");
                return true;
            }
            else if (!IsSDFPLXFlag(strFPLX) && string.IsNullOrEmpty(fpPage.MW.LeftX) && IsMWFieldName(tempPDFDataList, strFieldData, ref strNextFieldData))
            {
                // The cipher label is vertical. bTBFlag makes 区 give the bottom edge and 密 give
                // the left, top and right edges.
                GetFPTextPos("密", "", "区", "", true, false, ref tempPDFDataList, ref tempPoint);
                fpPage.MW = tempPoint;
                strFieldData = CommonFun.GetLeftSubString(strFieldData, strNextFieldData);
                return true;
            }
            else if (string.IsNullOrEmpty(fpPage.HJJE.LeftX) && strFieldData.Contains("合计") && !strFieldData.Contains("价税合计"))
            {
                // The 合计 label has no colon, so the end marker is 计 itself and RightX is 计's end
                // minus 2.
                GetFPTextPos("合", "", "计", "", false, false, ref tempPDFDataList, ref tempPoint);                
                fpPage.HJJE = tempPoint;
                if (!IsTXFTYFPLXFlag(strFPLX))
                {
                    fpPage.HJSE = tempPoint;
                }                
                strFieldData = CommonFun.GetLeftSubString(strFieldData, "合计");
                return true;
            }
            else if (string.IsNullOrEmpty(fpPage.JSHJ.LeftX) && strFieldData.Contains("(小写)"))
            {
                // Either width of parenthesis is accepted, and RightX comes from the closing one.
                GetFPTextPos("(", "（", ")", "）", false, false,ref tempPDFDataList, ref tempPoint);
                fpPage.JSHJ = tempPoint;
                strFieldData = CommonFun.GetLeftSubString(strFieldData, "(小写)");
                return true;
            }
            else if (string.IsNullOrEmpty(fpPage.BZ.LeftX) && IsBZFieldName(strFieldData, ref strNextFieldData))
            {
                // A vertical label like the cipher: 注 gives the bottom, and 备 gives the left, top
                // and right edges.
                GetFPTextPos("备","", "注","", true, false, ref tempPDFDataList, ref tempPoint);
                fpPage.BZ = tempPoint;
                strFieldData = CommonFun.GetLeftSubString(strFieldData, strNextFieldData);
                return true;
            }
            else if (!IsSDFPLXFlag(strFPLX) && string.IsNullOrEmpty(fpPage.SKR.LeftX) && strFieldData.Contains("收款人:"))
            {
                GetFPTextPos("收","", ":", "：", false, false, ref tempPDFDataList, ref tempPoint);
                fpPage.SKR = tempPoint;
                strFieldData = CommonFun.GetLeftSubString(strFieldData, "收款人:");
                return true;
            }
            else if (!IsSDFPLXFlag(strFPLX) && string.IsNullOrEmpty(fpPage.SKR.LeftX) && strFieldData.Contains(":人款收"))
            {
                GetFPTextPos("收", "", ":", "：", false, true, ref tempPDFDataList, ref tempPoint);
                fpPage.SKR = tempPoint;
                strFieldData = CommonFun.GetLeftSubString(strFieldData, ":人款收");
                return true;
            }
            else if (!IsSDFPLXFlag(strFPLX) &&  string.IsNullOrEmpty(fpPage.FHR.LeftX) && strFieldData.Contains("复核:"))
            {
                // The label searched for is 复核:, without 人.
                GetFPTextPos("复", "", ":", "：", false, false,ref tempPDFDataList, ref tempPoint);
                fpPage.FHR = tempPoint;
                strFieldData = CommonFun.GetLeftSubString(strFieldData, "复核:");
                return true;
            }
            else if (string.IsNullOrEmpty(fpPage.KPR.LeftX) && strFieldData.Contains("开票人:"))
            {
                // Both 开票人 and 开票日期 need their full text, so 开 alone never decides between them.
                GetFPTextPos("开", "", ":", "：", false, false,ref tempPDFDataList, ref tempPoint);
                fpPage.KPR = tempPoint;
                strFieldData = CommonFun.GetLeftSubString(strFieldData, "开票人:");
                return true;
            }
            else if (string.IsNullOrEmpty(fpPage.Rate.LeftX) && strFieldData.Contains("税率"))
            {
                // Column-style positions: GetMXTextPos takes RightX as x + width with no 2-point
                // trim, and BottomY as y + height.
                GetMXTextPos("税","率", ref tempPDFDataList, ref tempPoint);
                fpPage.Rate = tempPoint;
                strFieldData = CommonFun.GetLeftSubString(strFieldData, "税率");
                return true;
            }
            else if ((IsTYFPLXFlag(strFPLX)|| IsTXFTYFPLXFlag(strFPLX)) && string.IsNullOrEmpty(fpPage.JE.LeftX) && strFieldData.Contains("金额"))
            {
                // GetFPFieldData uses this position only for the general type's tax test, which
                // requires pieces 30 points left of 金额.
                GetMXTextPos("金", "额", ref tempPDFDataList, ref tempPoint);
                fpPage.JE = tempPoint;
                strFieldData = CommonFun.GetLeftSubString(strFieldData, "金额");
                return true;
            }
            // No label ended with the piece just appended.
            return false;
        }

        /// <summary>
        /// Same incremental search for the item-table column headers. Several alternative wordings
        /// are mapped to the same slot: plate number and construction place to spec, type to unit,
        /// toll dates to quantity and price.
        /// </summary>
        public bool GetMXFieldPos(List<PDFData> tempPDFDataList, string strFPLX, ref string strFieldData,ref FPPage fpPage)
        {
            TextPoint tempPoint = new TextPoint();            
            if (string.IsNullOrEmpty(fpPage.HWMC.LeftX) && strFieldData.Contains("货物或应税劳务、服务名称"))
            {
                GetMXTextPos("货", "称", ref tempPDFDataList, ref tempPoint);
                fpPage.HWMC = tempPoint;
                strFieldData = CommonFun.GetLeftSubString(strFieldData, "货物或应税劳务、服务名称");
                return true;
            }
            else if (string.IsNullOrEmpty(fpPage.HWMC.LeftX) && strFieldData.Contains("货物或应税劳务、服称名务"))
            {
                GetMXTextPos("货", "称", ref tempPDFDataList, ref tempPoint);
                fpPage.HWMC = tempPoint;
                strFieldData = CommonFun.GetLeftSubString(strFieldData, "货物或应税劳务、服称名务");
                return true;
            }
            else if (string.IsNullOrEmpty(fpPage.HWMC.LeftX) && strFieldData.Contains("项目名称"))
            {
                GetMXTextPos("项", "称", ref tempPDFDataList, ref tempPoint);
                fpPage.HWMC = tempPoint;
                strFieldData = CommonFun.GetLeftSubString(strFieldData, "项目名称");
                return true;
            }
            else if (string.IsNullOrEmpty(fpPage.GGXH.LeftX) && strFieldData.Contains("规格型号"))
            {
                GetMXTextPos("规", "号", ref tempPDFDataList, ref tempPoint);
                fpPage.GGXH = tempPoint;
                strFieldData = CommonFun.GetLeftSubString(strFieldData, "规格型号");
                return true;
            }
            else if (string.IsNullOrEmpty(fpPage.GGXH.LeftX) && strFieldData.Contains("车牌号"))
            {
                GetMXTextPos("车", "号", ref tempPDFDataList, ref tempPoint);
                fpPage.GGXH = tempPoint;
                strFieldData = CommonFun.GetLeftSubString(strFieldData, "车牌号");
                return true;
            }
            else if (string.IsNullOrEmpty(fpPage.GGXH.LeftX) && strFieldData.Contains("建筑服务发生地"))
            {
                GetMXTextPos("建", "地", ref tempPDFDataList, ref tempPoint);
                fpPage.GGXH = tempPoint;
                strFieldData = CommonFun.GetLeftSubString(strFieldData, "建筑服务发生地");
                return true;
            }
            else if (string.IsNullOrEmpty(fpPage.JLDW.LeftX) && strFieldData.Contains("单位"))
            {
                GetMXTextPos("单", "位", ref tempPDFDataList, ref tempPoint);
                fpPage.JLDW = tempPoint;
                strFieldData = CommonFun.GetLeftSubString(strFieldData, "单位");
                return true;
            }
            else if (string.IsNullOrEmpty(fpPage.JLDW.LeftX) && strFieldData.Contains("类型"))
            {
                GetMXTextPos("类", "型", ref tempPDFDataList, ref tempPoint);
                fpPage.JLDW = tempPoint;
                strFieldData = CommonFun.GetLeftSubString(strFieldData, "类型");
                return true;
            }
            else if (string.IsNullOrEmpty(fpPage.JLDW.LeftX) && strFieldData.Contains("建筑项目名称"))
            {
                GetMXTextPos("建", "称", ref tempPDFDataList, ref tempPoint);
                fpPage.JLDW = tempPoint;
                strFieldData = CommonFun.GetLeftSubString(strFieldData, "建筑项目名称");
                return true;
            }
            else if (string.IsNullOrEmpty(fpPage.SL.LeftX) && strFieldData.Contains("数量"))
            {
                GetMXTextPos("数", "量", ref tempPDFDataList, ref tempPoint);
                fpPage.SL = tempPoint;
                strFieldData = CommonFun.GetLeftSubString(strFieldData, "数量");
                return true;
            }
            else if (string.IsNullOrEmpty(fpPage.SL.LeftX) && strFieldData.Contains("通行日期起"))
            {
                GetMXTextPos("通", "起", ref tempPDFDataList,ref tempPoint);
                fpPage.SL = tempPoint;
                strFieldData = CommonFun.GetLeftSubString(strFieldData, "通行日期起");
                return true;
            }
            else if (string.IsNullOrEmpty(fpPage.DJ.LeftX) && strFieldData.Contains("单价"))
            {
                GetMXTextPos("单", "价", ref tempPDFDataList, ref tempPoint);
                fpPage.DJ = tempPoint;
                strFieldData = CommonFun.GetLeftSubString(strFieldData, "单价");
                return true;
            }
            else if (string.IsNullOrEmpty(fpPage.DJ.LeftX) && strFieldData.Contains("通行日期止"))
            {
                GetMXTextPos("通", "止", ref tempPDFDataList, ref tempPoint);
                fpPage.DJ = tempPoint;
                strFieldData = CommonFun.GetLeftSubString(strFieldData, "通行日期止");
                return true;
            }
            else if (string.IsNullOrEmpty(fpPage.JE.LeftX) && strFieldData.Contains("金额"))
            {
                GetMXTextPos("金", "额", ref tempPDFDataList, ref tempPoint);
                fpPage.JE = tempPoint;
                strFieldData = CommonFun.GetLeftSubString(strFieldData, "金额");
                return true;
            }
            else if (!IsSDFPLXFlag(strFPLX) && string.IsNullOrEmpty(fpPage.Rate.LeftX) && strFieldData.Contains("税率"))
            {
                GetMXTextPos("税", "率", ref tempPDFDataList, ref tempPoint);
                fpPage.Rate = tempPoint;
                strFieldData = CommonFun.GetLeftSubString(strFieldData, "税率");
                return true;
            }
            else if (IsSDFPLXFlag(strFPLX) && string.IsNullOrEmpty(fpPage.Rate.LeftX) && strFieldData.Contains("税率/征收率"))
            {
                GetMXTextPos("税", "率", ref tempPDFDataList, ref tempPoint);
                fpPage.Rate = tempPoint;
                strFieldData = CommonFun.GetLeftSubString(strFieldData, "税率/征收率");
                return true;
            }
            else if (string.IsNullOrEmpty(fpPage.SE.LeftX) && strFieldData.Contains("税额"))
            {
                GetMXTextPos("税", "额", ref tempPDFDataList, ref tempPoint);
                fpPage.SE = tempPoint;
                strFieldData = CommonFun.GetLeftSubString(strFieldData, "税额");
                return true;
            }
            else if ( string.IsNullOrEmpty(fpPage.HJ.LeftX) && strFieldData.Contains("合计") && !strFieldData.Contains("价税合计"))
            {
                GetFPTextPos("合", "", "计", "", false, false, ref tempPDFDataList, ref tempPoint);
                fpPage.HJ = tempPoint;
                strFieldData = CommonFun.GetLeftSubString(strFieldData, "合计");
                return true;
            }
            else if (string.IsNullOrEmpty(fpPage.XJ.LeftX) && strFieldData.Contains("小计"))
            {
                GetFPTextPos("小", "", "计", "", false,false, ref tempPDFDataList, ref tempPoint);
                fpPage.XJ = tempPoint;
                strFieldData = CommonFun.GetLeftSubString(strFieldData, "小计");
                return true;
            }
            return false;
        }

        /// <summary>
        /// Column header search for list pages. Parentheses may be half- or full-width.
        /// </summary>
        public bool GetQDFieldPos(List<PDFData> tempPDFDataList, string strFPLX, ref string strFieldData, ref QDPage qdPage)
        {
            TextPoint tempPoint = new TextPoint();            
            // 序号 is handled by a plain if, so the name checks below also run in the same call once
            // 序号 is already set.
            if (string.IsNullOrEmpty(qdPage.XH.LeftX) && strFieldData.Contains("序号"))
            {
                GetQDTextPos("序", "号", ref tempPDFDataList, ref tempPoint);
                qdPage.XH = tempPoint;
                strFieldData = CommonFun.GetLeftSubString(strFieldData, "序号");
                return true;
            }
            if (string.IsNullOrEmpty(qdPage.HWMC.LeftX))
            {
                // Half- and full-width parentheses are both accepted, and the cut uses whichever
                // form matched.
                if (strFieldData.Contains("货物(劳务)名称") || strFieldData.Contains("货物（劳务）名称"))
                {
                    GetQDTextPos("货", "称", ref tempPDFDataList, ref tempPoint);
                    qdPage.HWMC = tempPoint;
                    if (strFieldData.Contains("货物(劳务)名称"))
                    {
                        strFieldData = CommonFun.GetLeftSubString(strFieldData, "货物(劳务)名称");
                    }                        
                    else
                    {
                        strFieldData = CommonFun.GetLeftSubString(strFieldData, "货物（劳务）名称");
                    }                        
                    return true;
                }
            }            
            if (string.IsNullOrEmpty(qdPage.HWMC.LeftX) && strFieldData.Contains("项目名称"))
            {
                GetQDTextPos("项", "称", ref tempPDFDataList, ref tempPoint);
                qdPage.HWMC = tempPoint;
                strFieldData = CommonFun.GetLeftSubString(strFieldData, "项目名称");
                return true;
            }
            else if (string.IsNullOrEmpty(qdPage.GGXH.LeftX) && strFieldData.Contains("规格型号"))
            {
                GetQDTextPos("规", "号", ref tempPDFDataList, ref tempPoint);
                qdPage.GGXH = tempPoint;
                strFieldData = CommonFun.GetLeftSubString(strFieldData, "规格型号");
                return true;
            }
            else if (string.IsNullOrEmpty(qdPage.JLDW.LeftX) && strFieldData.Contains("单位"))
            {
                GetQDTextPos("单", "位", ref tempPDFDataList, ref tempPoint);
                qdPage.JLDW = tempPoint;
                strFieldData = CommonFun.GetLeftSubString(strFieldData, "单位");
                return true;
            }
            else if (string.IsNullOrEmpty(qdPage.SL.LeftX) && strFieldData.Contains("数量"))
            {
                GetQDTextPos("数", "量", ref tempPDFDataList, ref tempPoint);
                qdPage.SL = tempPoint;
                strFieldData = CommonFun.GetLeftSubString(strFieldData, "数量");
                return true;
            }
            else if (string.IsNullOrEmpty(qdPage.DJ.LeftX) && strFieldData.Contains("单价"))
            {
                GetQDTextPos("单", "价", ref tempPDFDataList, ref tempPoint);
                qdPage.DJ = tempPoint;
                strFieldData = CommonFun.GetLeftSubString(strFieldData, "单价");
                return true;
            }
            else if (string.IsNullOrEmpty(qdPage.JE.LeftX) && strFieldData.Contains("金额"))
            {
                GetQDTextPos("金", "额", ref tempPDFDataList, ref tempPoint);
                qdPage.JE = tempPoint;
                strFieldData = CommonFun.GetLeftSubString(strFieldData, "金额");
                return true;
            }
            else if (!IsSDFPLXFlag(strFPLX) && string.IsNullOrEmpty(qdPage.Rate.LeftX) && strFieldData.Contains("税率"))
            {
                GetQDTextPos("税", "率", ref tempPDFDataList, ref tempPoint);
                qdPage.Rate = tempPoint;
                strFieldData = CommonFun.GetLeftSubString(strFieldData, "税率");
                return true;
            }
            else if (IsSDFPLXFlag(strFPLX) && string.IsNullOrEmpty(qdPage.Rate.LeftX) && strFieldData.Contains("税率/征收率"))
            {
                GetQDTextPos("税", "率", ref tempPDFDataList, ref tempPoint);
                qdPage.Rate = tempPoint;
                strFieldData = CommonFun.GetLeftSubString(strFieldData, "税率/征收率");
                return true;
            }
            else if (string.IsNullOrEmpty(qdPage.SE.LeftX) && strFieldData.Contains("税额"))
            {
                GetQDTextPos("税", "额", ref tempPDFDataList, ref tempPoint);
                qdPage.SE = tempPoint;
                strFieldData = CommonFun.GetLeftSubString(strFieldData, "税额");
                return true;
            }
            else if (string.IsNullOrEmpty(qdPage.XJ.LeftX) && strFieldData.Contains("小计"))
            {
                // 小计 is found through GetFPTextPos, as in GetMXFieldPos.
                GetFPTextPos("小", "", "计", "", false, false, ref tempPDFDataList, ref tempPoint);
                qdPage.XJ = tempPoint;
                strFieldData = CommonFun.GetLeftSubString(strFieldData, "小计");
                return true;
            }
            return false;
        }

        /// <summary>
        /// Walks the gathered pieces from the end and removes each one it passes, so a later search
        /// never sees them again. The end marker (usually the colon) gives RightX, 2 points inside
        /// the piece end, and the start character gives LeftX. bTBFlag is for vertical labels,
        /// where the end character gives the bottom. bDecFlag is for reversed labels, where the
        /// scan stops at the end marker instead of the start character.
        /// </summary>
        public void GetFPTextPos(string strQSData1, string strQSData2, string strJZData1, string strJZData2, bool bTBFlag, bool bDecFlag, ref List<PDFData> tempPDFDataList,ref TextPoint fieldName)
        {
            // Example: pieces 开, 票, 日, 期, : with the colon at x 453 and width 9. The colon gives
            // RightX 460 and its y as TopY and BottomY. 期, 日 and 票 are removed, 开 gives LeftX, and
            // the loop stops after removing it.
            for (int i = tempPDFDataList.Count - 1; i >= 0; i--)
            {                
                // The end test comes first, so a single piece that holds both the end marker and
                // the start character only sets the right edge.
                if (tempPDFDataList[i].Data.Contains(strJZData1)|| (!string.IsNullOrEmpty(strJZData2) && tempPDFDataList[i].Data.Contains(strJZData2)))
                {
                    // Example: a colon at x 100 with width 4.5 gives RightX 102.5.
                    fieldName.RightX = (float.Parse(tempPDFDataList[i].XPos) + float.Parse(tempPDFDataList[i].Width) - 2).ToString(); 
                    if (bTBFlag)
                    {
                        fieldName.BottomY = (float.Parse(tempPDFDataList[i].YPos) + float.Parse(tempPDFDataList[i].Height) - 2).ToString(); 
                    }
                    else
                    {
                        fieldName.TopY = tempPDFDataList[i].YPos; 
                        fieldName.BottomY = tempPDFDataList[i].YPos;
                    }
                    fieldName.Height = tempPDFDataList[i].Height; 
                    fieldName.Width = tempPDFDataList[i].Width;
                    if (bDecFlag)
                    {
                        tempPDFDataList.Remove(tempPDFDataList[i]);
                        break;
                    }
                }
                else if (tempPDFDataList[i].Data.Contains(strQSData1)|| (!string.IsNullOrEmpty(strQSData2) && tempPDFDataList[i].Data.Contains(strQSData2)))
                {
                    fieldName.LeftX = tempPDFDataList[i].XPos; 
                    fieldName.TopY = tempPDFDataList[i].YPos;
                    if (bTBFlag)
                    {
                        fieldName.RightX = (float.Parse(tempPDFDataList[i].XPos) + float.Parse(tempPDFDataList[i].Width) - 2).ToString();
                    }
                    else
                    {
                        fieldName.BottomY = tempPDFDataList[i].YPos;
                    }
                    fieldName.Height = tempPDFDataList[i].Height; 
                    fieldName.Width = tempPDFDataList[i].Width;                    
                    // Normal labels stop here, while reversed labels keep scanning until the end
                    // marker.
                    if (!bDecFlag)
                    {
                        tempPDFDataList.Remove(tempPDFDataList[i]);
                        break;
                    }
                }
                // Every piece passed over is removed, so the working list keeps only text that
                // came before the label.
                tempPDFDataList.Remove(tempPDFDataList[i]);
            }
            return;
        }

        /// <summary>
        /// Column headers: the first end-character match from the back gives the right edge. Later
        /// matches of the same character are skipped, so text before the label cannot move the
        /// edge. The scan stops at the start character.
        /// </summary>
        public void GetMXTextPos(string strQSData, string strJZData, ref List<PDFData> tempPDFDataList, ref TextPoint fieldName)
        {
            bool blRightFlag = false;
            
            for (int i = tempPDFDataList.Count - 1; i >= 0; i--)
            {
                // Example for 数量: 量 at x 281.69 with width 9, y 158.79 and height 4.69 gives
                // RightX 290.69 and BottomY 163.48. Scanning on, 数 then gives LeftX.
                if (!blRightFlag && tempPDFDataList[i].Data.Contains(strJZData))
                {
                    fieldName.RightX = (float.Parse(tempPDFDataList[i].XPos) + float.Parse(tempPDFDataList[i].Width)).ToString();
                    fieldName.TopY = tempPDFDataList[i].YPos;
                    fieldName.BottomY = (float.Parse(tempPDFDataList[i].YPos) + float.Parse(tempPDFDataList[i].Height)).ToString();
                    fieldName.Height = tempPDFDataList[i].Height;
                    fieldName.Width = tempPDFDataList[i].Width;
                    blRightFlag = true;
                }
                else if (tempPDFDataList[i].Data.Contains(strQSData))
                {
                    fieldName.LeftX = tempPDFDataList[i].XPos;
                    fieldName.TopY = tempPDFDataList[i].YPos;
                    fieldName.BottomY = (float.Parse(tempPDFDataList[i].YPos) + float.Parse(tempPDFDataList[i].Height)).ToString();
                    fieldName.Height = tempPDFDataList[i].Height;
                    fieldName.Width = tempPDFDataList[i].Width;
                    tempPDFDataList.Remove(tempPDFDataList[i]);
                    break;
                }
                tempPDFDataList.Remove(tempPDFDataList[i]);
            }
            return;
        }

        /// <summary>
        /// Works like GetMXTextPos, so list-page headers get their positions the same way as
        /// item-table headers.
        /// </summary>
        public void GetQDTextPos(string strQSData, string strJZData, ref List<PDFData> tempPDFDataList, ref TextPoint fieldName)
        {
            bool blRightFlag = false;
            
            for (int i = tempPDFDataList.Count - 1; i >= 0; i--)
            {
                if (!blRightFlag && tempPDFDataList[i].Data.Contains(strJZData))
                {
                    fieldName.RightX = (float.Parse(tempPDFDataList[i].XPos) + float.Parse(tempPDFDataList[i].Width)).ToString();
                    fieldName.TopY = tempPDFDataList[i].YPos;
                    fieldName.BottomY = (float.Parse(tempPDFDataList[i].YPos) + float.Parse(tempPDFDataList[i].Height)).ToString();
                    fieldName.Height = tempPDFDataList[i].Height;
                    fieldName.Width = tempPDFDataList[i].Width;
                    blRightFlag = true;
                }
                else if (tempPDFDataList[i].Data.Contains(strQSData))
                {
                    fieldName.LeftX = tempPDFDataList[i].XPos;
                    fieldName.TopY = tempPDFDataList[i].YPos;
                    fieldName.BottomY = (float.Parse(tempPDFDataList[i].YPos) + float.Parse(tempPDFDataList[i].Height)).ToString();
                    fieldName.Height = tempPDFDataList[i].Height;
                    fieldName.Width = tempPDFDataList[i].Width;
                    tempPDFDataList.Remove(tempPDFDataList[i]);
                    break;
                }
                tempPDFDataList.Remove(tempPDFDataList[i]);
            }
            return;
        }

        /// <summary>
        /// Derives the invoice type, special kind, list flag and item wording from all text on page
        /// 1. It always returns true, because an unknown title falls back to the classic ordinary
        /// type.
        /// </summary>
        public bool GetFPStateData(List<PDFData> pdfDataList, ref string outFPLX, ref string outTSPZ, ref string outQDBZ, ref string outMXLX,ref string outMsg)
        {
            System.Text.StringBuilder sbTemp = new System.Text.StringBuilder();
            string searchFieldStr = string.Empty;
            outFPLX = string.Empty;
            outTSPZ = string.Empty;
            outQDBZ = "否";
            outMXLX = "货物名称";
            outMsg = "";            

            // All pieces of the page are joined into one string. Only the presence of each title
            // matters, not where it appears.
            for (int i = 0; i < pdfDataList.Count; i++)
            {
                sbTemp.Append(CommonFun.GetPDFFieldFormat(pdfDataList[i].Data));
            }
            searchFieldStr = sbTemp.ToString();

            // The tests run in order, and the first hit wins.
            if (searchFieldStr.Contains("电子发票(普通发票)"))
            {
                outFPLX = FPLXSDDZPPNAME;
            }
            else if (searchFieldStr.Contains("电子发票(专用发票)") || searchFieldStr.Contains("电子发票(增值税专用发票)"))
            {
                outFPLX = FPLXSDDZZPNAME;
            }
            else if (searchFieldStr.Contains("增值税电子普通发票"))
            {
                outFPLX = FPLXDZPPNAME;
            }
            else if (searchFieldStr.Contains("增值税电子专用发票"))
            {
                outFPLX = FPLXDZZPNAME;
            }
            else if (searchFieldStr.Contains("通行费通用(电子)发票"))
            {
                // Tested before 通用(电子)发票, which is contained in the toll title and would otherwise
                // match it too.
                outFPLX = FPLXTXFTYDZNAME;
            }
            else if (searchFieldStr.Contains("通用(电子)发票"))
            {
                outFPLX = FPLXTYDZNAME;
            }
            else
            {
                outFPLX = FPLXDZPPNAME;
            }
            if (string.IsNullOrEmpty(outFPLX))
            {
                outMsg = "读取发票类型失败";
                CommonFun.WriteLog(outMsg, true);
                return false;
            }
            
            // Only one special kind is kept, the first found in this order. 农产品收购 comes before 收购
            // because it contains it.
            if (searchFieldStr.Contains("货物运输服务"))
            {
                outTSPZ = "货物运输服务";
            }
            else if (searchFieldStr.Contains("成品油"))
            {
                outTSPZ = "成品油";
            }
            else if (searchFieldStr.Contains("建筑服务"))
            {
                outTSPZ = "建筑服务";
            }
            else if (searchFieldStr.Contains("农产品收购"))
            {
                outTSPZ = "农产品收购";
            }
            else if (searchFieldStr.Contains("收购"))
            {
                outTSPZ = "收购";
            }
            else if (searchFieldStr.Contains("委托代开"))
            {
                outTSPZ = "委托代开";
            }            

            // qdbz 是 lets an opening parenthesis start a row in IsNewMXDataLine.
            if (searchFieldStr.Contains("详见销货清单"))
            {
                outQDBZ = "是";
            }
            else
            {
                outQDBZ = "否";
            }
            // The 货物或应税劳务 wording selects the 货物名称 layout. Every other wording uses the 项目名称
            // coordinates.
            if (searchFieldStr.Contains("货物或应税劳务"))
            {
                outMXLX = "货物名称";
            }
            else
            {
                outMXLX = "项目名称";
            }
            return true;
        }

        /// <summary>
        /// Recognises the vertical cipher label in its many interleavings with the 购买方 caption. The
        /// text passed back is what gets cut from the gathered text.
        /// </summary>
        public bool IsMWFieldName(List<PDFData> tempPDFDataList, string fieldData, ref string outFieldName)
        {
            // The explicit interleavings are tried first, starting with the plain label. The last
            // branch is the general fallback.
            if (fieldData.Contains("密码区"))
            {
                outFieldName = "密码区";
                return true;
            }
            else if (fieldData.Contains("密购买方码区"))
            {
                outFieldName = "密购买方码区";
                return true;
            }
            else if (fieldData.Contains("密购买码区"))
            {
                outFieldName = "密购买码区";
                return true;
            }
            else if (fieldData.Contains("密买方码区"))
            {
                outFieldName = "密买方码区";
                return true;
            }
            else if (fieldData.Contains("密购码区"))
            {
                outFieldName = "密购码区";
                return true;
            }
            else if (fieldData.Contains("密买码区"))
            {
                outFieldName = "密买码区";
                return true;
            }
            else if (fieldData.Contains("密方码区"))
            {
                outFieldName = "密方码区";
                return true;
            }
            else if (fieldData.Contains("密码购买方区"))
            {
                outFieldName = "密码购买方区";
                return true;
            }
            else if (fieldData.Contains("密码购买区"))
            {
                outFieldName = "密码购买区";
                return true;
            }
            else if (fieldData.Contains("密码买方区"))
            {
                outFieldName = "密码买方区";
                return true;
            }
            else if (fieldData.Contains("密码购区"))
            {
                outFieldName = "密码购区";
                return true;
            }
            else if (fieldData.Contains("密码买区"))
            {
                outFieldName = "密码买区";
                return true;
            }
            else if (fieldData.Contains("密码方区"))
            {
                outFieldName = "密码方区";
                return true;
            }
            else if (fieldData.Contains("密购买码方区"))
            {
                outFieldName = "密购买码方区";
                return true;
            }
            else if (fieldData.Contains("密购码买方区"))
            {
                outFieldName = "密购码买方区";
                return true;
            }
            else if (fieldData.Contains("密购码买区"))
            {
                outFieldName = "密购码买区";
                return true;
            }
            else if (fieldData.Contains("密买码方区"))
            {
                outFieldName = "密买码方区";
                return true;
            }
            else if (fieldData.Contains("密") && fieldData.Contains("码") && fieldData.Contains("区"))
            {
                int dataCount = tempPDFDataList.Count;
                float labelStartX = 0f;
                float labelEndX = 0f;
                // Scanning from the end and overwriting each time leaves the x of the earliest
                // piece holding 区 and of the earliest holding 密.
                for (int i = dataCount - 1; i >= 0; i--)
                {                    
                    // A piece that holds both characters counts only as 区.
                    if (tempPDFDataList[i].Data.Contains("区"))
                    {
                        labelEndX = float.Parse(tempPDFDataList[i].XPos);
                    }
                    else if (tempPDFDataList[i].Data.Contains("密"))
                    {
                        labelStartX = float.Parse(tempPDFDataList[i].XPos);
                    }                    
                }

                // Both characters must lie within 9 points of each other horizontally, as in one
                // vertical label. Example: 密 at 340.14 and 区 at 340.5 pass, while 区 at 360 fails.
                // A character no longer in the working list leaves its x at 0.
                if (labelStartX - labelEndX < -9 || labelStartX - labelEndX > 9)
                {
                    return false;
                }
                // The text from the first 密 to the end becomes the text cut from the search
                // string.
                outFieldName = fieldData.Substring(fieldData.IndexOf("密"), fieldData.Length - fieldData.IndexOf("密"));
                return true;
            }
            return false;
        }

        /// <summary>
        /// The vertical remark label, which may interleave with the 销售方 caption.
        /// </summary>
        public bool IsBZFieldName(string fieldData, ref string outFieldName)
        {
            // The plain 备注 wins. The other forms cover pieces of the 销售方 caption that fall between
            // 备 and 注.
            if (fieldData.Contains("备注"))
            {
                outFieldName = "备注";
                return true;
            }
            else if (fieldData.Contains("备销售方注"))
            {
                outFieldName = "备销售方注";
                return true;
            }
            else if (fieldData.Contains("备销售注"))
            {
                outFieldName = "备销售注";
                return true;
            }
            else if (fieldData.Contains("备售方注"))
            {
                outFieldName = "备售方注";
                return true;
            }
            else if (fieldData.Contains("备销注"))
            {
                outFieldName = "备销注";
                return true;
            }
            else if (fieldData.Contains("备售注"))
            {
                outFieldName = "备售注";
                return true;
            }
            else if (fieldData.Contains("备方注"))
            {
                outFieldName = "备方注";
                return true;
            }
            return false;
        }

        /// <summary>
        /// A row starts with a piece inside the name column that begins at the same x as the first
        /// row start, which is remembered in hwmcQSX. It must also carry a row marker: an asterisk,
        /// an opening parenthesis on invoices marked "详见销货清单", 发 on proxy-issued invoices or for
        /// one listed seller tax number, or 车 on toll invoices.
        /// </summary>
        public bool IsNewMXDataLine(string strFPLX, string strXFSH, string strTSPZ, string strQDBZ, string xPos, string yPos, string width, string height, string strData, ref FPPage fpPage)
        {
            // Example with the digital defaults: a row start must lie at x ≤ 181.42813 and y ≥
            // 161.4791.
            if (float.Parse(xPos) <= float.Parse(fpPage.HWMC.RightX) + 100 && float.Parse(yPos) >= float.Parse(fpPage.HWMC.BottomY) - 2)
            {
                // hwmcQSX 0 means no row has started. After the first start, only a piece at
                // exactly the same x, compared as floats, can start another.
                if (MXFieldState.hwmcQSX == 0 || float.Parse(xPos) == MXFieldState.hwmcQSX)
                {
                    // Any piece containing an asterisk counts, not only one that begins with it.
                    if (strData.Contains("*") || (strQDBZ == "是" && (strData.Contains("(") || strData.Contains("（"))) || ((strTSPZ == "委托代开" || strXFSH == "14233012WK0001X") && strData.Contains("发")) || (IsTXFTYFPLXFlag(strFPLX) && strData.Contains("车")))
                    {
                        MXFieldState.hwmcQSX = float.Parse(xPos);
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// List rows start only with an asterisk, right of the serial-number column.
        /// </summary>
        public bool IsNewQDDataLine(string xPos, string yPos, string width, string height, string strData, ref QDPage qdPage)
        {
            // Example with the list defaults: x from 37.01 to 231.03 and y ≥ 182.499.
            if (float.Parse(xPos) >= float.Parse(qdPage.XH.RightX) + 2 && float.Parse(xPos) <= float.Parse(qdPage.HWMC.RightX) + 100 && float.Parse(yPos) >= float.Parse(qdPage.HWMC.BottomY) - 2)
            {
                // Shares hwmcQSX with IsNewMXDataLine.
                if (MXFieldState.hwmcQSX == 0 || float.Parse(xPos) == MXFieldState.hwmcQSX)
                {
                    if (strData.Contains("*"))
                    {
                        MXFieldState.hwmcQSX = float.Parse(xPos);
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Resets the header, item and list state together. AnalysisPDFFileData calls it before
        /// each page.
        /// </summary>
        public void InitFieldState()
        {
            FPFieldState.InitFPFieldState();
            MXFieldState.InitMXFieldState(false);
            QDFieldState.InitQDFieldState();
        }

        /// <summary>
        /// Builds the XML for the invoice. Empty totals become "0.00", and digital invoices merge
        /// list items into the item array.
        /// </summary>
        public bool GetFPXmlDataFormat(FPXX taskFP, List<MXXX> listMX, List<QDXX> listQD, string strKCE, ref string outXmlData, ref string outMsg)
        {
            string result = string.Empty;
            outXmlData = string.Empty;
            outMsg = string.Empty;

            try
            {
                XmlFP resultXmlFP = new XmlFP();
                // Set before any work. On success it stays, and an exception replaces it with the
                // exception message.
                outMsg = "正确";                                            
                XmlFPFPKJ odocFPKJ = new XmlFPFPKJ();
                XmlFPData odocFP = new XmlFPData();

                odocFP.FPLX = GetFPDataFormat("FPLX", taskFP.FPLX);
                odocFP.TSPZ = GetFPDataFormat("TSPZ", taskFP.TSPZ);
                // The invoice status is derived from the formatted total amount.
                odocFP.FPZT =CommonFun.GetFPZTDataFormat(GetFPDataFormat("HJJE", taskFP.HJJE));
                odocFP.SDFPHM = GetFPDataFormat("SDFPHM", taskFP.SDFPHM);
                odocFP.FPDM = GetFPDataFormat("FPDM", taskFP.FPDM);
                odocFP.FPHM = GetFPDataFormat("FPHM", taskFP.FPHM);
                odocFP.KPRQ = GetFPDataFormat("KPRQ", taskFP.KPRQ);
                odocFP.GMF_MC = GetFPDataFormat("GMF_MC", taskFP.GMF_MC);
                odocFP.GMF_NSRSBH = GetFPDataFormat("GMF_NSRSBH", taskFP.GMF_NSRSBH);
                // Address and phone come from one printed field and are split by the CommonFun
                // helpers. The same holds for bank and account.
                odocFP.GMF_DZ = CommonFun.GetDZDataFormat(GetFPDataFormat("GMF_DZDH", taskFP.GMF_DZDH));
                // Both halves come from the same formatted GMF_DZDH text, and the CommonFun
                // helpers pick the address and phone parts.
                odocFP.GMF_DH= CommonFun.GetDHDataFormat(GetFPDataFormat("GMF_DZDH", taskFP.GMF_DZDH));
                odocFP.GMF_YH = CommonFun.GetYHDataFormat(GetFPDataFormat("GMF_YHZH", taskFP.GMF_YHZH));
                odocFP.GMF_ZH = CommonFun.GetZHDataFormat(GetFPDataFormat("GMF_YHZH", taskFP.GMF_YHZH));
                odocFP.XSF_MC = GetFPDataFormat("XSF_MC", taskFP.XSF_MC);
                odocFP.XSF_NSRSBH = GetFPDataFormat("XSF_NSRSBH", taskFP.XSF_NSRSBH);
                odocFP.XSF_DZ = CommonFun.GetDZDataFormat(GetFPDataFormat("XSF_DZDH", taskFP.XSF_DZDH));
                odocFP.XSF_DH = CommonFun.GetDHDataFormat(GetFPDataFormat("XSF_DZDH", taskFP.XSF_DZDH));
                odocFP.XSF_YH = CommonFun.GetYHDataFormat(GetFPDataFormat("XSF_YHZH", taskFP.XSF_YHZH));
                odocFP.XSF_ZH = CommonFun.GetZHDataFormat(GetFPDataFormat("XSF_YHZH", taskFP.XSF_YHZH));
                // Empty totals become 0.00 through GetFPDataFormat.
                odocFP.HJJE = GetFPDataFormat("HJJE", taskFP.HJJE);
                odocFP.HJSE = GetFPDataFormat("HJSE", taskFP.HJSE);
                odocFP.JSHJ = GetFPDataFormat("JSHJ", taskFP.JSHJ);
                odocFP.KPR= GetFPDataFormat("KPR", taskFP.KPR);
                odocFP.SKR = GetFPDataFormat("SKR", taskFP.SKR);
                odocFP.FHR = GetFPDataFormat("FHR", taskFP.FHR);
                odocFP.BZ = GetFPDataFormat("BZ", taskFP.BZ);
                odocFP.JQBH = GetFPDataFormat("JQBH", taskFP.JQBH);
                odocFP.FPMW = GetFPDataFormat("FPMW", taskFP.FPMW);
                odocFP.JYM = GetFPDataFormat("JYM", taskFP.JYM);

                odocFPKJ.FPT = odocFP;

                // Tests the formatted taskFP.FPLX, not the raw type. Only the four classic names
                // go to GetZZSMXXmlData.
                if (!IsSDFPLXFlag(taskFP.FPLX))
                {
                    GetZZSMXXmlData(listMX,listQD,strKCE,ref odocFPKJ);
                }
                else
                {
                    GetSDMXXmlData(listMX, listQD, strKCE, ref odocFPKJ);
                }

                resultXmlFP.FPKJ = odocFPKJ;

                result = XmlSerializeUtil.Serializer(typeof(XmlFP), resultXmlFP);                
                // Serializer answers an empty string when it fails.
                if (string.IsNullOrEmpty(result))
                {
                    outMsg = "解析数据失败，xml数据为空";
                    return false;
                }
                outXmlData = result;                                
            }
            catch (Exception ex)
            {
                outMsg = ex.Message;
                return false;
            }

            return true;
        }

        /// <summary>
        /// Classic layout: line items and list rows go into separate MXXXS and QDXXS sections, and
        /// each section is set only when its list has entries.
        /// </summary>
        public void GetZZSMXXmlData(List<MXXX> listMX,List<QDXX> listQD, string strKCE, ref XmlFPFPKJ fpkj)
        {
            string strSLV = string.Empty;
            string strSLVF = string.Empty;
            if (listMX.Count > 0)
            {
                XmlMX odocMX = new XmlMX();
                odocMX.MXXX = new XmlMXData[listMX.Count];
                for (int i = 0; i < listMX.Count; i++)
                {
                    XmlMXData odocMXData = new XmlMXData();
                    // The rate is formatted once and reused: strSLVF feeds the policy flag, the
                    // zero-rate flag and YHZCSM.
                    strSLV = CommonFun.GetPDFDataFormat(listMX[i].SLV,false,false);
                    strSLVF = CommonFun.GetYHMCDataFormat(strSLV);

                    odocMXData.SPMC = GetMXDataFormat("SPMC", listMX[i].SPMC);
                    odocMXData.GGXH = GetMXDataFormat("GGXH", listMX[i].GGXH);
                    odocMXData.JLDW = GetMXDataFormat("JLDW", listMX[i].JLDW);
                    odocMXData.SL = GetMXDataFormat("SL", listMX[i].SL);
                    odocMXData.DJ = GetMXDataFormat("DJ", listMX[i].DJ);
                    odocMXData.JE = GetMXDataFormat("JE", listMX[i].JE);
                    odocMXData.SLV = GetMXDataFormat("RATE", listMX[i].SLV);
                    odocMXData.SE = GetMXDataFormat("SE", listMX[i].SE);
                    odocMXData.SPBM = GetMXDataFormat("SPBM", listMX[i].SPBM);
                    odocMXData.QYSPBM = GetMXDataFormat("QYSPBM", listMX[i].QYSPBM);
                    odocMXData.SYYHZCBZ = CommonFun.GetYHBZDataFormat("", strSLVF);
                    odocMXData.LSLBZ = CommonFun.GetLSLBZDataFormat(strSLVF, CommonFun.GetRateDataFormat(strSLV));
                    odocMXData.YHZCSM = strSLVF;
                    // The one deduction taken from the remarks is written into every item.
                    odocMXData.KCE = GetMXDataFormat("KCE", strKCE);
                    // FLJC is derived from the formatted SPMC, so it follows the same cleanup.
                    odocMXData.FLJC = CommonFun.GetFLJCDataFormat(odocMXData.SPMC);

                    odocMX.MXXX[i] = odocMXData;
                }
                fpkj.MXXXS = odocMX;
            }

            if (listQD.Count > 0)
            {
                XmlQD odocQD = new XmlQD();
                odocQD.QDXX = new XmlQDData[listQD.Count];
                for (int i = 0; i < listQD.Count; i++)
                {
                    XmlQDData odocQDData = new XmlQDData();
                    strSLV = CommonFun.GetPDFDataFormat(listQD[i].SLV, false, false);
                    strSLVF = CommonFun.GetYHMCDataFormat(strSLV);
                    odocQDData.SPMC = GetMXDataFormat("SPMC", listQD[i].SPMC);
                    odocQDData.GGXH = GetMXDataFormat("GGXH", listQD[i].GGXH);
                    odocQDData.JLDW = GetMXDataFormat("JLDW", listQD[i].JLDW);
                    odocQDData.SL = GetMXDataFormat("SL", listQD[i].SL);
                    odocQDData.DJ = GetMXDataFormat("DJ", listQD[i].DJ);
                    odocQDData.JE = GetMXDataFormat("JE", listQD[i].JE);
                    odocQDData.SLV = GetMXDataFormat("RATE", listQD[i].SLV);
                    odocQDData.SE = GetMXDataFormat("SE", listQD[i].SE);
                    odocQDData.SPBM = GetMXDataFormat("SPBM", listQD[i].SPBM);
                    odocQDData.QYSPBM = GetMXDataFormat("QYSPBM", listQD[i].QYSPBM);
                    odocQDData.SYYHZCBZ = CommonFun.GetYHBZDataFormat("", strSLVF);
                    odocQDData.LSLBZ = CommonFun.GetLSLBZDataFormat(strSLVF, CommonFun.GetRateDataFormat(strSLV));
                    odocQDData.YHZCSM = strSLVF;
                    odocQDData.KCE = GetMXDataFormat("KCE", strKCE);
                    odocQDData.FLJC = CommonFun.GetFLJCDataFormat(odocQDData.SPMC);

                    odocQD.QDXX[i] = odocQDData;
                }
                fpkj.QDXXS = odocQD;
            }
        }

        /// <summary>
        /// Digital invoices have no separate list section, so list items are appended after the
        /// line items in one array of size MX+QD.
        /// </summary>
        public void GetSDMXXmlData(List<MXXX> listMX, List<QDXX> listQD, string strKCE, ref XmlFPFPKJ fpkj)
        {
            string strSLV = string.Empty;
            string strSLVF = string.Empty;
            // Runs across both loops and places list rows after the line items.
            int iNum = 0;
            XmlMX odocMX = new XmlMX();
            // Example: 3 items and 2 list rows make an array of 5. With none of either, MXXXS is
            // still set, to an empty array.
            odocMX.MXXX = new XmlMXData[listMX.Count+listQD.Count];
            if (listMX.Count > 0)
            {
                for (int i = 0; i < listMX.Count; i++)
                {
                    XmlMXData odocMXData = new XmlMXData();
                    strSLV = CommonFun.GetPDFDataFormat(listMX[i].SLV, false, false);
                    strSLVF = CommonFun.GetYHMCDataFormat(strSLV);

                    odocMXData.SPMC = GetMXDataFormat("SPMC", listMX[i].SPMC);
                    odocMXData.GGXH = GetMXDataFormat("GGXH", listMX[i].GGXH);
                    odocMXData.JLDW = GetMXDataFormat("JLDW", listMX[i].JLDW);
                    odocMXData.SL = GetMXDataFormat("SL", listMX[i].SL);
                    odocMXData.DJ = GetMXDataFormat("DJ", listMX[i].DJ);
                    odocMXData.JE = GetMXDataFormat("JE", listMX[i].JE);
                    odocMXData.SLV = GetMXDataFormat("RATE", listMX[i].SLV);
                    odocMXData.SE = GetMXDataFormat("SE", listMX[i].SE);
                    odocMXData.SPBM = GetMXDataFormat("SPBM", listMX[i].SPBM);
                    odocMXData.QYSPBM = GetMXDataFormat("QYSPBM", listMX[i].QYSPBM);
                    odocMXData.SYYHZCBZ = CommonFun.GetYHBZDataFormat("", strSLVF);
                    odocMXData.LSLBZ = CommonFun.GetLSLBZDataFormat(strSLVF, CommonFun.GetRateDataFormat(strSLV));
                    odocMXData.YHZCSM = strSLVF;
                    odocMXData.KCE = GetMXDataFormat("KCE", strKCE);
                    odocMXData.FLJC = CommonFun.GetFLJCDataFormat(odocMXData.SPMC);

                    odocMX.MXXX[iNum] = odocMXData;
                    iNum++;
                }
            }

            if (listQD.Count > 0)
            {
                for (int i = 0; i < listQD.Count; i++)
                {
                    XmlMXData odocMXData = new XmlMXData();
                    strSLV = CommonFun.GetPDFDataFormat(listQD[i].SLV, false, false);
                    strSLVF = CommonFun.GetYHMCDataFormat(strSLV);
                    odocMXData.SPMC = GetMXDataFormat("SPMC", listQD[i].SPMC);
                    odocMXData.GGXH = GetMXDataFormat("GGXH", listQD[i].GGXH);
                    odocMXData.JLDW = GetMXDataFormat("JLDW", listQD[i].JLDW);
                    odocMXData.SL = GetMXDataFormat("SL", listQD[i].SL);
                    odocMXData.DJ = GetMXDataFormat("DJ", listQD[i].DJ);
                    odocMXData.JE = GetMXDataFormat("JE", listQD[i].JE);
                    odocMXData.SLV = GetMXDataFormat("RATE", listQD[i].SLV);
                    odocMXData.SE = GetMXDataFormat("SE", listQD[i].SE);
                    odocMXData.SPBM = GetMXDataFormat("SPBM", listQD[i].SPBM);
                    odocMXData.QYSPBM = GetMXDataFormat("QYSPBM", listQD[i].QYSPBM);
                    odocMXData.SYYHZCBZ = CommonFun.GetYHBZDataFormat("", strSLVF);
                    odocMXData.LSLBZ = CommonFun.GetLSLBZDataFormat(strSLVF, CommonFun.GetRateDataFormat(strSLV));
                    odocMXData.YHZCSM = strSLVF;
                    odocMXData.KCE = GetMXDataFormat("KCE", strKCE);
                    odocMXData.FLJC = CommonFun.GetFLJCDataFormat(odocMXData.SPMC);

                    odocMX.MXXX[iNum] = odocMXData;
                    iNum++;
                }
            }

            fpkj.MXXXS = odocMX;
        }        

        /// <summary>
        /// The deduction amount is the text after "差额征税" with either colon, cut to two decimals.
        /// Example: "差额征税：1234.567" gives "1234.56" before formatting. Remarks without that label
        /// give an empty string.
        /// </summary>
        public string GetFPKCE(FPXX taskFPXX)
        {
            string strKCE = string.Empty;
            strKCE = taskFPXX.BZ;
            if (string.IsNullOrEmpty(strKCE))
            {
                return strKCE;
            }
            else if (strKCE.Contains("差额征税："))
            {
                strKCE = CommonFun.GetRightSubString(strKCE, "差额征税：");
                // The cut keeps the first number, to at most two decimals.
                strKCE = System.Text.RegularExpressions.Regex.Match(strKCE, @"\d+(\.\d{1,2})?").Value;
                // Example: "差额征税：500.00元" gives "500.00" from the regex, which then goes through
                // GetHJJEFormat.
                strKCE = CommonFun.GetHJJEFormat(strKCE);
            }
            else if (strKCE.Contains("差额征税:"))
            {
                strKCE = CommonFun.GetRightSubString(strKCE, "差额征税:");
                strKCE = System.Text.RegularExpressions.Regex.Match(strKCE, @"\d+(\.\d{1,2})?").Value;
                strKCE = CommonFun.GetHJJEFormat(strKCE);
            }
            else
            {
                // Remarks without either label give no deduction.
                strKCE = string.Empty;
            }
            return strKCE;
        }

        /// <summary>
        /// Strips label text and punctuation that were captured with a header value, then
        /// normalises the value. Empty totals come back as "0.00", and any other empty field as an
        /// empty string.
        /// </summary>
        public static string GetFPDataFormat(string fieldName, string strData)
        {
            string returnData = string.Empty;
            // string.IsNullOrEmpty treats null the same as an empty string here.
            if (string.IsNullOrEmpty(strData))
            {
                if (fieldName=="HJJE"|| fieldName=="HJSE" || fieldName=="JSHJ")
                {
                    return "0.00";
                }
                return returnData;
            }
            if (fieldName == "FPLX")
            {
                returnData = CommonFun.GetPDFDataFormat(strData, false, false);
            }
            else if (fieldName == "TSPZ")
            {
                returnData = CommonFun.GetPDFDataFormat(strData, false, false);
                // A special kind of one character or less is read as noise and dropped.
                if (returnData.Length<=1)
                {
                    returnData = "";
                }                
            }
            else if (fieldName == "FPZT")
            {
                returnData = CommonFun.GetPDFDataFormat(strData, false, false);
            }
            else if (fieldName == "FPDM")
            {
                // Label characters are removed wherever they occur, including inside the value.
                strData = strData.Replace("发", "");
                strData = strData.Replace("票", "");
                strData = strData.Replace("代", "");
                strData = strData.Replace("码", "");
                strData = strData.Replace("：", "");
                strData = strData.Replace(":", "");
                returnData = CommonFun.GetPDFDataFormat(strData, false, false);
            }
            else if (fieldName == "FPHM" || fieldName == "SDFPHM")
            {
                strData = strData.Replace("发", "");
                strData = strData.Replace("票", "");
                strData = strData.Replace("号", "");
                strData = strData.Replace("码", "");
                strData = strData.Replace("：", "");
                strData = strData.Replace(":", "");
                returnData = CommonFun.GetPDFDataFormat(strData, false, false);
            }
            else if (fieldName == "KPRQ")
            {
                strData = strData.Replace("开", "");
                strData = strData.Replace("票", "");
                strData = strData.Replace("日", "");
                strData = strData.Replace("期", "");
                strData = strData.Replace("：", "");
                strData = strData.Replace(":", "");
                returnData = CommonFun.GetKPRQFormat(CommonFun.GetPDFDataFormat(strData, false, false));
            }
            else if (fieldName == "GMF_MC")
            {
                // Keeps only what follows a colon, then removes label fragments, because pieces
                // under the label may have been captured with the value.
                strData = CommonFun.GetRightSubString(strData, "：");
                // The full-width colon is cut first, then the half-width one.
                strData = CommonFun.GetRightSubString(strData, ":");
                strData = strData.Replace("称：", "");
                strData = strData.Replace("称 ：", "");
                strData = strData.Replace("称:", "");
                strData = strData.Replace("称 :", "");
                strData = strData.Replace(":", "");
                strData = strData.Replace("：", "");
                returnData = CommonFun.GetPDFDataFormat(strData, false, false);
            }
            else if (fieldName == "GMF_NSRSBH")
            {
                strData = CommonFun.GetRightSubString(strData, "：");
                strData = CommonFun.GetRightSubString(strData, ":");
                // Longer fragments are removed first. Removing 号： first would leave 识别 behind in
                // "识别号：".
                strData = strData.Replace("识别号：", "");
                strData = strData.Replace("别号：", "");
                strData = strData.Replace("别号 ：", "");
                strData = strData.Replace("别 号 ：", "");
                strData = strData.Replace("号：", "");
                strData = strData.Replace("号 ：", "");

                strData = strData.Replace("识别号:", "");
                strData = strData.Replace("别号:", "");
                strData = strData.Replace("别号 :", "");
                strData = strData.Replace("别 号 :", "");
                strData = strData.Replace("号:", "");
                strData = strData.Replace("号 :", "");
                strData = strData.Replace(":", "");
                strData = strData.Replace("：", "");
                returnData = CommonFun.GetPDFDataFormat(strData, false, false);
            }
            else if (fieldName == "GMF_DZDH")
            {
                strData = CommonFun.GetRightSubString(strData, "：");
                strData = CommonFun.GetRightSubString(strData, ":");
                strData = strData.Replace("、电话：", "");
                strData = strData.Replace("电 话：", "");
                strData = strData.Replace("电话：", "");
                strData = strData.Replace("电话 ：", "");
                strData = strData.Replace("电 话 ：", "");
                strData = strData.Replace("话：", "");
                strData = strData.Replace("话 ：", "");
                strData = strData.Replace("、电话:", "");
                strData = strData.Replace("电 话:", "");
                strData = strData.Replace("电话:", "");
                strData = strData.Replace("电话 :", "");
                strData = strData.Replace("电 话 :", "");
                strData = strData.Replace("话:", "");
                strData = strData.Replace("话 :", "");
                strData = strData.Replace(":", "");
                strData = strData.Replace("：", "");
                returnData = CommonFun.GetPDFDataFormat(strData, false, false);
            }
            else if (fieldName == "GMF_YHZH")
            {
                strData = CommonFun.GetRightSubString(strData, "：");
                strData = CommonFun.GetRightSubString(strData, ":");
                strData = strData.Replace("及账号：", "");
                strData = strData.Replace("账号：", "");
                strData = strData.Replace("账号 ：", "");
                strData = strData.Replace("账 号 ：", "");
                strData = strData.Replace("号：", "");
                strData = strData.Replace("号 ：", "");
                strData = strData.Replace("及账号:", "");
                strData = strData.Replace("账号:", "");
                strData = strData.Replace("账号 :", "");
                strData = strData.Replace("账 号 :", "");
                strData = strData.Replace("号:", "");
                strData = strData.Replace("号 :", "");
                strData = strData.Replace(":", "");
                strData = strData.Replace("：", "");
                returnData = CommonFun.GetPDFDataFormat(strData, false, false);
            }
            else if (fieldName == "XSF_MC")
            {
                strData = CommonFun.GetRightSubString(strData, "：");
                strData = CommonFun.GetRightSubString(strData, ":");
                strData = strData.Replace("称：", "");
                strData = strData.Replace("称 ：", "");
                strData = strData.Replace("称:", "");
                strData = strData.Replace("称 :", "");
                strData = strData.Replace(":", "");
                strData = strData.Replace("：", "");
                returnData = CommonFun.GetPDFDataFormat(strData, false, false);
            }
            else if (fieldName == "XSF_NSRSBH")
            {
                strData = CommonFun.GetRightSubString(strData, "：");
                strData = CommonFun.GetRightSubString(strData, ":");
                strData = strData.Replace("识别号：", "");
                strData = strData.Replace("别号：", "");
                strData = strData.Replace("别号 ：", "");
                strData = strData.Replace("别 号 ：", "");
                strData = strData.Replace("号：", "");
                strData = strData.Replace("号 ：", "");
                strData = strData.Replace("识别号:", "");
                strData = strData.Replace("别号:", "");
                strData = strData.Replace("别号 :", "");
                strData = strData.Replace("别 号 :", "");
                strData = strData.Replace("号:", "");
                strData = strData.Replace("号 :", "");
                strData = strData.Replace(":", "");
                strData = strData.Replace("：", "");
                returnData = CommonFun.GetPDFDataFormat(strData, false, false);
            }
            else if (fieldName == "XSF_DZDH")
            {
                strData = CommonFun.GetRightSubString(strData, "：");
                strData = CommonFun.GetRightSubString(strData, ":");
                strData = strData.Replace("、电话：", "");
                strData = strData.Replace("电 话：", "");
                strData = strData.Replace("电话：", "");
                strData = strData.Replace("电话 ：", "");
                strData = strData.Replace("电 话 ：", "");
                strData = strData.Replace("话：", "");
                strData = strData.Replace("话 ：", "");
                strData = strData.Replace("、电话:", "");
                strData = strData.Replace("电 话:", "");
                strData = strData.Replace("电话:", "");
                strData = strData.Replace("电话 :", "");
                strData = strData.Replace("电 话 :", "");
                strData = strData.Replace("话:", "");
                strData = strData.Replace("话 :", "");
                strData = strData.Replace(":", "");
                strData = strData.Replace("：", "");
                returnData = CommonFun.GetPDFDataFormat(strData, false, false);
            }
            else if (fieldName == "XSF_YHZH")
            {
                strData = CommonFun.GetRightSubString(strData, "：");
                strData = CommonFun.GetRightSubString(strData, ":");
                strData = strData.Replace("及账号：", "");
                strData = strData.Replace("账号：", "");
                strData = strData.Replace("账号 ：", "");
                strData = strData.Replace("账 号 ：", "");
                strData = strData.Replace("号：", "");
                strData = strData.Replace("号 ：", "");
                strData = strData.Replace("及账号:", "");
                strData = strData.Replace("账号:", "");
                strData = strData.Replace("账号 :", "");
                strData = strData.Replace("账 号 :", "");
                strData = strData.Replace("号:", "");
                strData = strData.Replace("号 :", "");
                strData = strData.Replace(":", "");
                strData = strData.Replace("：", "");
                returnData = CommonFun.GetPDFDataFormat(strData, false, false);
            }
            else if (fieldName == "KPR")
            {
                // Only 人 followed by a colon is stripped, and any other label characters that
                // reached the field stay in it.
                strData = strData.Replace("人：", "");
                strData = strData.Replace("人:", "");
                strData = strData.Replace("人 ：", "");
                strData = strData.Replace("人 :", "");
                strData = strData.Replace("：", "");
                strData = strData.Replace(":", "");
                returnData = CommonFun.GetPDFDataFormat(strData, false, false);
            }
            else if (fieldName == "SKR")
            {
                strData = strData.Replace("人：", "");
                strData = strData.Replace("人:", "");
                strData = strData.Replace("人 ：", "");
                strData = strData.Replace("人 :", "");
                strData = strData.Replace("：", "");
                strData = strData.Replace(":", "");
                returnData = CommonFun.GetPDFDataFormat(strData, false, false);
            }
            else if (fieldName == "FHR")
            {
                strData = strData.Replace("核：", "");
                strData = strData.Replace("核:", "");
                strData = strData.Replace("核 ：", "");
                strData = strData.Replace("核 :", "");
                strData = strData.Replace("：", "");
                strData = strData.Replace(":", "");
                returnData = CommonFun.GetPDFDataFormat(strData, false, false);
            }
            else if (fieldName == "HJJE")
            {
                returnData = CommonFun.GetHJJEFormat(CommonFun.GetPDFDataFormat(strData, false, false));
            }
            else if (fieldName == "HJSE")
            {
                returnData = CommonFun.GetHJSEFormat(CommonFun.GetPDFDataFormat(strData, false, false));
            }
            else if (fieldName == "JSHJ")
            {
                // The closing parenthesis of (小写) can land in the total. RightX is its x + width -
                // 2, and the region starts 3.6 before that, so a parenthesis 4.5 wide qualifies
                // from x - 1.1. It is stripped here.
                strData = strData.Replace("）", "");
                strData = strData.Replace(")", "");
                returnData = CommonFun.GetJSHJFormat(CommonFun.GetPDFDataFormat(strData, false, false));
            }
            else if (fieldName == "BZ")
            {
                returnData = CommonFun.GetPDFDataFormat(strData, true, false);
            }
            else if (fieldName == "JQBH")
            {
                strData = strData.Replace("机", "");
                strData = strData.Replace("器", "");
                strData = strData.Replace("编", "");
                strData = strData.Replace("号", "");
                strData = strData.Replace("：", "");
                strData = strData.Replace(":", "");
                returnData = CommonFun.GetPDFDataFormat(strData, false, false);
            }
            else if (fieldName == "FPMW")
            {
                returnData = CommonFun.GetPDFDataFormat(strData, false, false);
            }
            else if (fieldName == "JYM")
            {
                strData = strData.Replace("校", "");
                strData = strData.Replace("验", "");
                strData = strData.Replace("码", "");
                strData = strData.Replace("：", "");
                strData = strData.Replace(":", "");
                returnData = CommonFun.GetPDFDataFormat(strData, false, true);
            }

            return returnData;
        }

        /// <summary>
        /// Normalises one line-item value. Empty amount and tax become "0.00", an empty rate
        /// becomes "0", and other empty fields stay empty.
        /// </summary>
        public static string GetMXDataFormat(string fieldName, string strData)
        {
            string returnData = string.Empty;
            if (fieldName == "SPMC")
            {
                if (!string.IsNullOrEmpty(strData))
                {
                    returnData = CommonFun.GetPDFDataFormat(strData, false, false);
                }
            }
            else if (fieldName == "GGXH")
            {
                if (!string.IsNullOrEmpty(strData))
                {
                    returnData = CommonFun.GetPDFDataFormat(strData, false, false);
                }
            }
            else if (fieldName == "JLDW")
            {
                if (!string.IsNullOrEmpty(strData))
                {
                    returnData = CommonFun.GetPDFDataFormat(strData, false, false);
                }
            }
            else if (fieldName == "SL")
            {
                if (!string.IsNullOrEmpty(strData))
                {
                    returnData = CommonFun.GetNumDataFormat(CommonFun.GetPDFDataFormat(strData, false, false));
                }
            }
            else if (fieldName == "DJ")
            {
                if (!string.IsNullOrEmpty(strData))
                {
                    returnData = CommonFun.GetDJDataFormat(CommonFun.GetPDFDataFormat(strData, false, false));
                }
            }
            else if (fieldName == "JE")
            {
                // Empty amount and tax come back as 0.00, so the XML never carries an empty number
                // for them.
                if (string.IsNullOrEmpty(strData))
                {
                    returnData = "0.00";
                }
                else
                {
                    returnData = CommonFun.GetJEDataFormat(CommonFun.GetPDFDataFormat(strData, false, false));
                }
            }
            else if (fieldName == "RATE")
            {
                if (string.IsNullOrEmpty(strData))
                {
                    returnData = "0";
                }
                else
                {
                    returnData = CommonFun.GetRateDataFormat(CommonFun.GetPDFDataFormat(strData, false, false));
                }
            }
            else if (fieldName == "SE")
            {
                if (string.IsNullOrEmpty(strData))
                {
                    returnData = "0.00";
                }
                else
                {
                    returnData = CommonFun.GetSEDataFormat(CommonFun.GetPDFDataFormat(strData, false, false));
                }
            }
            else if (fieldName == "SPBM")
            {
                if (!string.IsNullOrEmpty(strData))
                {
                    returnData = CommonFun.GetSHBMDataFormat(CommonFun.GetPDFDataFormat(strData, false, false));
                }
            }
            else if (fieldName == "QYSPBM")
            {
                if (!string.IsNullOrEmpty(strData))
                {
                    returnData = CommonFun.GetSHBMDataFormat(CommonFun.GetPDFDataFormat(strData, false, false));
                }
            }
            else if (fieldName == "KCE")
            {
                // A deduction that is empty, masked with an asterisk or zero is written as empty.
                // float.Parse throws on any other text that is not a number.
                if (string.IsNullOrEmpty(strData)||strData.Contains("*")|| strData.Contains("＊")||float.Parse(strData)==0)
                {
                    returnData = "";
                }
                else
                {
                    returnData = CommonFun.GetPDFDataFormat(strData, false, false);
                }
            }

            return returnData;
        }

        /// <summary>
        /// Everything except the four classic names counts as fully digital, including an empty or
        /// unknown type.
        /// </summary>
        public bool IsSDFPLXFlag(string strFPLX)
        {
            // Example: null, an empty string and 数电普通发票 all return true.
            if (strFPLX == FPLXDZPPNAME || strFPLX == FPLXDZZPNAME || strFPLX == FPLXTYDZNAME || strFPLX == FPLXTXFTYDZNAME)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// True only for the exact toll type name.
        /// </summary>
        public bool IsTXFTYFPLXFlag(string strFPLX)
        {
            if (strFPLX == FPLXTXFTYDZNAME)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// True only for the exact general type name. The toll name contains similar text but
        /// returns false.
        /// </summary>
        public bool IsTYFPLXFlag(string strFPLX)
        {
            if (strFPLX == FPLXTYDZNAME)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Logs the header label positions when logging is on. Rate and JE are not included.
        /// </summary>
        public void WriteFPPagePosLog(FPPage fpPage)
        {
            // CommonFun.IsWriteLog gates the whole dump, so no log lines are built when logging is
            // off.
            if (!CommonFun.IsWriteLog())
            {
                return;
            }
            WriteTextPointLog("发票类型", fpPage.FPLX);
            WriteTextPointLog("特殊票种", fpPage.TSPZ);
            WriteTextPointLog("发票代码", fpPage.FPDM);
            WriteTextPointLog("发票号码", fpPage.FPHM);
            WriteTextPointLog("开票日期", fpPage.KPRQ);
            WriteTextPointLog("校验码", fpPage.JYM);
            WriteTextPointLog("机器编号", fpPage.JQBH);
            WriteTextPointLog("购方名称", fpPage.GFMC);
            WriteTextPointLog("购方税号", fpPage.GFSH);
            WriteTextPointLog("购方地址电话", fpPage.GFDZDH);
            WriteTextPointLog("购方银行账号", fpPage.GFYHZH);
            WriteTextPointLog("密文", fpPage.MW);
            WriteTextPointLog("合计金额", fpPage.HJJE);
            WriteTextPointLog("合计税额", fpPage.HJSE);
            WriteTextPointLog("价税合计", fpPage.JSHJ);
            WriteTextPointLog("销方名称", fpPage.XFMC);
            WriteTextPointLog("销方税号", fpPage.XFSH);
            WriteTextPointLog("销方地址电话", fpPage.XFDZDH);
            WriteTextPointLog("销方银行账号", fpPage.XFYHZH);
            WriteTextPointLog("备注", fpPage.BZ);
            WriteTextPointLog("收款人", fpPage.SKR);
            WriteTextPointLog("复核人", fpPage.FHR);
            WriteTextPointLog("开票人", fpPage.KPR);
        }

        public void WriteMXPagePosLog(FPPage mxPage)
        {
            if (!CommonFun.IsWriteLog())
            {
                return;
            }
            WriteTextPointLog("货物名称", mxPage.HWMC);
            WriteTextPointLog("规格型号", mxPage.GGXH);
            WriteTextPointLog("计量单位", mxPage.JLDW);
            WriteTextPointLog("数量", mxPage.SL);
            WriteTextPointLog("单价", mxPage.DJ);
            WriteTextPointLog("金额", mxPage.JE);
            WriteTextPointLog("税率", mxPage.Rate);
            WriteTextPointLog("税额", mxPage.SE);
            WriteTextPointLog("合计", mxPage.HJ);
            WriteTextPointLog("小计", mxPage.XJ);
        }

        public void WriteQDPagePosLog(QDPage qdPage)
        {
            if (!CommonFun.IsWriteLog())
            {
                return;
            }
            WriteTextPointLog("序号", qdPage.XH);
            WriteTextPointLog("货物名称", qdPage.HWMC);
            WriteTextPointLog("规格型号", qdPage.GGXH);
            WriteTextPointLog("计量单位", qdPage.JLDW);
            WriteTextPointLog("数量", qdPage.SL);
            WriteTextPointLog("单价", qdPage.DJ);
            WriteTextPointLog("金额", qdPage.JE);
            WriteTextPointLog("税率", qdPage.Rate);
            WriteTextPointLog("税额", qdPage.SE);
            WriteTextPointLog("小计", qdPage.XJ);
        }

        /// <summary>
        /// Writes one line per label with its six position values. An empty value prints as nothing
        /// after its dash.
        /// </summary>
        public void WriteTextPointLog(string fieldName,TextPoint textPoint)
        {
            System.Text.StringBuilder strbWriteStr = new System.Text.StringBuilder();
            string strWriteLog = string.Empty;
            // Example output: 字段【合计】：左边点-58.18442，上边点-269.3396，右边点-110.5379, and so on through the
            // height.
            strbWriteStr.Append("字段【"); strbWriteStr.Append(fieldName); strbWriteStr.Append("】：");
            strbWriteStr.Append("左边点-");strbWriteStr.Append(textPoint.LeftX); strbWriteStr.Append("，");
            strbWriteStr.Append("上边点-"); strbWriteStr.Append(textPoint.TopY); strbWriteStr.Append("，");
            strbWriteStr.Append("右边点-"); strbWriteStr.Append(textPoint.RightX); strbWriteStr.Append("，");
            strbWriteStr.Append("下边点-"); strbWriteStr.Append(textPoint.BottomY); strbWriteStr.Append("，");
            strbWriteStr.Append("宽度-"); strbWriteStr.Append(textPoint.Width); strbWriteStr.Append("，");
            strbWriteStr.Append("高度-"); strbWriteStr.Append(textPoint.Height);
            CommonFun.WriteLog(strbWriteStr.ToString(), true);
        }
    }
}
