/*
 * Builds invoice files in the temp folder and passes each path to Program.GetFPDataInfo, then
 * checks the JSON answer's fields and the item XML carried in its fpxml string. The files are PDFs
 * drawn with PdfPig, OFD zip archives in two layouts, and a plain XML e-invoice. URL lookups go
 * through GetUrlDataInfo against a one-shot loopback HttpListener, which also records the body
 * that was posted to it. ProgramTests.Json parses every answer into a dictionary.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using UglyToad.PdfPig.Core;
using UglyToad.PdfPig.Writer;
using Xunit;

namespace PelnoRen.Tests
{
    // Each job goes through PelnoRen.Program, run from the folder that holds YSTool.exe.
    public class InvoiceJobTests
    {
        /// <summary>
        /// xUnit creates a new instance for every test, so this runs before each test and gives
        /// every job the same working directory, whatever directory the runner started in.
        /// </summary>
        public InvoiceJobTests()
        {
            Environment.CurrentDirectory = AppDomain.CurrentDomain.BaseDirectory;
        }

        static string TempFile(string extension)
        {
            // A GUID in "N" format is 32 hex digits with no dashes, so repeated or parallel tests
            // never share a file name.
            return Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + extension);
        }

        // Writes one page for each list of texts, each text at its x and its distance from the page top.
        static string WritePdf(double width, double height, params (string, double, double)[][] pages)
        {
            var builder = new PdfDocumentBuilder();
            // The CJK TrueType font is read from disk and embedded, so these tests need that font
            // file to be installed. The Standard 14 Helvetica font is used for ASCII text and is
            // not embedded.
            var cjk = builder.AddTrueTypeFont(File.ReadAllBytes("/usr/share/fonts/truetype/arphic-gbsn00lp/gbsn00lp.ttf"));
            var latin = builder.AddStandard14Font(UglyToad.PdfPig.Fonts.Standard14Fonts.Standard14Font.Helvetica);
            // Each inner array of the params becomes one page, in order, so page order in the PDF
            // matches argument order.
            foreach (var texts in pages)
            {
                var page = builder.AddPage(width, height);
                // Positions are given from the page top, but PDF y grows upward from the bottom;
                // the AddText call below converts with height - top. For example, top 40 on a
                // 396-high page gives a baseline at y 356.
                foreach (var (s, left, top) in texts)
                {
                    double x = left;
                    // Splits the string into runs that are all ASCII or all non-ASCII, so each run
                    // can use a font that has its glyphs. The inner loop sets j, and j becomes the
                    // next i. For example, "￥100.00" splits into "￥" in the CJK font and "100.00"
                    // in Helvetica.
                    for (int i = 0, j; i < s.Length; i = j)
                    {
                        bool ascii = s[i] < 128;
                        for (j = i; j < s.Length && (s[j] < 128) == ascii; j++) { }
                        var letters = page.AddText(s.Substring(i, j - i), 9, new PdfPoint(x, height - top), ascii ? latin : cjk);
                        // The next run starts where this run's last glyph ended, so the pieces sit
                        // on one baseline and read as one continuous string.
                        x = letters[letters.Count - 1].EndBaseLine.X;
                    }
                }
            }
            string path = TempFile(".pdf");
            // Build returns the finished PDF as bytes, which are written out whole.
            File.WriteAllBytes(path, builder.Build());
            return path;
        }

        // The header and item columns of a fully digital (数电) invoice page, laid out as the printed form is.
        static readonly (string, double, double)[] DigitalHeader =
        {
            ("电子发票（普通发票）", 250, 40), ("发票号码：24110000000000000001", 480, 40), ("开票日期：2024年01月02日", 480, 55),
            ("名称：北京测试科技有限公司", 40, 90), ("统一社会信用代码/纳税人识别号：91110000000000001A", 40, 110),
            ("名称：上海销售有限公司", 360, 90), ("统一社会信用代码/纳税人识别号：91310000000000002B", 360, 110),
        };
        /// <summary>
        /// The item rows in the tests sit at top 160, just below these headings at 140. Their x
        /// positions line up with the heading over them, for example the amount 100.00 at 440 under
        /// 金额.
        /// </summary>
        static readonly (string, double, double)[] DigitalColumns =
        {
            ("项目名称", 60, 140), ("规格型号", 170, 140), ("单位", 230, 140), ("数量", 280, 140), ("单价", 350, 140), ("金额", 440, 140), ("税率/征收率", 500, 140), ("税额", 600, 140),
        };

        static (string, double, double)[] Concat(params (string, double, double)[][] parts)
        {
            // Flattens several text lists into one page's list, keeping their order.
            return parts.SelectMany(part => part).ToArray();
        }

        // A one-page fully digital invoice.
        static string WriteDigitalPdfInvoice()
        {
            // This is a single 684×396 page. The totals row is at 260 and the amount in words and
            // figures is at 280. The note label is split into 备 at 310 and 注 at 330, with the
            // deduction text drawn between them at 320.
            return WritePdf(684, 396, Concat(DigitalHeader, DigitalColumns, new (string, double, double)[]
            {
                ("*信息技术服务*技术服务费", 40, 160), ("次", 230, 160), ("1", 285, 160), ("100", 350, 160), ("100.00", 440, 160), ("6%", 510, 160), ("6.00", 600, 160),
                ("合", 60, 260), ("计", 110, 260), ("￥100.00", 440, 260), ("￥6.00", 600, 260),
                ("价税合计（大写）壹佰零陆圆整", 40, 280), ("（小写）￥106.00", 450, 280),
                ("备", 40, 310), ("注", 40, 330), ("差额征税：1000元", 60, 320), ("开票人：张三", 40, 370),
            }));
        }

        [Fact]
        public void ReadsADigitalPdfInvoice()
        {
            // GetFPDataInfo returns JSON text. Json turns it into a dictionary keyed by field
            // name.
            var json = ProgramTests.Json(new Program().GetFPDataInfo(WriteDigitalPdfInvoice()));

            Assert.Equal("0", json["errcode"]);
            Assert.Equal("成功", json["errmsg"]);
            // sdfphm gets the 20 digits that follow 发票号码：, without the label.
            Assert.Equal("24110000000000000001", json["sdfphm"]);
            // The name and tax number at x 40 are expected in gfmc and gfsh; those at x 360 are
            // expected in xfmc and xfsh.
            Assert.Equal("北京测试科技有限公司", json["gfmc"]);
            Assert.Equal("91110000000000001A", json["gfsh"]);
            Assert.Equal("上海销售有限公司", json["xfmc"]);
            Assert.Equal("91310000000000002B", json["xfsh"]);
            Assert.Equal("2024年01月02日", json["kprq"]);
            string fpxml = (string)json["fpxml"];
            Assert.Contains("<SPMC>*信息技术服务*技术服务费</SPMC>", fpxml);
            Assert.Contains("<JE>100.00</JE>", fpxml);
            Assert.Contains("<SE>6.00</SE>", fpxml);
            // JSHJ is taken from the （小写） figure, with the ￥ sign left out.
            Assert.Contains("<JSHJ>106.00</JSHJ>", fpxml);
            // KCE comes from the note text 差额征税：1000元, where the whole number 1000 is written with
            // two decimals.
            Assert.Contains("<KCE>1000.00</KCE>", fpxml);
        }

        [Fact]
        public void ReadsAMultiPageFreightInvoiceWhoseRowContinuesOnTheNextPage()
        {
            // The item name runs on past page 1 and the last page has no item table.
            string path = WritePdf(684, 396,
                Concat(DigitalHeader, DigitalColumns, new (string, double, double)[]
                {
                    ("*运输服务*国内道路货物运", 40, 160), ("次", 230, 160), ("1", 285, 160), ("100", 350, 160), ("100.00", 440, 160), ("9%", 510, 160), ("9.00", 600, 160),
                    ("合", 60, 260), ("计", 110, 260), ("￥100.00", 440, 260), ("￥9.00", 600, 260), ("货物运输服务", 40, 300),
                }),
                Concat(DigitalHeader, DigitalColumns, new (string, double, double)[] { ("输服务", 40, 160) }),
                Concat(DigitalHeader, new (string, double, double)[] { ("价税合计（大写）壹佰零玖圆整", 40, 280), ("（小写）￥109.00", 450, 280), ("开票人：张三", 40, 370) }));

            var json = ProgramTests.Json(new Program().GetFPDataInfo(path));

            Assert.Equal("0", json["errcode"]);
            string fpxml = (string)json["fpxml"];
            Assert.Contains("<SPMC>*运输服务*国内道路货物运输服务</SPMC>", fpxml);
            Assert.Contains("<JE>100.00</JE>", fpxml);
        }

        [Fact]
        public void ReadsAClassicInvoiceWithListPages()
        {
            // This is an A4-sized classic invoice (595×842). Page 1 has a single summary row,
            // (详见销货清单), and the real rows are on list pages whose table adds a 序号 column. The last
            // list page holds only the 总计 line, with no rows.
            string path = WritePdf(595, 842,
                new (string, double, double)[]
                {
                    ("增值税电子普通发票", 250, 30), ("发票代码:", 417, 28), ("011001900111", 462, 28), ("发票号码:", 417, 44), ("12345678", 462, 44),
                    ("项目名称", 68, 160), ("规格型号", 179, 160), ("单位", 241, 160), ("数量", 285, 160), ("单价", 341, 160), ("金额", 411, 160), ("税率", 473, 160), ("税额", 528, 160),
                    ("(详见销货清单)", 20, 175), ("300.00", 411, 175), ("13%", 473, 175), ("39.00", 528, 175),
                    ("合计", 66, 270), ("￥300.00", 411, 270), ("￥39.00", 528, 270), ("(小写)", 444, 286), ("￥339.00", 480, 286),
                },
                new (string, double, double)[]
                {
                    ("销售货物或者提供应税劳务清单", 200, 100),
                    ("序号", 17, 184), ("货物(劳务)名称", 68, 184), ("规格型号", 180, 184), ("单位", 242, 184), ("数量", 285, 184), ("单价", 339, 184), ("金额", 410, 184), ("税率", 473, 184), ("税额", 519, 184),
                    ("1", 20, 200), ("*办公用品*纸", 40, 200), ("包", 245, 200), ("2", 290, 200), ("100", 340, 200), ("200.00", 420, 200), ("13%", 475, 200), ("26.00", 525, 200),
                    ("2", 20, 215), ("*办公用品*笔", 40, 215), ("支", 245, 215), ("1", 290, 215), ("100", 340, 215), ("100.00", 420, 215), ("13%", 475, 215), ("13.00", 525, 215),
                    ("小计", 17, 716),
                },
                // A last list page that holds only the total.
                new (string, double, double)[] { ("销售货物或者提供应税劳务清单", 200, 100), ("总计", 17, 716), ("￥300.00", 420, 716) });

            var json = ProgramTests.Json(new Program().GetFPDataInfo(path));

            Assert.Equal("0", json["errcode"]);
            // The invoice code is drawn as its own text at x 462, to the right of the 发票代码: label,
            // and is expected in fpdm.
            Assert.Equal("011001900111", json["fpdm"]);
            string fpxml = (string)json["fpxml"];
            // The summary row from page 1 is expected as an item, alongside both rows from the
            // list page.
            Assert.Contains("<SPMC>(详见销货清单)</SPMC>", fpxml);
            Assert.Contains("<SPMC>*办公用品*纸</SPMC>", fpxml);
            Assert.Contains("<SPMC>*办公用品*笔</SPMC>", fpxml);
            // 13.00 is the tax of the second list row, so rows after the first on a list page are
            // read too.
            Assert.Contains("<SE>13.00</SE>", fpxml);
        }

        static string WriteOfd(params Tuple<string, string>[] entries)
        {
            string path = TempFile(".ofd");
            // Each tuple is an entry path and its text, written as UTF-8 without a byte-order
            // mark.
            using (var zip = ZipFile.Open(path, ZipArchiveMode.Create))
            {
                foreach (var entry in entries)
                {
                    // In Create mode only one entry stream may be open at a time. Disposing the
                    // writer closes this entry before the next CreateEntry.
                    using (var writer = new StreamWriter(zip.CreateEntry(entry.Item1).Open(), new UTF8Encoding(false)))
                        writer.Write(entry.Item2);
                }
            }
            return path;
        }

        [Fact]
        public void ReadsAnOfdInvoiceOfTheOldLayout()
        {
            // In the old layout the page content is empty. All data sits in the
            // original_invoice.xml attachment as fp-prefixed elements.
            string ofd = WriteOfd(
                Tuple.Create("Doc_0/Pages/Page_0/Content.xml", "<Page/>"),
                Tuple.Create("Doc_0/Attachs/original_invoice.xml",
                    "<eInvoice xmlns:fp=\"urn:fp\"><fp:InvoiceCode>011002000111</fp:InvoiceCode><fp:InvoiceNo>12345678</fp:InvoiceNo>" +
                    "<fp:IssueDate>2023年05月06日</fp:IssueDate><fp:MachineNo>661234567890</fp:MachineNo>" +
                    "<fp:Buyer><fp:BuyerName>买方公司</fp:BuyerName><fp:BuyerTaxID>91110000000000003C</fp:BuyerTaxID></fp:Buyer>" +
                    "<fp:Seller><fp:SellerName>卖方公司</fp:SellerName><fp:SellerTaxID>91310000000000004D</fp:SellerTaxID></fp:Seller>" +
                    "<fp:TaxExclusiveTotalAmount>200.00</fp:TaxExclusiveTotalAmount><fp:TaxTotalAmount>26.00</fp:TaxTotalAmount>" +
                    "<fp:TaxInclusiveTotalAmount>226.00</fp:TaxInclusiveTotalAmount><fp:Note>备注</fp:Note>" +
                    "<fp:GoodsInfos><fp:GoodsInfo><fp:Item>*办公用品*纸</fp:Item><fp:Quantity>2</fp:Quantity><fp:Price>100</fp:Price>" +
                    "<fp:Amount>200.00</fp:Amount><fp:TaxScheme>13%</fp:TaxScheme><fp:TaxAmount>26.00</fp:TaxAmount></fp:GoodsInfo></fp:GoodsInfos></eInvoice>"));

            var json = ProgramTests.Json(new Program().GetFPDataInfo(ofd));

            Assert.Equal("0", json["errcode"]);
            Assert.Equal("011002000111", json["fpdm"]);
            Assert.Equal("12345678", json["fphm"]);
            // MachineNo is expected in jqbh, and InvoiceCode in fpdm.
            Assert.Equal("661234567890", json["jqbh"]);
            Assert.Equal("买方公司", json["gfmc"]);
            Assert.Equal("91310000000000004D", json["xfsh"]);
            Assert.Contains("<SPMC>*办公用品*纸</SPMC>", (string)json["fpxml"]);
            Assert.Contains("<SE>26.00</SE>", (string)json["fpxml"]);
        }

        [Fact]
        public void OldLayoutOfdReadsFullWidthAndSubOnePercentRatesAndAWholeDeduction()
        {
            // Builds one GoodsInfo element with the given item name and tax rate. The amount and
            // the tax are the same for every item.
            Func<string, string, string> goods = (item, rate) => "<fp:GoodsInfo><fp:Item>" + item + "</fp:Item><fp:Amount>100.00</fp:Amount>" +
                "<fp:TaxScheme>" + rate + "</fp:TaxScheme><fp:TaxAmount>1.00</fp:TaxAmount></fp:GoodsInfo>";
            string ofd = WriteOfd(
                Tuple.Create("Doc_0/Pages/Page_0/Content.xml", "<Page/>"),
                Tuple.Create("Doc_0/Attachs/original_invoice.xml",
                    "<eInvoice xmlns:fp=\"urn:fp\"><fp:InvoiceNo>12345678</fp:InvoiceNo><fp:Note>差额征税：1000元</fp:Note><fp:GoodsInfos>" +
                    goods("*办公用品*纸", "13％") + goods("*运输服务*运费", "0.5%") + "</fp:GoodsInfos></eInvoice>"));

            var json = ProgramTests.Json(new Program().GetFPDataInfo(ofd));

            Assert.Equal("0", json["errcode"]);
            string fpxml = (string)json["fpxml"];
            // Rates are written as fractions of one: 13％ becomes 0.13 and 0.5% becomes 0.005.
            Assert.Contains("<SLV>0.13</SLV>", fpxml);
            Assert.Contains("<SLV>0.005</SLV>", fpxml);
            Assert.Contains("<KCE>1000.00</KCE>", fpxml);
        }

        /// <summary>
        /// The same namespace declaration is used for the page, the tag file and the template, so
        /// their ofd prefixes resolve alike.
        /// </summary>
        const string OfdNs = "xmlns:ofd=\"http://www.ofdspec.org/2016\"";

        static string OfdTag(string name, int i)
        {
            // Wraps an ObjectRef of i + 10 in an element with the given name. For example,
            // OfdTag("BuyerName", 3) refers to text object 13.
            return "<ofd:" + name + "><ofd:ObjectRef>" + (i + 10) + "</ofd:ObjectRef></ofd:" + name + ">";
        }

        // A 数电 OFD whose page holds texts[i] in the text object that OfdTag(name, i) refers to.
        static string WriteDigitalOfd(string[] texts, string tags)
        {
            var content = new StringBuilder("<ofd:Page " + OfdNs + "><ofd:Content><ofd:Layer>");
            // The loop starts at 1, so texts[0] is never written; it only keeps array positions
            // equal to the numbers passed to OfdTag. Each text object's ID is i + 10, which
            // matches the ObjectRef that OfdTag writes for i.
            for (int i = 1; i < texts.Length; i++)
                content.Append("<ofd:TextObject ID=\"" + (i + 10) + "\"><ofd:TextCode X=\"0\" Y=\"0\">" + texts[i] + "</ofd:TextCode></ofd:TextObject>");
            content.Append("</ofd:Layer></ofd:Content></ofd:Page>");
            // Three entries are written: the page content with the texts, CustomTag.xml mapping
            // field names to text objects, and a template page. The title 电子发票（普通发票） appears only
            // in the template page.
            return WriteOfd(
                Tuple.Create("Doc_0/Pages/Page_0/Content.xml", content.ToString()),
                Tuple.Create("Doc_0/Tags/CustomTag.xml", "<ofd:root " + OfdNs + ">" + tags + "</ofd:root>"),
                Tuple.Create("Doc_0/Tpls/Tpl_0/Content.xml", "<ofd:Page " + OfdNs + "><ofd:Content>电子发票（普通发票）</ofd:Content></ofd:Page>"));
        }

        [Fact]
        public void ReadsAnOfdInvoiceOfTheDigitalLayout()
        {
            // The empty first entry is never written. Entry i lands in text object i + 10; for
            // example, 53.00 at index 13 is referred to by TaxInclusiveTotalAmount.
            string[] texts = { "", "24320000000000000009", "2024年03月04日", "数电买方", "91110000000000005E", "数电卖方", "91310000000000006F",
                "*餐饮服务*餐费", "1", "50", "50.00", "6%", "3.00", "53.00", "50.00", "3.00" };
            string ofd = WriteDigitalOfd(texts, OfdTag("InvoiceNo", 1) + OfdTag("IssueDate", 2) +
                "<ofd:Buyer>" + OfdTag("BuyerName", 3) + OfdTag("BuyerTaxID", 4) + "</ofd:Buyer><ofd:Seller>" + OfdTag("SellerName", 5) + OfdTag("SellerTaxID", 6) + "</ofd:Seller>" +
                "<ofd:GoodsInfos>" + OfdTag("Item", 7) + OfdTag("Quantity", 8) + OfdTag("Price", 9) + OfdTag("Amount", 10) + OfdTag("TaxScheme", 11) + OfdTag("TaxAmount", 12) + "</ofd:GoodsInfos>" +
                OfdTag("TaxInclusiveTotalAmount", 13) + OfdTag("TaxExclusiveTotalAmount", 14) + OfdTag("TaxTotalAmount", 15));

            var json = ProgramTests.Json(new Program().GetFPDataInfo(ofd));

            Assert.Equal("0", json["errcode"]);
            Assert.Equal("24320000000000000009", json["sdfphm"]);
            Assert.Equal("2024年03月04日", json["kprq"]);
            Assert.Equal("数电买方", json["gfmc"]);
            Assert.Equal("91310000000000006F", json["xfsh"]);
            string fpxml = (string)json["fpxml"];
            // 普通发票 appears only in the template title, and the expected invoice type is 数电普通发票.
            Assert.Contains("<FPLX>数电普通发票</FPLX>", fpxml);
            Assert.Contains("<SPMC>*餐饮服务*餐费</SPMC>", fpxml);
            Assert.Contains("<JE>50.00</JE>", fpxml);
        }

        [Fact]
        public void DigitalOfdJoinsAnItemNameOfTwoTagsAndKeepsANoteWithoutDeltaX()
        {
            // The item tags follow an empty GoodsInfos, and the name is split over two Item tags.
            string[] texts = { "", "24320000000000000010", "*餐饮服务*餐", "费", "1", "50", "50.00", "6%", "3.00", "差额征税：1000元" };
            // GoodsInfos is empty, and the Item tags follow it as its siblings. The name is split
            // across objects 12 and 13, which hold *餐饮服务*餐 and 费. The text objects carry only X
            // and Y, with no DeltaX, and the note is expected back unchanged in BZ.
            string ofd = WriteDigitalOfd(texts, OfdTag("InvoiceNo", 1) + "<ofd:GoodsInfos/>" + OfdTag("Item", 2) + OfdTag("Item", 3) +
                OfdTag("Quantity", 4) + OfdTag("Price", 5) + OfdTag("Amount", 6) + OfdTag("TaxScheme", 7) + OfdTag("TaxAmount", 8) + OfdTag("Note", 9));

            var json = ProgramTests.Json(new Program().GetFPDataInfo(ofd));

            Assert.Equal("0", json["errcode"]);
            string fpxml = (string)json["fpxml"];
            Assert.Contains("<SPMC>*餐饮服务*餐费</SPMC>", fpxml);
            Assert.Contains("<BZ>差额征税：1000元</BZ>", fpxml);
        }

        [Fact]
        public void ReadsAnXmlEInvoice()
        {
            string path = TempFile(".xml");
            // The XML e-invoice has no namespace and is written as UTF-8 without a byte-order
            // mark.
            File.WriteAllText(path,
                "<EInvoice><Header><InherentLabel><EInvoiceType>电子发票</EInvoiceType><GeneralOrSpecialVAT>专用发票</GeneralOrSpecialVAT></InherentLabel></Header>" +
                "<EInvoiceData><SellerInformation><SellerIdNum>91310000000000008H</SellerIdNum><SellerName>XML卖方</SellerName></SellerInformation>" +
                "<BuyerInformation><BuyerIdNum>91110000000000007G</BuyerIdNum><BuyerName>XML买方</BuyerName></BuyerInformation>" +
                "<BasicInformation><TotalAmWithoutTax>300.00</TotalAmWithoutTax><TotalTaxAm>39.00</TotalTaxAm><TotalTax-includedAmount>339.00</TotalTax-includedAmount></BasicInformation>" +
                "<IssuItemInformation><ItemName>*电子设备*键盘</ItemName><Quantity>3</Quantity><UnPrice>100</UnPrice><Amount>300.00</Amount><TaxRate>0.13</TaxRate><ComTaxAm>39.00</ComTaxAm></IssuItemInformation>" +
                "<AdditionalInformation><Remark>差额征税：1000元</Remark></AdditionalInformation></EInvoiceData><TaxSupervisionInfo><InvoiceNumber>24440000000000000077</InvoiceNumber><IssueTime>2024-07-08</IssueTime></TaxSupervisionInfo></EInvoice>",
                new UTF8Encoding(false));

            var json = ProgramTests.Json(new Program().GetFPDataInfo(path));

            Assert.Equal("0", json["errcode"]);
            // The number is taken from TaxSupervisionInfo/InvoiceNumber, outside EInvoiceData.
            Assert.Equal("24440000000000000077", json["sdfphm"]);
            Assert.Equal("XML买方", json["gfmc"]);
            Assert.Equal("91310000000000008H", json["xfsh"]);
            // GeneralOrSpecialVAT 专用发票 is expected to give the invoice type 数电专用发票.
            Assert.Contains("<FPLX>数电专用发票</FPLX>", (string)json["fpxml"]);
            Assert.Contains("<SPMC>*电子设备*键盘</SPMC>", (string)json["fpxml"]);
            Assert.Contains("<KCE>1000.00</KCE>", (string)json["fpxml"]);
        }

        // Serves one reply to one POST on a loopback port and hands back what was posted.
        static Task<string> ServeOnce(string reply, out string url)
        {
            var listener = new HttpListener();
            // Binding to port 0 lets the system pick a free port. Stopping the probe releases that
            // port so the HttpListener prefix can use it.
            var probe = new System.Net.Sockets.TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            url = "http://127.0.0.1:" + port + "/bill/";
            // An HttpListener prefix must end with a slash. The URL handed back is also the
            // address the program posts to.
            listener.Prefixes.Add(url);
            listener.Start();
            return Task.Run(() =>
            {
                // GetContext blocks on a pool thread until exactly one request arrives. The
                // returned task then completes with the posted body.
                var context = listener.GetContext();
                string posted = new StreamReader(context.Request.InputStream).ReadToEnd();
                byte[] body = Encoding.UTF8.GetBytes(reply);
                // The length is set before the body is written, so the reply is sent with a
                // Content-Length header.
                context.Response.ContentLength64 = body.Length;
                context.Response.OutputStream.Write(body, 0, body.Length);
                context.Response.Close();
                // The listener stops after its one reply, so each ServeOnce serves a single
                // request.
                listener.Stop();
                return posted;
            });
        }

        [Fact]
        public async Task FetchesInvoiceDataFromAUrl()
        {
            string url;
            // Amounts in the reply are whole cents. 12345 becomes 123.45, 1605 becomes 16.05 and
            // 13950 becomes 139.50. bill_code and bill_num are expected in fpdm and fphm.
            var posted = ServeOnce("{\"retcode\":0,\"retmsg\":\"ok\",\"bill_record\":{\"bill_code\":\"044001900111\",\"bill_num\":\"87654321\"," +
                "\"time\":\"20240910\",\"amount\":12345,\"tax_amount\":1605,\"total_amount\":13950}}", out url);

            var json = ProgramTests.Json(new Program().GetUrlDataInfo(url, "code=abc"));

            // The await comes after GetUrlDataInfo has returned, and checks that the form string
            // was posted unchanged.
            Assert.Equal("code=abc", await posted);
            Assert.Equal("0", json["errcode"]);
            Assert.Equal("044001900111", json["fpdm"]);
            Assert.Equal("87654321", json["fphm"]);
            Assert.Equal("123.45", json["hjje"]);
            Assert.Equal("16.05", json["hjse"]);
            Assert.Equal("139.50", json["jshj"]);
        }

        [Fact]
        public void AUrlReplyWithAnErrorRetcodeAnswersThatCode()
        {
            string url;
            // The task is not awaited here; the server simply answers the one request.
            ServeOnce("{\"retcode\":5,\"retmsg\":\"nobill\"}", out url);

            var json = ProgramTests.Json(new Program().GetUrlDataInfo(url, "code=abc"));

            // A nonzero retcode is passed through as errcode, and retmsg is passed through as
            // errmsg.
            Assert.Equal("5", json["errcode"]);
            Assert.Equal("nobill", json["errmsg"]);
        }

        [Fact]
        public void Base64RoundTripsAndBadInputGivesEmpty()
        {
            var program = new Program();
            string encoded = program.OperateToolEncryptBase64("发票 abc");

            // The result must equal standard Base64 of the UTF-8 bytes.
            Assert.Equal(Convert.ToBase64String(Encoding.UTF8.GetBytes("发票 abc")), encoded);
            Assert.Equal("发票 abc", program.OperateToolDecodeBase64(encoded));
            // Input that is not valid Base64 gives an empty string rather than an exception.
            Assert.Equal("", program.OperateToolDecodeBase64("not base64!"));
        }
    }
}
