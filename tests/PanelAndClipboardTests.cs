/*
 * Tests the clipboard commands, the context menu's enabling rules, the date panel's layout and the
 * snapshot slider. Each test sets the clipboard, sizes or slider values directly, then calls the
 * matching private handler. The service test runs a process under the service's name, so the
 * form's start goes down its no-answer path.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;
using NUnit.Framework;

namespace gsr2.Tests
{
    [TestFixture]
    public class PanelAndClipboardTests : FormTestBase
    {
        [Test]
        public void CopyThenPasteCopiesTheSelectionIntoAnotherFolder()
        {
            string from = Dir("from"), to = Dir("to");
            Write(from, "f.txt", "new");
            Write(Dir("from/sub"), "s.txt", "s");
            Write(to, "f.txt", "old");
            Write(Dir("to/sub"), "keep.txt", "k");
            StartForm();
            // With My Computer selected there is no folder to paste into, at start or later.
            Clipboard.SetFileDropList(new StringCollection { Path.Combine(from, "f.txt") });
            // Call rethrows the handler's exceptions, so this paste must return quietly.
            Call(form, "tsmi_Paste_Click", null, EventArgs.Empty);
            Click(NodeFor(from));
            SelectItems("f.txt", "sub");

            // Copy puts the selected file and folder on the clipboard for the paste below.
            Call(form, "tsmi_Copy_Click", null, EventArgs.Empty);
            Click(NodeFor(to));
            Call(form, "tsmi_Paste_Click", null, EventArgs.Empty);

            // Pasting overwrites a file of the same name and merges a folder: s.txt is added
            // beside keep.txt.
            Assert.AreEqual("new", File.ReadAllText(Path.Combine(to, "f.txt")));
            Assert.AreEqual("s", File.ReadAllText(Path.Combine(to, "sub", "s.txt")));
            Assert.IsTrue(File.Exists(Path.Combine(to, "sub", "keep.txt")));
            // After the paste, the list shows the target's contents, each name once.
            CollectionAssert.AreEquivalent(new[] { "sub", "f.txt" }, ListNames());

            Click(Tree.Nodes[0]);
            Write(from, "g.txt", "g");
            Clipboard.SetFileDropList(new StringCollection { Path.Combine(from, "g.txt") });
            Call(form, "tsmi_Paste_Click", null, EventArgs.Empty);
            // g.txt is new, so its absence shows this paste wrote nothing into the last folder
            // shown.
            Assert.IsFalse(File.Exists(Path.Combine(to, "g.txt")));
        }

        [Test]
        public void PopupOffersCopyForASelectionAndPasteForFiles()
        {
            Write(root, "f.txt", "x");
            StartForm();
            Click(NodeFor(root));
            MenuItem copy = Get<MenuItem>(form, "tsmi_Copy"), paste = Get<MenuItem>(form, "tsmi_Paste");

            Clipboard.Clear();
            // An empty clipboard and no selection leave both items off.
            Call(form, "contextMenu1_Popup", null, EventArgs.Empty);
            Assert.IsFalse(copy.Enabled);
            Assert.IsFalse(paste.Enabled);

            Clipboard.SetText("text");
            SelectItems("f.txt");
            // Text doesn't enable Paste; only a file drop list does, while any selection enables
            // Copy.
            Call(form, "contextMenu1_Popup", null, EventArgs.Empty);
            Assert.IsTrue(copy.Enabled);
            Assert.IsFalse(paste.Enabled);

            Clipboard.SetFileDropList(new StringCollection { Path.Combine(root, "f.txt") });
            Call(form, "contextMenu1_Popup", null, EventArgs.Empty);
            Assert.IsTrue(paste.Enabled);
        }

        [Test]
        public void WithoutServiceLabelReadsNowAndWideningKeepsTheArrowInSight()
        {
            StartForm();
            Panel panel = Get<Panel>(form, "panel1");
            int sliderWidth = Get<TrackBar>(form, "trackBar1").Width;
            Assert.AreEqual("Now", Get<Label>(form, "labDate").Text);

            form.Width += 100;

            // Widening by 100 keeps NextBtn 37 pixels left of the panel's right edge and gives the
            // slider all 100.
            Assert.AreEqual(panel.Width - 37, Get<Button>(form, "NextBtn").Left);
            Assert.AreEqual(sliderWidth + 100, Get<TrackBar>(form, "trackBar1").Width);
        }

        [Test]
        public void WithTheServiceRunningButItsPipeSilentTheSliderStaysOff()
        {
            // A process by the service's name with no pipe behind it: the program waits out its
            // 60-second connect and gets an empty reply.
            string service = Path.Combine(root, "RPMDaemon");
            // A copy of sleep runs as a process named like the service.
            File.Copy("/bin/sleep", service);
            // sleep's 300-second argument keeps the process alive through the form's whole start.
            using (Process running = Process.Start(service, "300"))
            {
                try
                {
                    StartForm();
                }
                finally
                {
                    // Killed in finally, so it doesn't outlive a failing start.
                    running.Kill();
                }
            }

            // The slider stays off and the label at Now, while the drive tree loads as usual.
            Assert.IsFalse(Get<TrackBar>(form, "trackBar1").Enabled);
            Assert.AreEqual("Now", Get<Label>(form, "labDate").Text);
            Assert.IsNotNull(Child(Tree.Nodes[0], "/."));
        }

        [Test]
        public void SliderLabelShowsTheSnapshotAtItsPosition()
        {
            StartForm();
            // Index 0 is the newest snapshot. Slider value n shows entry n - 1 and 0 shows Now, so
            // value 2 reads "oldest".
            List<SNAPSHOTINFO> snapshots = Get<List<SNAPSHOTINFO>>(form, "lstSSInfo");
            snapshots.Add(new SNAPSHOTINFO { BackupTime = "newest" });
            snapshots.Add(new SNAPSHOTINFO { BackupTime = "oldest" });
            TrackBar slider = Get<TrackBar>(form, "trackBar1");
            slider.Maximum = 2;

            slider.Value = 2;
            Call(form, "trackBar1_Scroll", slider, EventArgs.Empty);
            Assert.AreEqual("oldest", Get<Label>(form, "labDate").Text);

            slider.Value = 0;
            Call(form, "trackBar1_Scroll", slider, EventArgs.Empty);
            Assert.AreEqual("Now", Get<Label>(form, "labDate").Text);
        }
    }
}
