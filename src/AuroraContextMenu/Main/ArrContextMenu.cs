/*
 * Adds two entries to the shell context menu for files and folders and sends each click to one
 * handler keyed by an action string. Both actions first require a helper executable in the
 * directory this assembly was loaded from, which getRootPath resolves. The "free" action opens a
 * custom URL built from the first selected path. The "move" action moves every selected item into
 * a folder named in a machine-wide text file, or falls back to a URL when that file is absent.
 * Results are reported by launching the helper with a message as its argument.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using SharpShell.Attributes;
using SharpShell.SharpContextMenu;
using System.IO;
using System.Diagnostics;
using System.Drawing;

namespace AuroraContextMenu
{
    [ComVisible(true), COMServerAssociation(AssociationType.AllFilesAndFolders)]
    public class ArrContextMenu : SharpContextMenu
    {
        /// <summary>
        /// Always true, so with the all-files-and-folders association the entries appear for any
        /// selection.
        /// </summary>
        protected override bool CanShowMenu()
        {
            return true;
        }
        /// <summary>
        /// Creates the context menu. This can be a single menu item or a tree of them.
        /// </summary>
        /// <returns>
        /// The context menu for the shell context menu.
        /// </returns>
        protected override ContextMenuStrip CreateMenu()
        {
            //  Create the Menu.
            var menu = new ContextMenuStrip();

            var itemFree_Item = new ToolStripMenuItem("不占用电脑空间");
            itemFree_Item.Image = Properties.Resources.logo;
            itemFree_Item.ImageScaling = ToolStripItemImageScaling.None;
            itemFree_Item.ImageTransparentColor = Color.White;
            itemFree_Item.ImageAlign = ContentAlignment.MiddleLeft;
            // The lambda adds the action string so a single handler serves both menu items.
            itemFree_Item.Click += (o, e) => { Item_Click(o, e, "free"); };
            var itemMove_Item = new ToolStripMenuItem("移动到管家同步盘");
            itemMove_Item.Image = Properties.Resources.logo;
            itemMove_Item.ImageScaling = ToolStripItemImageScaling.None;
            itemMove_Item.ImageTransparentColor = Color.White;
            itemMove_Item.ImageAlign = ContentAlignment.MiddleLeft;
            itemMove_Item.Click += (o, e) => { Item_Click(o, e, "move"); };
            menu.Items.Add(itemFree_Item);
            menu.Items.Add(itemMove_Item);

            //  Return the menu.
            return menu;
        }
        private void Item_Click(object sender, EventArgs e, string arg)
        {
            string rootPath = getRootPath();
            string filePath = Path.Combine(rootPath, @"AuroraTools.exe");
            // This check runs before either action, so a missing helper also blocks the URL-based
            // actions.
            if (!File.Exists(filePath))
            {
                MessageBox.Show(string.Format("找不到程序路径:{0}{1}", Environment.NewLine, filePath), @"出错了", MessageBoxButtons.OK);
                return;
            }
            else
            {
                List<string> selectedItemList = SelectedItemPaths.ToList();
                if (arg == "free")
                {
                    // Only the first selected path is passed; any other selected items are
                    // ignored.
                    Process.Start("toca://sync_free?path=" + selectedItemList.First());
                    return;
                }
                if (arg == "move")
                {
                    try
                    {
                        string syncRootFile = @"C:\ProgramData\VELRODOR\panSyncRootPath.txt";
                        if (File.Exists(syncRootFile))
                        {
                            // The whole text of the file is used as the destination directory.
                            string syncRootPath = File.ReadAllText(syncRootFile);
                            foreach (var itemPath in selectedItemList)
                            {
                                string fileName = Path.GetFileName(itemPath);
                                string targetPath = Path.Combine(syncRootPath, fileName);
                                // Anything that is not an existing directory is treated as a file
                                // and checked against a same-named file at the target.
                                if (Directory.Exists(itemPath))
                                {
                                    if (Directory.Exists(targetPath))
                                    {
                                        // Returning here ends the loop: items earlier in the
                                        // selection stay moved, and the success message is not
                                        // shown.
                                        Process.Start(filePath, "该位置已经存在名称为“" + fileName + "”的同名文件夹，请重命名后再移动");
                                        return;
                                    }
                                    Directory.Move(itemPath, targetPath);
                                }
                                else
                                {
                                    if (File.Exists(targetPath))
                                    {
                                        Process.Start(filePath, "该位置已经存在名称为“" + fileName + "”的同名文件，请重命名后再移动");
                                        return;
                                    }
                                    File.Move(itemPath, targetPath);
                                }
                            }
                            Process.Start(filePath, "移动成功！");
                        }
                        else
                        {
                            // As with "free", only the first selected path reaches the URL
                            // handler.
                            Process.Start("toca://sync_move?path=" + selectedItemList.First());
                        }
                    }
                    catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException)
                    {
                        // Only I/O and access errors are caught, and items moved before the
                        // failure remain in the sync folder; other exception types leave the
                        // handler.
                        Process.Start(filePath, "移动失败: " + ex.Message);
                    }
                }
            }
        }
        //返回程序运行的绝对路径
        private string getRootPath()
        {
            UriBuilder uri = new UriBuilder(Assembly.GetExecutingAssembly().CodeBase);
            return Path.GetDirectoryName(Uri.UnescapeDataString(uri.Path));
        }
    }
}
