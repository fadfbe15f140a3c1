/*
 * Chooses the work by the first argument: verify reports every signature, while sign, seal-word
 * and seal-excel each load the input document and PFX certificate into one SignatureCreator and
 * write a signed or sealed copy to the output path. The exit code is 0 on success, 1 when the
 * signing call or the full verification fails, and 2 for an unknown command or a wrong argument
 * count.
 */
using System;
using System.IO;

namespace ValteVex.Example
{
    // Does what a page or program calling the COM classes does: sign, seal or verify one document.
    static class Program
    {
        const string Usage = "usage: ValteVex.Example sign <in.docx|xlsx> <out> <cert.pfx> <password> [tsa-url]\n"
            + "       ValteVex.Example seal-word <in.docx> <out> <keyword> <cert.pfx> <password> <seal.png>\n"
            + "       ValteVex.Example seal-excel <in.xlsx> <out> <sheet> <row> <col> <cert.pfx> <password> <seal.png>\n"
            + "       ValteVex.Example verify <file>";

        static int Main(string[] args)
        {
            string command = args.Length > 0 ? args[0] : "";
            // Verify is handled before the creator is made, so only the signing commands construct
            // a SignatureCreator.
            if (command == "verify" && args.Length == 2)
                return Verify(args[1]);

            var creator = new SignatureCreator();
            bool done;
            // Five arguments sign without a timestamp; a sixth adds the timestamp server URL.
            if (command == "sign" && (args.Length == 5 || args.Length == 6))
            {
                SetSigner(creator, args[1], args[3], args[4]);
                if (args.Length == 6)
                    creator.SetTSAUrl(args[5], "", "", "SHA256");
                done = creator.SignDocumentInvisible(args[2]);
            }
            else if (command == "seal-word" && args.Length == 7)
            {
                SetSigner(creator, args[1], args[4], args[5]);
                string seal = Convert.ToBase64String(File.ReadAllBytes(args[6]));
                // The one Base64 seal image is set for the signature line and is also passed as
                // both image arguments of the seal call.
                creator.SetSignatureLineSealB64(seal);
                done = creator.SealDocxWithKeyWord(args[2], args[3], 120, 60, seal, seal);
            }
            else if (command == "seal-excel" && args.Length == 9)
            {
                SetSigner(creator, args[1], args[6], args[7]);
                string seal = Convert.ToBase64String(File.ReadAllBytes(args[8]));
                creator.SetSignatureLineSealB64(seal);
                // Row and column go through int.Parse, so a non-numeric value throws here rather
                // than reaching the usage message.
                done = creator.SealExcelWithRowColumn(args[2], args[3], int.Parse(args[4]), int.Parse(args[5]), 120, 60, seal, seal);
            }
            else
            {
                Console.Error.WriteLine(Usage);
                return 2;
            }
            // On failure the creator's last error text is printed and the exit code is 1.
            Console.WriteLine(done ? "done: " + args[2] : "failed: " + creator.GetLastErrorInfo());
            return done ? 0 : 1;
        }

        static void SetSigner(SignatureCreator creator, string document, string pfx, string password)
        {
            creator.SetSignDocumnet(document, "");
            // The PFX file is handed over as Base64 together with its password, with SHA256 named
            // for both algorithm arguments.
            creator.SetSignCert(Convert.ToBase64String(File.ReadAllBytes(pfx)), "SHA256", "SHA256", password);
        }

        static int Verify(string file)
        {
            var verifier = new SignatureVerifier();
            verifier.SetVerifyDocument(file, "");
            bool all = verifier.VerifyAllSignatures(0);
            Console.WriteLine("all signatures valid: " + all);
            // The loop ends at the first number for which GetSignatureLineId answers null, one
            // past the last signature; each call rereads the document from disk.
            for (int i = 1; verifier.GetSignatureLineId(i) != null; i++)
            {
                // VerifySignatureByNum must run before the Get calls, which only read the fields
                // it fills for that signature.
                bool valid = verifier.VerifySignatureByNum(i, 0);
                Console.WriteLine("signature " + i + ": valid " + valid + ", signer " + verifier.GetSignName() + ", hash " + verifier.GetHashAlgorithm()
                    + ", date " + verifier.GetSignDate("yyyy-MM-dd HH:mm:ss") + ", reason " + verifier.GetReason() + ", line " + verifier.GetSignatureLineId(i)
                    + ", timestamp " + (verifier.hasTimestamp() ? verifier.GetTimestampDate("yyyy-MM-dd HH:mm:ss") + (verifier.IsTimestampValid() ? " (valid)" : " (invalid)") : "none"));
            }
            // The exit code follows VerifyAllSignatures alone, not the per-signature results
            // printed above.
            return all ? 0 : 1;
        }
    }
}
