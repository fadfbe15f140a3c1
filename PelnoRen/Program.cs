/*
 * Holds the public entry points. GetFPDataInfo checks a file path, hands the file to the OFD, XML
 * or PDF analyser chosen by its name, and serialises the ReturnData that analyser fills into JSON.
 * GetUrlDataInfo passes a URL and a parameter string to UrlFun and returns the JSON it writes.
 * Both refresh the debug-log flag through InitLog and switch the calling thread to the invariant
 * culture, which stays set on that thread after they return. Two Base64 helpers convert between
 * UTF-8 text and Base64.
 */
using System;
using System.Linq;
using System.Text;
using System.Xml.Serialization;

namespace PelnoRen
{
    public class Program
    {
         public string GetFPDataInfo(string filePath)
        {
            string fileName = string.Empty;
            string jsonData = string.Empty;

            PDFFun pdfFun = new PDFFun();
            OFDFun ofdFun = new OFDFun();
            XMLFun xmlFun = new XMLFun();
            ReturnData returnData = new ReturnData();
            InitLog();
            // The parsers read and write numbers with "." decimals, whatever the machine's culture.
            System.Threading.Thread.CurrentThread.CurrentCulture = System.Globalization.CultureInfo.InvariantCulture;
            // Each early return sets only strCode to "1" and strMsg; every other ReturnData field
            // stays null.
            if (string.IsNullOrEmpty(filePath))
            {
                returnData.strCode = "1";
                returnData.strMsg = "文件路径不正确";
                jsonData = CommonFun.GetReturnJsonData(returnData);
                return jsonData;
            }

            if (!System.IO.File.Exists(filePath))
            {
                returnData.strCode = "1";
                returnData.strMsg = "文件路径不正确";
                jsonData = CommonFun.GetReturnJsonData(returnData);
                return jsonData;
            }

            // IsRightFileType fills fileName through ref, and the dispatch below depends on that
            // value.
            if (!CommonFun.IsRightFileType(filePath, ref fileName))
                {
                    returnData.strCode = "1";
                    returnData.strMsg = "文件格式不正确";
                    jsonData = CommonFun.GetReturnJsonData(returnData);
                    return jsonData;
                }
            // This is a substring test, so a name containing ".ofd" anywhere goes to the OFD
            // analyser. Anything that is neither OFD nor XML goes to the PDF analyser.
            if (fileName.ToLower().Contains(".ofd"))
                {
                    ofdFun.AnalysisOFDFileData(filePath, ref returnData);
                }
                else if (fileName.ToLower().Contains(".xml"))
                {
                    xmlFun.AnalysisXMLFileData(filePath, ref returnData);
                }
                else
                {
                    pdfFun.AnalysisPDFFileData(filePath, ref returnData);
                }
           jsonData = CommonFun.GetReturnJsonData(returnData);
           return jsonData;
        }
        public string GetUrlDataInfo(string url, string param)
        {
            string jsonData = string.Empty;
            UrlFun urlFun = new UrlFun();
            InitLog();
            System.Threading.Thread.CurrentThread.CurrentCulture = System.Globalization.CultureInfo.InvariantCulture;
            // The bool result is not read. Success or failure reaches the caller only through the
            // errcode inside jsonData.
            urlFun.AnalysisUrlData(url, param, ref jsonData);
            return jsonData;
        }

        /// <summary>
        /// Invalid Base64 or a null argument throws inside the try, and the method then returns an
        /// empty string. The encoding helper below behaves the same way for null.
        /// </summary>
        public string OperateToolDecodeBase64(string strData)
        {
            string outString = string.Empty;

            try
            {
                outString = Encoding.UTF8.GetString(Convert.FromBase64String(strData));
            }
            catch(Exception)
            {

            }
            return outString;

        }
        public string OperateToolEncryptBase64(string strData)
        {
            string outString = string.Empty;

            try
            {
                outString = Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(strData));
            }
            catch (Exception)
            {

            }
            return outString;

        }

        public  void InitLog()
        {
            if (CommonFun.IsWriteLog())
            {
                CommonFun.bDebugFlag = true;
            }
            else
            {
                CommonFun.bDebugFlag = false;
            }
        }
    }
}
