namespace ValteVex
{
    /// <summary>
    /// Algorithm names a caller passes to SetSignCert.
    /// </summary>
    public static class AlgoConst
    {
        /// <summary>
        /// The hash-algorithm name for SM2 certificates: SM2 signatures over SM3 digests.
        /// </summary>
        public const string Sm3WithSM2 = "SM3withSM2";
    }
}
