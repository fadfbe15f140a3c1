/*
 * Holds a display name and an integer sequence number as a plain mutable pair; nothing here
 * validates or compares them.
 */
namespace NavInstallerCustomAction
{
    public class NavisworksInstalledVersions
    {
        private string m_displayName;
        private int m_versionSequence;

        public NavisworksInstalledVersions()
        {
            // The name starts as an empty string rather than null, while the sequence stays zero
            // until assigned.
            m_displayName = string.Empty;
        }

        public string DisplayName
        {
            get { return m_displayName; }
            set { m_displayName = value; }
        }

        public int VersionSequence
        {
            get { return m_versionSequence; }
            set { m_versionSequence = value; }
        }
    }
}
