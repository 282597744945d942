// Stand-in for the SharpShell package, which is not served here: only what ArrContextMenu uses,
// and QueryContextMenu, through which a host does Explorer's part.
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace SharpShell.Attributes
{
    public enum AssociationType
    {
        AllFilesAndFolders
    }

    public class COMServerAssociationAttribute : Attribute
    {
        /// <summary>
        /// Ignores the association type, which SharpShell keeps for registration.
        /// </summary>
        public COMServerAssociationAttribute(AssociationType associationType)
        {
        }
    }
}

namespace SharpShell.SharpContextMenu
{
    public abstract class SharpContextMenu
    {
        public IEnumerable<string> SelectedItemPaths { get; private set; }

        protected abstract bool CanShowMenu();

        protected abstract ContextMenuStrip CreateMenu();

        // What Explorer does through IShellExtInit.Initialize and IContextMenu.QueryContextMenu.
        public ContextMenuStrip QueryContextMenu(IEnumerable<string> selectedItemPaths)
        {
            SelectedItemPaths = selectedItemPaths;
            return CanShowMenu() ? CreateMenu() : null;
        }
    }
}
