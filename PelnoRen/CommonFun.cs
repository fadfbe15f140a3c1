/*
 * Static helpers for an invoice-reading tool. They fall into four groups: locating and reading
 * files inside an unpacked OFD package, normalizing field text taken from PDF or OFD invoices into
 * fixed formats, building and reading JSON by plain string work, and writing an optional debug
 * log. Folder paths are built by joining the working directory, the constants below and
 * backslashes, so they follow Windows path rules. The only mutable state is bDebugFlag, which
 * WriteLog checks on every call. Most file helpers catch every exception and return an empty or
 * partial result instead of throwing.
 */
using System;
using System.IO;
using System.Text;
using System.Xml;
using System.Diagnostics;
using System.Collections.Generic;

namespace PelnoRen
{
    /// <summary>
    /// The path constants are relative pieces. PAGE0FOLDERNAME and TPLSFOLDERNAME already contain a
    /// backslash, so each is joined as a two-level subpath below one package subfolder.
    /// </summary>
    class CommonFun
    {
        //字段常量
        //OFD格式日志文件夹名称
        public const string OFDLOGFOLDERNAME = "OfdLog";
        //OFD格式临时文件夹名称
        public const string OFDTEMPFOLDERNAME = "OfdTemp";
        //解压工具
        public const string YSTOOLEXEFILENAME = "YSTool.exe";
        //文件存储文件根目录
        public const string ATTACHSFOLDERNAME = "Attachs";
        //文件存储文件根目录下的结果文件名称
        public const string ORIINVXMLFILENAME = "original_invoice.xml";
        //数据存储文件根目录
        public const string PAGE0FOLDERNAME = @"Pages\Page_0";
        //页面及模板存储文件目录
        public const string PAGESFOLDERNAME = @"Pages";
        //模板存储文件目录
        public const string TPLSFOLDERNAME = @"Tpls\Tpl_0";
        //页面及模板XML数据文件名称
        public const string CONTENTXMLFILENAME = "Content.xml";
        //印记存储文件根目录
        public const string TAGSFOLDERNAME = "Tags";
        //印记XML数据文件名称
        public const string CUSTOMTAGXMLFILENAME = "CustomTag.xml";
        //调试文件
        public const string DEBUGDATFILENAME = "debug.dat";
        //成员变量
        //调试标识
        public static bool bDebugFlag = false;
        //成员方法
        //函数功能：获得当前工作路径
        public static string ExtractFilePath()
        {
            // Environment.CurrentDirectory is the process working directory, not necessarily the
            // executable's folder. The log folder, the temp folder, the debug marker file and the
            // unpack tool are all found relative to it, so changing the working directory at run
            // time moves all of them.
            string strFilePath = string.Empty;
            //获得当前工作路径
            strFilePath = Environment.CurrentDirectory;
            //返回文件路径
            return strFilePath;
        }

