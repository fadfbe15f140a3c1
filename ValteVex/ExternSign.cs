/*
 * Builds, signs and checks XML signatures inside an Open Packaging Conventions package.
 * PackageDigitalSignature gets the signer through LoadSigner, picks algorithms with FindAlgorithm,
 * and builds a Signature document whose objects hold a manifest of the package parts
 * (AddManifest), Office details and XAdES properties. It then reloads that document, adds
 * SignedInfo references over the canonical objects, signs the canonical SignedInfo, optionally
 * appends a TSA timestamp and saves the result as a new signature part linked from the origin
 * part. ReadSignatures walks the origin's signature relationships, and Verify rechecks each
 * reference, each manifest entry against the current package and the signature value. Signing and
 * verifying must produce identical bytes, so both go through Canonical, RelationshipsCanonical and
 * the shared Algorithms table.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Packaging;
using System.Linq;
using System.Net;
using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography.Xml;
using System.Text.RegularExpressions;
using System.Xml;
using Org.BouncyCastle.Cms;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Math;
using Org.BouncyCastle.Pkcs;
using Org.BouncyCastle.Security;
using Org.BouncyCastle.Tsp;
using Org.BouncyCastle.X509;
using BcCertificate = Org.BouncyCastle.X509.X509Certificate;

namespace ValteVex
{
    /// <summary>
    /// Signs and verifies an Office (OPC) package with XML signatures, laid out as the package
    /// format wants them: an origin part /_xmlsignatures/origin.sigs linked from the package root,
    /// and one /_xmlsignatures/sigN.xml per signature linked from the origin. Each signature holds
    /// a manifest of every part and relationship part, the Office signature details
    /// (SignatureInfoV1) and the XAdES signed properties, optionally with an RFC 3161 timestamp.
    /// The XML is canonicalized with C14N and signed with BouncyCastle, which also does SM2/SM3.
    /// </summary>
    public class ExternSign : IExternSign
    {
        /// <summary>
        /// Namespace and type URIs written into the signature XML and matched again when it is read
        /// back; changing one breaks verification of signatures made with the old value.
        /// </summary>
        private const string DsigNs = SignedXml.XmlDsigNamespaceUrl;
        private const string OpcNs = "http://schemas.openxmlformats.org/package/2006/digital-signature";
        private const string OfficeNs = "http://schemas.microsoft.com/office/2006/digsig";
        private const string XadesNs = "http://uri.etsi.org/01903/v1.3.2#";
        private const string RelsNs = "http://schemas.openxmlformats.org/package/2006/relationships";
        /// <summary>
        /// Relationship types link the package root to the origin part and the origin to each
        /// sigN.xml; ReadSignatures and GetOrigin look parts up by these types.
        /// </summary>
        private const string OriginRelType = "http://schemas.openxmlformats.org/package/2006/relationships/digital-signature/origin";
        private const string SignatureRelType = "http://schemas.openxmlformats.org/package/2006/relationships/digital-signature/signature";
        private const string OriginContentType = "application/vnd.openxmlformats-package.digital-signature-origin";
        private const string SignatureContentType = "application/vnd.openxmlformats-package.digital-signature-xmlsignature+xml";
        private const string RelsContentType = "application/vnd.openxmlformats-package.relationships+xml";
        private const string RelationshipTransform = "http://schemas.openxmlformats.org/package/2006/RelationshipTransform";
        private const string ObjectType = "http://www.w3.org/2000/09/xmldsig#Object";
        private const string SignedPropertiesType = "http://uri.etsi.org/01903#SignedProperties";
        /// <summary>
        /// "T" and "Z" are not format specifiers here, so they are copied as literal characters;
        /// signingTime is taken in UTC, which keeps the trailing Z true.
        /// </summary>
        private const string TimeFormat = "yyyy-MM-ddTHH:mm:ssZ";

        /// <summary>
        /// A digest algorithm, and the signature algorithm that signs over it.
        /// </summary>
        internal class Algorithm
        {
            /// <summary>
            /// Name is the key FindAlgorithm matches and the value Verify reports. BcDigest and
            /// BcSigner are the names BouncyCastle's DigestUtilities and SignerUtilities resolve.
            /// DigestUri and SignatureUri are written into the XML, and Verify and DigestHolds
            /// search the table by them.
            /// </summary>
            public string Name, BcDigest, DigestUri, SignatureUri, BcSigner;

            public Algorithm(string name, string bcDigest, string digestUri, string signatureUri, string bcSigner)
            {
                Name = name;
                BcDigest = bcDigest;
                DigestUri = digestUri;
                SignatureUri = signatureUri;
                BcSigner = bcSigner;
            }
        }

        /// <summary>
        /// The single table behind both directions: signing finds an entry by name, verifying finds
        /// it by URI. A URI absent from this table makes a reference or signature fail to verify.
        /// </summary>
        private static readonly Algorithm[] Algorithms =
        {
            new Algorithm("SHA1", "SHA-1", "http://www.w3.org/2000/09/xmldsig#sha1", "http://www.w3.org/2000/09/xmldsig#rsa-sha1", "SHA-1withRSA"),
            new Algorithm("SHA224", "SHA-224", "http://www.w3.org/2001/04/xmldsig-more#sha224", "http://www.w3.org/2001/04/xmldsig-more#rsa-sha224", "SHA-224withRSA"),
            new Algorithm("SHA256", "SHA-256", "http://www.w3.org/2001/04/xmlenc#sha256", "http://www.w3.org/2001/04/xmldsig-more#rsa-sha256", "SHA-256withRSA"),
            new Algorithm("SHA384", "SHA-384", "http://www.w3.org/2001/04/xmldsig-more#sha384", "http://www.w3.org/2001/04/xmldsig-more#rsa-sha384", "SHA-384withRSA"),
            new Algorithm("SHA512", "SHA-512", "http://www.w3.org/2001/04/xmlenc#sha512", "http://www.w3.org/2001/04/xmldsig-more#rsa-sha512", "SHA-512withRSA"),
            new Algorithm("SM3", "SM3", "http://www.w3.org/2007/05/xmldsig-more#sm3", "http://www.w3.org/2007/05/xmldsig-more#sm2-sm3", "SM3withSM2")
        };

        /// <summary>
        /// What one signature of a package says and whether it holds.
        /// </summary>
        internal class SignatureDetails
        {
            /// <summary>
            /// Valid is set only when every SignedInfo reference, every manifest reference and the
            /// signature value hold. The timestamp fields are filled separately and never affect
            /// Valid.
            /// </summary>
            public bool Valid;
            public BcCertificate Certificate;
            public string HashAlgorithm;
            public DateTime? SigningTime;
            public string SetupId;
            public string Comments;
            /// <summary>
            /// Raw DER of the RFC 3161 token; it stays null when the signature carries no
            /// EncapsulatedTimeStamp.
            /// </summary>
            public byte[] TimestampToken;
            public bool TimestampValid;
            public DateTime? TimestampTime;
        }

        /// <summary>
        /// The reason for signing, written as the signature's comments; SignatureCreator.SetReason
        /// hands it over.
        /// </summary>
        internal string Reason { get; set; }

        /// <summary>
        /// Adds a signature to the package, open for writing. Throws with the cause when signing
        /// fails; the callers record it.
        /// </summary>
        public bool PackageDigitalSignature(Package officePack, string certificateBase64, string signHashAlgo, string manifestHashAlgo, string setupID, string signImageB64,
            string validImageB64, string invalidImageB64, string tspUrl, string tspHashAlog, string pwd)
        {
            // LoadSigner throws when the input holds no usable private key, so nothing is written
            // to the package in that case.
            BcCertificate certificate;
            AsymmetricKeyParameter key;
            LoadSigner(certificateBase64, pwd, out certificate, out key);
            // SM2 is chosen when it is asked for by name, or when no algorithm is named and the
            // certificate's public key is an EC key.
            bool sm2 = signHashAlgo == AlgoConst.Sm3WithSM2 || (string.IsNullOrEmpty(signHashAlgo) && certificate.GetPublicKey() is Org.BouncyCastle.Crypto.Parameters.ECPublicKeyParameters);
            // Without a named algorithm, the certificate's own signature algorithm is used. For
            // example, a SigAlgName of "SHA256WITHRSA" matches the SHA256 entry through its
            // "SHA256WITH" prefix in FindAlgorithm.
            Algorithm signAlgorithm = sm2 ? FindAlgorithm("SM3") : FindAlgorithm(string.IsNullOrEmpty(signHashAlgo) ? certificate.SigAlgName : signHashAlgo);
            // Manifest digests and the XAdES certificate digest use this algorithm; the SignedInfo
            // references use signAlgorithm.
            Algorithm digestAlgorithm = string.IsNullOrEmpty(manifestHashAlgo) ? signAlgorithm : FindAlgorithm(manifestHashAlgo);

            // The origin part and its root relationship are created before the manifest is built;
            // AddRelationshipsReference leaves origin relationships out of the root digest, so
            // that digest does not depend on whether the origin already existed.
            PackagePart origin = GetOrigin(officePack, true);
            // Takes the first unused sig number: with sig1.xml present and sig2.xml absent, number
            // becomes 2 even if sig3.xml exists.
            int number = 1;
            while (officePack.PartExists(SignaturePartUri(number)))
                number++;

            // Whitespace is preserved so no text nodes appear or vanish between building,
            // reloading and canonicalizing; the code later relies on SignedInfo being the
            // Signature element's first child.
            var doc = new XmlDocument { PreserveWhitespace = true };
            XmlElement signature = Add(doc, DsigNs, "Signature");
            // Every SignatureProperty and QualifyingProperties element targets this Id.
            signature.SetAttribute("Id", "idPackageSignature");
            XmlElement signedInfo = Add(signature, DsigNs, "SignedInfo");
            Add(signedInfo, DsigNs, "CanonicalizationMethod").SetAttribute("Algorithm", SignedXml.XmlDsigC14NTransformUrl);
            Add(signedInfo, DsigNs, "SignatureMethod").SetAttribute("Algorithm", signAlgorithm.SignatureUri);
            // Created empty now and filled after the SignedInfo has been signed. Its position
            // right after SignedInfo is what later lets it be found as the next sibling.
            XmlElement signatureValue = Add(signature, DsigNs, "SignatureValue");
            // The verifier takes both the certificate and the public key from here.
            Add(Add(Add(signature, DsigNs, "KeyInfo"), DsigNs, "X509Data"), DsigNs, "X509Certificate", Convert.ToBase64String(certificate.GetEncoded()));

            // The package object: the manifest of the parts and the signing time.
            DateTime signingTime = DateTime.UtcNow;
            // The Id values given to objects are what the "#..." references in SignedInfo point
            // at, and what FindById locates on both sides.
            XmlElement packageObject = AddObject(signature, "idPackageObject");
            XmlElement manifest = Add(packageObject, DsigNs, "Manifest");
            // The part digests are computed from the package as it stands now; any later change to
            // a covered part makes ManifestReferenceHolds fail.
            AddManifest(officePack, manifest, digestAlgorithm);
            XmlElement timeProperty = Add(Add(packageObject, DsigNs, "SignatureProperties"), DsigNs, "SignatureProperty");
            timeProperty.SetAttribute("Id", "idSignatureTime");
            timeProperty.SetAttribute("Target", "#idPackageSignature");
            XmlElement signatureTime = Add(timeProperty, OpcNs, "mdssi:SignatureTime");
            Add(signatureTime, OpcNs, "mdssi:Format", "YYYY-MM-DDThh:mm:ssTZD");
            Add(signatureTime, OpcNs, "mdssi:Value", signingTime.ToString(TimeFormat));

            // The Office object: the signature line it signs, its image and the provider.
            bool signatureLine = !string.IsNullOrEmpty(validImageB64) || !string.IsNullOrEmpty(invalidImageB64);
            // The Office object holds the details Verify reads back as SetupId and Comments.
            XmlElement officeProperty = Add(Add(AddObject(signature, "idOfficeObject"), DsigNs, "SignatureProperties"), DsigNs, "SignatureProperty");
            officeProperty.SetAttribute("Id", "idOfficeV1Details");
            officeProperty.SetAttribute("Target", "#idPackageSignature");
            XmlElement info = Add(officeProperty, OfficeNs, "SignatureInfoV1");
            Add(info, OfficeNs, "SetupID", setupID ?? "");
            Add(info, OfficeNs, "SignatureText", "");
            Add(info, OfficeNs, "SignatureImage", signImageB64 ?? "");
            // Reason is read at signing time, so it must be set before this call to appear in the
            // signature.
            Add(info, OfficeNs, "SignatureComments", Reason ?? "");
            // The provider id written here depends only on whether SM2 signing was chosen.
            Add(info, OfficeNs, "SignatureProviderId", sm2 ? "{A7CE4C51-D560-4F1F-86F1-21AAB9EFD907}" : "{000CD6A4-0000-0000-C000-000000000046}");
            Add(info, OfficeNs, "SignatureProviderUrl", "");
            Add(info, OfficeNs, "SignatureProviderDetails", "9");
            // "2" is written when either signature-line image was given, "1" otherwise.
            Add(info, OfficeNs, "SignatureType", signatureLine ? "2" : "1");

            // The XAdES object: signing time and the signer's certificate.
            XmlElement qualifying = Add(AddObject(signature, null), XadesNs, "xd:QualifyingProperties");
            // The XAdES object is appended with no Id; it is reached through the Id of its
            // SignedProperties child.
            qualifying.SetAttribute("Target", "#idPackageSignature");
            XmlElement signedProperties = Add(qualifying, XadesNs, "xd:SignedProperties");
            signedProperties.SetAttribute("Id", "idSignedProperties");
            XmlElement signedSignatureProperties = Add(signedProperties, XadesNs, "xd:SignedSignatureProperties");
            Add(signedSignatureProperties, XadesNs, "xd:SigningTime", signingTime.ToString(TimeFormat));
            XmlElement cert = Add(Add(signedSignatureProperties, XadesNs, "xd:SigningCertificate"), XadesNs, "xd:Cert");
            // Digest of the DER certificate bytes, using the manifest digest algorithm.
            AddDigest(Add(cert, XadesNs, "xd:CertDigest"), digestAlgorithm, certificate.GetEncoded());
            XmlElement issuerSerial = Add(cert, XadesNs, "xd:IssuerSerial");
            // The issuer name and decimal serial are BouncyCastle's text forms of the certificate
            // fields.
            Add(issuerSerial, DsigNs, "X509IssuerName", certificate.IssuerDN.ToString());
            Add(issuerSerial, DsigNs, "X509SerialNumber", certificate.SerialNumber.ToString());

            // Both image objects are written together, even if only one image was given; the
            // missing one is left empty.
            if (signatureLine)
            {
                AddObject(signature, "idValidSigLnImg").InnerText = validImageB64 ?? "";
                AddObject(signature, "idInvalidSigLnImg").InnerText = invalidImageB64 ?? "";
            }

            // Digests and the signature are taken over the XML as it will be read back, so the
            // document is reloaded before each step.
            doc = Reload(doc);
            // SignedInfo was the Signature element's first child when built, and the reload keeps
            // that order.
            signedInfo = (XmlElement)doc.DocumentElement.FirstChild;
            // Each reference digests the canonical bytes of its target element in the reloaded
            // document, with the sign algorithm's digest. Verify recomputes these the same way
            // from the saved file.
            AddReference(signedInfo, "#idPackageObject", ObjectType, signAlgorithm, Canonical(FindById(doc, "idPackageObject")));
            AddReference(signedInfo, "#idOfficeObject", ObjectType, signAlgorithm, Canonical(FindById(doc, "idOfficeObject")));
            AddReference(signedInfo, "#idSignedProperties", SignedPropertiesType, signAlgorithm, Canonical(FindById(doc, "idSignedProperties")));
            if (signatureLine)
            {
                // These references exist only when signature-line images were given, matching the
                // objects created at 212.
                AddReference(signedInfo, "#idValidSigLnImg", ObjectType, signAlgorithm, Canonical(FindById(doc, "idValidSigLnImg")));
                AddReference(signedInfo, "#idInvalidSigLnImg", ObjectType, signAlgorithm, Canonical(FindById(doc, "idInvalidSigLnImg")));
            }
            // A second reload follows because the references were added after the first one, so
            // the signed SignedInfo must come from the same text that will be saved.
            doc = Reload(doc);
            // The old element references point into the discarded document, so they are fetched
            // again from the new one.
            signedInfo = (XmlElement)doc.DocumentElement.FirstChild;
            signatureValue = (XmlElement)signedInfo.NextSibling;

            // The signer is chosen by the sign algorithm's BouncyCastle name, such as
            // "SHA-256withRSA" or "SM3withSM2", and must fit the key type that LoadSigner
            // returned.
            ISigner signer = SignerUtilities.GetSigner(signAlgorithm.BcSigner);
            signer.Init(true, key);
            // Only the canonical SignedInfo is signed; it binds the objects through their digests,
            // and the objects in turn bind the parts through the manifest.
            byte[] canonicalSignedInfo = Canonical(signedInfo);
            signer.BlockUpdate(canonicalSignedInfo, 0, canonicalSignedInfo.Length);
            signatureValue.InnerText = Convert.ToBase64String(signer.GenerateSignature());

            // The timestamp goes into UnsignedProperties, outside the signed SignedProperties
            // element, so adding it after signing leaves every digest and the signature value
            // unchanged.
            if (!string.IsNullOrEmpty(tspUrl))
            {
                // SHA256 is used for the timestamp imprint when no algorithm is named for it.
                Algorithm timestampAlgorithm = string.IsNullOrEmpty(tspHashAlog) ? FindAlgorithm("SHA256") : FindAlgorithm(tspHashAlog);
                // The imprint covers the canonical SignatureValue element, the same bytes
                // CheckTimestamp recomputes on verification.
                byte[] token = RequestTimestamp(tspUrl, timestampAlgorithm, Canonical(signatureValue));
                // QualifyingProperties is found again through the Id of its SignedProperties
                // child, because the reloads replaced the element held in qualifying.
                qualifying = (XmlElement)FindById(doc, "idSignedProperties").ParentNode;
                XmlElement timestamp = Add(Add(Add(qualifying, XadesNs, "xd:UnsignedProperties"), XadesNs, "xd:UnsignedSignatureProperties"), XadesNs, "xd:SignatureTimeStamp");
                Add(timestamp, DsigNs, "CanonicalizationMethod").SetAttribute("Algorithm", SignedXml.XmlDsigC14NTransformUrl);
                Add(timestamp, XadesNs, "xd:EncapsulatedTimeStamp", Convert.ToBase64String(token));
            }

            // The part is created only after every step has succeeded, so an exception thrown
            // earlier leaves no signature part behind. The origin part and its relationship may
            // already have been created by then.
            PackagePart part = officePack.CreatePart(SignaturePartUri(number), SignatureContentType);
            using (Stream stream = part.GetStream(FileMode.Create))
                doc.Save(stream);
            // The origin's relationship is what ReadSignatures follows; a sig part without it is
            // never checked.
            origin.CreateRelationship(part.Uri, TargetMode.Internal, SignatureRelType);
            return true;
        }

        /// <summary>
        /// True only when the package has signatures and every one holds against the package as
        /// it is now.
        /// </summary>
        public bool PackageDigitalVerify(Package OfficePack)
        {
            // With no origin or no signature relationships, the list is empty and the result is
            // false.
            List<SignatureDetails> signatures = ReadSignatures(OfficePack);
            return signatures.Count > 0 && signatures.All(s => s.Valid);
        }

        /// <summary>
        /// Every signature of the package, in the order of their parts (sig1.xml, sig2.xml...).
        /// </summary>
        internal List<SignatureDetails> ReadSignatures(Package package)
        {
            // A relationship whose target part is missing still adds an entry, one whose Valid is
            // false.
            var signatures = new List<SignatureDetails>();
            PackagePart origin = GetOrigin(package, false);
            if (origin == null)
            {
                return signatures;
            }
            // Orders by the number before ".xml" in the target: "sig12.xml" becomes "012" and 12,
            // so sig2 comes before sig12. A target without such a number becomes "0", parsed as 0,
            // and sorts first.
            foreach (PackageRelationship relationship in origin.GetRelationshipsByType(SignatureRelType)
                .OrderBy(r => int.Parse("0" + Regex.Match(r.TargetUri.OriginalString, @"(\d+)\.xml$").Groups[1].Value)))
            {
                // Targets are resolved relative to the origin part's URI, as relationship targets
                // are relative to their source.
                Uri uri = PackUriHelper.ResolvePartUri(origin.Uri, relationship.TargetUri);
                signatures.Add(package.PartExists(uri) ? Verify(package, package.GetPart(uri)) : new SignatureDetails());
            }
            return signatures;
        }

        private SignatureDetails Verify(Package package, PackagePart part)
        {
            var details = new SignatureDetails();
            // XmlResolver is null, so loading fetches no external entities or DTDs.
            var doc = new XmlDocument { PreserveWhitespace = true, XmlResolver = null };
            using (Stream stream = part.GetStream(FileMode.Open, FileAccess.Read))
                doc.Load(stream);
            var ns = new XmlNamespaceManager(doc.NameTable);
            ns.AddNamespace("ds", DsigNs);
            ns.AddNamespace("xd", XadesNs);
            ns.AddNamespace("o", OfficeNs);
            ns.AddNamespace("mdssi", OpcNs);
            // The paths are absolute, so the document element must be a ds:Signature.
            XmlElement signedInfo = (XmlElement)doc.SelectSingleNode("/ds:Signature/ds:SignedInfo", ns);
            XmlNode certificate = doc.SelectSingleNode("/ds:Signature/ds:KeyInfo/ds:X509Data/ds:X509Certificate", ns);
            XmlNode signatureValue = doc.SelectSingleNode("/ds:Signature/ds:SignatureValue", ns);
            // A signature missing any of these three elements is reported with only default
            // values, Valid false.
            if (signedInfo == null || certificate == null || signatureValue == null)
            {
                return details;
            }

            details.Certificate = new X509CertificateParser().ReadCertificate(Convert.FromBase64String(certificate.InnerText));
            // The signature algorithm is recognised only by its exact SignatureMethod URI from the
            // Algorithms table.
            Algorithm signAlgorithm = Algorithms.FirstOrDefault(a => a.SignatureUri == Attribute(signedInfo.SelectSingleNode("ds:SignatureMethod", ns), "Algorithm"));
            // The name reported for an unrecognised algorithm; in that case referencesHold is also
            // false.
            details.HashAlgorithm = signAlgorithm == null ? "UNKNOW" : signAlgorithm.Name;
            details.SetupId = Text(doc.SelectSingleNode("//o:SignatureInfoV1/o:SetupID", ns));
            details.Comments = Text(doc.SelectSingleNode("//o:SignatureInfoV1/o:SignatureComments", ns));
            // Only the XAdES SigningTime is read; the mdssi:SignatureTime value is not.
            details.SigningTime = ParseTime(Text(doc.SelectSingleNode("//xd:SignedSignatureProperties/xd:SigningTime", ns)));

            XmlNode timestamp = doc.SelectSingleNode("//xd:SignatureTimeStamp/xd:EncapsulatedTimeStamp", ns);
            if (timestamp != null)
            {
                details.TimestampToken = Convert.FromBase64String(timestamp.InnerText);
                // The token is checked against the canonical SignatureValue. The outcome sets only
                // the timestamp fields.
                CheckTimestamp(details, Canonical((XmlElement)signatureValue));
            }

            // The signed-info references must hold, and must cover the package object whose
            // manifest covers the parts.
            var references = signedInfo.SelectNodes("ds:Reference", ns).Cast<XmlElement>().ToList();
            // At least one reference must point at #idPackageObject, and every reference must be a
            // same-document "#Id" whose target exists and whose digest matches. A reference with
            // any other URI form makes the whole check false.
            bool referencesHold = signAlgorithm != null && references.Any(r => r.GetAttribute("URI") == "#idPackageObject") && references.All(r =>
            {
                XmlElement target = r.GetAttribute("URI").StartsWith("#") ? FindById(doc, r.GetAttribute("URI").Substring(1)) : null;
                return target != null && DigestHolds(r, ns, Canonical(target));
            });
            // The manifest is taken from whichever element carries the Id idPackageObject. A
            // missing element or manifest makes manifestHolds false.
            XmlElement manifest = (XmlElement)FindById(doc, "idPackageObject")?.SelectSingleNode("ds:Manifest", ns);
            // Each manifest entry is compared with the package as it is now, so editing any
            // covered part after signing invalidates the signature.
            bool manifestHolds = manifest != null && manifest.SelectNodes("ds:Reference", ns).Cast<XmlElement>().All(r => ManifestReferenceHolds(package, r, ns));

            bool signatureHolds = false;
            // The public-key check runs only after both digest checks pass; otherwise Valid stays
            // false. The certificate comes from the signature itself.
            if (referencesHold && manifestHolds)
            {
                ISigner signer = SignerUtilities.GetSigner(signAlgorithm.BcSigner);
                signer.Init(false, details.Certificate.GetPublicKey());
                byte[] canonicalSignedInfo = Canonical(signedInfo);
                signer.BlockUpdate(canonicalSignedInfo, 0, canonicalSignedInfo.Length);
                signatureHolds = signer.VerifySignature(Convert.FromBase64String(signatureValue.InnerText));
            }
            details.Valid = signatureHolds;
            return details;
        }

        private bool ManifestReferenceHolds(Package package, XmlElement reference, XmlNamespaceManager ns)
        {
            // Splits "/word/document.xml?ContentType=application/xml" into the part URI and its
            // content type. A URI without the marker gives one piece.
            string[] uri = reference.GetAttribute("URI").Split(new[] { "?ContentType=" }, StringSplitOptions.None);
            var partUri = new Uri(uri[0], UriKind.Relative);
            // A relationship transform marks the entry as a relationships part, whose digest
            // covers rebuilt relationships rather than the stored bytes.
            XmlElement relationshipTransform = (XmlElement)reference.SelectSingleNode("ds:Transforms/ds:Transform[@Algorithm='" + RelationshipTransform + "']", ns);
            if (relationshipTransform != null)
            {
                // The SourceIds name the relationships that were signed. Relationships added later
                // with new Ids are filtered out and do not break the digest.
                var ids = new HashSet<string>(relationshipTransform.ChildNodes.OfType<XmlElement>().Select(e => e.GetAttribute("SourceId")));
                // "/word/_rels/document.xml.rels" holds the relationships of "/word/document.xml".
                int folder = uri[0].LastIndexOf("/_rels/");
                // For "/word/_rels/document.xml.rels", folder is 5; "/word" + "/" + the 12
                // characters from index 12 give "/word/document.xml". Math.Max stops a negative
                // length for short names.
                var sourceUri = new Uri(uri[0].Substring(0, folder) + "/" + uri[0].Substring(folder + 7, Math.Max(0, uri[0].Length - folder - 12)), UriKind.Relative);
                // The root ".rels" holds the package's own relationships. A source part that no
                // longer exists yields no relationships, and so a digest that does not match.
                IEnumerable<PackageRelationship> relationships = uri[0] == "/_rels/.rels" ? package.GetRelationships()
                    : package.PartExists(sourceUri) ? package.GetPart(sourceUri).GetRelationships() : Enumerable.Empty<PackageRelationship>();
                // RelationshipsCanonical builds the same form AddRelationshipsReference digested
                // at signing.
                return DigestHolds(reference, ns, RelationshipsCanonical(relationships, ids));
            }
            if (!package.PartExists(partUri))
            {
                return false;
            }
            PackagePart part = package.GetPart(partUri);
            // The entry must carry exactly one content type, equal to the part's current one,
            // besides the digest of the raw part bytes.
            return uri.Length == 2 && part.ContentType == uri[1] && DigestHolds(reference, ns, ReadPart(part));
        }

        private static bool DigestHolds(XmlElement reference, XmlNamespaceManager ns, byte[] data)
        {
            // The digest algorithm comes from this reference's own DigestMethod, so manifest and
            // SignedInfo references may use different algorithms.
            Algorithm algorithm = Algorithms.FirstOrDefault(a => a.DigestUri == Attribute(reference.SelectSingleNode("ds:DigestMethod", ns), "Algorithm"));
            // The check compares Base64 text, so the stored value must be in the same Base64 form
            // Convert produces.
            return algorithm != null && Text(reference.SelectSingleNode("ds:DigestValue", ns)) == Convert.ToBase64String(DigestUtilities.CalculateDigest(algorithm.BcDigest, data));
        }

        private static void CheckTimestamp(SignatureDetails details, byte[] signatureValue)
        {
            try
            {
                // Parse errors and a failing Validate both throw; the catch turns any of them into
                // TimestampValid false.
                var token = new TimeStampToken(new CmsSignedData(details.TimestampToken));
                // The time is set before the checks, so it is reported even when the token does
                // not hold.
                details.TimestampTime = token.TimeStampInfo.GenTime.ToLocalTime();
                // The imprint is recomputed with the algorithm the token names, not with the
                // signature's algorithms.
                byte[] imprint = DigestUtilities.CalculateDigest(token.TimeStampInfo.MessageImprintAlgOid, signatureValue);
                // The TSA certificate must be inside the token; RequestTimestamp asks for it
                // through SetCertReq.
                BcCertificate tsaCertificate = token.GetCertificates().EnumerateMatches(token.SignerID).FirstOrDefault();
                if (tsaCertificate != null && Org.BouncyCastle.Utilities.Arrays.AreEqual(imprint, token.TimeStampInfo.GetMessageImprintDigest()))
                {
                    // Validate checks the token's signature against this certificate and throws
                    // when it fails.
                    token.Validate(tsaCertificate);
                    details.TimestampValid = true;
                }
            }
            catch (Exception)
            {
                details.TimestampValid = false;
            }
        }

        /// <summary>
        /// Asks the TSA at url for an RFC 3161 timestamp over data and returns the token.
        /// </summary>
        private static byte[] RequestTimestamp(string url, Algorithm algorithm, byte[] data)
        {
            var generator = new TimeStampRequestGenerator();
            // Asks the TSA to include its certificate in the token, which CheckTimestamp needs
            // later to verify it.
            generator.SetCertReq(true);
            // The nonce is the current UTC tick count, so the response can be matched against this
            // request.
            TimeStampRequest request = generator.Generate(DigestUtilities.GetObjectIdentifier(algorithm.BcDigest).Id,
                DigestUtilities.CalculateDigest(algorithm.BcDigest, data), BigInteger.ValueOf(DateTime.UtcNow.Ticks));
            byte[] body = request.GetEncoded();
            var http = (HttpWebRequest)WebRequest.Create(url);
            http.Method = "POST";
            http.ContentType = "application/timestamp-query";
            http.ContentLength = body.Length;
            using (Stream stream = http.GetRequestStream())
                stream.Write(body, 0, body.Length);
            using (WebResponse reply = http.GetResponse())
            using (var buffer = new MemoryStream())
            {
                reply.GetResponseStream().CopyTo(buffer);
                var response = new TimeStampResponse(buffer.ToArray());
                // Throws when the response does not match the request, for example a different
                // imprint or nonce.
                response.Validate(request);
                if (response.TimeStampToken == null)
                {
                    // A rejected request comes back as a response with no token; its status text
                    // is passed on in the exception.
                    throw new TspException("The TSA gave no timestamp: " + response.GetStatusString());
                }
                return response.TimeStampToken.GetEncoded();
            }
        }

        /// <summary>
        /// The signer's certificate and private key: from the PKCS#12 that certificateBase64 holds,
        /// opened with pwd; for a plain certificate, from the CurrentUser\My store's certificate with
        /// the same thumbprint.
        /// </summary>
        private static void LoadSigner(string certificateBase64, string pwd, out BcCertificate certificate, out AsymmetricKeyParameter key)
        {
            if (string.IsNullOrEmpty(certificateBase64))
            {
                throw new ArgumentException("No signing certificate was set");
            }
            // PEM armour lines such as "-----BEGIN CERTIFICATE-----" are removed, so PEM and bare
            // Base64 input decode alike.
            byte[] data = Convert.FromBase64String(Regex.Replace(certificateBase64, "-----[^-]*-----", ""));
            certificate = null;
            try
            {
                // Failure to parse as a certificate is expected for PKCS#12 data; the exception is
                // swallowed and certificate stays null.
                certificate = new X509CertificateParser().ReadCertificate(data);
            }
            catch (Exception)
            {
            }
            if (certificate == null)
            {
                Pkcs12Store pkcs12 = new Pkcs12StoreBuilder().Build();
                // A null password is treated as an empty one.
                pkcs12.Load(new MemoryStream(data), (pwd ?? "").ToCharArray());
                // Takes the first alias that has a private key; certificate entries without a key
                // are skipped.
                string alias = pkcs12.Aliases.FirstOrDefault(a => pkcs12.IsKeyEntry(a));
                if (alias == null)
                {
                    throw new ArgumentException("The PKCS#12 holds no private key");
                }
                certificate = pkcs12.GetCertificate(alias).Certificate;
                key = pkcs12.GetKey(alias).Key;
                return;
            }
            // The thumbprint is recomputed from the same bytes, so the store certificate must be
            // byte-identical to the input.
            string thumbprint = new X509Certificate2(data).Thumbprint;
            using (var store = new X509Store(StoreName.My, StoreLocation.CurrentUser))
            {
                store.Open(OpenFlags.ReadOnly);
                // Only store entries that have a private key count; a copy of the certificate
                // without one is ignored.
                X509Certificate2 withKey = store.Certificates.Find(X509FindType.FindByThumbprint, thumbprint, false).Cast<X509Certificate2>().FirstOrDefault(c => c.HasPrivateKey);
                if (withKey == null)
                {
                    throw new ArgumentException("No private key for " + certificate.SubjectDN + " in the CurrentUser\\My store");
                }
                // The private key is converted into a BouncyCastle key, so the signing code works
                // the same for both sources.
                key = DotNetUtilities.GetKeyPair(withKey.PrivateKey).Private;
            }
        }

        /// <summary>
        /// The algorithm a name such as "SHA256", "sha-1" or "SHA256WITHRSA" stands for.
        /// </summary>
        private static Algorithm FindAlgorithm(string name)
        {
            // Upper-casing and dropping "-" and "_" let "sha-256", "SHA_256" and "SHA256" all
            // reduce to "SHA256".
            string plain = name.ToUpperInvariant().Replace("-", "").Replace("_", "");
            // Matches either the bare name or a "NAMEWITH..." signature name: "SM3WITHSM2" matches
            // SM3 through the prefix "SM3WITH".
            Algorithm algorithm = Algorithms.FirstOrDefault(a => plain == a.Name || plain.StartsWith(a.Name + "WITH"));
            if (algorithm == null)
            {
                throw new ArgumentException("Unknown hash algorithm " + name);
            }
            return algorithm;
        }

        private static PackagePart GetOrigin(Package package, bool create)
        {
            // Only the first origin relationship of the package is followed.
            PackageRelationship relationship = package.GetRelationshipsByType(OriginRelType).FirstOrDefault();
            if (relationship != null)
            {
                // The root relationship target is resolved against "/", the package root.
                return package.GetPart(PackUriHelper.ResolvePartUri(new Uri("/", UriKind.Relative), relationship.TargetUri));
            }
            if (!create)
            {
                return null;
            }
            // A fixed origin path is used when the package has none yet; with create false the
            // method never changes the package.
            PackagePart origin = package.CreatePart(new Uri("/_xmlsignatures/origin.sigs", UriKind.Relative), OriginContentType);
            package.CreateRelationship(origin.Uri, TargetMode.Internal, OriginRelType);
            return origin;
        }

        private static Uri SignaturePartUri(int number)
        {
            // Gives "/_xmlsignatures/sig1.xml" for 1; the same form is probed at 160.
            return new Uri("/_xmlsignatures/sig" + number + ".xml", UriKind.Relative);
        }

        /// <summary>
        /// A reference per part, and per relationship part through the relationship transform;
        /// the signature parts and their relationships stay out, so later signatures keep earlier
        /// ones valid.
        /// </summary>
        private static void AddManifest(Package package, XmlElement manifest, Algorithm algorithm)
        {
            // The package's root relationships come first; parts follow in ordinal URI order, so
            // the manifest order does not depend on how the package enumerates its parts.
            AddRelationshipsReference(manifest, "/_rels/.rels", package.GetRelationships(), algorithm);
            foreach (PackagePart part in package.GetParts().OrderBy(p => p.Uri.OriginalString, StringComparer.Ordinal))
            {
                // Relationship parts are covered through the transform reference of their source
                // part, and everything under /_xmlsignatures/ is left out.
                if (PackUriHelper.IsRelationshipPartUri(part.Uri) || part.Uri.OriginalString.StartsWith("/_xmlsignatures/"))
                {
                    continue;
                }
                AddReference(manifest, part.Uri.OriginalString + "?ContentType=" + part.ContentType, null, algorithm, ReadPart(part));
                // A part with no relationships adds no reference, because
                // AddRelationshipsReference returns early on an empty Id set.
                AddRelationshipsReference(manifest, PackUriHelper.GetRelationshipPartUri(part.Uri).OriginalString, part.GetRelationships(), algorithm);
            }
        }

        private static void AddRelationshipsReference(XmlElement manifest, string relsUri, PackageRelationshipCollection relationships, Algorithm algorithm)
        {
            // Origin relationships are excluded, so creating the origin does not change the root
            // relationships digest.
            var ids = new HashSet<string>(relationships.Where(r => r.RelationshipType != OriginRelType).Select(r => r.Id));
            if (ids.Count == 0)
            {
                return;
            }
            // The digest is computed before the Transforms element exists; the transforms describe
            // how a verifier rebuilds the same bytes, they are not applied here.
            XmlElement reference = AddReference(manifest, relsUri + "?ContentType=" + RelsContentType, null, algorithm, RelationshipsCanonical(relationships, ids));
            // Inserted first because AddReference has already added DigestMethod and DigestValue,
            // and XML Signature puts Transforms before them.
            XmlElement transforms = (XmlElement)reference.InsertBefore(reference.OwnerDocument.CreateElement("Transforms", DsigNs), reference.FirstChild);
            XmlElement transform = Add(transforms, DsigNs, "Transform");
            transform.SetAttribute("Algorithm", RelationshipTransform);
            // The SourceIds are listed in ordinal order, one element each.
            foreach (string id in ids.OrderBy(i => i, StringComparer.Ordinal))
                Add(transform, OpcNs, "mdssi:RelationshipReference").SetAttribute("SourceId", id);
            // The C14N transform is listed after the relationship transform, matching the
            // canonicalization RelationshipsCanonical ends with.
            Add(transforms, DsigNs, "Transform").SetAttribute("Algorithm", SignedXml.XmlDsigC14NTransformUrl);
        }

        /// <summary>
        /// The relationship transform: the selected relationships, sorted by Id with their target
        /// mode spelled out, canonicalized.
        /// </summary>
        private static byte[] RelationshipsCanonical(IEnumerable<PackageRelationship> relationships, ISet<string> ids)
        {
            // Both signing and verifying build this document from PackageRelationship objects, so
            // the digest does not depend on how the .rels part is stored.
            var doc = new XmlDocument();
            XmlElement root = Add(doc, RelsNs, "Relationships");
            // Only relationships whose Id is in ids are kept, sorted ordinally; Ids in the set
            // with no matching relationship are simply absent.
            foreach (PackageRelationship relationship in relationships.Where(r => ids.Contains(r.Id)).OrderBy(r => r.Id, StringComparer.Ordinal))
            {
                XmlElement element = Add(root, RelsNs, "Relationship");
                element.SetAttribute("Id", relationship.Id);
                element.SetAttribute("Target", relationship.TargetUri.OriginalString);
                // The enum name, such as "Internal" or "External", is written even for the default
                // mode.
                element.SetAttribute("TargetMode", relationship.TargetMode.ToString());
                element.SetAttribute("Type", relationship.RelationshipType);
            }
            return Canonical(root);
        }

        private static XmlElement AddReference(XmlElement parent, string uri, string type, Algorithm algorithm, byte[] data)
        {
            XmlElement reference = Add(parent, DsigNs, "Reference");
            // SignedInfo references carry a Type; manifest references pass null and get none.
            if (type != null)
            {
                reference.SetAttribute("Type", type);
            }
            reference.SetAttribute("URI", uri);
            AddDigest(reference, algorithm, data);
            return reference;
        }

        private static void AddDigest(XmlElement parent, Algorithm algorithm, byte[] data)
        {
            Add(parent, DsigNs, "DigestMethod").SetAttribute("Algorithm", algorithm.DigestUri);
            Add(parent, DsigNs, "DigestValue", Convert.ToBase64String(DigestUtilities.CalculateDigest(algorithm.BcDigest, data)));
        }

        private static XmlElement AddObject(XmlElement signature, string id)
        {
            XmlElement dataObject = Add(signature, DsigNs, "Object");
            if (id != null)
            {
                dataObject.SetAttribute("Id", id);
            }
            return dataObject;
        }

        /// <summary>
        /// Appends an element, with its text if given, to parent.
        /// </summary>
        private static XmlElement Add(XmlNode parent, string ns, string name, string text = null)
        {
            // A null OwnerDocument means parent is the document itself, used for the root element.
            XmlDocument doc = parent as XmlDocument ?? parent.OwnerDocument;
            // A prefixed name such as "mdssi:Value" gets that prefix bound to ns; the declaration
            // exists only in the serialized text, which is why Reload is needed.
            XmlElement element = doc.CreateElement(name, ns);
            if (text != null)
            {
                element.InnerText = text;
            }
            parent.AppendChild(element);
            return element;
        }

        /// <summary>
        /// The document as it reads back from its text, with every namespace declaration in place.
        /// </summary>
        private static XmlDocument Reload(XmlDocument doc)
        {
            var reloaded = new XmlDocument { PreserveWhitespace = true };
            // Round-tripping through OuterXml turns implicit namespace bindings into real xmlns
            // attributes that Canonical can find and copy.
            reloaded.LoadXml(doc.OuterXml);
            return reloaded;
        }

        private static XmlElement FindById(XmlDocument doc, string id)
        {
            // Scans every element with an Id attribute in document order and returns the first
            // match, or null when none match.
            return doc.SelectNodes("//*[@Id]").Cast<XmlElement>().FirstOrDefault(e => e.GetAttribute("Id") == id);
        }

        private static string Attribute(XmlNode node, string name)
        {
            // A missing node gives null, which no table URI equals, so the lookup fails.
            return node == null ? null : ((XmlElement)node).GetAttribute(name);
        }

        private static string Text(XmlNode node)
        {
            return node == null ? null : node.InnerText;
        }

        private static DateTime? ParseTime(string text)
        {
            DateTime time;
            // Text without a zone is taken as UTC; the result is then shown in local time. Null or
            // unparsable text gives null.
            if (DateTime.TryParse(text, System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.AdjustToUniversal | System.Globalization.DateTimeStyles.AssumeUniversal, out time))
            {
                return time.ToLocalTime();
            }
            return null;
        }

        private static byte[] ReadPart(PackagePart part)
        {
            // The raw stored bytes are read, and these are what manifest digests cover.
            using (Stream stream = part.GetStream(FileMode.Open, FileAccess.Read))
            using (var buffer = new MemoryStream())
            {
                stream.CopyTo(buffer);
                return buffer.ToArray();
            }
        }

        /// <summary>
        /// Inclusive C14N of an element as it stands in its document: the namespaces declared
        /// on its ancestors are carried onto it first.
        /// </summary>
        private static byte[] Canonical(XmlElement element)
        {
            var doc = new XmlDocument { PreserveWhitespace = true };
            // The element is copied into a fresh document, which detaches it from its ancestors'
            // namespace declarations.
            doc.LoadXml(element.OuterXml);
            XmlElement copy = doc.DocumentElement;
            // Walks outward from the parent; a prefix already present on the copy is skipped, so
            // the nearest ancestor's declaration wins.
            for (XmlNode ancestor = element.ParentNode; ancestor is XmlElement; ancestor = ancestor.ParentNode)
            {
                foreach (XmlAttribute declaration in ancestor.Attributes)
                {
                    if (declaration.NamespaceURI == "http://www.w3.org/2000/xmlns/" && !copy.HasAttribute(declaration.Name))
                    {
                        copy.SetAttributeNode((XmlAttribute)doc.ImportNode(declaration, true));
                    }
                }
            }
            // The default XmlDsigC14NTransform leaves comments out; the same transform is used for
            // every digest and for the signed SignedInfo.
            var transform = new XmlDsigC14NTransform();
            transform.LoadInput(doc);
            using (var output = (Stream)transform.GetOutput(typeof(Stream)))
            using (var buffer = new MemoryStream())
            {
                output.CopyTo(buffer);
                return buffer.ToArray();
            }
        }
    }
}
