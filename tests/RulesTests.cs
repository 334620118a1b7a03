using System.IO;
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

            form.DirectoryCopy(src, dest, true);

            Assert.AreEqual("new", File.ReadAllText(Path.Combine(dest, "a.txt")));
            Assert.AreEqual("b", File.ReadAllText(Path.Combine(dest, "sub", "b.txt")));
            Assert.IsTrue(File.Exists(Path.Combine(dest, "sub", "keep.txt")));

            Assert.Throws<DirectoryNotFoundException>(() => form.DirectoryCopy(Path.Combine(src, "none"), dest, true));
        }
    }
}