        //函数功能：判断创建目录
        public static Boolean CreateDirectoryEx(string path)
        {
            //如果路径不存在 创建目录
            if (!Directory.Exists(path))
            {
                // Directory.CreateDirectory also creates any missing parent folders. Its
                // exceptions are not caught here and pass to the caller.
                Directory.CreateDirectory(path);
            }
            // The result is true on every path that returns, so callers can't use it to detect
            // failure.
            return true;
        }
        //函数功能：清空文件夹
        public static void DeleteFolderEx(string srcPath)
        {
            // Only the contents are removed; srcPath itself stays. Subfolders are deleted
            // recursively. The try wraps the whole loop, so the first entry that fails to delete
            // ends the loop, leaves the remaining entries in place, and raises no error.
            try
            {
                //删除文件夹下的所有文件
                DirectoryInfo dir = new DirectoryInfo(srcPath);
                //返回目录中所有文件和子目录
                FileSystemInfo[] fileArray = dir.GetFileSystemInfos();
                //遍历文件对象
                foreach (FileSystemInfo item in fileArray)
                {
                    //如果对象是文件夹
                    if (item is DirectoryInfo)
                    {
                        //定义实例
                        DirectoryInfo subdir = new DirectoryInfo(item.FullName);
                        //调用删除方法
                        subdir.Delete(true);
                    }
                    else
                    {
                        //如果对象是文件直接调用删除文件方法
                        File.Delete(item.FullName);
                    }
                }
            }
            catch (Exception) { }
        }
        //函数功能：判断发票文件格式
        public static bool IsRightFileType(string filePath, ref string outType)
        {
            //返回值标识
            bool bReturn = false;
            //文件扩展名
            string strExt = string.Empty;
            // The extension is lowercased before the check, so "a.PDF" passes with outType ".pdf".
            // outType is set even when the result is false: it is empty when the path is empty or
            // the file is missing, and holds the extension otherwise, for example ".txt".
            try
            {
                //文件路径不为空且文件存在
                if (!string.IsNullOrEmpty(filePath) && File.Exists(filePath))
                {
                    //获得文件扩展名转为小写
                    strExt = Path.GetExtension(filePath).ToLower();
                    //扩展名为pdf、ofd或xml
                    if (strExt.Contains(".pdf") || strExt.Contains(".ofd")||
                        strExt.Contains(".xml"))
                    {
                        //设置返回值标识
                        bReturn = true;
                    }
                }
            }
            catch (Exception) { }
            //设置返回数据
            outType = strExt;
            //返回判断结果
            return bReturn;
        }
        //函数功能：获得返回值Json数据
        public static string GetReturnJsonData(ReturnData returnData)
        {
            // Keys are written in a fixed order. Each value passes through GetKeyValueFormat,
            // which escapes it as a JSON string.
            StringBuilder sb = new StringBuilder();
            //返回结果
            string strJson = string.Empty;
            //拼接json字符串
            sb.Append("{");
            // Each key is written exactly once, from errcode first to errmsg last. A record with
            // code "0" and no other data gives {"errcode":"0","tspz":"",...,"errmsg":""}, because
            // GetJsonFormat turns null values into empty strings.
            sb.Append(CommonFun.GetKeyValueFormat("errcode", returnData.strCode));
            sb.Append(",");
            sb.Append(CommonFun.GetKeyValueFormat("tspz", returnData.strTSPZ));
            sb.Append(",");
            sb.Append(CommonFun.GetKeyValueFormat("sdfphm", returnData.strSDFPHM));
            sb.Append(",");
            sb.Append(CommonFun.GetKeyValueFormat("fpdm", returnData.strFPDM));
            sb.Append(",");
            sb.Append(CommonFun.GetKeyValueFormat("fphm", returnData.strFPHM));
            sb.Append(",");
            sb.Append(CommonFun.GetKeyValueFormat("gfmc", returnData.strGFMC));
            sb.Append(",");
            sb.Append(CommonFun.GetKeyValueFormat("gfsh", returnData.strGFSH));
            sb.Append(",");
            sb.Append(CommonFun.GetKeyValueFormat("xfmc", returnData.strXFMC));
            sb.Append(",");
            sb.Append(CommonFun.GetKeyValueFormat("xfsh", returnData.strXFSH));
            sb.Append(",");
            sb.Append(CommonFun.GetKeyValueFormat("jqbh", returnData.strJQBH));
            sb.Append(",");
            sb.Append(CommonFun.GetKeyValueFormat("kprq", returnData.strKPRQ));
            sb.Append(",");
            // The whole invoice XML goes in as one JSON string value, so every quote, backslash
            // and line break inside it is escaped.
            sb.Append(CommonFun.GetKeyValueFormat("fpxml", returnData.strXmlData));
            sb.Append(",");
            sb.Append(CommonFun.GetKeyValueFormat("errmsg", returnData.strMsg));
            sb.Append("}");
            // The finished JSON is also passed to WriteLog, which writes it only when bDebugFlag
            // is set.
            strJson = sb.ToString();
            //写入日志文件
            WriteLog("xml数据：" + strJson);
            //返回Json结果
            return strJson;
        }
        //函数功能：按XY坐标排序比较函数
        public static int SortCompare(PDFData t1, PDFData t2)
        {
            //值为0：不交换；为-1：降序；为1：升序；
            int nCompare = 0;
            //第一个数据的纵坐标与第二个数据的纵坐标相同
            if (float.Parse(t1.YPos) - float.Parse(t2.YPos) >= -1.5 && float.Parse(t1.YPos) - float.Parse(t2.YPos) <= 1.5)
            {
                //第一个数据的横坐标大于第二个数据的横坐标
                if (float.Parse(t1.XPos) > float.Parse(t2.XPos))
                {
                    //交换
                    nCompare = 1;
                }
                else if (float.Parse(t1.XPos) < float.Parse(t2.XPos))
                {
                    //不交换
                    nCompare = -1;
                }
            }
            //第一个数据的纵坐标大于第二个数据的纵坐标
            else if (float.Parse(t1.YPos) > float.Parse(t2.YPos))
            {
                //交换
                nCompare = 1;
            }
            else if (float.Parse(t1.YPos) < float.Parse(t2.YPos))
            {
                //不交换
                nCompare = -1;
            }
            //返回比较结果
            return nCompare;
        }
        //函数功能：获得发票文件数据
        public static string GetFPFileData(string filePath)
        {
            // The file is read as UTF-8. The result is empty when the file doesn't exist or
            // reading throws, so callers can't tell a missing file from an empty one.
            string strReturn = string.Empty;
            try
            {
                //开始写入配置参数
                WriteLog("读取配置数据");
                //文件存在
                if (File.Exists(filePath))
                {
                    //定义实例
                    StreamReader sr = new StreamReader(filePath, Encoding.UTF8);
                    //读取数据
                    strReturn = sr.ReadToEnd();
                    //关闭文件
                    sr.Close();
                }
            }
            catch (Exception) { }
            //返回配置信息
            return strReturn;
        }
        //函数功能：获得发票文件数据
        public static string GetMoreFPFileData(string strOFDFolderPath)
        {
            //定义实例
            XmlDocument xmlDoc = new XmlDocument();
            //禁止解析外部实体
            xmlDoc.XmlResolver = null;
            //文件节点集合
            List<string> filePathList = new List<string>();
            //文件夹路径
            string strFolderPath = string.Empty;
            //文件路径
            string strFilePath = string.Empty;
            //Page节点
            string strPageNodeStr = string.Empty;
            // Every subfolder of the package folder is searched for Pages\<name containing
            // "Page">\Content.xml. The ofd:Layer children of all these pages are joined in order
            // into a single ofd:Page/ofd:Content/ofd:Layer wrapper, which lets multi-page content
            // be queried as one layer.
            try
            {
                //开始写入配置参数
                WriteLog("读取页面数据");
                //文件存在
                DirectoryInfo folder = new DirectoryInfo(strOFDFolderPath);
                //获得当前目录下的所有文件夹
                foreach (DirectoryInfo fillChild in folder.GetDirectories())
                {
                    //创建Page文件路径
                    strFolderPath = strOFDFolderPath;
                    // Example: for package folder C:\t\pkg and subfolder Doc_0, this gives
                    // C:\t\pkg\Doc_0\Pages.
                    strFolderPath += "\\";
                    strFolderPath += fillChild.Name;
                    strFolderPath += "\\";
                    strFolderPath += PAGESFOLDERNAME;
                    DirectoryInfo childFolder = new DirectoryInfo(strFolderPath);
                    foreach (DirectoryInfo childFillChild in childFolder.GetDirectories())
                    {
                        // The match is a substring check, so any folder whose name contains "Page"
                        // counts. Its Content.xml is only queued if it exists.
                        if (childFillChild.Name.Contains("Page"))
                        {
                            strFilePath = strFolderPath;
                            strFilePath += "\\";
                            strFilePath += childFillChild.Name;
                            strFilePath += "\\";
                            strFilePath += CONTENTXMLFILENAME;
                            if (File.Exists(strFilePath))
                            {
                                // Pages are queued in the order GetDirectories returns them. That
                                // order sets the order of their layer content in the merged
                                // string.
                                filePathList.Add(strFilePath);
                            }
                        }
                    }
                }
                //Page标签字符串
                strPageNodeStr = "<ofd:Page xmlns:ofd=\"http://www.ofdspec.org/2016\"><ofd:Content><ofd:Layer>";
                //获得文件结点集合
                for (int i = 0; i < filePathList.Count; i++)
                {
                    //读取文件数据
                    xmlDoc.LoadXml(GetFPFileData(filePathList[i]));
                    //定义命名空间管理器
                    XmlNamespaceManager ns = new XmlNamespaceManager(xmlDoc.NameTable);
                    //添加命名空间
                    ns.AddNamespace("ofd", "http://www.ofdspec.org/2016");
                    //读取节点
                    XmlNode xnode = xmlDoc.SelectSingleNode("ofd:Page/ofd:Content/ofd:Layer", ns);
                    //返回数据
                    strPageNodeStr += xnode.InnerXml;
                }
                // The closing tags are appended only after every page has loaded. An exception in
                // any page goes straight to the catch, and whatever text was built up to that
                // point is returned.
                strPageNodeStr += "</ofd:Layer></ofd:Content></ofd:Page>";
            }
            catch (Exception) { }
            //返回配置信息
            return strPageNodeStr;
        }
        //函数功能：获得OFD格式日志文件夹路径
        public static string GetOfdLogFolderPath()
        {
            //声明变量
            string strFolderPath = string.Empty;
            // The OfdLog folder is created on every call if missing, so callers always receive a
            // path that exists.
            string strExePath = string.Empty;
            //设置路径
            strExePath = CommonFun.ExtractFilePath() + "\\" + OFDLOGFOLDERNAME;
            //创建文件夹路径
            CreateDirectoryEx(strExePath);
            //设置路径
            strFolderPath = strExePath;
            //返回文件夹路径
            return strFolderPath;
        }
        //函数功能：获得OFD格式临时文件夹路径
        public static string GetOfdTempFolderPath()
        {
            //声明变量
            string strFolderPath = string.Empty;
            // Same scheme as the log folder: OfdTemp below the working directory, created if
            // absent.
            string strExePath = string.Empty;
            //设置路径
            strExePath = CommonFun.ExtractFilePath() + "\\" + OFDTEMPFOLDERNAME;
            //创建文件夹路径
            CreateDirectoryEx(strExePath);
            //设置路径
            strFolderPath = strExePath;
            //返回文件夹路径
            return strFolderPath;
        }
        //函数功能：获得OFD发票文件原用户输入XML路径
        public static string GetOFDOriginalXmlFilePath(string strOFDFolderPath)
        {
            //声明变量
            string strFilePath = string.Empty;
            string strXmlFilePath = string.Empty;
            // The search stops at the first package subfolder that holds
            // Attachs\original_invoice.xml. An empty string means none did, or the folder could
            // not be listed.
            try
            {
                //文件信息
                DirectoryInfo folder = new DirectoryInfo(strOFDFolderPath);
                //获得当前目录下的所有文件夹
                foreach (DirectoryInfo fillChild in folder.GetDirectories())
                {
                    // Example: C:\t\pkg with subfolder Doc_0 gives
                    // C:\t\pkg\Doc_0\Attachs\original_invoice.xml.
                    strXmlFilePath = strOFDFolderPath;
                    strXmlFilePath += "\\";
                    strXmlFilePath += fillChild.Name;
                    strXmlFilePath += "\\";
                    strXmlFilePath += ATTACHSFOLDERNAME;
                    strXmlFilePath += "\\";
                    strXmlFilePath += ORIINVXMLFILENAME;
                    //文件存在
                    if (File.Exists(strXmlFilePath))
                    {
                        //设置文件路径
                        strFilePath = strXmlFilePath;
                        // Only the first hit is kept. Later subfolders are not checked.
                        break;
                    }
                }
            }
            catch (Exception) { }
            //返回结果
            return strFilePath;
        }
        //函数功能：获得OFD发票文件数据XML路径
        public static string GetOFDDataXmlFilePath(string strOFDFolderPath)
        {
            //声明变量
            string strFilePath = string.Empty;
            string strXmlFilePath = string.Empty;
            // Same search as the original-XML lookup, for Pages\Page_0\Content.xml, which is the
            // first page only. GetMoreFPFileData is the one that gathers every page.
            try
            {
                //文件信息
                DirectoryInfo folder = new DirectoryInfo(strOFDFolderPath);
                //获得当前目录下的所有文件夹
                foreach (DirectoryInfo fillChild in folder.GetDirectories())
                {
                    strXmlFilePath = strOFDFolderPath;
                    strXmlFilePath += "\\";
                    strXmlFilePath += fillChild.Name;
                    strXmlFilePath += "\\";
                    strXmlFilePath += PAGE0FOLDERNAME;
                    strXmlFilePath += "\\";
                    strXmlFilePath += CONTENTXMLFILENAME;
                    //文件存在
                    if (File.Exists(strXmlFilePath))
                    {
                        //设置文件路径
                        strFilePath = strXmlFilePath;
                        break;
                    }
                }
            }
            catch (Exception) { }
            //返回结果
            return strFilePath;
        }
        //函数功能：获得OFD发票印记XML路径
        public static string GetOFDIDXmlFilePath(string strOFDFolderPath)
        {
            //声明变量
            string strFilePath = string.Empty;
            string strXmlFilePath = string.Empty;
            // Same first-match search, for Tags\CustomTag.xml in each package subfolder.
            try
            {
                //文件信息
                DirectoryInfo folder = new DirectoryInfo(strOFDFolderPath);
                //获得当前目录下的所有文件夹
                foreach (DirectoryInfo fillChild in folder.GetDirectories())
                {
                    strXmlFilePath = strOFDFolderPath;
                    strXmlFilePath += "\\";
                    strXmlFilePath += fillChild.Name;
                    strXmlFilePath += "\\";
                    strXmlFilePath += TAGSFOLDERNAME;
                    strXmlFilePath += "\\";
                    strXmlFilePath += CUSTOMTAGXMLFILENAME;
                    //文件存在
                    if (File.Exists(strXmlFilePath))
                    {
                        //设置文件路径
                        strFilePath = strXmlFilePath;
                        break;
                    }
                }
            }
            catch (Exception) { }
            //返回结果
            return strFilePath;
        }
        //函数功能：获得OFD发票文件模板数据XML路径
        public static string GetOFDTPLXmlFilePath(string strOFDFolderPath)
        {
            //声明变量
            string strFilePath = string.Empty;
            string strXmlFilePath = string.Empty;
            // Same first-match search, for Tpls\Tpl_0\Content.xml in each package subfolder.
            try
            {
                //文件信息
                DirectoryInfo folder = new DirectoryInfo(strOFDFolderPath);
                //获得当前目录下的所有文件夹
                foreach (DirectoryInfo fillChild in folder.GetDirectories())
                {
                    strXmlFilePath = strOFDFolderPath;
                    strXmlFilePath += "\\";
                    strXmlFilePath += fillChild.Name;
                    strXmlFilePath += "\\";
                    strXmlFilePath += TPLSFOLDERNAME;
                    strXmlFilePath += "\\";
                    strXmlFilePath += CONTENTXMLFILENAME;
                    //文件存在
                    if (File.Exists(strXmlFilePath))
                    {
                        //设置文件路径
                        strFilePath = strXmlFilePath;
                        break;
                    }
                }
            }
            catch (Exception) { }
            //返回结果
            return strFilePath;
        }
        //函数功能：解压文件
        public static bool UnPackFile(string rarPackPath, string unPackPath, ref string outMsg)
        {
            //声明变量
            string strExePath = string.Empty;
            string strArguments = string.Empty;
            //获取rar文件压缩参数
            strArguments = "x -y ";
            // Both paths are wrapped in quotes so spaces survive. The result reads x -y "<pack>"
            // -o"<dest>", with no space between -o and the quoted target folder.
            strArguments += "\"";
            strArguments += rarPackPath;
            strArguments += "\"";
            strArguments += " -o";
            strArguments += "\"";
            strArguments += unPackPath;
            strArguments += "\"";
            //YSTool文件路径
            strExePath = CommonFun.ExtractFilePath();
            // The tool is expected in the working directory, not looked up on the system PATH.
            strExePath += "\\";
            strExePath += YSTOOLEXEFILENAME;
            // WaitForExit has no timeout, so this call blocks until the tool ends. The tool's exit
            // code is never read, so true means only that the process started and exited.
            try
            {
                //定义Process实例
                Process myPro = new Process
                {
                    StartInfo = { FileName = strExePath, Arguments = strArguments, CreateNoWindow = true, UseShellExecute = false }
                };

                //开启外部进程
                myPro.Start();
                //无限期等待进程 proExe 退出
                myPro.WaitForExit();
            }
            catch (Exception ex)
            {
                //返回异常信息
                outMsg = ex.Message;
                // outMsg is written only on this failure path. On success it keeps whatever the
                // caller passed in.
                return false;
            }
            return true;
        }
        //函数功能：OFD数据格式化
        public static string GetOFDFormat(string strData)
        {
            // Line breaks are removed everywhere, but other inner whitespace is kept. Only the
            // ends are trimmed. A null input throws.
            strData = strData.Replace("\r", "");
            strData = strData.Replace("\n", "");
            strData = strData.Trim();
            return strData;
        }
        //函数功能：PDF字段格式化
        public static string GetPDFFieldFormat(string fieldName)
        {
            // Every space is removed, including the full-width space handled below. Field labels
            // are then compared with no spacing at all, so "购 买 方" and "购买方" match.
            fieldName = fieldName.Replace(" ", "");
            fieldName = fieldName.Replace("\r", "");
            fieldName = fieldName.Replace("\n", "");
            // Full-width parentheses and colon become ASCII, so "名称（全称）：" becomes "名称(全称):".
            fieldName = fieldName.Replace("（", "(");
            fieldName = fieldName.Replace("）", ")");
            fieldName = fieldName.Replace("　", "");
            fieldName = fieldName.Replace("：", ":");
            // These replacements map Kangxi radical characters, which some PDFs produce in
            // extracted text, to the ordinary CJK ideographs that look the same. Without them,
            // labels containing 人, 子, 金, 方, 一 or 大 would fail to match.
            fieldName = fieldName.Replace("⼈", "人");
            fieldName = fieldName.Replace("⼦", "子");
            fieldName = fieldName.Replace("⾦", "金");
            fieldName = fieldName.Replace("⽅", "方");
            fieldName = fieldName.Replace("⼀", "一");
            fieldName = fieldName.Replace("⼤", "大");
            return fieldName;
        }
        //函数功能：PDF数据格式化
        public static string GetPDFDataFormat(string strData, bool bBZFlag = false, bool bJYMFlag = false)
        {
            // Null and empty both give an empty string, so callers never receive null.
            if (string.IsNullOrEmpty(strData))
            {
                return string.Empty;
            }
            // bBZFlag set means the text is a remark, whose line breaks are kept. Every other
            // field is flattened to one line.
            if (!bBZFlag)//备注字段去换行
            {
                strData = strData.Replace("\r", "");
                strData = strData.Replace("\n", "");
            }
            // Spaces are removed only for the check code, which PDFs may print in groups. For
            // example "1234 5678 9012" becomes "123456789012".
            if (bJYMFlag)//校验码去空格
            {
                strData = strData.Replace(" ", "");
            }
            strData = strData.Trim();
            return strData;
        }
        //函数功能：截取字符串左侧字符串
        public static string GetLeftSubString(string strData,string strValue)
        {
            // Null or empty text, or an empty separator, comes back unchanged.
            if(string.IsNullOrEmpty(strData)|| string.IsNullOrEmpty(strValue))
            {
                return strData;
            }
            if (strData.IndexOf(strValue) == -1)
            {
                return strData;
            }
            // Everything before the last occurrence of strValue is kept. For example ("a-b-c",
            // "-") gives "a-b", while GetRightSubString on the same input gives "b-c".
            strData = strData.Substring(0, strData.LastIndexOf(strValue));
            return strData;
        }
        //函数功能：截取字符串右侧字符串
        public static string GetRightSubString(string strData, string strValue)
        {
            // If strValue is absent, the whole input is returned rather than an empty string.
            if (string.IsNullOrEmpty(strData) || string.IsNullOrEmpty(strValue))
            {
                return strData;
            }
            if (strData.IndexOf(strValue) == -1)
            {
                return strData;
            }
            // This takes the text from the first occurrence of strValue onward. The next line
            // drops the separator itself.
            strData = strData.Substring(strData.IndexOf(strValue), strData.Length - strData.IndexOf(strValue));
            // Example: ("12.50", ".") first gives ".50", then "50".
            strData = strData.Substring(strValue.Length, strData.Length - strValue.Length);
            return strData;
        }
        //函数功能：判断金额是否正确
        public static Boolean IsRightJEFormat(string strData)
        {
            // An amount is accepted when it is masked or has exactly two digits after its first
            // dot.
            string strTemp = string.Empty;
            if (string.IsNullOrEmpty(strData))
            {
                return false;
            }
            // A run of three asterisks, in half or full width, counts as a valid masked amount.
            if (strData.Contains("***")||strData.Contains("＊＊＊"))
            {
                return true;
            }
            // The check uses the text after the first dot. "12.50" passes, while "12.5", "12" and
            // "1.2.34" fail, the last because the text after its first dot is "2.34", which has 4
            // characters.
            if (strData.Contains(".")&&CommonFun.GetRightSubString(strData, ".").Length == 2)
            {
                return true;
            }
            return false;
        }
        //函数功能：右侧补零
        public static string AddRightZero(string strData,int nLength)
        {
            // Zeros are appended until the length reaches nLength. Longer input is returned as is,
            // not cut. A null input throws.
            string strReturn = string.Empty;
            strReturn = strData;
            while (strReturn.Length < nLength)
            {
                strReturn += "0";
            }
            return strReturn;
        }
        //函数功能：左侧补零
        public static string AddLeftZero(string strData, int nLength)
        {
            // Same as AddRightZero but prepends. For example ("7", 3) gives "007".
            string strReturn = string.Empty;
            strReturn = strData;
            while (strReturn.Length < nLength)
            {
                strReturn = "0" + strReturn;
            }
            return strReturn;
        }
        //函数功能：移除无效的0
        public static string DelInvalidZero(string strData)
        {
            // Values with no dot are returned untouched, so the zeros in "100" are kept.
            string strReturn = string.Empty;
            int nLeft = 0;
            int nRight = 0;
            strReturn = strData;
            nLeft = strReturn.IndexOf(".");
            if (nLeft == -1)
            {
                return strReturn;
            }
            nRight = strReturn.LastIndexOf("0");
            // The loop strips zeros only while a zero is the last character and sits after the
            // dot. For example "12.500" becomes "12.5", and "100.0" becomes "100." before the step
            // below.
            while (nRight != -1)
            {
                if (nRight == strReturn.Length - 1&&nRight>nLeft)
                {

                    strReturn = strReturn.Substring(0, nRight);
                    nRight = strReturn.LastIndexOf("0");
                }
                else
                {
                    nRight = -1;
                }
            }
            // A dot left at the end is removed, so "12.000" ends as "12".
            if (strReturn.IndexOf(".") == strReturn.Length - 1)
            {
                strReturn = strReturn.Substring(0, strReturn.IndexOf("."));
            }
            return strReturn;
        }

