/*
 * Tree view node that keeps the ECMDocument it was built with, so the document can be read back
 * from the node later.
 */
using System.Windows.Controls;

namespace FenriZo
{
    class ECMDocumentTreeViewItem : TreeViewItem
    {
        private UtilityClass.ECMDocument m_objECMDocument;

        public UtilityClass.ECMDocument ECMDocument
        {
            get { return m_objECMDocument; }
            set { m_objECMDocument = value; }
        }

        public ECMDocumentTreeViewItem(UtilityClass.ECMDocument _ecmDocd)
        {
            m_objECMDocument = _ecmDocd;
        }
    }
}
