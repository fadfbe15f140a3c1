// Stand-in for a timestamp authority (RFC 3161 over HTTP), for ValteVex's SetTSAUrl. It makes its
// own RSA key and self-signed timestamping certificate at start, and answers each
// application/timestamp-query POST with a signed timestamp token over the imprint it was given.
// Usage: TSA <port>   (listens on http://127.0.0.1:<port>/tsa/)
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using Org.BouncyCastle.Asn1.Nist;
using Org.BouncyCastle.Asn1.X509;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Generators;
using Org.BouncyCastle.Crypto.Operators;
using Org.BouncyCastle.Math;
using Org.BouncyCastle.Security;
using Org.BouncyCastle.Tsp;
using Org.BouncyCastle.X509;

namespace TSA
{
    static class Program
    {
        static int Main(string[] args)
        {
            int port;
            if (args.Length != 1 || !int.TryParse(args[0], out port))
            {
                Console.Error.WriteLine("usage: TSA <port>");
                return 2;
            }
            var random = new SecureRandom();
            var keys = new RsaKeyPairGenerator();
            keys.Init(new KeyGenerationParameters(random, 2048));
            AsymmetricCipherKeyPair pair = keys.GenerateKeyPair();
            var name = new X509Name("CN=Test TSA, O=Stand-in");
            var builder = new X509V3CertificateGenerator();
            builder.SetSerialNumber(BigInteger.ValueOf(DateTime.UtcNow.Ticks));
            builder.SetIssuerDN(name);
            builder.SetSubjectDN(name);
            builder.SetNotBefore(DateTime.UtcNow.AddDays(-1));
            builder.SetNotAfter(DateTime.UtcNow.AddYears(5));
            builder.SetPublicKey(pair.Public);
            builder.AddExtension(X509Extensions.ExtendedKeyUsage, true, new ExtendedKeyUsage(KeyPurposeID.id_kp_timeStamping));
            X509Certificate certificate = builder.Generate(new Asn1SignatureFactory("SHA256WITHRSA", pair.Private, random));

            var tokens = new TimeStampTokenGenerator(pair.Private, certificate, NistObjectIdentifiers.IdSha256.Id, "1.2.3.4.1");
            tokens.SetCertificates(Org.BouncyCastle.Utilities.Collections.CollectionUtilities.CreateStore(new List<X509Certificate> { certificate }));
            var responses = new TimeStampResponseGenerator(tokens, TspAlgorithms.Allowed);
            // The serial counter exists only in this process, so serials restart at 1 on every
            // start and two runs can issue tokens with the same serial, unlike a real authority,
            // which must keep each serial unique.
            long serial = 0;

            var listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/tsa/");
            listener.Start();
            Console.WriteLine("TSA listening on http://127.0.0.1:" + port + "/tsa/");
            while (true)
            {
                HttpListenerContext context = listener.GetContext();
                try
                {
                    var body = new MemoryStream();
                    context.Request.InputStream.CopyTo(body);
                    var request = new TimeStampRequest(body.ToArray());
                    byte[] reply = responses.Generate(request, BigInteger.ValueOf(++serial), DateTime.UtcNow).GetEncoded();
                    context.Response.ContentType = "application/timestamp-reply";
                    context.Response.ContentLength64 = reply.Length;
                    context.Response.OutputStream.Write(reply, 0, reply.Length);
                }
                catch (Exception ex)
                {
                    context.Response.StatusCode = 400;
                    Console.Error.WriteLine(ex.Message);
                }
                context.Response.Close();
            }
        }
    }
}
