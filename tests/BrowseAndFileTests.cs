/*
 * Each test builds files in its own temporary folder and starts Form1, whose load fills the tree.
 * It then calls the form's private handlers by reflection, with the arguments its controls would
 * pass, and checks the tree, the list and the disk. Paths are expected as the program writes them:
 * this machine's root is the drive "/.", followed by backslashed folder names. Tree lookups go
 * through NodeFor from that drive node.
 */
using System;
using System.IO;
using System.Windows.Forms;
using NUnit.Framework;
using gsr2.Win32;

namespace gsr2.Tests
{
    /// <summary>
    /// Start, browsing, deleting, dropping, watcher events, drive removal and the log, through Form1's
    /// own handlers.
    /// </summary>
    [TestFixture]
    public class BrowseAndFileTests : FormTestBase
    {
        [Test]
        public void StartShowsMyComputerWithThisMachinesDrive()
        {
            StartForm();
            Assert.AreEqual("My Computer", Tree.Nodes[0].Text);
            // The root is listed as the drive "/.", its mount point with the trailing slash
            // trimmed.
            Assert.IsNotNull(Child(Tree.Nodes[0], "/."));
            // Start leaves My Computer selected and the list in large icons, showing the drives.
            Assert.AreSame(Tree.Nodes[0], Tree.SelectedNode);
            Assert.AreEqual(View.LargeIcon, List.View);
            CollectionAssert.Contains(ListNames(), "/.");
        }

        [Test]
        public void BrowseListsFoldersThenFilesAndExpandLoadsChildren()
        {
            Directory.CreateDirectory(Path.Combine(Dir("a"), "deep"));
            Dir("b");
            File.WriteAllBytes(Path.Combine(root, "f.bin"), new byte[2048]);
            StartForm();

            TreeNode node = Click(NodeFor(root));

            // A folder's list is in details view, with folders first in any order, then files.
            Assert.AreEqual(View.Details, List.View);
            CollectionAssert.AreEquivalent(new[] { "a", "b" }, ListNames().GetRange(0, 2));
            Assert.AreEqual("f.bin", List.Items[2].Text);
            // 2048 bytes show as 2 KB in column 3. Column 2 holds the modified time, which is
            // compared to the file's within a minute rather than exactly.
            Assert.AreEqual("2 KB", List.Items[2].SubItems[3].Text);
            DateTime modified = DateTime.Parse(List.Items[2].SubItems[2].Text);
            Assert.Less(Math.Abs((modified - File.GetLastWriteTime(Path.Combine(root, "f.bin"))).TotalMinutes), 1);

            TreeNode a = Child(node, "a");
            // A listed folder's own children load only when its parent is expanded: "a" starts
            // empty and gets "deep" after node.Expand().
            Assert.AreEqual(0, a.Nodes.Count);
            node.Expand();
            Assert.IsNotNull(Child(a, "deep"));
        }

        [Test]
        public void DoubleClickOnAFolderOpensIt()
        {
            Write(Dir("a"), "in.txt", "x");
            StartForm();
            Click(NodeFor(root));
            SelectItems("a");

            // The handler opens the selected item, "a", as if the double-click landed on it.
            Call(form, "listView1_MouseDoubleClick", List, new MouseEventArgs(MouseButtons.Left, 2, 0, 0, 0));

            Assert.AreEqual("a", Tree.SelectedNode.Text);
            CollectionAssert.AreEqual(new[] { "in.txt" }, ListNames());
            // curPath ends in a backslash; for a root of /tmp/x it is "/.\tmp\x\a\".
            Assert.AreEqual(WinPath(root) + "\\a\\", Get<string>(form, "curPath"));

            // Back at My Computer, a drive opens at its own root, not below the last folder.
            Click(Tree.Nodes[0]);
            SelectItems("/.");
            Call(form, "listView1_MouseDoubleClick", List, new MouseEventArgs(MouseButtons.Left, 2, 0, 0, 0));
            Assert.AreEqual("/.\\", Get<string>(form, "curPath"));
        }

        [Test]
        public void DeleteRemovesSelectedFileAndFolder()
        {
            Write(Dir("a"), "in.txt", "x");
            Write(root, "f.txt", "x");
            Write(root, "keep.txt", "x");
            StartForm();
            Click(NodeFor(root));
            SelectItems("a", "f.txt");

            Call(form, "tsmi_Delete_Click", null, EventArgs.Empty);

            Assert.IsFalse(Directory.Exists(Path.Combine(root, "a")));
            Assert.IsFalse(File.Exists(Path.Combine(root, "f.txt")));
            Assert.IsTrue(File.Exists(Path.Combine(root, "keep.txt")));
        }

