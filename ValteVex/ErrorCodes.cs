/*
 * Holds two families of numeric result codes as constants: int codes where zero is success and
 * failures are negative, and long codes counting up from 0x80066600 that name specific signing,
 * file and certificate failures.
 */
namespace ValteVex
{
    class ErrorCodes
    {
        /// <summary>
        /// The class has no access modifier, so it is internal, and callers outside the assembly
        /// see these codes only as raw numbers.
        /// </summary>
        public const int ERRCODE_EX_SUCCEEDED = 0;
        public const int ERRCODE_EX_FAILED = -1;
        public const int ERRCODE_EX_NOTFOUND = -2;
        public const int ERRCODE_EX_ERRARGUMENT = -3;
        public const int ERRCODE_EX_UNIMPLEMENTED = -4;

        /// <summary>
        /// These hex literals are uint values widened to long, so they stay positive: this one
        /// equals 2147902976, so even the success code is nonzero.
        /// </summary>
        public const long ERRCODE_SUCCEEDED = 0x80066600;
        public const long ERRCODE_FAILED = 0x80066601;
        public const long ERRCODE_NOSELECTCERT = 0x80066602;
        public const long ERRCODE_NOFILENAME = 0x80066603;
        public const long ERRCODE_NOPASSWORD = 0x80066604;
        public const long ERRCODE_BADDOCUMENT = 0x80066605;
        public const long ERRCODE_ERRORPIN = 0x80066606;
        public const long ERRCODE_SAMEFILENAME = 0x80066607;
        public const long ERRCODE_OUTOFPAGENUM = 0x80066608;
        public const long ERRCODE_NODEVICE = 0x80066609;
        public const long ERRCODE_ERRORMODE = 0x8006660a;
        public const long ERRCODE_SETCERTFAILED = 0x8006660b;
        public const long ERRCODE_NOIMAGE = 0x8006660c;
        public const long ERRCODE_INVALIDFIELDNAME = 0x8006660d;
        public const long ERRCODE_ERRORHASH = 0x8006660e;
        public const long ERRCODE_NOSRCFILE = 0x8006660f;
        public const long ERRCODE_FILEOPENED = 0x80066610;
        public const long ERRCODE_NOCRLURL = 0x80066611;
        public const long ERRCODE_CERTREVOKED = 0x80066612;
        public const long ERRCODE_CRLURLNOTFOUND = 0x80066613;
        public const long ERRCODE_GETCRLFAILED = 0x80066614;
        /// <summary>
        /// No constant takes 0x80066615, so new codes cannot assume the sequence has no gaps.
        /// </summary>
        public const long ERRCODE_FIELDEXCLUDED = 0x80066616;
        public const long ERRCODE_SRCCONFLICT = 0x80066617;
    }
}
