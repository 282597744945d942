using System.Linq;
using System.Windows.Forms;
using AuroraContextMenu;
using Xunit;

public class ArrContextMenuTests
{
    [Fact]
    public void MenuHoldsBothItemsWithTheLogo()
    {
        var items = new ArrContextMenu().QueryContextMenu(new[] { "/tmp" }).Items.Cast<ToolStripItem>();
        Assert.Equal(new[] { "不占用电脑空间", "移动到管家同步盘" }, items.Select(i => i.Text));
        Assert.All(items, i => Assert.NotNull(i.Image));
    }
}
