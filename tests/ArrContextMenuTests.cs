/*
 * xUnit tests that build ArrContextMenu's menu for given paths, click an item, and judge the
 * result by files on disk and by AuroraTools.log in the current folder. Each test first moves into
 * a fresh temporary folder so relative names such as "f", "d", "sync" and the log resolve there,
 * and writes the shared sync-root file when the move should succeed.
 */
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using AuroraContextMenu;
using Xunit;

public class ArrContextMenuTests
{
    const string SyncRootFile = @"C:\ProgramData\VELRODOR\panSyncRootPath.txt";

    static ToolStripItemCollection Menu(params string[] paths)
    {
        return new ArrContextMenu().QueryContextMenu(paths).Items;
    }

    // A fresh temporary folder, made the current folder.
    static void Fresh()
    {
        Directory.SetCurrentDirectory(Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())).FullName);
    }

    // AuroraTools.exe is started, not waited for: wait for its log, for a bounded time.
    static string Log()
    {
        var log = "";
        // Polls every 100 ms, at most 100 times (about 10 seconds), stopping at the first
        // non-empty log; on timeout it returns "", so the caller's Contains assertion fails.
        for (var i = 0; i < 100 && log == ""; i++)
        {
            Thread.Sleep(100);
            log = File.Exists("AuroraTools.log") ? File.ReadAllText("AuroraTools.log") : "";
        }
        return log;
    }

    [Fact]
    public void MenuHoldsBothItemsWithTheLogo()
    {
        var items = Menu("/tmp").Cast<ToolStripItem>();
        Assert.Equal(new[] { "不占用电脑空间", "移动到管家同步盘" }, items.Select(i => i.Text));
        Assert.All(items, i => Assert.NotNull(i.Image));
    }

    [Fact]
    public void FreeHandsTheFirstPathToTheApp()
    {
        Fresh();
        Menu(Path.GetFullPath("a"), Path.GetFullPath("b"))[0].PerformClick();
        Assert.Contains("toca://sync_free?path=" + Path.GetFullPath("a"), Log());
    }

    [Fact]
    public void MoveMovesEverythingIntoTheSyncFolder()
    {
        Fresh();
        File.WriteAllText(SyncRootFile, Directory.CreateDirectory("sync").FullName);
        File.WriteAllText("f", "");
        Directory.CreateDirectory("d");
        Menu(Path.GetFullPath("f"), Path.GetFullPath("d"))[1].PerformClick();
        Assert.True(File.Exists("sync/f") && Directory.Exists("sync/d"));
        Assert.False(File.Exists("f") || Directory.Exists("d"));
        Assert.Contains("移动成功！", Log());
    }

    [Fact]
    public void MoveWithoutSyncRootHandsTheFirstPathToTheApp()
    {
        Fresh();
        Menu(Path.GetFullPath("f"), Path.GetFullPath("d"))[1].PerformClick();
        Assert.Contains("toca://sync_move?path=" + Path.GetFullPath("f"), Log());
    }

    [Fact]
    public void MoveReportsClashesAndErrors()
    {
        Fresh();
        File.WriteAllText(SyncRootFile, Directory.CreateDirectory("sync").FullName);
        File.WriteAllText("sync/f", "");
        File.WriteAllText("f", "");
        Menu(Path.GetFullPath("f"))[1].PerformClick();
        Assert.True(File.Exists("f"));
        Assert.Contains("同名文件，", Log());

        Fresh();
        // The sync root is "sync" itself, which already holds a folder "d", so moving "d" clashes.
        File.WriteAllText(SyncRootFile, Directory.CreateDirectory("sync/d").Parent.FullName);
        Directory.CreateDirectory("d");
        Menu(Path.GetFullPath("d"))[1].PerformClick();
        Assert.True(Directory.Exists("d"));
        Assert.Contains("同名文件夹", Log());

        // An immutable folder: access is denied, even to root.
        File.Delete("AuroraTools.log");
        Directory.CreateDirectory("e");
        Process.Start("chattr", "+i e").WaitForExit();
        Menu(Path.GetFullPath("e"))[1].PerformClick();
        // The flag is cleared before asserting, so a failed assertion leaves no immutable folder
        // behind.
        Process.Start("chattr", "-i e").WaitForExit();
        Assert.Contains("移动失败", Log());

        Fresh();
        // The sync root names a folder never created, so moving "f" into it fails.
        File.WriteAllText(SyncRootFile, Path.GetFullPath("missing"));
        File.WriteAllText("f", "");
        Menu(Path.GetFullPath("f"))[1].PerformClick();
        Assert.Contains("移动失败", Log());
    }
}