        //函数功能：发票类型格式化
        public static string GetFPLXDataFormat(string strFPLX)
        {
            // Only these two exact type names are renamed. Every other value passes through
            // unchanged.
            if (strFPLX == "通用电子发票"|| strFPLX == "通行费通用电子发票")
            {
                strFPLX = "电子普通发票";
            }
            return strFPLX;
        }

        //函数功能：获得发票种类
        public static string GetFPZTDataFormat(string strHJJE)
        {
            // The result is "1" for a negative total, for example "-100.00", and "0" for an empty,
            // zero or positive total. Text that is not a number throws from double.Parse.
            if (!string.IsNullOrEmpty(strHJJE))
            {
                double dbData = double.Parse(strHJJE);
                //金额小于0表示红字发票
                if (dbData < 0)
                {
                    return "1";
                }
            }
            return "0";
        }
        //函数功能：格式化简称
        public static string GetFLJCDataFormat(string strHWMC)
        {
            // The text between the first two asterisks is returned, but only when the name starts
            // with one. "*服务*软件费" gives "服务", while "软件*费" and "*服务" both give "".
            string strReturn = string.Empty;
            if (strHWMC.IndexOf("*") != 0)
            {
                return "";
            }
            strReturn = strHWMC.Substring(strHWMC.IndexOf("*") + 1, strHWMC.Length - strHWMC.IndexOf("*") - 1);
            if (strReturn.IndexOf("*") == -1)
            {
                return "";
            }
            strReturn = strReturn.Substring(0, strReturn.IndexOf("*"));
            return strReturn;
        }
        //函数功能：获得开票日期
        public static string GetKPRQFormat(string strKPRQ)
        {
            // Year, month and day are read by position, so after the separators are removed the
            // first eight characters must be four year digits, then two month digits, then two day
            // digits. Fewer than eight characters make Substring throw. Single-digit months or
            // days without a leading zero shift every later position.
            string strReturn = string.Empty;
            string strMonth = string.Empty;
            string strDay = string.Empty;
            //移除字符串中常见字符
            strKPRQ = strKPRQ.Replace("年", "");
            strKPRQ = strKPRQ.Replace("月", "");
            strKPRQ = strKPRQ.Replace("日", "");
            strKPRQ = strKPRQ.Replace(" ", "");
            strKPRQ = strKPRQ.Replace("-", "");
            strKPRQ = strKPRQ.Replace("\r", "");
            strKPRQ = strKPRQ.Replace("\n", "");
            strKPRQ = strKPRQ.Trim();
            //读取年月日
            strReturn = strKPRQ.Substring(0, 4);
            strMonth = strKPRQ.Substring(4, 2);
            strDay = strKPRQ.Substring(6, 2);
            //设置年月日
            strKPRQ = strReturn;
            strKPRQ += "年";
            strKPRQ += strMonth;
            strKPRQ += "月";
            strKPRQ += strDay;
            strKPRQ += "日";
            return strKPRQ;
        }
        //函数功能：数量格式化（后15位数字）
        public static string GetNumDataFormat(string strNum)
        {
            // The number is printed with 13 decimals, trailing zeros are trimmed, and the result
            // is cut to at most 15 characters. Example: "123.456789012345" gives
            // "123.4567890123450" (17 characters), then "123.456789012345" (16), then
            // "123.45678901234".
            string strReturn = string.Empty;
            if (string.IsNullOrEmpty(strNum))
            {
                return string.Empty;
            }
            strReturn = double.Parse(strNum).ToString("f13");
            strReturn = DelInvalidZero(strReturn);
            // Cutting keeps the leading characters and does not round. A second trim removes any
            // zeros the cut leaves exposed at the end.
            if (strReturn.Length > 15)
            {
                strReturn = strReturn.Substring(0, 15);
                strReturn = DelInvalidZero(strReturn);
            }
            // A zero quantity is returned as an empty string, not "0".
            if (string.IsNullOrEmpty(strReturn) || double.Parse(strReturn) == 0)
            {
                strReturn = "";
            }
            return strReturn;
        }
        //函数功能：单价格式化（后15位数字）
        public static string GetDJDataFormat(string strDJ)
        {
            // Same steps as GetNumDataFormat. For example "2" gives "2.0000000000000", then "2",
            // and "0.00" gives "".
            string strReturn = string.Empty;
            if (string.IsNullOrEmpty(strDJ))
            {
                return string.Empty;
            }
            strReturn = double.Parse(strDJ).ToString("f13");
            strReturn = DelInvalidZero(strReturn);
            if (strReturn.Length > 15)
            {
                strReturn = strReturn.Substring(0, 15);
                strReturn = DelInvalidZero(strReturn);
            }
            if (string.IsNullOrEmpty(strReturn) || double.Parse(strReturn) == 0)
            {
                strReturn = "";
            }
            return strReturn;
        }
        //函数功能：金额格式化
        public static string GetJEDataFormat(string strJE)
        {
            // Masked or empty amounts become "0.00". Everything else is rounded to two decimals,
            // so "-12.5" gives "-12.50".
            string strReturn = string.Empty;
            if (strJE.Contains("*") || strJE.Contains("＊") || string.IsNullOrEmpty(strJE))
            {
                strJE = "0";
            }
            strReturn = double.Parse(strJE).ToString("f2");

            return strReturn;
        }
        //函数功能：税率格式化
        public static string GetRateDataFormat(string strRate)
        {
            // The rate is reduced to a fraction string. Masked rates, "免税" and "不征税" are first
            // treated as "0".
            string strReturn = string.Empty;
            strReturn = strRate;
            if (strReturn.Contains("*") || strReturn.Contains("＊") || strReturn == "免税" || strReturn == "不征税" || string.IsNullOrEmpty(strRate))
            {
                strReturn = "0";
            }
            bool bPercent = strReturn.Contains("%") || strReturn.Contains("％");
            strReturn = strReturn.Replace("%", "");
            strReturn = strReturn.Replace("％", "");
            // Values written with a percent sign, in either width, or of 1 or more are read as
            // percentages, so "13%" becomes 0.13 and "0.5%" 0.005. Values already given as
            // fractions, such as "0.13", are kept.
            if (bPercent || double.Parse(strReturn) >= 1)
            {
                strReturn = (double.Parse(strReturn) * 0.01).ToString();
            }
            // 0.015 and 0.005 keep three decimals because rounding to two would turn them into
            // "0.02" and "0.01". For example "0.015" stays "0.015" and "13%" ends as "0.13".
            if (double.Parse(strReturn) == 0.015)
            {
                strReturn = "0.015";
            }
            else if (double.Parse(strReturn) == 0.005)
            {
                strReturn = "0.005";
            }
            else
            {
                strReturn = double.Parse(strReturn).ToString("f2");
            }
            // Any zero result is returned as "0", not "0.00", so a tax-free rate always comes back
            // as exactly "0".
            if (double.Parse(strReturn) == 0)
            {
                strReturn = "0";
            }
            return strReturn;
        }
        //函数功能：税额格式化
        public static string GetSEDataFormat(string strSE)
        {
            // Same rule as GetJEDataFormat: masked or empty tax gives "0.00", and other values are
            // rounded to two decimals.
            string strReturn = string.Empty;
            if (strSE.Contains("*") || strSE.Contains("＊") || string.IsNullOrEmpty(strSE))
            {
                strSE = "0";
            }
            strReturn = double.Parse(strSE).ToString("f2");
            return strReturn;
        }
        //函数功能：商品编码格式化，左侧零可忽略
        public static string GetSHBMDataFormat(string strSHBM)
        {
            // The code is kept as digits and normalized to 19 characters. Empty input, or input
            // that parses to 0 such as "000", returns an empty string.
            string strReturn = string.Empty;
            //商品编码为空独立金额型商品
            if (string.IsNullOrEmpty(strSHBM) || long.Parse(strSHBM) == 0)
            {
                return "";
            }
            // Codes longer than 19 characters keep their first 19.
            if (strSHBM.Length > 19)
            {
                strReturn = strSHBM.Substring(0, 19);
            }
            else
            {
                strReturn = strSHBM;
            }
            if (!string.IsNullOrEmpty(strReturn))
            {
                // Shorter codes get zeros on the right, so "1010101" becomes
                // "1010101000000000000". That is why leading zeros in the stored form can be
                // ignored.
                strReturn = AddRightZero(strReturn, 19);
            }
            return strReturn;
        }
        //函数功能：优惠标志格式化
        public static string GetYHBZDataFormat(string strYHBZ)
        {
            // "1", "是", "true" and "y" map to "是". The last two are compared without regard to
            // case, so "Y" and "TRUE" also match. Any other value, including "", maps to "否".
            string strReturn = string.Empty;
            strReturn = strYHBZ;
            if (strReturn == "1" || strReturn == "是" || 
                strReturn.ToLower() == "true" || strReturn.ToLower() == "y")
            {
                strReturn = "是";
            }
            else
            {
                strReturn = "否";
            }
            return strReturn;
        }
        //函数功能：优惠标志格式化
        public static string GetYHBZDataFormat(string strYHBZ, string strYHMC)
        {
            string strReturn = string.Empty;
            strReturn = strYHBZ;
            // An explicit flag wins. Only when the flag is empty does the preferential name
            // decide: "免税" or "不征税" then means "是".
            if (string.IsNullOrEmpty(strReturn))
            {
                if (strYHMC == "免税" || strYHMC == "不征税")
                {
                    strReturn = "是";
                }
            }
            strReturn = GetYHBZDataFormat(strReturn);
            return strReturn;
        }
        //函数功能：优惠名称格式化
        public static string GetYHMCDataFormat(string strRate)
        {
            // The rate text is returned only when it is "免税" or "不征税". Any other rate gives an
            // empty name.
            string strReturn = string.Empty;
            if (strRate == "免税" || strRate == "不征税")
            {
                strReturn = strRate;
            }
            return strReturn;
        }
        //函数功能：零税率标识格式化
        public static string GetLSLBZDataFormat(string strYHMC, string strRate)
        {
            // Codes: "1" for 免税, "2" for 不征税, "3" for 普通零税率 or any rate that normalizes to zero.
            // Otherwise the result is empty. Example: name "" with rate "0%" gives "3", and with
            // rate "13%" gives "".
            string strReturn = string.Empty;
            //免税
            if (strYHMC == "免税")
            {
                strReturn = "1";
            }
            else if (strYHMC == "不征税")//不征税
            {
                strReturn = "2";
            }
            //普通零税率
            else if (strYHMC == "普通零税率" || double.Parse(GetRateDataFormat(strRate)) == 0)
            {
                // The rate is run through GetRateDataFormat first, so "0%", "0.00" and a masked
                // rate all count as zero.
                strReturn = "3";
            }
            if (strReturn == "0")
            {
                strReturn = "";
            }
            return strReturn;
        }
        //函数功能：合计金额数据格式化
        public static string GetHJJEFormat(string strData)
        {
            // Empty or masked totals become "0.00". Currency signs and closing parentheses are
            // removed before the value is parsed.
            if (string.IsNullOrEmpty(strData))
            {
                return "0.00";
            }
            if (strData.Contains("*") || strData.Contains("＊"))
            {
                return "0.00";
            }
            // Both the full-width and the half-width yen sign are removed. For example "¥100.5)"
            // becomes "100.5", then "100.50".
            strData = strData.Replace("￥", "");
            strData = strData.Replace("¥", "");
            strData = strData.Replace(")", "");
            strData = strData.Replace("）", "");
            strData = strData.Trim();
            strData = double.Parse(strData).ToString("f2");
            return strData;
        }
        //函数功能：合计税额数据格式化
        public static string GetHJSEFormat(string strData)
        {
            // Same cleaning and two-decimal rounding as GetHJJEFormat, applied to the tax total.
            if (string.IsNullOrEmpty(strData))
            {
                return "0.00";
            }
            if (strData.Contains("*") || strData.Contains("＊"))
            {
                return "0.00";
            }
            strData = strData.Replace("￥", "");
            strData = strData.Replace("¥", "");
            strData = strData.Replace(")", "");
            strData = strData.Replace("）", "");
            strData = strData.Trim();
            strData = double.Parse(strData).ToString("f2");
            return strData;
        }
        //函数功能：价税合计数据格式化
        public static string GetJSHJFormat(string strData)
        {
            // Same cleaning and rounding, applied to the total including tax. An opening
            // parenthesis is not removed, so it would make the parse throw.
            if (string.IsNullOrEmpty(strData))
            {
                return "0.00";
            }
            if (strData.Contains("*") || strData.Contains("＊"))
            {
                return "0.00";
            }
            strData = strData.Replace("￥", "");
            strData = strData.Replace("¥", "");
            strData = strData.Replace(")", "");
            strData = strData.Replace("）", "");
            strData = strData.Trim();
            strData = double.Parse(strData).ToString("f2");
            return strData;
        }
        //函数功能：购方地址电话格式化
        public static string GetDZDataFormat(string strDZDH)
        {
            // A combined address-and-phone string is split at the phone number, and only the
            // address part is returned.
            string strReturn = string.Empty;
            string strTemp = string.Empty;
            if (string.IsNullOrEmpty(strDZDH))
            {
                return "";
            }
            //去除回车换行
            strDZDH = strDZDH.Replace("\r", "");
            strDZDH = strDZDH.Replace("\n", "");
            //购方地址电话数据拆分
            for (int i = strDZDH.Length - 1; i >= 0; i--)
            {
                //电话中可能出现的字符
                if (strDZDH[i] == '-' ||
                    strDZDH[i] == '转' ||
                    (strDZDH[i] >= '0' && strDZDH[i] <= '9'))
                {
                    // Characters are collected from the end for as long as each is a digit, '-' or
                    // '转'. Example: "某路1号 010-12345678" collects "010-12345678" and stops at the
                    // space.
                    strTemp = strDZDH[i].ToString() + strTemp;
                }
                else
                {
                    break;
                }
            }
            if (!string.IsNullOrEmpty(strTemp))
            {
                // The address is the text before where the collected phone first occurs, trimmed.
                // In the example this is "某路1号". With no trailing phone, the whole string is
                // returned.
                strReturn = strDZDH.Substring(0, strDZDH.IndexOf(strTemp));
            }
            else
            {
                strReturn = strDZDH;
            }
            strReturn = strReturn.Trim();
            return strReturn;
        }
        //函数功能：购方地址电话格式化
        public static string GetDHDataFormat(string strDZDH)
        {
            // Same backwards scan as GetDZDataFormat, but only the trailing phone part is
            // returned. "某路1号 010-12345678" gives "010-12345678", and text with no trailing phone
            // gives "".
            string strReturn = string.Empty;
            string strTemp = string.Empty;
            if (string.IsNullOrEmpty(strDZDH))
            {
                return "";
            }
            //去除回车换行
            strDZDH = strDZDH.Replace("\r", "");
            strDZDH = strDZDH.Replace("\n", "");
            //购方地址电话数据拆分
            for (int i = strDZDH.Length - 1; i >= 0; i--)
            {
                //电话中可能出现的字符
                if (strDZDH[i] == '-' ||
                    strDZDH[i] == '转' ||
                    (strDZDH[i] >= '0' && strDZDH[i] <= '9'))
                {
                    strTemp = strDZDH[i].ToString() + strTemp;
                }
                else
                {
                    break;
                }
            }
            return strTemp.Trim();
        }
        //函数功能：购方银行账号格式化
        public static string GetYHDataFormat(string strYHZH)
        {
            // A combined bank-and-account string is split at the account number, and only the bank
            // name part is returned.
            string strReturn = string.Empty;
            string strTemp = string.Empty;
            if (string.IsNullOrEmpty(strYHZH))
            {
                return "";
            }
            //去除回车换行
            strYHZH = strYHZH.Replace("\r", "");
            strYHZH = strYHZH.Replace("\n", "");
            //购方银行账号数据拆分
            for (int i = strYHZH.Length - 1; i >= 0; i--)
            {
                // Only ASCII digits count as account characters, so a trailing account with spaces
                // or dashes inside stops at the last gap. For example "某银行 6222 0001" collects
                // only "0001".
                if (strYHZH[i] >= '0' && strYHZH[i] <= '9')
                {
                    strTemp = strYHZH[i].ToString() + strTemp;
                }
                else
                {
                    break;
                }
            }
            if (!string.IsNullOrEmpty(strTemp))
            {
                // The bank name is the text before where the trailing digits first occur, trimmed.
                // With no trailing digits the whole string is returned.
                strReturn = strYHZH.Substring(0, strYHZH.IndexOf(strTemp));
            }
            else
            {
                strReturn = strYHZH;
            }
            strReturn = strReturn.Trim();
            return strReturn;
        }
        //函数功能：购方银行账号格式化
        public static string GetZHDataFormat(string strYHZH)
        {
            // Same backwards digit scan as GetYHDataFormat, but only the trailing digits are
            // returned. "某银行 62220001" gives "62220001".
            string strReturn = string.Empty;
            string strTemp = string.Empty;
            if (string.IsNullOrEmpty(strYHZH))
            {
                return "";
            }
            //去除回车换行
            strYHZH = strYHZH.Replace("\r", "");
            strYHZH = strYHZH.Replace("\n", "");
            //购方银行账号数据拆分
            for (int i = strYHZH.Length - 1; i >= 0; i--)
            {
                if (strYHZH[i] >= '0' && strYHZH[i] <= '9')
                {
                    strTemp = strYHZH[i].ToString() + strTemp;
                }
                else
                {
                    break;
                }
            }
            strReturn = strTemp.Replace(" ", "").Trim();
            return strReturn;
        }
        //函数功能：日期格式化
        public static string GetRQDataFormat(string strTime)
        {
            // The timestamp string is turned into a count of 100-nanosecond ticks by padding it
            // with zeros on the right to 17 digits. A 13-digit millisecond value gains 4 zeros,
            // which is milliseconds times 10,000. A 10-digit second value gains 7 zeros, which is
            // seconds times 10,000,000. Both give the correct ticks.
            string strReturn = string.Empty;
            //获取系统当前时区
            System.DateTime dateStart = System.TimeZone.CurrentTimeZone.ToLocalTime(new System.DateTime(1970, 1, 1));
            //时间戳毫秒补0
            long lLong = long.Parse(CommonFun.AddRightZero(strTime, 17));
            // The ticks are added to 1970-01-01 after it passes through the current time zone's
            // ToLocalTime. Only the date is formatted, as year 年 month 月 day 日.
            System.TimeSpan toNow = new System.TimeSpan(lLong);
            //获得当天的日期
            strReturn = dateStart.Add(toNow).ToString("yyyy年MM月dd日");
            return strReturn;
        }
        //函数功能：返回Json数据格式化
        public static string GetJsonFormat(string strData)
        {
            // Null is treated as empty, so the result is never null.
            if (string.IsNullOrEmpty(strData))
            {
                strData = "";
            }
            // Backslashes, double quotes and control characters are escaped, so the value is a
            // valid JSON string.
            strData = strData.Replace("\\", "\\\\");
            strData = strData.Replace("\"", "\\\"");
            strData = System.Text.RegularExpressions.Regex.Replace(strData, "[\\x00-\\x1f]", m => "\\u" + ((int)m.Value[0]).ToString("x4"));
            return strData;
        }
        //函数功能：获得返回Json字符串
        public static string GetKeyValueFormat(string strKey, string strData)
        {
            // Only the value is escaped. The key is written as given, so keys must not contain
            // quotes or backslashes. ("errcode", "0") gives "errcode":"0".
            string strJson = string.Empty;
            strJson = "\"" + strKey;
            strJson += "\":\"";
            strJson += GetJsonFormat(strData);
            strJson += "\"";
            return strJson;
        }
        //函数功能：获得返回值Json格式中数组、对象、字符串中的数据
        //key值获取对象括号内数据
        public static string GetJsonDataFormat(string strData, string strKey)
        {
            // This does not parse JSON. It finds the first text match of "key": followed by [, {,
            // a quote or anything else, in that order of preference, and returns the raw text up
            // to the matching end marker. Missing input or a missing key gives an empty string.
            string strTemp = string.Empty;
            string strValue = string.Empty;
            //字符串为空返回
            if (string.IsNullOrEmpty(strData)|| string.IsNullOrEmpty(strKey))
            {
                return string.Empty;
            }
            //处理键值为数组类型字段
            strValue = "\"";
            strValue += strKey;
            strValue += "\":[";
            // For an array, the text up to the first "]" is returned without the brackets. A
            // nested array is therefore cut at its own closing bracket.
            if (strData.IndexOf(strValue) != -1)
            {
                strTemp = strData.Substring(strData.IndexOf(strValue)+strValue.Length);
                strTemp = strTemp.Substring(0, strTemp.IndexOf("]"));
            }
            //处理键值为对象类型字段
            else if (strData.IndexOf("\"" + strKey + "\":{") != -1)
            {
                strValue = "\"";
                strValue += strKey;
                strValue += "\":{";
                if (strData.IndexOf(strValue) != -1)
                {
                    strTemp = strData.Substring(strData.IndexOf(strValue) + strValue.Length);
                    // For an object, the text up to the first "}" is returned. The inner text of a
                    // nested object ends its outer one early.
                    strTemp = strTemp.Substring(0, strTemp.IndexOf("}"));
                }
            }
            //处理键值为字符串类型字段
            else if(strData.IndexOf("\"" + strKey + "\":\"") != -1)
            {
                strValue = "\"";
                strValue += strKey;
                strValue += "\":\"";
                if (strData.IndexOf(strValue) != -1)
                {
                    strTemp = strData.Substring(strData.IndexOf(strValue) + strValue.Length);
                    // For a string, the text up to the next double quote is returned. An escaped
                    // quote inside the value ends it there.
                    strTemp = strTemp.Substring(0, strTemp.IndexOf("\""));
                }
            }
            //处理键值为字符串(数字采用此方式)类型字段
            else
            {
                strValue = "\"";
                strValue += strKey;
                strValue += "\":";
                if (strData.IndexOf(strValue) != -1)
                {
                    strTemp = strData.Substring(strData.IndexOf(strValue) + strValue.Length);
                    // For a bare value such as a number, the text runs to the next ,\" or else to
                    // "}". For example {"a":12,"b":"x"} with key a gives "12", and {"a":12} also
                    // gives "12".
                    if (strTemp.IndexOf(",\"") != -1)
                    {
                        strTemp = strTemp.Substring(0, strTemp.IndexOf(",\""));
                    }
                    else if (strTemp.IndexOf("}") != -1)
                    {
                        strTemp = strTemp.Substring(0, strTemp.IndexOf("}"));
                    }
                }
            }
            //返回数据
            return strTemp;
        }

