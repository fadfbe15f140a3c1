/*
 * Exercises SignatureCreator and SignatureVerifier end to end on documents made by TestDocuments.
 * The scenarios cover invisible signatures and sealing at a keyword, a content control or a sheet
 * cell. They also cover timestamps from a local TSA process, certificate selection and the
 * IObjectSafety options. Creator sets the document and a freshly made PKCS#12 certificate,
 * asserting it was accepted; Verifier opens a file for checking; Part reads one XML part of the
 * resulting zip package. Verification numbers signatures from 1, and each signed or sealed file
 * goes to a new temp path.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography.X509Certificates;
using System.Xml.Linq;
using Xunit;
using BcCertificate = Org.BouncyCastle.X509.X509Certificate;

namespace ValteVex.Tests
{
    // The signing, sealing and verifying jobs, through the COM classes as a page calling them does.
    public class SigningJobTests
    {
        /// <summary>
        /// W is the WordprocessingML namespace of w:p, w:sdt, w:r and w:tag. O is the Office
        /// namespace of the signatureline elements inside the VML drawings.
        /// </summary>
        static readonly XNamespace W = "http://schemas.openxmlformats.org/wordprocessingml/2006/main";
        static readonly XNamespace O = "urn:schemas-microsoft-com:office:office";
        /// <summary>
        /// The same string is passed as both image arguments of every sealing call.
        /// </summary>
        const string ValidImage = "iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mP8z8BQDwAEhQGAhKmMIQAAAABJRU5ErkJggg==";

        static SignatureCreator Creator(string document, out BcCertificate certificate)
        {
            var creator = new SignatureCreator();
            creator.SetSignDocumnet(document, "");
            // The hash and signature algorithm are both given as SHA256, and the password is the
            // one TestDocuments protects the PKCS#12 with. Asserting here keeps a rejected
            // certificate from showing up later as a signing failure.
            Assert.True(creator.SetSignCert(TestDocuments.Pkcs12("Alice Signer", out certificate), "SHA256", "SHA256", TestDocuments.Password));
            return creator;
        }

        static SignatureVerifier Verifier(string document)
        {
            var verifier = new SignatureVerifier();
            verifier.SetVerifyDocument(document, "");
            return verifier;
        }

        /// <summary>
        /// Takes the first entry whose name ends with the given text, so ".vml" picks the first VML
        /// drawing; First throws when nothing matches.
        /// </summary>
        static XDocument Part(string package, string name)
        {
            using (ZipArchive zip = ZipFile.OpenRead(package))
            using (Stream stream = zip.Entries.First(e => e.FullName.EndsWith(name)).Open())
                return XDocument.Load(stream);
        }

        [Fact]
        public void TheDeviceCertificateOfTheIssuerAskedForIsSelectedAndAcceptedForSigning()
        {
            BcCertificate alpha, beta;
            TestDocuments.Pkcs12("Alpha CA", out alpha);
            TestDocuments.Pkcs12("Beta CA", out beta);
            string device = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(device);
            // Both certificates are written in DER form as .cer files into a fresh folder, and the
            // environment variable points the creator at it. The variable stays set for the rest
            // of the process.
            File.WriteAllBytes(Path.Combine(device, "alpha.cer"), alpha.GetEncoded());
            File.WriteAllBytes(Path.Combine(device, "beta.cer"), beta.GetEncoded());
            Environment.SetEnvironmentVariable("WELTANO_DEVICE_DIR", device);
            var creator = new SignatureCreator();

            string selected = creator.SelectCert("Beta CA", 0);

            // SelectCert answers in PEM. Dropping the lines that start with "-----" and trimming
            // the rest leaves the base64 body, which must equal the Beta CA certificate.
            Assert.Equal(Convert.ToBase64String(beta.GetEncoded()), string.Concat(selected.Split('\n').Where(l => !l.StartsWith("-----")).Select(l => l.Trim())));
            // A certificate alone is accepted when hash, algorithm and password are null, but
            // base64 text that is not a certificate is refused.
            Assert.True(creator.SetSignCert(selected, null, null, null));
            Assert.False(creator.SetSignCert(Convert.ToBase64String(System.Text.Encoding.ASCII.GetBytes("no certificate")), null, null, null));
        }

        [Fact]
        public void TheStoreCertificateSelectedIsAcceptedForSigning()
        {
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N")));
            BcCertificate certificate;
            TestDocuments.Pkcs12("Store Holder", out certificate);
            using (var store = new X509Store(StoreName.My, StoreLocation.CurrentUser))
            {
                store.Open(OpenFlags.ReadWrite);
                // The certificate is added from its DER bytes only, with no private key.
                store.Add(new X509Certificate2(certificate.GetEncoded()));
            }
            var creator = new SignatureCreator();

            string selected = creator.SelectCertEx("", 0);

            // The PEM answer must contain the first 60 base64 characters of the certificate put in
            // the store.
            Assert.Contains(Convert.ToBase64String(certificate.GetEncoded()).Substring(0, 60), selected);
            Assert.True(creator.SetSignCert(selected, null, null, null));
        }

        [Fact]
        public void SigningWithoutACertificateAnswersFalseWithTheCause()
        {
            var creator = new SignatureCreator();
            creator.SetSignDocumnet(TestDocuments.Docx("x"), "");

            // No SetSignCert call was made, so signing returns false and GetLastErrorInfo holds
            // the cause text checked below.
            Assert.False(creator.SignDocumentInvisible(TestDocuments.TempPath(".docx")));
            Assert.Contains("签名证书没有设置", creator.GetLastErrorInfo());
        }

        [Fact]
        public void AnInvisibleSignatureVerifiesWithItsDetailsAndFailsOnceAPartChanges()
        {
            BcCertificate certificate;
            SignatureCreator creator = Creator(TestDocuments.Docx("x"), out certificate);
            creator.SetReason("Approved");
            string signed = TestDocuments.TempPath(".docx");

            Assert.True(creator.SignDocumentInvisible(signed), creator.GetLastErrorInfo());
            SignatureVerifier verifier = Verifier(signed);
            Assert.True(verifier.VerifyAllSignatures(0));
            Assert.True(verifier.VerifySignatureByNum(1, 0));
            Assert.Equal("Alice Signer", verifier.GetSignName());
            Assert.Equal("SHA256", verifier.GetHashAlgorithm());
            Assert.Equal("Approved", verifier.GetReason());
            // The signing date is compared with the local clock at day precision.
            Assert.Equal(DateTime.Now.ToString("yyyy-MM-dd"), verifier.GetSignDate("yyyy-MM-dd"));
            Assert.Contains(Convert.ToBase64String(certificate.GetEncoded()).Substring(0, 60), verifier.GetSignCert());
            Assert.False(verifier.hasTimestamp());
            Assert.Equal(-1, verifier.GetRevokeStatus());
            // Only one signature exists, so asking for number 2 fails.
            Assert.False(verifier.VerifySignatureByNum(2, 0));

            // The document part is read, its entry deleted, and a new entry written with one word
            // changed, so the package no longer matches what was signed. Disposing the archive
            // writes the change to disk.
            using (ZipArchive zip = ZipFile.Open(signed, ZipArchiveMode.Update))
            {
                ZipArchiveEntry entry = zip.GetEntry("word/document.xml");
                string text;
                using (var reader = new StreamReader(entry.Open()))
                    text = reader.ReadToEnd();
                entry.Delete();
                using (var writer = new StreamWriter(zip.CreateEntry("word/document.xml").Open()))
                    writer.Write(text.Replace("Contract", "Kontract"));
            }
            Assert.False(Verifier(signed).VerifyAllSignatures(0));
        }

        [Fact]
        public void AnSm2CertificateSignsWithSm3()
        {
            BcCertificate certificate;
            var creator = new SignatureCreator();
            creator.SetSignDocumnet(TestDocuments.Docx("x"), "");
            // Pkcs12 is called with a third argument of true, and SetSignCert gets
            // AlgoConst.Sm3WithSM2 with no second algorithm name; the verifier must then report
            // SM3 as the hash.
            Assert.True(creator.SetSignCert(TestDocuments.Pkcs12("SM2 Signer", out certificate, true), AlgoConst.Sm3WithSM2, null, TestDocuments.Password));
            string signed = TestDocuments.TempPath(".docx");

            Assert.True(creator.SignDocumentInvisible(signed), creator.GetLastErrorInfo());
            SignatureVerifier verifier = Verifier(signed);
            Assert.True(verifier.VerifySignatureByNum(1, 0));
            Assert.Equal("SM3", verifier.GetHashAlgorithm());
            Assert.Equal("SM2 Signer", verifier.GetSignName());
        }

        [Fact]
        public void ASecondSignatureKeepsTheFirstValid()
        {
            BcCertificate certificate;
            SignatureCreator first = Creator(TestDocuments.Docx("x"), out certificate);
            string once = TestDocuments.TempPath(".docx"), twice = TestDocuments.TempPath(".docx");
            Assert.True(first.SignDocumentInvisible(once), first.GetLastErrorInfo());
            // The second creator signs the file already signed once, so twice holds two
            // signatures, numbered 1 and 2, and both must still verify.
            SignatureCreator second = Creator(once, out certificate);

            Assert.True(second.SignDocumentInvisible(twice), second.GetLastErrorInfo());
            SignatureVerifier verifier = Verifier(twice);
            Assert.True(verifier.VerifyAllSignatures(0));
            Assert.True(verifier.VerifySignatureByNum(1, 0));
            Assert.True(verifier.VerifySignatureByNum(2, 0));
        }

        [Fact]
        public void ATimestampFromTheTsaIsEmbeddedAndChecks()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            // As in ServerFixture, port 0 yields a free port that TSA.exe is started on. Reading
            // one line waits until it is ready, and the finally block kills it even when an
            // assertion fails.
            using (Process tsa = Process.Start(new ProcessStartInfo(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "TSA.exe"), port.ToString()) { UseShellExecute = false, RedirectStandardOutput = true }))
            {
                try
                {
                    tsa.StandardOutput.ReadLine();
                    BcCertificate certificate;
                    SignatureCreator creator = Creator(TestDocuments.Docx("x"), out certificate);
                    // Timestamp requests go to the local TSA with empty second and third arguments
                    // and SHA256 as the hash.
                    creator.SetTSAUrl("http://127.0.0.1:" + port + "/tsa/", "", "", "SHA256");
                    string signed = TestDocuments.TempPath(".docx");

                    Assert.True(creator.SignDocumentInvisible(signed), creator.GetLastErrorInfo());
                    SignatureVerifier verifier = Verifier(signed);
                    Assert.True(verifier.VerifySignatureByNum(1, 0));
                    Assert.True(verifier.hasTimestamp());
                    Assert.True(verifier.IsTimestampValid());
                    // The token comes back as base64 and must decode to at least one byte.
                    Assert.NotEmpty(Convert.FromBase64String(verifier.GetTimestampToken()));
                    Assert.Equal(DateTime.Now.ToString("yyyy-MM-dd"), verifier.GetTimestampDate("yyyy-MM-dd"));
                }
                finally
                {
                    tsa.Kill();
                }
            }
        }

        [Fact]
        public void SealingAtAKeywordPutsTheSignedLineInThatParagraph()
        {
            BcCertificate certificate;
            SignatureCreator creator = Creator(TestDocuments.Docx("KEYWORD"), out certificate);
            string sealedPath = TestDocuments.TempPath(".docx");

            Assert.True(creator.SealDocxWithKeyWord(sealedPath, "KEYWORD", 120, 60, ValidImage, ValidImage), creator.GetLastErrorInfo());
            // Single requires exactly one paragraph containing the keyword, and that paragraph
            // must hold the single signature line.
            XElement paragraph = Part(sealedPath, "word/document.xml").Descendants(W + "p").Single(p => p.Value.Contains("KEYWORD"));
            string lineId = paragraph.Descendants(O + "signatureline").Single().Attribute("id").Value;
            SignatureVerifier verifier = Verifier(sealedPath);
            Assert.True(verifier.VerifySignatureByNum(1, 0));
            // GetSignatureLineId ties signature 1 to the id of that signatureline element.
            Assert.Equal(lineId, verifier.GetSignatureLineId(1));
        }

        [Fact]
        public void SealingAtAContentControlPutsTheSignedLineInIt()
        {
            BcCertificate certificate;
            SignatureCreator creator = Creator(TestDocuments.Docx("x"), out certificate);

            // A block control, one inside a paragraph and one that is a table cell.
            foreach (string tag in new[] { "sealbox", "sealinline", "sealcell" })
            {
                string sealedPath = TestDocuments.TempPath(".docx");
                Assert.True(creator.SealDocxWithContentID(sealedPath, tag, 120, 60, ValidImage, ValidImage), creator.GetLastErrorInfo());
                // The control is found by its w:tag value; Single throws if no control or more
                // than one matches, or a control has no tag or several.
                XElement control = Part(sealedPath, "word/document.xml").Descendants(W + "sdt").Single(c => c.Descendants(W + "tag").Single().Attribute(W + "val").Value == tag);
                XElement line = control.Descendants(O + "signatureline").Single();
                // The picture stands in a run of a paragraph, as the schema wants.
                Assert.Equal(W + "r", line.Parent.Parent.Parent.Name);
                Assert.NotEmpty(line.Ancestors(W + "p"));
                Assert.True(Verifier(sealedPath).VerifyAllSignatures(0));
                // The verifier's line id must match the one inside this control, for each of the
                // three tags in turn.
                Assert.Equal(line.Attribute("id").Value, Verifier(sealedPath).GetSignatureLineId(1));
            }
        }

        [Fact]
        public void TheSignerIsNotMarkedSafeForAnUntrustedCaller()
        {
            // Scripting hosts ask for the system's IObjectSafety.
            Assert.Equal(new Guid("CB5BDC81-93C1-11CF-8F20-00805F2CD064"), typeof(IObjectSafety).GUID);
            IObjectSafety safety = new SignatureCreator();
            Guid dispatch = new Guid("00020400-0000-0000-C000-000000000046");
            int supported, enabled;

            // The call returns 0 for the interface id held in dispatch, but neither the supported
            // nor the enabled options include bit 1. Asking to set bit 1 returns a nonzero code,
            // while setting bit 2 returns 0.
            Assert.Equal(0, safety.GetInterfaceSafetyOptions(ref dispatch, out supported, out enabled));
            Assert.Equal(0, supported & 1);
            Assert.Equal(0, enabled & 1);
            Assert.NotEqual(0, safety.SetInterfaceSafetyOptions(ref dispatch, 1, 1));
            Assert.Equal(0, safety.SetInterfaceSafetyOptions(ref dispatch, 2, 2));
        }

        [Fact]
        public void SealingASheetPlacesTheLineAtTheRowAndColumn()
        {
            BcCertificate certificate;
            SignatureCreator creator = Creator(TestDocuments.Xlsx(), out certificate);
            string sealedPath = TestDocuments.TempPath(".xlsx");

            // Sheet1, row 3, column 2, size 120 by 60: the width and height pass through as 120pt
            // and 60pt, and the row and column become the margins expected in the shape's style.
            Assert.True(creator.SealExcelWithRowColumn(sealedPath, "Sheet1", 3, 2, 120, 60, ValidImage, ValidImage), creator.GetLastErrorInfo());
            XDocument drawing = Part(sealedPath, ".vml");
            XElement line = drawing.Descendants(O + "signatureline").Single();
            Assert.Contains("margin-left:72pt;margin-top:42.75pt;width:120pt;height:60pt", line.Parent.Attribute("style").Value);
            Assert.True(Verifier(sealedPath).VerifySignatureByNum(1, 0));
            // The verifier's line id must match the id of the one signatureline in the drawing.
            Assert.Equal(line.Attribute("id").Value, Verifier(sealedPath).GetSignatureLineId(1));
        }
    }
}
