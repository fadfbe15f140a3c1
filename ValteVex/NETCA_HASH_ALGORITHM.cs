namespace ValteVex
{
    /// <summary>
    /// Digest algorithm codes of the PKI library, as its hash functions number them.
    /// </summary>
    public enum NETCA_HASH_ALGORITHM
    {
        NETCA_HA_SHA1 = 2,
        NETCA_HA_SHA224 = 3,
        NETCA_HA_SHA256 = 4,
        NETCA_HA_SHA384 = 5,
        NETCA_HA_SHA512 = 6,
        NETCA_HA_SM3 = 25
    }
}