        //函数功能：获得当前年
        public static string GetCurYear()
        {
            string strValue = string.Empty; 
            // This reads the local clock on each call. The year, month and day helpers each take
            // their own reading.
            strValue = DateTime.Now.ToString("yyyy");
            return strValue;
        }

        //函数功能：获得当前月
        public static string GetCurMonth()
        {
            string strValue = string.Empty;
            // The month has two digits with a leading zero, from "01" to "12".
            strValue = DateTime.Now.ToString("MM");
            return strValue;
        }
        //函数功能：获得当前日
        public static string GetCurDay()
        {
            string strValue = string.Empty;
            // The day of the month has two digits with a leading zero.
            strValue = DateTime.Now.ToString("dd");
            return strValue;
        }
        //函数功能：判断是否写入日志
        public static bool IsWriteLog()
        {
            // The result depends only on whether debug.dat exists in the working directory. Its
            // contents are never read.
            string strFilePath = string.Empty;
            strFilePath = CommonFun.ExtractFilePath() + "\\" + DEBUGDATFILENAME;
            if (File.Exists(strFilePath))
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        //函数功能：写入日志
        public static void WriteLog(string strMsg, bool bTimeFlag = true)
        {
            string strFolderPath = string.Empty;
            string strInput = string.Empty;
            // Nothing is written unless bDebugFlag is true. This method never reads IsWriteLog
            // itself.
            if (!bDebugFlag)
            {
                return;
            }
            try
            {
                // The log lives at OfdLog\<year>\<year><month><day>.log below the working
                // directory. The year folder is created here, and the OfdLog folder by
                // GetOfdLogFolderPath.
                strFolderPath = CommonFun.GetOfdLogFolderPath() + "\\";
                //获得当前时间文件夹
                strFolderPath += CommonFun.GetCurYear();
                CommonFun.CreateDirectoryEx(strFolderPath);
                strFolderPath += "\\";
                //获得当前时间文件夹
                strFolderPath += CommonFun.GetCurYear();
                strFolderPath += CommonFun.GetCurMonth();
                strFolderPath += CommonFun.GetCurDay();
                strFolderPath += ".log";
                //定义实例
                FileInfo fileInfo = new FileInfo(strFolderPath);
                // The whole existing log is read into memory first, because the file is recreated
                // below. Each call therefore reads and rewrites the entire file for the day.
                if (File.Exists(strFolderPath))
                {
                    //定义文件流实例
                    //当文件存在时允许写入和读取
                    FileStream fileStream = new FileStream(strFolderPath, System.IO.FileMode.Open, FileAccess.ReadWrite, FileShare.ReadWrite);
                    //定义读取流
                    StreamReader streamReader = new StreamReader(fileStream);
                    //串行化数据
                    strInput = streamReader.ReadToEnd();
                    //关闭文件
                    streamReader.Close();
                    //关闭文件
                    fileStream.Close();
                }
                //定义文件流
                FileStream fileStream1 = new FileStream(strFolderPath, System.IO.FileMode.Create, FileAccess.ReadWrite, FileShare.ReadWrite);
                //定义写入流实例
                StreamWriter streamWriter = new StreamWriter(fileStream1);
                // The old contents are written back as one line, so each call adds a line break
                // after them. When the file did not exist, this writes an empty first line.
                streamWriter.WriteLine(strInput);
                // With bTimeFlag the message is prefixed with the current time and a colon.
                // Without it, the message is written as is.
                if (bTimeFlag)
                {
                    //串行化数据
                    strInput = DateTime.Now.ToString("yyyy-MM-dd hh:mm:ss");
                    strInput += ":";
                    strInput += strMsg;
                }
                else
                {
                    strInput = strMsg;
                }
                streamWriter.WriteLine(strInput);
                //关闭文件
                streamWriter.Close();
                //关闭文件
                fileStream1.Close();
            }
            catch (Exception) { }
        }
    }
}