        [Test]
        public void DropCopiesFilesAndFoldersIntoTheTarget()
        {
            string src = Dir("src"), list = Dir("list"), tree = Dir("tree"), nodes = Dir("nodes");
            Write(src, "x.txt", "x");
            Write(Dir("src/inner"), "y.txt", "y");
            StartForm();
            DataObject files = new DataObject(DataFormats.FileDrop, new[] { Path.Combine(src, "x.txt") });

            // Files onto the list's free space land in the folder it shows.
            Click(NodeFor(list));
            // The drop point, far off-screen, hits no list item.
            Call(form, "listView1_DragDrop", List, new DragEventArgs(files, 0, -10000, -10000, DragDropEffects.Copy, DragDropEffects.Copy));
            Assert.AreEqual("x", File.ReadAllText(Path.Combine(list, "x.txt")));
            CollectionAssert.Contains(ListNames(), "x.txt");

            // Onto a folder that takes no writes (sysfs, even for root), each file fails alone.
            Click(NodeFor("/sys"));
            // Call rethrows any exception from the handler, so this passes only if the failed copy
            // is caught inside it.
            Call(form, "listView1_DragDrop", List, new DragEventArgs(files, 0, -10000, -10000, DragDropEffects.Copy, DragDropEffects.Copy));
            Assert.IsFalse(File.Exists("/sys/x.txt"));

            // Files onto a tree node land in that folder.
            TreeNode target = Tree.SelectedNode = NodeFor(tree);
            // Drop gives the middle of the node in screen coordinates, which is where the handler
            // finds its target.
            Call(form, "treeView1_DragDrop", Tree, Drop(files, target));
            Assert.AreEqual("x", File.ReadAllText(Path.Combine(tree, "x.txt")));

            // A tree node dropped onto another copies its folder into it.
            target = Tree.SelectedNode = NodeFor(nodes);
            // Data holding a TreeNode, not a file list, is the form a node drag takes.
            Call(form, "treeView1_DragDrop", Tree, Drop(new DataObject(NodeFor(src + "/inner")), target));
            Assert.AreEqual("y", File.ReadAllText(Path.Combine(nodes, "inner", "y.txt")));
        }

        [Test]
        public void WatcherEventsAddAndRemoveFolderNodes()
        {
            StartForm();
            TreeNode node = Click(NodeFor(root));
            // The watcher's name is relative to its drive path "/.\": for a root of /tmp/x it is
            // "tmp\x\new".
            string relative = root.TrimStart('/').Replace('/', '\\') + "\\new";

            // The folder exists on disk before the event, as it does when a real watcher raises
            // it.
            Dir("new");
            Call(form, "chgWatcher_Create", null, new FileSystemEventArgs(WatcherChangeTypes.Created, "/.\\", relative));
            Assert.IsNotNull(Child(node, "new"));
            CollectionAssert.Contains(ListNames(), "new");

            Directory.Delete(Path.Combine(root, "new"));
            Call(form, "chgWatcher_Delete", null, new FileSystemEventArgs(WatcherChangeTypes.Deleted, "/.\\", relative));
            // "new" was the node's only child, so none remain.
            Assert.AreEqual(0, node.Nodes.Count);
            CollectionAssert.DoesNotContain(ListNames(), "new");
        }

        [Test]
        public void RemovedDriveLeavesTheTreeWithItsWatcher()
        {
            StartForm();
            // This machine's DriveInfo names its root "/", so the tree's drive "/." counts as pulled.
            Message removed = Message.Create(form.Handle, (int)Msgs.WM_DEVICECHANGE, (IntPtr)DBT.DBT_DEVICEREMOVECOMPLETE, IntPtr.Zero);

            // WParam carries the remove-complete code; LParam is zero, as no device data is
            // passed.
            Call(form, "WndProc", removed);

            Assert.AreEqual(0, Tree.Nodes[0].Nodes.Count);
            CollectionAssert.DoesNotContain(ListNames(), "/.");
            // The pulled drive's watcher is taken out of the shared list as well.
            Assert.IsFalse(Program.WatchObj_List.Exists(watcher => watcher.Drive == "/."));
        }

        [Test]
        public void LogLinesLandInTheLogFile()
        {
            // The log file is shared and only appended to, so a fresh Guid keeps this line from
            // matching an earlier run's.
            string text = "log test " + Guid.NewGuid();
            Program.outLog.wrLog(text, true);
            StringAssert.Contains(text, File.ReadAllText(Program.outLog.FileName));
        }

        DragEventArgs Drop(IDataObject data, TreeNode target)
        {
            System.Drawing.Point p = ScreenPoint(target);
            return new DragEventArgs(data, 0, p.X, p.Y, DragDropEffects.Copy, DragDropEffects.Copy);
        }
    }
}
