// Plays Explorer's part: the arguments are the selected files and folders. Shows ArrContextMenu's menu at the pointer,
// and ends once the clicked item has done its work, or when the menu is dismissed without a click.
using System.Windows.Forms;
using AuroraContextMenu;

static class Program
{
    static void Main(string[] args)
    {
        var menu = new ArrContextMenu().QueryContextMenu(args);
        foreach (ToolStripItem item in menu.Items)
        {
            // Item handlers attached when the menu was built run first, so this ends the loop only
            // after the item has done its work.
            item.Click += (o, e) => { Application.Exit(); };
        }
        // Under Mono, Closed (reason ItemClicked) comes before the item's Click.
        menu.Closed += (o, e) =>
        {
            // A click ends the loop through the item's Click instead, which under Mono has not run
            // yet here.
            if (e.CloseReason != ToolStripDropDownCloseReason.ItemClicked)
            {
                Application.Exit();
            }
        };
        menu.Show(Cursor.Position);
        // No form owns this loop, so only Application.Exit ends it.
        Application.Run();
    }
}
