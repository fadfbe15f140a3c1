/*
 * Posts a parameter string to a URL and turns the reply into a compact JSON string. The code
 * removes every space from the reply and reads its retcode and retmsg through
 * CommonFun.GetJsonDataFormat. Any retcode other than "0" yields an object with only errcode and
 * errmsg. On success, bill_record supplies bill_code, bill_num, time and three amount keys, and
 * each amount is scaled from cents to two-decimal text. Every path, exceptions included, sets
 * outJsonData and logs it; the method returns true only on success.
 */
using System;
using System.Linq;
using System.Text;
using org.apache.pdfbox.pdmodel.font;
using System.Xml.Serialization;
using System.IO;
using System.Xml.Schema;
using System.Net;

namespace PelnoRen
{
    class UrlFun
    {

   
        /// <summary>
        /// jsonParam is sent unchanged as the UTF-8 request body. Nothing here URL-encodes it, so
        /// the caller must supply it in its final form.
        /// </summary>
        public bool AnalysisUrlData(string strUrl, string jsonParam,ref string outJsonData)
        {
            StringBuilder strBuilder = new StringBuilder();
            string strResult = string.Empty;
            string errCode = string.Empty;
            string errMsg = string.Empty;
            string fpdm = string.Empty;
            string fphm = string.Empty;
            string kprq = string.Empty;
            string hjje = string.Empty;
            string hjse = string.Empty;
            string jshj = string.Empty;  
            try
            {
                // A malformed URL throws here, and a non-success HTTP status makes GetResponse
                // throw WebException. Both cases end in the catch, which reports errcode "-1" with
                // the exception message.
                HttpWebRequest httpReq = (HttpWebRequest)WebRequest.Create(strUrl);
                //请求方法
                httpReq.Method = "POST";
                //发送POST数据必须设置
                httpReq.ContentType = "application/x-www-form-urlencoded";
                //将参数字符串转化为字节
                byte[] postData = Encoding.UTF8.GetBytes(jsonParam);
                //设置请求的长度
                httpReq.ContentLength = postData.Length;
                //声明一个Stream类型
                Stream newStream = httpReq.GetRequestStream();
                //将请求数据写入流中
                newStream.Write(postData, 0, postData.Length);
                //关闭请求中的流对象
                newStream.Close();
                // The response and reader are closed on every path, a failed read included.
                using (HttpWebResponse httpResp = (HttpWebResponse)httpReq.GetResponse())
                using (StreamReader reader = new StreamReader(httpResp.GetResponseStream()))
                {
                    strResult = reader.ReadToEnd();
                }
                // Removing every space simplifies the key lookups but also strips spaces inside
                // values, e.g. a retmsg of "bad request" becomes "badrequest".
                strResult = strResult.Replace(" ", "");
                strResult = strResult.Trim();
                errCode = CommonFun.GetJsonDataFormat(strResult, "retcode");
                errMsg = CommonFun.GetJsonDataFormat(strResult, "retmsg");
                // An empty body, a missing retcode, or a retcode other than "0" all take this
                // branch. For example, retcode "2" with no retmsg gives errcode "2" with the
                // default QR-code parse-failure message.
                if (string.IsNullOrEmpty(strResult) || string.IsNullOrEmpty(errCode) || errCode != "0")
                {
                    if (string.IsNullOrEmpty(errCode))
                    {
                        errCode = "-1";
                    }
                    if (string.IsNullOrEmpty(errMsg))
                    {
                        errMsg = "解析二维码失败";
                    }
                    strBuilder.Append("{");
                    strBuilder.Append(CommonFun.GetKeyValueFormat("errcode", errCode));
                    strBuilder.Append(",");
                    strBuilder.Append(CommonFun.GetKeyValueFormat("errmsg", errMsg));
                    strBuilder.Append("}");
                    outJsonData = strBuilder.ToString();

                    CommonFun.WriteLog("json数据：" + outJsonData,true);
                    return false;
                }
                
                // Fields are looked up inside the bill_record text rather than the whole reply.
                // The time value goes through CommonFun.GetRQDataFormat before output.
                string billRecord = CommonFun.GetJsonDataFormat(strResult, "bill_record");
                 fpdm = CommonFun.GetJsonDataFormat(billRecord, "bill_code");
                 fphm = CommonFun.GetJsonDataFormat(billRecord, "bill_num");
                 kprq = CommonFun.GetRQDataFormat(CommonFun.GetJsonDataFormat(billRecord, "time"));
                 hjje = CommonFun.GetJsonDataFormat(billRecord, "amount");
                if (!string.IsNullOrEmpty(hjje))
                {
                    // The service sends amounts in cents: "12345" becomes "123.45". A non-numeric
                    // amount throws and the catch returns -1.
                    hjje = (double.Parse(hjje) * 0.01).ToString("f2");
                }
                 hjse = CommonFun.GetJsonDataFormat(billRecord, "tax_amount");
                if (!string.IsNullOrEmpty(hjse))
                {
                    // Uses the same cents conversion as hjje, e.g. "5" becomes "0.05". The "f2"
                    // format rounds, so "12345.6" gives "123.46". double.Parse relies on the
                    // invariant culture that Program sets, so "." is the decimal separator.
                    hjse = (double.Parse(hjse) * 0.01).ToString("f2");
                }
                jshj = CommonFun.GetJsonDataFormat(billRecord, "total_amount");
                if (!string.IsNullOrEmpty(jshj))
                {
                    jshj = (double.Parse(jshj) * 0.01).ToString("f2");
                }
                // A success reply carries errcode "0" and errmsg "SUCCESS". An amount missing from
                // the reply is written unconverted rather than as 0.00.
                strBuilder.Append("{");
                strBuilder.Append(CommonFun.GetKeyValueFormat("errcode", "0"));
                strBuilder.Append(",");
                strBuilder.Append(CommonFun.GetKeyValueFormat("fpdm", fpdm));
                strBuilder.Append(",");
                strBuilder.Append(CommonFun.GetKeyValueFormat("fphm", fphm));
                strBuilder.Append(",");
                strBuilder.Append(CommonFun.GetKeyValueFormat("kprq", kprq));
                strBuilder.Append(",");
                strBuilder.Append(CommonFun.GetKeyValueFormat("hjje",hjje));
                strBuilder.Append(",");
                strBuilder.Append(CommonFun.GetKeyValueFormat("hjse", hjse));
                strBuilder.Append(",");
                strBuilder.Append(CommonFun.GetKeyValueFormat("jshj", jshj));
                strBuilder.Append(",");
                strBuilder.Append(CommonFun.GetKeyValueFormat("errmsg", "SUCCESS"));
                strBuilder.Append("}");
                outJsonData = strBuilder.ToString();
                CommonFun.WriteLog("json数据：" + outJsonData,true);
            }
            catch (Exception ex)
            {
                // Covers failures of the request, the amount parsing and the helper calls, and
                // reports them with errcode "-1" and the exception text.
                strBuilder.Append("{");
                strBuilder.Append(CommonFun.GetKeyValueFormat("errcode", "-1"));
                strBuilder.Append(",");
                strBuilder.Append(CommonFun.GetKeyValueFormat("errmsg", ex.Message));
                strBuilder.Append("}");
                outJsonData = strBuilder.ToString();
                CommonFun.WriteLog("json数据：" + outJsonData,true);
                return false;
            }
            return true;
        }

    }
}
