/*
 * Places signature lines into docx and xlsx documents and then signs them. The AddSignLine*
 * methods edit a MemoryStream holding the whole file: each builds a VML shape carrying a
 * signature-line element with a new GUID, adds an image part (the caller's seal Base64 if set,
 * otherwise a built-in image), and returns the GUID as the setup ID. The Seal* entry points read
 * m_filePath into memory, call the matching AddSignLine* method, write the result to savePath, and
 * hand each setup ID to SealSignatrueLine. That method reopens savePath as a package and signs it
 * through ExternSign.PackageDigitalSignature. The Seal* methods report failure as false, usually
 * with a message stored through SetLastErrorInfo.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Security.Cryptography.X509Certificates;
using System.IO.Packaging;
using System.IO;//文件操作所在命名空间
using System.Security.Cryptography.Xml;
using System.Security.Cryptography;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Wordprocessing;
using DocumentFormat.OpenXml.Vml;
using DocumentFormat.OpenXml.Vml.Office;
using System.Runtime.InteropServices;
using DocumentFormat.OpenXml.Spreadsheet;
using System.Xml;
using System.Drawing;
using System.Windows.Forms;
using DocumentFormat.OpenXml;
using A = DocumentFormat.OpenXml.Drawing;
using Drw = DocumentFormat.OpenXml.Drawing;
using System.Windows;
using Path = DocumentFormat.OpenXml.Vml.Path;
using Lock = DocumentFormat.OpenXml.Vml.Office.Lock;
using Picture = DocumentFormat.OpenXml.Wordprocessing.Picture;
using Formula = DocumentFormat.OpenXml.Vml.Formula;

namespace ValteVex
{
    /// <summary>
    /// 创建签名
    /// </summary>
    public partial class SignatureCreator : ISignatureCreator, IObjectSafety
    {

        #region 基于Word(Excel)的文档类型的签名方法
        /// <summary>
        /// 根据标签增加签名行，用于支持内容控件的Word(Excel)
        /// </summary>
        /// <param name="fileStream"></param>
        /// <param name="contenTag"></param>
        /// <param name="outSetupID"></param>
        /// <param name="outFileStream"></param>
        /// <returns></returns>
        public bool AddSignLineDoc(MemoryStream fileStream, string contenTag, int sealwidth, int sealheight, out string outSetupID, out MemoryStream outFileStream)
        {
            // Opens the caller's stream for editing. Closing the document writes the changes back
            // into that same stream, which is then returned as outFileStream, so the stream must
            // be writable and able to grow.
            using (WordprocessingDocument wordDoc = WordprocessingDocument.Open(fileStream, true))
            {
                // Stays null unless a content control with the wanted tag is found.
                outSetupID = null;
                try
                {
                    MainDocumentPart mainPart = wordDoc.MainDocumentPart;
                    // "rId" plus 32 hex digits: the relationship ID that links ImageData to the
                    // image part added further down.
                    string imageId = "rId" + Guid.NewGuid().ToString("N");
                    // Braces-form GUID used as the signature line's Id. It is returned as the
                    // setup ID that SealSignatrueLine later signs.
                    string id = Guid.NewGuid().ToString("B");
                    Picture pic = new Picture();


                    // The VML shape type definition Word writes for pictures; the formulas and
                    // edge path below are its fixed geometry and are reproduced as is.
                    Shapetype shapetype = new Shapetype()
                    {
                        Id = "_x0000_t75",
                        CoordinateSize = "21600,21600",
                        Filled = false,
                        Stroked = false,
                        OptionalNumber = 75,
                        PreferRelative = true,
                        EdgePath = "m@4@5l@4@11@9@11@9@5xe"
                    };
                    Stroke stroke1 = new Stroke()
                    {
                        JoinStyle = StrokeJoinStyleValues.Miter
                    };
                    // In VML each @n names the result of the n-th formula, counting from 0, so the
                    // append order below matters. Example: with a drawn line of pixelLineWidth 1,
                    // @0 is 1, @1 = 1+1-0 = 2, @2 = 0+0-2 = -2 and @3 = -2*1/2 = -1.
                    Formulas formulas1 = new Formulas();
                    Formula formula1 = new Formula()
                    {
                        Equation = "if lineDrawn pixelLineWidth 0"
                    };
                    Formula formula2 = new Formula()
                    {
                        Equation = "sum @0 1 0"
                    };
                    Formula formula3 = new Formula()
                    {
                        Equation = "sum 0 0 @1"
                    };
                    Formula formula4 = new Formula()
                    {
                        Equation = "prod @2 1 2"
                    };
                    Formula formula5 = new Formula()
                    {
                        Equation = "prod @3 21600 pixelWidth"
                    };
                    Formula formula6 = new Formula()
                    {
                        Equation = "prod @3 21600 pixelHeight"
                    };
                    Formula formula7 = new Formula()
                    {
                        Equation = "sum @0 0 1"
                    };
                    Formula formula8 = new Formula()
                    {
                        Equation = "prod @6 1 2"
                    };
                    Formula formula9 = new Formula()
                    {
                        Equation = "prod @7 21600 pixelWidth"
                    };
                    Formula formula10 = new Formula()
                    {
                        Equation = "sum @8 21600 0"
                    };
                    Formula formula11 = new Formula()
                    {
                        Equation = "prod @7 21600 pixelHeight"
                    };
                    Formula formula12 = new Formula()
                    {
                        Equation = "sum @10 21600 0"
                    };

                    // Must stay in this order, because later formulas refer to earlier ones by
                    // position.
                    formulas1.Append(formula1);
                    formulas1.Append(formula2);
                    formulas1.Append(formula3);
                    formulas1.Append(formula4);
                    formulas1.Append(formula5);
                    formulas1.Append(formula6);
                    formulas1.Append(formula7);
                    formulas1.Append(formula8);
                    formulas1.Append(formula9);
                    formulas1.Append(formula10);
                    formulas1.Append(formula11);
                    formulas1.Append(formula12);
                    Path path1 = new Path()
                    {
                        AllowGradientShape = true,
                        ConnectionPointType = ConnectValues.Rectangle,
                        AllowExtrusion = false
                    };
                    Lock lock1 = new Lock()
                    {
                        Extension = ExtensionHandlingBehaviorValues.Edit,
                        AspectRatio = true
                    };
                    shapetype.Append(stroke1);
                    shapetype.Append(formulas1);
                    shapetype.Append(path1);
                    shapetype.Append(lock1);
                    // Size comes from the caller in points: sealwidth 150 and sealheight 60 give
                    // "width:150pt;height:60pt". Type points at the shape type above through '#'
                    // plus its Id.
                    Shape shape = new Shape()
                    {
                        Id = "_x0000_i1025",
                        Style = "width:" + sealwidth + "pt;height:" + sealheight + "pt",
                        Alternate = "Microsoft Office Signature Line...",
                        Type = "#_x0000_t75"
                    };
                    // RelationshipId must equal the ID given to the image part when it is added,
                    // or the shape shows no picture.
                    ImageData imageData1 = new ImageData()
                    {
                        Title = "",
                        RelationshipId = imageId
                    };
                    // Locks the line's shape against grouping, ungrouping, rotation, cropping,
                    // vertex and text edits.
                    Lock lock3 = new Lock()
                    {
                        Extension = ExtensionHandlingBehaviorValues.Edit,
                        Grouping = true,
                        Ungrouping = true,
                        Rotation = true,
                        Cropping = true,
                        Verticies = true,
                        TextLock = true
                    };

                    // Only Sm3WithSM2 gets the first provider ID; any other hash algorithm, null
                    // included, gets the second.
                    string signatureProviderId = null;
                    if (m_signHashAlgo == AlgoConst.Sm3WithSM2)
                    {
                        signatureProviderId = "{A7CE4C51-D560-4F1F-86F1-21AAB9EFD907}";
                    }
                    else
                    {
                        signatureProviderId = "{000CD6A4-0000-0000-C000-000000000046}";
                    }
                    // Its Id is the GUID that is later handed back as outSetupID, and ShowSignDate
                    // is false, so the line is written without a date.
                    SignatureLine signatureLine1 = new SignatureLine()
                    {
                        Extension = ExtensionHandlingBehaviorValues.Edit,
                        IsSignatureLine = true,
                        Id = id,
                        ProviderId = signatureProviderId,
                        ShowSignDate = false
                    };

                    // Children go in the order picture data, lock, signature line.
                    shape.Append(imageData1);
                    shape.Append(lock3);
                    //工具名
                    shape.Append(signatureLine1);

                    pic.Append(shapetype);
                    pic.Append(shape);
                    //获取文档所有内容控件
                    IEnumerable<SdtElement> contentControls = wordDoc.MainDocumentPart.Document.Descendants<SdtElement>();
                    foreach (SdtElement contentControl in contentControls)
                    {
                        //获取文档中的内容控件的Tag标识
                        Tag tag = contentControl.SdtProperties.GetFirstChild<Tag>();
                        // The tag must equal contenTag exactly; a control without a Tag is
                        // skipped.
                        if (tag != null && (string)tag.Val == contenTag)
                        {

                            // The picture goes in a run: a block control holds it in a paragraph,
                            // an inline control holds the run, a table-cell control in its cell's
                            // paragraph.
                            DocumentFormat.OpenXml.Wordprocessing.Run picRun = new DocumentFormat.OpenXml.Wordprocessing.Run(pic);
                            SdtContentBlock blockControlContent = contentControl.GetFirstChild<SdtContentBlock>(); //获取内容控件内容(移除后添加新的Pic)
                            SdtContentRun runControlContent = contentControl.GetFirstChild<SdtContentRun>();
                            if (blockControlContent != null)
                            {
                                // Everything already inside the control is replaced by one
                                // paragraph that holds the picture.
                                blockControlContent.RemoveAllChildren();
                                blockControlContent.Append(new DocumentFormat.OpenXml.Wordprocessing.Paragraph(picRun));
                            }
                            else if (runControlContent != null)
                            {
                                runControlContent.RemoveAllChildren();
                                runControlContent.Append(picRun);
                            }
                            else
                            {
                                // When the control is neither block nor run, it is taken to be a
                                // cell control. If it has no SdtContentCell, GetFirstChild returns
                                // null, and the exception ends in the catch below with a false
                                // result.
                                TableCell cell = contentControl.GetFirstChild<SdtContentCell>().GetFirstChild<TableCell>();
                                // Only the cell's paragraphs are removed, so its cell properties
                                // survive ahead of the new paragraph.
                                cell.RemoveAllChildren<DocumentFormat.OpenXml.Wordprocessing.Paragraph>();
                                cell.Append(new DocumentFormat.OpenXml.Wordprocessing.Paragraph(picRun));
                            }



                            //获取签章图片base64
                            string imageB64 = null;
                            // Only null falls back to the built-in image; any other value is
                            // decoded as Base64.
                            if (m_sealBase64 != null)
                            {
                                imageB64 = m_sealBase64;
                            }
                            else
                            {
                                // Built-in default picture, used when no seal image was set.
                                imageB64 = "R0lGODlhUABLAPcAAAAAAP///9wAA9sAA9oABdgAA+mChN0ABtoACNoACtgAB9gACtUAB90OFt8QFtwRGtsSGt0XHtkXHtwZIt0gJ9wiKd0oLt9bX9peYtFaX+Rkac1cYd1ma+h8gd12etZ4fNx+gc+Hit0AD9wAC9cADtoBDeAEE9wHEtwIE9oIE90LFdoMFt0PGdsPHdkQHt0RHNgTINsUId0VIdgXJNweKtkdKOEmL+AnMuIsN94rNuEvOtYtONo0PuQ5ReZASuJCTd5BSuFCSuFETONGUOBLU9tKVN5OWNBLVOJVXthRWeNYX9pWXdpZYuRfaN5dZupjbNVbYuVjbOhob+Rnb+JpcdlmbuNsdN5rc+Nyedtwdtdudd1yedt0e+B4f9p1fNZ0eeV9gtx5f+uCieeAh+J9guJ/hdN2fM13feSFi92BhuCGjNyFi9eChtuIjNkCEt0DE9wDF98GFtsHGNkHF9kKGd8MG9cLGtYRH94WJd0ZKtQZKN0eLtkgLd0lMtomNeEqOuYuPdUrN+EvPeMxPtEyP8oyP9Y9SOREUONFUeJFUuBFU91FUOJHUtdEUOBPW+VWYtdSXNBRXONbZdVXYORga9xeaOFhauhmcOJlbt5kbtdhatNha+lueOZsd+Fqc9VkbM5iatlpc9Fmb+VxetpsddVpcdltd9Zrddpud+x4gud2ftpweOJ1fuV3gdxzfNtyes9tdNVxedhzfOt+iOJ5gt53gNBxeOR9hd96gtV1fd98g+aCitx9heKCidl+hd2CitN9hNiBiduFjd2JkOSSmNOHjeMzReE6SuhQX9NLWtlWZN1aZ9tZZttebNRea9dhbe9wfOFpddpnctNjbtVlceJseN1qdt5sd+NwfdxuedJpddhyfNx1f+B6hOJ+id17hdh5gueCjN5+ieKDjeKEjt6DjOSJktCLktVue9p4hNR0gN+FkNSHkcVAY8dhfdpzkNZ+mMtsidV2lNWBnMh7lseLobt+lt4AAN0AANoAADk5OTU1NTIyMjExMSoqKv///yH5BAEAAP8ALAAAAABQAEsAQAj/AP8JHEiwoMGDCBMqXMiwocOBLFJQelgwRwFHFDMybECEoDOC13TwkMZwFTmBVTYlHIBGo8MneQo6EYjrl0uFhnZU0vWv2cA3NxMCDUq04JI/RQ0qwZM06KwSTRc6GUAQzL80BicR1FowEsFTBHM0iKqQ3r94FC/5CHTnjQkRcPQAuUS2rt27ePPq3cs34wUBBbkONKJIoLl/uAYCi5VF3ECsAy086CvwwEFf/xwnzfLPFAiDMZDcdUNwGCFDlAsm6lE3TxTFAonxHRaMIFS8TVYYNCVQ0pZ/xGbJJmiNYDeDof5pMhjlROqCffJhSjphgdXn8P61c/e8u8Z9AvkJ/wTPr5/38+hdGjohAg+PS9AIpjLCR84IGlTSLyyRw+BhNgQl8wVBvMSCGUFWICAEeh3kY1AlSZCihkDBwIINDwKdY4tAwvzjCTcDZfBPGAVVUAFlgA2Ezj/DbPPPKwLJAtZDsSyTDUpF/FMOQRE8klcdowxk0zd2CfZPN9QUMtACd4nwXCuaGYSHJ3WZQBArxoCiVzgIOdFHXQl4J4o5XhQECCN2FaCfQEPggBcQNyDURRUDkTFQJwIN00hmAtHyzzgEccFKEggh0Nc9uxxEJXBW6FJGQeQ8+k8pBkUzRjUFORCEd1Tkk59dD8iwZkGdtMCAMQ8hQ4cCx6SH1jv/zP8z6qy01mrrrbjmquuuvA60CA0w2DEHHS604Ec0vRakih0HCNKLQ0jUUcAPufohgCULXQNOCAq9QMIYo2KSzxQJBYLpP9FMA4ssAhH5j00GsTABepZYRpA4TCjD2z+3nHEEoI9qM9AWzxY04EA5QNBdPnYe5IRoAhU8kE8EtfGPLyBucNADm/IVhQoErcGhQLaoQ5JDGGSjxT+cCaQFnQJpgMJeQNhQ0DYTSnNyUZD8AyClA42Q1yMSDFTMV65E5dVBYpCAl6EDQfHRP7zY9UsR4KCi3DoCHSKIXTU8kZoyziQDhTcWB20Xk7MOckhdcRS0yExV33XFVQO1vISbZNXvYdCBeC33T88EZfIlWaTNighrZDkpkEp7ffIPMB8YJMOnUT3B1HnrAP3PUHXRocqaQuOVIkIcEHT0P1oL5AFBtf2TDkGfISQDxKYjNGGOfw7kp0BMEPdPJiJTmEsuABY0Ae55rdCRQsRwYpCLA90I4kDK/MOMQfgYQFkH+BzUikBcC1TLQM+0jBA7yfxjxkAVUOCdJFTlZcELayagA1lYEMA4rSxYAV1cogMCLKJXPHBDAvbwg+CBxAg6iMMCZiCFNcnjH7DKTrIykkGC2OMg9XBICDdIwhKa8IQoTAg//EEQfYTnH+b5B3hSSENeBQQAOw==";
                            }

                            //添加图片part
                            ImagePart imagePart = mainPart.AddNewPart<ImagePart>("image/x-emf", imageId);

                            //base64转流
                            Stream stream = new MemoryStream(Convert.FromBase64String(imageB64));

                            //添加流
                            imagePart.FeedData(stream);
                            //close关闭流
                            stream.Close();

                            //保存流到word
                            wordDoc.Close();


                            // Set after Close, so the stream returned now holds the saved package.
                            outSetupID = id;
                            outFileStream = fileStream;
                            return true;
                        }
                    }
                    // No control carries the tag: false is returned and no error message is set.
                    outFileStream = null;
                    return false;
                }
                catch (Exception e)
                {
                    // This catch sits inside the using block, so an exception thrown while opening
                    // the document is not caught here.
                    SetLastErrorInfo("WELTANO:Word(docx)根据内容控件标签ID定位，增加签名行错误,原因:" + e.ToString());
                    outFileStream = null;
                    return false;
                }
            }
        }



        /// <summary>
        /// 根据关键字增加签名行，用于支持关键字的Word
        /// </summary>
        /// <param name="fileStream"></param>
        /// <param name="keyWord"></param>
        /// <param name="outSetupID"></param>
        /// <param name="outFileStream"></param>
        /// <returns></returns>
        public bool AddSignLineDoc(MemoryStream fileStream, string keyWord, int sealwidth, int sealheight, out List<string> outSetupID, out MemoryStream outFileStream)
        {
            // Every matching paragraph gets its own signature line, so a keyword found in three
            // paragraphs yields three setup IDs.
            try
            {
                // Created before the document is opened; each matched paragraph adds one ID.
                outSetupID = new List<string>();
                using (WordprocessingDocument wordDoc = WordprocessingDocument.Open(fileStream, true))
                {
                    DocumentFormat.OpenXml.Wordprocessing.Body body = wordDoc.MainDocumentPart.Document.Body;


                    // Elements covers only the body's top-level paragraphs. Text inside tables,
                    // content controls, headers or footers is not searched.
                    foreach (DocumentFormat.OpenXml.Wordprocessing.Paragraph para in body.Elements<DocumentFormat.OpenXml.Wordprocessing.Paragraph>())
                    {
                        //该段包含关键字
                        if (para.InnerText.Contains(keyWord))
                        {
                            // Upper-case braces-form GUID; it becomes both the signature line's Id
                            // and the setup ID added to the list.
                            string id = Guid.NewGuid().ToString("B").ToUpper();
                            string imageId = "rId" + Guid.NewGuid().ToString("N");//随机数
                            Console.WriteLine(id);
                            DocumentFormat.OpenXml.Wordprocessing.Run run = new DocumentFormat.OpenXml.Wordprocessing.Run();

                            Picture pic = new Picture();


                            Shapetype shapetype = new Shapetype()
                            {
                                Id = "_x0000_t75",
                                CoordinateSize = "21600,21600",
                                Filled = false,
                                Stroked = false,
                                OptionalNumber = 75,
                                PreferRelative = true,
                                EdgePath = "m@4@5l@4@11@9@11@9@5xe"
                            };
                            Stroke stroke1 = new Stroke()
                            {
                                JoinStyle = StrokeJoinStyleValues.Miter
                            };
                            Formulas formulas1 = new Formulas();
                            Formula formula1 = new Formula()
                            {
                                Equation = "if lineDrawn pixelLineWidth 0"
                            };
                            Formula formula2 = new Formula()
                            {
                                Equation = "sum @0 1 0"
                            };
                            Formula formula3 = new Formula()
                            {
                                Equation = "sum 0 0 @1"
                            };
                            Formula formula4 = new Formula()
                            {
                                Equation = "prod @2 1 2"
                            };
                            Formula formula5 = new Formula()
                            {
                                Equation = "prod @3 21600 pixelWidth"
                            };
                            Formula formula6 = new Formula()
                            {
                                Equation = "prod @3 21600 pixelHeight"
                            };
                            Formula formula7 = new Formula()
                            {
                                Equation = "sum @0 0 1"
                            };
                            Formula formula8 = new Formula()
                            {
                                Equation = "prod @6 1 2"
                            };
                            Formula formula9 = new Formula()
                            {
                                Equation = "prod @7 21600 pixelWidth"
                            };
                            Formula formula10 = new Formula()
                            {
                                Equation = "sum @8 21600 0"
                            };
                            Formula formula11 = new Formula()
                            {
                                Equation = "prod @7 21600 pixelHeight"
                            };
                            Formula formula12 = new Formula()
                            {
                                Equation = "sum @10 21600 0"
                            };

                            formulas1.Append(formula1);
                            formulas1.Append(formula2);
                            formulas1.Append(formula3);
                            formulas1.Append(formula4);
                            formulas1.Append(formula5);
                            formulas1.Append(formula6);
                            formulas1.Append(formula7);
                            formulas1.Append(formula8);
                            formulas1.Append(formula9);
                            formulas1.Append(formula10);
                            formulas1.Append(formula11);
                            formulas1.Append(formula12);
                            Path path1 = new Path()
                            {
                                AllowGradientShape = true,
                                ConnectionPointType = ConnectValues.Rectangle,
                                AllowExtrusion = false
                            };
                            Lock lock1 = new Lock()
                            {
                                Extension = ExtensionHandlingBehaviorValues.Edit,
                                AspectRatio = true
                            };
                            shapetype.Append(stroke1);
                            shapetype.Append(formulas1);
                            shapetype.Append(path1);
                            shapetype.Append(lock1);
                            // Sized in points from sealwidth and sealheight, the same way as in
                            // the content-control overload.
                            Shape shape = new Shape()
                            {
                                Id = "_x0000_i1025",
                                Style = "width:" + sealwidth + "pt;height:" + sealheight + "pt",
                                Alternate = "Microsoft Office Signature Line...",
                                Type = "#_x0000_t75"
                            };
                            ImageData imageData1 = new ImageData()
                            {
                                Title = "",
                                RelationshipId = imageId
                            };
                            Lock lock3 = new Lock()
                            {
                                Extension = ExtensionHandlingBehaviorValues.Edit,
                                Grouping = true,
                                Ungrouping = true,
                                Rotation = true,
                                Cropping = true,
                                Verticies = true,
                                TextLock = true
                            };

                            string signatureProviderId = null;
                            // Same provider choice as the content-control overload: only
                            // Sm3WithSM2 gets the first ID.
                            if (m_signHashAlgo == AlgoConst.Sm3WithSM2)
                            {
                                signatureProviderId = "{A7CE4C51-D560-4F1F-86F1-21AAB9EFD907}";
                            }
                            else
                            {
                                signatureProviderId = "{000CD6A4-0000-0000-C000-000000000046}";
                            }



                            SignatureLine signatureLine1 = new SignatureLine()
                            {
                                Extension = ExtensionHandlingBehaviorValues.Edit,
                                IsSignatureLine = true,
                                Id = id,
                                ProviderId = signatureProviderId,
                                ShowSignDate = false
                            };

                            //获取签章图片base64
                            string imageB64 = null;
                            if (m_sealBase64 != null)
                            {
                                imageB64 = m_sealBase64;
                            }
                            else
                            {
                                // Built-in default picture, used when no seal image was set.
                                imageB64 = "R0lGODlhUABLAPcAAAAAAP///9wAA9sAA9oABdgAA+mChN0ABtoACNoACtgAB9gACtUAB90OFt8QFtwRGtsSGt0XHtkXHtwZIt0gJ9wiKd0oLt9bX9peYtFaX+Rkac1cYd1ma+h8gd12etZ4fNx+gc+Hit0AD9wAC9cADtoBDeAEE9wHEtwIE9oIE90LFdoMFt0PGdsPHdkQHt0RHNgTINsUId0VIdgXJNweKtkdKOEmL+AnMuIsN94rNuEvOtYtONo0PuQ5ReZASuJCTd5BSuFCSuFETONGUOBLU9tKVN5OWNBLVOJVXthRWeNYX9pWXdpZYuRfaN5dZupjbNVbYuVjbOhob+Rnb+JpcdlmbuNsdN5rc+Nyedtwdtdudd1yedt0e+B4f9p1fNZ0eeV9gtx5f+uCieeAh+J9guJ/hdN2fM13feSFi92BhuCGjNyFi9eChtuIjNkCEt0DE9wDF98GFtsHGNkHF9kKGd8MG9cLGtYRH94WJd0ZKtQZKN0eLtkgLd0lMtomNeEqOuYuPdUrN+EvPeMxPtEyP8oyP9Y9SOREUONFUeJFUuBFU91FUOJHUtdEUOBPW+VWYtdSXNBRXONbZdVXYORga9xeaOFhauhmcOJlbt5kbtdhatNha+lueOZsd+Fqc9VkbM5iatlpc9Fmb+VxetpsddVpcdltd9Zrddpud+x4gud2ftpweOJ1fuV3gdxzfNtyes9tdNVxedhzfOt+iOJ5gt53gNBxeOR9hd96gtV1fd98g+aCitx9heKCidl+hd2CitN9hNiBiduFjd2JkOSSmNOHjeMzReE6SuhQX9NLWtlWZN1aZ9tZZttebNRea9dhbe9wfOFpddpnctNjbtVlceJseN1qdt5sd+NwfdxuedJpddhyfNx1f+B6hOJ+id17hdh5gueCjN5+ieKDjeKEjt6DjOSJktCLktVue9p4hNR0gN+FkNSHkcVAY8dhfdpzkNZ+mMtsidV2lNWBnMh7lseLobt+lt4AAN0AANoAADk5OTU1NTIyMjExMSoqKv///yH5BAEAAP8ALAAAAABQAEsAQAj/AP8JHEiwoMGDCBMqXMiwocOBLFJQelgwRwFHFDMybECEoDOC13TwkMZwFTmBVTYlHIBGo8MneQo6EYjrl0uFhnZU0vWv2cA3NxMCDUq04JI/RQ0qwZM06KwSTRc6GUAQzL80BicR1FowEsFTBHM0iKqQ3r94FC/5CHTnjQkRcPQAuUS2rt27ePPq3cs34wUBBbkONKJIoLl/uAYCi5VF3ECsAy086CvwwEFf/xwnzfLPFAiDMZDcdUNwGCFDlAsm6lE3TxTFAonxHRaMIFS8TVYYNCVQ0pZ/xGbJJmiNYDeDof5pMhjlROqCffJhSjphgdXn8P61c/e8u8Z9AvkJ/wTPr5/38+hdGjohAg+PS9AIpjLCR84IGlTSLyyRw+BhNgQl8wVBvMSCGUFWICAEeh3kY1AlSZCihkDBwIINDwKdY4tAwvzjCTcDZfBPGAVVUAFlgA2Ezj/DbPPPKwLJAtZDsSyTDUpF/FMOQRE8klcdowxk0zd2CfZPN9QUMtACd4nwXCuaGYSHJ3WZQBArxoCiVzgIOdFHXQl4J4o5XhQECCN2FaCfQEPggBcQNyDURRUDkTFQJwIN00hmAtHyzzgEccFKEggh0Nc9uxxEJXBW6FJGQeQ8+k8pBkUzRjUFORCEd1Tkk59dD8iwZkGdtMCAMQ8hQ4cCx6SH1jv/zP8z6qy01mrrrbjmquuuvA60CA0w2DEHHS604Ec0vRakih0HCNKLQ0jUUcAPufohgCULXQNOCAq9QMIYo2KSzxQJBYLpP9FMA4ssAhH5j00GsTABepZYRpA4TCjD2z+3nHEEoI9qM9AWzxY04EA5QNBdPnYe5IRoAhU8kE8EtfGPLyBucNADm/IVhQoErcGhQLaoQ5JDGGSjxT+cCaQFnQJpgMJeQNhQ0DYTSnNyUZD8AyClA42Q1yMSDFTMV65E5dVBYpCAl6EDQfHRP7zY9UsR4KCi3DoCHSKIXTU8kZoyziQDhTcWB20Xk7MOckhdcRS0yExV33XFVQO1vISbZNXvYdCBeC33T88EZfIlWaTNighrZDkpkEp7ffIPMB8YJMOnUT3B1HnrAP3PUHXRocqaQuOVIkIcEHT0P1oL5AFBtf2TDkGfISQDxKYjNGGOfw7kp0BMEPdPJiJTmEsuABY0Ae55rdCRQsRwYpCLA90I4kDK/MOMQfgYQFkH+BzUikBcC1TLQM+0jBA7yfxjxkAVUOCdJFTlZcELayagA1lYEMA4rSxYAV1cogMCLKJXPHBDAvbwg+CBxAg6iMMCZiCFNcnjH7DKTrIykkGC2OMg9XBICDdIwhKa8IQoTAg//EEQfYTnH+b5B3hSSENeBQQAOw==";
                            }

                            //添加图片part
                            ImagePart imagePart = wordDoc.MainDocumentPart.AddNewPart<ImagePart>("image/x-emf", imageId);

                            //base64转流
                            Stream stream = new MemoryStream(Convert.FromBase64String(imageB64));
                            //添加流
                            imagePart.FeedData(stream);
                            //close关闭流
                            stream.Close();

                            // The shape is assembled only after its image part exists under
                            // imageId.
                            shape.Append(imageData1);
                            shape.Append(lock3);
                            shape.Append(signatureLine1);

                            pic.Append(shapetype);
                            pic.Append(shape);
                            // The run goes at the end of the matched paragraph, after the keyword
                            // text.
                            run.Append(pic);
                            //添加到关键字所在段落
                            para.AppendChild(run);
                            // One ID per matched paragraph, in document order; SealDocxWithKeyWord
                            // signs them in this order.
                            outSetupID.Add(id);
                        }
                    }
                    // Assigned before Close; it is the same stream object, which holds the saved
                    // package once Close returns.
                    outFileStream = fileStream;
                    wordDoc.Close();
                }
                // True only when at least one paragraph contained the keyword.
                if (outSetupID.Count > 0)
                {
                    return true;
                }
                return false;
            }
            catch (Exception e)
            {
                SetLastErrorInfo("WELTANO:Word(docx)根据关键字定位，增加签名行错误,原因:" + e.ToString());
                outSetupID = new List<string>();
                // On failure the list holds a single empty string rather than being empty.
                outSetupID.Add("");
                outFileStream = null;
                return false;
            }

        }

        /// <summary>
        /// Adds one signature line to the named sheet at an offset worked out from row and column
        /// sizes. The line's VML is written into a new VML drawing part, its picture goes in an
        /// image part under that drawing, and a legacyDrawing element links the worksheet to the
        /// drawing.
        /// </summary>
        public bool AddSignLineExcel(MemoryStream fileStream, string sheetName, int columnNumber, int rowNumber, int sealwidth, int sealheight, out string outSetupID, out MemoryStream outFileStream)
        {
            try
            {
                using (SpreadsheetDocument spreadsheetDocument = SpreadsheetDocument.Open(fileStream, true))
                {
                    // rId links the VML part to its image part, and drawPartId links the worksheet
                    // to the VML part; row_id is the signature line's GUID and the setup ID
                    // returned.
                    string rId = "rID" + Guid.NewGuid().ToString("N");
                    string drawPartId = "rID" + Guid.NewGuid().ToString("N");
                    string row_id = Guid.NewGuid().ToString("B").ToUpper();
                    WorkbookPart wPart = spreadsheetDocument.WorkbookPart;
                    // FirstOrDefault gives null for an unknown sheet name. sheet.Id then throws,
                    // and the catch turns that into false with a message.
                    Sheet sheet = wPart.Workbook.Descendants<Sheet>().Where(s => s.Name == sheetName).FirstOrDefault();

                    WorksheetPart worksheetPart = (WorksheetPart)wPart.GetPartById(sheet.Id);

                    // Added under drawPartId, which the legacyDrawing element appended at the end
                    // refers to.
                    VmlDrawingPart vmlDrawingPart = worksheetPart.AddNewPart<VmlDrawingPart>(drawPartId);

                    //获取Excel增加签名行指定位置
                    XmlTextWriter textWriter = new XmlTextWriter(vmlDrawingPart.GetStream(FileMode.Create), Encoding.UTF8);

                    //计算Ofs偏移
                    double left = 0;
                    double top = 0;
                    // Looks the same sheet up again by name, so worksheetPart2 is the same part as
                    // worksheetPart.
                    IEnumerable<Sheet> sheets = spreadsheetDocument.WorkbookPart.Workbook.Descendants<Sheet>().Where(s => s.Name == sheetName);
                    //有且仅可用一个第一个sheet的名字
                    WorksheetPart worksheetPart2 = (WorksheetPart)spreadsheetDocument.WorkbookPart.GetPartById(sheets.First<Sheet>().Id);
                    // RowIndex is the 1-based row number: for rowNumber 3, rows 1 and 2 qualify.
                    // Only columns whose whole range ends before the target column are kept.
                    IEnumerable<Row> rows = worksheetPart2.Worksheet.Descendants<Row>().Where(c => c.RowIndex < rowNumber);
                    IEnumerable<DocumentFormat.OpenXml.Spreadsheet.Column> cols = worksheetPart2.Worksheet.Descendants<DocumentFormat.OpenXml.Spreadsheet.Column>().Where(c => c.Max < columnNumber);
                    if (rowNumber >= 1)
                    {
                        // Starts from a default height of 14.25 per row; a rowNumber of 0 or less
                        // leaves top at 0.
                        top = 14.25 * rowNumber;
                    }
                    foreach (Row row in rows)
                    {
                        // A row with its own height replaces the default in the total. Example:
                        // rowNumber 3 with row 2 at height 30 gives 42.75 + 30 - 14.25 = 58.5.
                        if (row.RowIndex < rowNumber && row.Height != null)
                        {
                            top += row.Height;
                            top = top - 14.25;
                        }
                    }

                    if (columnNumber >= 1)
                    {
                        // Counts columnNumber - 1 columns at a default width of 8.38. Example:
                        // columnNumber 4 gives 25.14.
                        left = 8.38 * (columnNumber - 1);
                    }

                    foreach (DocumentFormat.OpenXml.Spreadsheet.Column col in cols)
                    {
                        // A column element that reaches into or past the target column is left
                        // out. Continuing the example, Min 2, Max 3 and Width 12 add (12 - 8.38) *
                        // 2 = 7.24, so left is 32.38.
                        if (col.Max < columnNumber && col.Width != null)
                        {
                            // A column element covers the columns Min to Max.
                            left += (col.Width - 8.38) * (col.Max - col.Min + 1);
                        }
                    }


                    string width = sealwidth.ToString();
                    string height = sealheight.ToString();
                    // Scales left by 72 / 8.38 and rounds to the nearest integer: 32.38 gives 278.
                    // A result above 32767 throws OverflowException, which the catch below
                    // handles. top keeps the units of the row heights.
                    left = Convert.ToInt16((left * 72 / 8.38));

                    string signatureProviderId = null;
                    if (m_signHashAlgo == AlgoConst.Sm3WithSM2)
                    {
                        signatureProviderId = "{A7CE4C51-D560-4F1F-86F1-21AAB9EFD907}";
                    }
                    else
                    {
                        signatureProviderId = "{000CD6A4-0000-0000-C000-000000000046}";
                    }

                    // Template placeholders {0} to {6} are filled with plain Replace, not
                    // string.Format, so any other braces in the template stay untouched.
                    string signatureLineVml = Resources.vmlDrawing1;
                    signatureLineVml = signatureLineVml.Replace("{0}", left.ToString());
                    signatureLineVml = signatureLineVml.Replace("{1}", top.ToString());
                    signatureLineVml = signatureLineVml.Replace("{2}", width);
                    signatureLineVml = signatureLineVml.Replace("{3}", height);
                    signatureLineVml = signatureLineVml.Replace("{4}", rId);
                    signatureLineVml = signatureLineVml.Replace("{5}", row_id);
                    signatureLineVml = signatureLineVml.Replace("{6}", signatureProviderId);
                    //用配置好的XML填充签名空白位置的XML 
                    textWriter.WriteRaw(signatureLineVml);
                    // Flushed and closed so the VML part's stream is complete before the image
                    // part is added under it.
                    textWriter.Flush();
                    textWriter.Close();

                    // Its relationship ID is rId, the same value put into the template for {4}.
                    ImagePart imagePart = vmlDrawingPart.AddNewPart<ImagePart>("image/x-emf", rId);

                    //插入签章二进制数据，也许基于Base64文件形式

                    string imageB64 = null;
                    if (m_sealBase64 != null)
                    {
                        imageB64 = m_sealBase64;
                    }
                    else
                    {
                        // Built-in default picture, used when no seal image was set.
                        imageB64 = "AQAAAGwAAAAAAAAAAAAAAH8AAACfAAAAAAAAAAAAAAClEQAADhYAACBFTUYAAAEAkA4AAF8AAAADAAAAAAAAAAAAAAAAAAAAVgUAAAADAADiAQAADwEAAAAAAAAAAAAAAAAAAGZaBwBVIgQACgAAABAAAAAAAAAAAAAAAEsAAAAQAAAAAAAAAAUAAAAeAAAAGAAAAAAAAAAAAAAAgAAAAKAAAAAnAAAAGAAAAAEAAAAAAAAAAAAAAAAAAAAlAAAADAAAAAEAAABMAAAAZAAAAAAAAAAAAAAAfwAAAJ8AAAAAAAAAAAAAAIAAAACgAAAAIQDwAAAAAAAAAAAAAACAPwAAAAAAAAAAAACAPwAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAJQAAAAwAAAAAAACAKAAAAAwAAAABAAAAJwAAABgAAAABAAAAAAAAAP///wAAAAAAJQAAAAwAAAABAAAATAAAAGQAAAAAAAAAAAAAAH8AAACfAAAAAAAAAAAAAACAAAAAoAAAACEA8AAAAAAAAAAAAAAAgD8AAAAAAAAAAAAAgD8AAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAACUAAAAMAAAAAAAAgCgAAAAMAAAAAQAAACcAAAAYAAAAAQAAAAAAAADw8PAAAAAAACUAAAAMAAAAAQAAAEwAAABkAAAAAAAAAAAAAAB/AAAAnwAAAAAAAAAAAAAAgAAAAKAAAAAhAPAAAAAAAAAAAAAAAIA/AAAAAAAAAAAAAIA/AAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAlAAAADAAAAAAAAIAoAAAADAAAAAEAAAAnAAAAGAAAAAEAAAAAAAAA8PDwAAAAAAAlAAAADAAAAAEAAABMAAAAZAAAAAAAAAAAAAAAfwAAAJ8AAAAAAAAAAAAAAIAAAACgAAAAIQDwAAAAAAAAAAAAAACAPwAAAAAAAAAAAACAPwAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAJQAAAAwAAAAAAACAKAAAAAwAAAABAAAAJwAAABgAAAABAAAAAAAAAPDw8AAAAAAAJQAAAAwAAAABAAAATAAAAGQAAAAAAAAAAAAAAH8AAACfAAAAAAAAAAAAAACAAAAAoAAAACEA8AAAAAAAAAAAAAAAgD8AAAAAAAAAAAAAgD8AAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAACUAAAAMAAAAAAAAgCgAAAAMAAAAAQAAACcAAAAYAAAAAQAAAAAAAADw8PAAAAAAACUAAAAMAAAAAQAAAEwAAABkAAAAAAAAAAAAAAB/AAAAnwAAAAAAAAAAAAAAgAAAAKAAAAAhAPAAAAAAAAAAAAAAAIA/AAAAAAAAAAAAAIA/AAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAlAAAADAAAAAAAAIAoAAAADAAAAAEAAAAnAAAAGAAAAAEAAAAAAAAA8PDwAAAAAAAlAAAADAAAAAEAAABMAAAAZAAAAAAAAAAAAAAAfwAAAJ8AAAAAAAAAAAAAAIAAAACgAAAAIQDwAAAAAAAAAAAAAACAPwAAAAAAAAAAAACAPwAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAJQAAAAwAAAAAAACAKAAAAAwAAAABAAAAJwAAABgAAAABAAAAAAAAAPDw8AAAAAAAJQAAAAwAAAABAAAATAAAAGQAAAAAAAAAAAAAAH8AAACfAAAAAAAAAAAAAACAAAAAoAAAACEA8AAAAAAAAAAAAAAAgD8AAAAAAAAAAAAAgD8AAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAACUAAAAMAAAAAAAAgCgAAAAMAAAAAQAAACcAAAAYAAAAAQAAAAAAAADw8PAAAAAAACUAAAAMAAAAAQAAAEwAAABkAAAAAAAAAAAAAAB/AAAAnwAAAAAAAAAAAAAAgAAAAKAAAAAhAPAAAAAAAAAAAAAAAIA/AAAAAAAAAAAAAIA/AAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAlAAAADAAAAAAAAIAoAAAADAAAAAEAAAAnAAAAGAAAAAEAAAAAAAAA////AAAAAAAlAAAADAAAAAEAAABMAAAAZAAAAAAAAAAAAAAAfwAAAJ8AAAAAAAAAAAAAAIAAAACgAAAAIQDwAAAAAAAAAAAAAACAPwAAAAAAAAAAAACAPwAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAJQAAAAwAAAAAAACAKAAAAAwAAAABAAAAJwAAABgAAAABAAAAAAAAAP///wAAAAAAJQAAAAwAAAABAAAATAAAAGQAAAAAAAAAAAAAAH8AAACfAAAAAAAAAAAAAACAAAAAoAAAACEA8AAAAAAAAAAAAAAAgD8AAAAAAAAAAAAAgD8AAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAACUAAAAMAAAAAAAAgCgAAAAMAAAAAQAAACcAAAAYAAAAAQAAAAAAAAD///8AAAAAACUAAAAMAAAAAQAAAEwAAABkAAAAAAAAAAQAAAB/AAAAEwAAAAAAAAAEAAAAgAAAABAAAAAhAPAAAAAAAAAAAAAAAIA/AAAAAAAAAAAAAIA/AAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAlAAAADAAAAAAAAIAoAAAADAAAAAEAAAAnAAAAGAAAAAEAAAAAAAAA////AAAAAAAlAAAADAAAAAEAAABMAAAAZAAAAAAAAAAYAAAAfwAAACYAAAAAAAAAGAAAAIAAAAAPAAAAIQDwAAAAAAAAAAAAAACAPwAAAAAAAAAAAACAPwAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAJQAAAAwAAAAAAACAKAAAAAwAAAABAAAAJwAAABgAAAABAAAAAAAAAP///wAAAAAAJQAAAAwAAAABAAAATAAAAGQAAAAJAAAAGAAAAHYAAAAmAAAACQAAABgAAABuAAAADwAAACEA8AAAAAAAAAAAAAAAgD8AAAAAAAAAAAAAgD8AAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAACUAAAAMAAAAAAAAgCgAAAAMAAAAAQAAACcAAAAYAAAAAQAAAAAAAAD///8AAAAAACUAAAAMAAAAAQAAAEwAAABkAAAAAAAAACsAAAB/AAAAdQAAAAAAAAArAAAAgAAAAEsAAAAhAPAAAAAAAAAAAAAAAIA/AAAAAAAAAAAAAIA/AAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAlAAAADAAAAAAAAIAoAAAADAAAAAEAAAAnAAAAGAAAAAEAAAAAAAAA////AAAAAAAlAAAADAAAAAEAAABMAAAAZAAAAAkAAAAvAAAAdgAAAHUAAAAJAAAALwAAAG4AAABHAAAAIQDwAAAAAAAAAAAAAACAPwAAAAAAAAAAAACAPwAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAJQAAAAwAAAAAAACAKAAAAAwAAAABAAAAJwAAABgAAAABAAAAAAAAAP///wAAAAAAJQAAAAwAAAABAAAATAAAAGQAAAAJAAAALwAAAHYAAABxAAAACQAAAC8AAABuAAAAQwAAACEA8AAAAAAAAAAAAAAAgD8AAAAAAAAAAAAAgD8AAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAACUAAAAMAAAAAAAAgCgAAAAMAAAAAQAAACcAAAAYAAAAAQAAAAAAAAD///8AAAAAACUAAAAMAAAAAQAAAEwAAABkAAAAAAAAAHoAAAB/AAAAmwAAAAAAAAB6AAAAgAAAACIAAAAhAPAAAAAAAAAAAAAAAIA/AAAAAAAAAAAAAIA/AAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAlAAAADAAAAAAAAIAoAAAADAAAAAEAAAAnAAAAGAAAAAEAAAAAAAAA////AAAAAAAlAAAADAAAAAEAAABMAAAAZAAAAAkAAAB6AAAAdgAAAIgAAAAJAAAAegAAAG4AAAAPAAAAIQDwAAAAAAAAAAAAAACAPwAAAAAAAAAAAACAPwAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAJQAAAAwAAAAAAACAKAAAAAwAAAABAAAAUgAAAHABAAABAAAA9P///wAAAAAAAAAAAAAAAJABAAAAAAABAAAAAG0AaQBjAHIAbwBzAG8AZgB0ACAAeQBhAGgAZQBpACAAdQBpAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAzLodAAAAAAAAAAAAAAAAABMAFAAAAAAAsARU5f4HAAAUYCv+/gcAANj0JOX+BwAAAAAAAAAAAAAUYCv+/gcAAAAAAAAAAAAA8AAr/v4HAACoxHf8/gcAAKAdPwAAAAAASAAAAAAAAAAk8FPl/gcAAIDxXOX+BwAAYPJT5QAAAAABAAAAAAAAALAEVOX+BwAAAAAr/v4HAAAAAAAAAAAAAAAAAAAAAAAAiw0edwAAAAAAAAAAAAAAAAAAAAAAAAAAUFaTBAAAAACoux0AAAAAALAZAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAILsdAAAAAAD37CTlZHYACAAAAAAlAAAADAAAAAEAAAAYAAAADAAAAAAAAAISAAAADAAAAAEAAAAeAAAAGAAAAAkAAAB6AAAAdwAAAIkAAAAlAAAADAAAAAEAAABUAAAAZAAAADAAAAB6AAAATwAAAIgAAAABAAAAWyQNQlUlDUIwAAAAegAAAAQAAABMAAAAAAAAAAAAAAAAAAAA//////////9UAAAAKAB+ew1UKQAEAAAADAAAAAwAAAAEAAAASwAAAEAAAAAwAAAABQAAACAAAAABAAAAAQAAABAAAAAAAAAAAAAAAIAAAACgAAAAAAAAAAAAAACAAAAAoAAAAFIAAABwAQAAAgAAABAAAAAHAAAAAAAAAAAAAAC8AgAAAAAAhgECAiJTAHkAcwB0AGUAbQAAAHMXoPj///IBAAAAAAAA/DsnBYD4//8IAFh++/b//wAAAAAAAAAA4DsnBYD4/////wAAAAAAAFyiHQAAAAAAAAAAAAAAAACwoB0AAAAAAPAAK/7+BwAAsKAdAAAAAACgHT8AAAAAAAAAAAAAAAAAAAAr/v4HAAAAAIAAAAAAAMihHQAAAAAAOON3/P4HAACI6y7k/gcAANeIu6MAAAAAUFaTBAAAAAAgox0AAAAAACCelwQAAAAAAAAAAAAAAAAHAAAAAAAAALDPkwQAAAAAsKIdAAAAAABcoh0AAAAAAIsNHncAAAAAWFrSdwAAAAAerLuUAAAAACTwU+X+BwAAAwAAAAAAAABcoh0AAAAAAAcAAAD+BwAAlgRU5f4HAADQu/l2AAAAAAAAK/7+BwAAwYQzd2R2AAgAAAAAJQAAAAwAAAACAAAADgAAABQAAAAAAAAAEAAAABQAAAA=";
                    }

                    //base64转流
                    Stream stream = new MemoryStream(Convert.FromBase64String(imageB64));
                    //添加流
                    imagePart.FeedData(stream);
                    //close关闭流
                    stream.Close();

                    //EMf注入到XML文件
                    LegacyDrawing legacyDrawing = new LegacyDrawing() { Id = drawPartId };
                    // Links the worksheet to the VML drawing part through drawPartId.
                    worksheetPart.Worksheet.Append(legacyDrawing);

                    // The return happens inside the using block; disposing the document then saves
                    // the edits into fileStream.
                    outSetupID = row_id;
                    outFileStream = fileStream;
                    return true;
                }
            }
            catch (Exception e)
            {
                SetLastErrorInfo("WELTANO:Excel(xlsx)增加签名行错误,原因:" + e.ToString());
                outSetupID = "";
                // Unlike the Word overloads, a failure still hands back the input stream rather
                // than null.
                outFileStream = fileStream;
                return false;
            }
        }

        #endregion

        #region Word关键字定位签章

        /// <summary>
        /// Reads the source, adds a signature line after every paragraph that contains keyWord,
        /// saves the result to savePath, then signs each line in turn on that file.
        /// </summary>
        public bool SealDocxWithKeyWord(string savePath, string keyWord, int sealwidth, int sealheight, string validImageB64, string invalidImageB64)
        {
            try
            {
                //待签名文件
                if (m_signCertEncode == null || m_signCertEncode == "")
                {
                    SetLastErrorInfo("WELTANO: Word(docx)关键字签章错误,原因:签名证书没有设置，为空");
                    return false;
                }


                List<string> setup = new List<string>();
                //读取文件指定文件
                byte[] arrfileData = System.IO.File.ReadAllBytes(m_filePath);//读取文件
                // A MemoryStream created without a buffer can grow as the document is saved back
                // into it.
                using (MemoryStream ms = new MemoryStream())
                {
                    ms.Write(arrfileData, 0, arrfileData.Length);

                    MemoryStream msMarked = null;

                    // Passing a List<string> as the out argument selects the keyword overload of
                    // AddSignLineDoc.
                    bool result = this.AddSignLineDoc(ms, keyWord, sealwidth, sealheight, out setup, out msMarked);


                    if (result)
                    {
                        //从内存流msMarked读出到文件
                        File.WriteAllBytes(savePath, msMarked.ToArray());
                        // Each call reopens savePath and adds one more signature. The loop stops
                        // at the first failure, leaving any signatures already made in the file.
                        for (int i = 0; i < setup.Count; i++)
                        {
                            result = SealSignatrueLine(savePath, setup[i], validImageB64, invalidImageB64);
                            if (result == false)
                            {
                                SetLastErrorInfo("WELTANO: Word(docx)根据关键字定位签章,生成签名行错误,原因:");
                                return false;
                            }
                        }
                        return true;
                    }
                    else
                    {
                        // Also reached when no paragraph contains the keyword, because
                        // AddSignLineDoc then returns false.
                        SetLastErrorInfo("WELTANO: Word(docx)根据关键字定位签章,生成签名行错误,原因:");
                        return false;
                    }
                }
            }
            catch (Exception e)
            {
                SetLastErrorInfo("WELTANO: Word(docx)根据关键字定位，进行签章错误,原因:" + e.ToString());
                return false;
            }
        }



        /// <summary>
        /// 当是Word(docx)
        /// </summary>
        /// <param name="savePath"></param>
        /// <param name="contentID"></param>
        /// <returns></returns>
        public bool SealDocxWithContentID(string savePath, string contentID, int sealwidth, int sealheight, string validImageB64, string invalidImageB64)
        {
            try
            {
                //待签名文件
                if (m_signCertEncode == null || m_signCertEncode == "")
                {
                    SetLastErrorInfo("WELTANO: Word(docx)内容控件ID签章错误,原因:签名证书没有设置，为空");
                    return false;
                }


                string setup = null;
                //读取文件指定文件
                byte[] arrfileData = System.IO.File.ReadAllBytes(m_filePath);//读取文件
                using (MemoryStream ms = new MemoryStream())
                {
                    ms.Write(arrfileData, 0, arrfileData.Length);

                    MemoryStream msMarked = null;
                    // Passing a string as the out argument selects the content-control overload,
                    // which places a single line in the first control tagged contentID.
                    bool result = this.AddSignLineDoc(ms, contentID, sealwidth, sealheight, out setup, out msMarked);

                    if (result)
                    {
                        //从内存流msMarked读出到文件
                        File.WriteAllBytes(savePath, msMarked.ToArray());
                        // The result of signing the one new line is the method's result.
                        return SealSignatrueLine(savePath, setup, validImageB64, invalidImageB64);
                    }
                    else
                    {
                        SetLastErrorInfo("WELTANO: Word(docx)内容控件ID签章,生成签名行错误");
                        return false;
                    }
                }
            }
            catch (Exception e)
            {
                SetLastErrorInfo("WELTANO: Word(docx)内容控件ID签章错误,原因:" + e.ToString());
                return false;
            }
        }

        #endregion
        #region Excel关键字定位签章


        /// <summary>
        /// 
        /// </summary>
        /// <param name="savePath"></param>
        /// <param name="sheetName"></param>
        /// <param name="rowNumber"></param>
        /// <param name="columenNumber"></param>
        /// <returns></returns>
        public bool SealExcelWithRowColumn(string savePath, string sheetName, int rowNumber, int columenNumber, int sealwidth, int sealheight, string validImageB64, string invalidImageB64)
        {
            try
            {
                
                //待签名文件
                if (m_signCertEncode == null || m_signCertEncode == "")
                {
                    SetLastErrorInfo("WELTANO: Excel(xlsx)签章错误,原因:签名证书没有设置，为空");
                    return false;
                }


                string setup = null;
                //读取文件指定文件
                byte[] arrfileData = System.IO.File.ReadAllBytes(m_filePath);//读取文件
                using (MemoryStream ms = new MemoryStream())
                {
                    ms.Write(arrfileData, 0, arrfileData.Length);


                    MemoryStream msMarked = null;
                    // The argument order differs: AddSignLineExcel takes the column before the
                    // row, while this method takes the row first.
                    bool result = this.AddSignLineExcel(ms, sheetName, columenNumber, rowNumber, sealwidth, sealheight, out setup, out msMarked);
                    if (result)
                    {
                        //从内存流msMarked读出到文件
                        File.WriteAllBytes(savePath, msMarked.ToArray());
                        // Signs the single line whose GUID AddSignLineExcel returned.
                        return SealSignatrueLine(savePath, setup, validImageB64, invalidImageB64);
                    }
                    else
                    {
                        SetLastErrorInfo("WELTANO: Excel(xlsx)签章错误,生成签名行错误");
                        return false;
                    }
                }
            }
            catch (Exception e)
            {
                SetLastErrorInfo("WELTANO: Excel(xlsx)签章错误," + e.ToString());
                return false;
            }
        }



        #endregion

        #region 签名行签名

        /// <summary>
        /// 对签名行进行签名
        /// </summary>
        /// <param name="savePath"></param>
        /// <param name="signatureID"></param>
        /// <returns></returns>
        public bool SealSignatrueLine(string savePath, string signatureID, string validImageB64, string invalidImageB64)
        {
            // Signs the package at savePath in place. signatureID must be the GUID of a signature
            // line already in the file, such as one returned by the AddSignLine* methods; the
            // invisible path passes a new GUID instead.
            try
            {
                //待签名文件
                if (m_signCertEncode == null || m_signCertEncode == "")
                {
                    SetLastErrorInfo("WELTANO: 签名行签名错误,原因:签名证书没有设置，为空");
                    return false;
                }

                if (File.Exists(savePath))
                {
                    FileInfo fileinfo = new FileInfo(savePath);
                    // A zero-length file is not opened as a package; false is returned without
                    // setting an error message.
                    if (fileinfo.Length > 0)//为了避免文档打开时，文档内容被破坏掉
                    {
                        //打开指定文件                    
                        using (Package package = Package.Open(savePath, FileMode.Open))
                        {
                            // Besides the package, the seal image, the valid and invalid images,
                            // the timestamp settings and the certificate password all go to the
                            // signer with the line's ID.
                            if (m_signCertEncode != null && package != null)
                            {
                                //调用签名函数
                                bool signResult = m_externSign.PackageDigitalSignature(package, m_signCertEncode,
                                    m_signHashAlgo, m_manifestHashAlgo,
                                    signatureID, m_sealBase64, validImageB64, invalidImageB64, m_tsaUrl,
                                    m_tsaHashAlgo,m_signCertPwd);

                                return signResult;
                            }
                            else
                            {
                                SetLastErrorInfo("WELTANO: 签名行签名错误,文件打开为空");
                                return false;
                            }
                        }
                    }
                    else
                    {
                        return false;
                    }
                }
                else
                {
                    SetLastErrorInfo("WELTANO: 签名行签名错误,目标保存文件不存在。");
                    return false;
                }
            }
            catch (Exception e)
            {
                SetLastErrorInfo("WELTANO: 签名行签名错误" + e.ToString());
                return false;
            }
        }
        #endregion

    }


}
