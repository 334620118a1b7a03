using System;
using System.IO;
using System.Collections.Generic;
using System.Drawing;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Windows.Forms;
using NUnit.Framework;

namespace gsr2.Tests
{
    /// <summary>
    /// Makes a Form1 and a temporary folder for each test, and reaches Form1's private members.
    /// </summary>
    public abstract class FormTestBase
    {
        const BindingFlags Any = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
        protected string root;
        protected Form1 form;

        [SetUp]
        public void MakeFolder()
        {
            root = Path.Combine(Path.GetTempPath(), "gsr2test-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(root);
        }

        [TearDown]
        public void RemoveFolder()
        {
            if (form != null)
                form.Dispose();
            form = null;
            Directory.Delete(root, true);
        }

        protected Form1 NewForm()
        {
            form = new Form1();
            return form;
        }

        /// <summary>
        /// Shows a new Form1, which runs Form1_Load as the program does.
        /// </summary>
        protected Form1 StartForm()
        {
            NewForm().Show();
            Application.DoEvents();
            return form;
        }

        /// <summary>
        /// A path of this machine as the program writes it: the drive "/." then backslashes.
        /// </summary>
        protected static string WinPath(string path)
        {
            return "/." + path.Replace('/', '\\');
        }

        protected TreeView Tree
        {
            get { return Get<TreeView>(form, "treeView1"); }
        }

        protected ListView List
        {
            get { return Get<ListView>(form, "listView1"); }
        }

        /// <summary>
        /// Reaches the node of a folder from the drive node, expanding each folder on the way as a
        /// user would.
        /// </summary>
        protected TreeNode NodeFor(string path)
        {
            TreeNode node = Child(Tree.Nodes[0], "/.");
            foreach (string name in path.Trim('/').Split('/'))
            {
                node.Expand();
                node = Child(node, name);
            }
            return node;
        }

        protected static TreeNode Child(TreeNode node, string text)
        {
            foreach (TreeNode child in node.Nodes)
                if (child.Text == text)
                    return child;
            Assert.Fail("no node " + text + " under " + node.FullPath);
            return null;
        }

        /// <summary>
        /// Clicks a node with the left button.
        /// </summary>
        protected TreeNode Click(TreeNode node)
        {
            Call(form, "treeView1_NodeMouseClick", Tree, new TreeNodeMouseClickEventArgs(node, MouseButtons.Left, 1, 0, 0));
            return node;
        }

        protected List<string> ListNames()
        {
            List<string> names = new List<string>();
            foreach (ListViewItem item in List.Items)
                names.Add(item.Text);
            return names;
        }

        protected void SelectItems(params string[] names)
        {
            foreach (ListViewItem item in List.Items)
                item.Selected = Array.IndexOf(names, item.Text) >= 0;
        }

        /// <summary>
        /// The screen point at the middle of a node, where a drop lands on it.
        /// </summary>
        protected Point ScreenPoint(TreeNode node)
        {
            Rectangle r = node.Bounds;
            return Tree.PointToScreen(new Point(r.X + r.Width / 2, r.Y + r.Height / 2));
        }

        protected string Dir(string name)
        {
            return Directory.CreateDirectory(Path.Combine(root, name)).FullName;
        }

        protected static void Write(string dir, string name, string text)
        {
            File.WriteAllText(Path.Combine(dir, name), text);
        }

        protected static object Call(object target, string name, params object[] args)
        {
            try
            {
                return target.GetType().GetMethod(name, Any).Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                throw;
            }
        }

        protected static T Get<T>(object target, string name)
        {
            return (T)target.GetType().GetField(name, Any).GetValue(target);
        }
    }
}
