/*
 * Calls Form1's helpers directly, one rule at a time: whole-kilobyte sizes, a recursive copy,
 * finding a node by its full path, and selecting the folder a snapshot path names. The first three
 * use a form that is made but never shown, so the tree is built by hand or not needed. The last
 * starts the form because it needs My Computer's tree.
 */
using System.IO;
using System.Windows.Forms;
using NUnit.Framework;

namespace gsr2.Tests
{
    [TestFixture]
    public class RulesTests : FormTestBase
    {
        [Test]
        public void FormatSizeShowsWholeKilobytes()
        {
            Form1 form = NewForm();
            // Sizes are whole kilobytes rounded down, except that 1 to 1023 bytes show as 1 KB:
            // 1536 gives 1, and 5000000 / 1024 = 4882.8 gives 4,882.
            Assert.AreEqual("0 KB", Call(form, "formatSize", 0L));
            Assert.AreEqual("1 KB", Call(form, "formatSize", 1L));
            Assert.AreEqual("1 KB", Call(form, "formatSize", 1023L));
            Assert.AreEqual("1 KB", Call(form, "formatSize", 1536L));
            Assert.AreEqual("4,882 KB", Call(form, "formatSize", 5000000L));
        }

        [Test]
        public void DirectoryCopyMergesAndOverwrites()
        {
            Form1 form = NewForm();
            string src = Dir("src"), dest = Dir("dest");
            Write(src, "a.txt", "new");
            Write(Directory.CreateDirectory(Path.Combine(src, "sub")).FullName, "b.txt", "b");
            Write(dest, "a.txt", "old");
            Write(Directory.CreateDirectory(Path.Combine(dest, "sub")).FullName, "keep.txt", "k");

            // A recursive copy into an existing tree: files overwrite, folders merge, and dest's
            // other files stay.
            form.DirectoryCopy(src, dest, true);

            Assert.AreEqual("new", File.ReadAllText(Path.Combine(dest, "a.txt")));
            Assert.AreEqual("b", File.ReadAllText(Path.Combine(dest, "sub", "b.txt")));
            Assert.IsTrue(File.Exists(Path.Combine(dest, "sub", "keep.txt")));

            // A missing source throws rather than copying nothing.
            Assert.Throws<DirectoryNotFoundException>(() => form.DirectoryCopy(Path.Combine(src, "none"), dest, true));
        }

        [Test]
        public void GetNodeFromPathSearchesEveryBranchExactly()
        {
            Form1 form = NewForm();
            TreeNode top = new TreeNode("My Computer");
            // Inside a TreeView, the nodes get full paths joined by its default backslash
            // separator.
            new TreeView().Nodes.Add(top);
            TreeNode c = top.Nodes.Add("C:");
            c.Nodes.Add("Data").Nodes.Add("Old");
            TreeNode d = top.Nodes.Add("D:");
            TreeNode work = d.Nodes.Add("Work").Nodes.Add("Deep");

            // Each branch is searched, so the path under the second drive is found.
            Assert.AreSame(work, form.GetNodeFromPath(top, "My Computer\\D:\\Work\\Deep"));
            Assert.AreSame(d, form.GetNodeFromPath(top, "My Computer\\D:"));
            // Matching is case-sensitive, and a trailing backslash names no node.
            Assert.IsNull(form.GetNodeFromPath(top, "My Computer\\d:\\work"));
            Assert.IsNull(form.GetNodeFromPath(top, "My Computer\\D:\\Work\\Deep\\"));
        }

        [Test]
        public void SelectToFolderTakesDriveAndFolderForms()
        {
            // A folder named "E:" stands for a drive letter, which this machine has none of.
            Dir("E:/Snap");
            Form1 form = StartForm();
            TreeNode drive = new TreeNode("X:", 1, 1);
            Tree.Nodes[0].Nodes.Add(drive);
            // Expanded like a drive node under My Computer, so only "E:" is collapsed and reloaded.
            NodeFor(root).Expand();

            // For a root of /tmp/x, the path is "/.\tmp\x\E:\Snap\".
            Call(form, "delg_select_to_folder", WinPath(root) + "\\E:\\Snap\\");
            Assert.AreEqual("Snap", Tree.SelectedNode.Text);
            Assert.AreEqual("E:", Tree.SelectedNode.Parent.Text);

            // "X:\" selects the drive node, and "X:\Snap" falls back to it, since X: has no Snap
            // child.
            Call(form, "delg_select_to_folder", "X:\\");
            Assert.AreSame(drive, Tree.SelectedNode);
            Tree.SelectedNode = Tree.Nodes[0];
            Call(form, "delg_select_to_folder", "X:\\Snap");
            Assert.AreSame(drive, Tree.SelectedNode);

            // No colon, no backslash after it, or a drive not in the tree: nothing is selected.
            Tree.SelectedNode = Tree.Nodes[0];
            foreach (string path in new[] { "Snap\\", "X:/Snap", "Q:\\" })
            {
                Call(form, "delg_select_to_folder", path);
                Assert.AreSame(Tree.Nodes[0], Tree.SelectedNode, path);
            }
        }
    }
}
