/*
 * Builds throwaway test inputs: a Base64 PKCS#12 bundle that holds a freshly generated self-signed
 * certificate and its private key, and small docx and xlsx files. Pkcs12 returns the encoded
 * bundle and also hands back the certificate object through its out parameter. The bundle is
 * protected with the shared Password constant. Docx and Xlsx each write a new file at a path from
 * TempPath and return that path once the package is closed. Nothing here deletes those files.
 */
using System;
using System.Collections.Generic;
using System.IO;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Spreadsheet;
using DocumentFormat.OpenXml.Wordprocessing;
using Run = DocumentFormat.OpenXml.Wordprocessing.Run;
using Text = DocumentFormat.OpenXml.Wordprocessing.Text;
using Org.BouncyCastle.Asn1.X509;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Generators;
using Org.BouncyCastle.Crypto.Operators;
using Org.BouncyCastle.Math;
using Org.BouncyCastle.Pkcs;
using Org.BouncyCastle.Security;
using BcCertificate = Org.BouncyCastle.X509.X509Certificate;

namespace ValteVex.Tests
{
    // Small Office documents and a software certificate, made for each test.
    static class TestDocuments
    {
        /// <summary>
        /// Password protecting every bundle made by Pkcs12, so anything opening that output must
        /// use this same constant.
        /// </summary>
        public const string Password = "pfx-pass";

        public static string TempPath(string extension)
        {
            // The GUID in "N" format is 32 hex digits with no hyphens, giving each call a fresh
            // file name in the temp folder.
            return Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + extension);
        }

        // A self-signed RSA (or SM2) certificate for commonName and its PKCS#12, Base64.
        public static string Pkcs12(string commonName, out BcCertificate certificate, bool sm2 = false)
        {
            var random = new SecureRandom();
            AsymmetricCipherKeyPair keys;
            // The key type decides the curve or modulus here and the signature algorithm further
            // down.
            if (sm2)
            {
                // Uses the named SM2 curve from BouncyCastle's GM curve table, with key generation
                // over its domain parameters.
                var curve = Org.BouncyCastle.Asn1.GM.GMNamedCurves.GetByName("sm2p256v1");
                var generator = new ECKeyPairGenerator();
                generator.Init(new Org.BouncyCastle.Crypto.Parameters.ECKeyGenerationParameters(new Org.BouncyCastle.Crypto.Parameters.ECDomainParameters(curve), random));
                keys = generator.GenerateKeyPair();
            }
            else
            {
                var generator = new RsaKeyPairGenerator();
                // RSA keys are 2048 bits, drawn from the same SecureRandom used for signing and
                // saving.
                generator.Init(new KeyGenerationParameters(random, 2048));
                keys = generator.GenerateKeyPair();
            }
            // The same name serves as issuer and subject, and the certificate is signed with its
            // own private key, which makes it self-signed.
            var name = new X509Name("CN=" + commonName + ", O=Test");
            var builder = new Org.BouncyCastle.X509.X509V3CertificateGenerator();
            // The serial is the current UTC time in ticks.
            builder.SetSerialNumber(BigInteger.ValueOf(DateTime.UtcNow.Ticks));
            builder.SetIssuerDN(name);
            builder.SetSubjectDN(name);
            // Validity begins one day in the past, so the certificate already counts as valid when
            // it is checked right after creation.
            builder.SetNotBefore(DateTime.UtcNow.AddDays(-1));
            builder.SetNotAfter(DateTime.UtcNow.AddYears(1));
            builder.SetPublicKey(keys.Public);
            // SM3WITHSM2 goes with SM2 keys and SHA256WITHRSA goes with RSA keys.
            certificate = builder.Generate(new Asn1SignatureFactory(sm2 ? "SM3WITHSM2" : "SHA256WITHRSA", keys.Private, random));
            Pkcs12Store store = new Pkcs12StoreBuilder().Build();
            // A single key entry under the alias "signer", whose chain is just this one
            // certificate.
            store.SetKeyEntry("signer", new AsymmetricKeyEntry(keys.Private), new[] { new X509CertificateEntry(certificate) });
            using (var output = new MemoryStream())
            {
                store.Save(output, Password.ToCharArray(), random);
                return Convert.ToBase64String(output.ToArray());
            }
        }

        // A docx with a paragraph holding the keyword and content controls tagged "sealbox" (a
        // block), "sealinline" (in a paragraph) and "sealcell" (a table cell).
        public static string Docx(string keyword)
        {
            string path = TempPath(".docx");
            // Disposing the package writes it to disk, so the path is returned only after the file
            // is complete.
            using (WordprocessingDocument doc = WordprocessingDocument.Create(path, WordprocessingDocumentType.Document))
            {
                MainDocumentPart main = doc.AddMainDocumentPart();
                main.Document = new Document(new Body(
                    new DocumentFormat.OpenXml.Wordprocessing.Paragraph(new Run(new Text("Contract text."))),
                    new DocumentFormat.OpenXml.Wordprocessing.Paragraph(new Run(new Text("Signed by " + keyword))),
                    new SdtBlock(new SdtProperties(new Tag { Val = "sealbox" }),
                        new SdtContentBlock(new DocumentFormat.OpenXml.Wordprocessing.Paragraph(new Run(new Text("Seal here"))))),
                    new DocumentFormat.OpenXml.Wordprocessing.Paragraph(new Run(new Text("Witness: ")),
                        new SdtRun(new SdtProperties(new Tag { Val = "sealinline" }), new SdtContentRun(new Run(new Text("seal"))))),
                    new DocumentFormat.OpenXml.Wordprocessing.Table(new TableRow(new TableCell(new DocumentFormat.OpenXml.Wordprocessing.Paragraph(new Run(new Text("Approved")))),
                        new SdtCell(new SdtProperties(new Tag { Val = "sealcell" }),
                            new SdtContentCell(new TableCell(new DocumentFormat.OpenXml.Wordprocessing.Paragraph(new Run(new Text("seal")))))))),
                    new DocumentFormat.OpenXml.Wordprocessing.Paragraph()));
            }
            return path;
        }

        // An xlsx with one sheet named "Sheet1".
        public static string Xlsx()
        {
            string path = TempPath(".xlsx");
            using (SpreadsheetDocument doc = SpreadsheetDocument.Create(path, SpreadsheetDocumentType.Workbook))
            {
                WorkbookPart workbook = doc.AddWorkbookPart();
                workbook.Workbook = new Workbook();
                WorksheetPart sheet = workbook.AddNewPart<WorksheetPart>();
                // A String-typed cell stores its text inline, with no shared string table.
                // RowIndex 1 matches the A1 reference.
                sheet.Worksheet = new Worksheet(new SheetData(new Row(new Cell { CellReference = "A1", DataType = CellValues.String, CellValue = new CellValue("Total") }) { RowIndex = 1 }));
                // The Sheets entry links the worksheet part by its relationship id. Without it,
                // the workbook would list no sheet.
                workbook.Workbook.AppendChild(new Sheets(new Sheet { Id = workbook.GetIdOfPart(sheet), SheetId = 1, Name = "Sheet1" }));
            }
            return path;
        }
    }
}
