using System.Windows.Controls;
using UtilityClass;

namespace FenriZo
{
    /// <summary>
    /// Each instance of ProjectTreeViewItem corresponds to a Tree node i.e. a Project
    /// </summary>
    class ProjectTreeViewItem : TreeViewItem
    {
        /// <summary>
        /// Keeps the project with its tree node so a selection handler can recover it from the item
        /// itself.
        /// </summary>
        private Project m_objProject;

        public ProjectTreeViewItem(Project _proj)
        {
            m_objProject = _proj;
        }
        public Project Project
        {
            get { return m_objProject; }
            set { m_objProject = value; }
        }
    }
}
