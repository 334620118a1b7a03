/*
 * A file browser window that shows fixed and removable drives as a tree, lists the selected
 * folder's contents, and uses a slider to step through backup snapshots that a separate service
 * mounts as folders. Form1_Load starts a notification pipe server on a background thread. It then
 * asks the service, over a second named pipe, which drives have backups, reads the snapshot
 * records from a shared memory mapping, and builds the tree and the list. Slider and arrow changes
 * enable the timers t1 (unmount and return to Now) or t2 (unmount the previous snapshot, mount the
 * chosen one, go to its folder); their Elapsed handlers run on pool threads and reach the controls
 * through Invoke. FileSystemWatcher events and WM_DEVICECHANGE messages keep the tree in step with
 * the disks, while drag and drop and the context menu copy, move and delete files. The handlers
 * share curPath, selectedNode, mountedSS and preValue.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.IO.Pipes;
using System.Management;
using System.Runtime.InteropServices;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using System.Timers;
using Microsoft.Win32;
using gsr2.Detector;
using gsr2.Mapping;
using gsr2.Win32;

namespace gsr2
{
    public partial class Form1 : Form
    {
        #region PInvoke
        /// <summary>
        /// With SHGFI_SYSICONINDEX the return value is a handle to the system image list and
        /// shfi.iIcon receives an icon index; SetImgList uses the first and GetIconIndex the
        /// second.
        /// </summary>
        [DllImport("shell32.dll")]
        public static extern IntPtr SHGetFileInfo(
            string pszPath,
            uint dwFileAttributes,
            ref SHFILEINFO psfi,
            uint cbSizeFileInfo,
            uint uFlags);
        // Sends a message to the window and returns the result of the message processing
           [DllImport("User32.dll")]
        public static extern int SendMessage(
            IntPtr hWnd,
            uint Msg,
            uint wParam,
            IntPtr lParam);

        /// <summary>
        /// With bRevert false this returns the handle of the window menu, which EnableCloseButton
        /// uses to grey or restore its Close command.
        /// </summary>
        [DllImport("user32.dll")]
        private static extern IntPtr GetSystemMenu(
            IntPtr hWnd, 
            bool bRevert);

        /// <summary>
        /// EnableCloseButton passes SC_CLOSE with MF_ENABLED or MF_GRAYED only; because
        /// MF_BYCOMMAND is 0, the item is found by its command id rather than its position.
        /// </summary>
        [DllImport("user32.dll")]
        private static extern bool EnableMenuItem(
            IntPtr hMenu, 
            uint uIDEnableItem, 
            uint uEnable);
        #endregion

        #region define constant
        // Const shell32
        public const uint SHGFI_ICON = 0x000000100;     
        public const uint SHGFI_DISPLAYNAME = 0x000000200;     
        public const uint SHGFI_TYPENAME = 0x000000400;     
        public const uint SHGFI_ATTRIBUTES = 0x000000800;     
        public const uint SHGFI_ICONLOCATION = 0x000001000;     
        public const uint SHGFI_EXETYPE = 0x000002000;     
        public const uint SHGFI_SYSICONINDEX = 0x000004000;     
        public const uint SHGFI_LINKOVERLAY = 0x000008000;     
        public const uint SHGFI_SELECTED = 0x000010000;     
        public const uint SHGFI_ATTR_SPECIFIED = 0x000020000;     
        /// <summary>
        /// SHGFI_LARGEICON is 0, so leaving out SHGFI_SMALLICON is what selects large icons;
        /// SetImgList relies on this for the list view's normal image list.
        /// </summary>
        public const uint SHGFI_LARGEICON = 0x000000000;     
        public const uint SHGFI_SMALLICON = 0x000000001;     
        public const uint SHGFI_OPENICON = 0x000000002;     
        public const uint SHGFI_SHELLICONSIZE = 0x000000004;     
        public const uint SHGFI_PIDL = 0x000000008;     
        public const uint SHGFI_USEFILEATTRIBUTES = 0x000000010;     
        public const uint SHGFI_ADDOVERLAYS = 0x000000020;     
        public const uint SHGFI_OVERLAYINDEX = 0x000000040;     
        
        // Const
        public const int BUFFER_SIZE = 8192;
        /// <summary>
        /// Number of bytes GetDataFromMapFile maps from the shared snapshot mapping before reading
        /// its null-terminated text.
        /// </summary>
        public const int MAP_BUFFER_SIZE = 156600;

        // File I/O
        public const int FILE_ATTRIBUTE_NORMAL = 0X80;
        public const int FILE_ATTRIBUTE_DIRECTORY = 0x10;

        // Listview image setting
        public const UInt32 LVM_FIRST = 0x1000;
        /// <summary>
        /// Sent with LVSIL_SMALL or LVSIL_NORMAL as wParam so the list view draws from the system
        /// image list, which makes each item's ImageIndex a system icon index.
        /// </summary>
        public const UInt32 LVM_SETIMAGELIST = ( LVM_FIRST + 3 );
        public const uint LVSIL_NORMAL = 0;
        public const uint LVSIL_SMALL = 1;

        // close button
        public const uint SC_CLOSE = 0xF060;
        /// <summary>
        /// EnableCloseButton chooses between MF_ENABLED and MF_GRAYED; MF_BYCOMMAND is 0 and adds
        /// nothing to either flag.
        /// </summary>
        public const uint MF_ENABLED = 0;
        public const uint MF_GRAYED = 1;
        public const uint MF_DISABLED = 2;
        public const uint MF_BYCOMMAND = 0;
        #endregion define constant

        #region private variable
        // id determine and icon counter
        private bool bFirstRun = true;
        /// <summary>
        /// Drive bitmask from the GETADRV reply: bit i set means the drive strVolmAry[i] has
        /// backups, with bit 0 for A:.
        /// </summary>
        private int uHdMaskBit;
        /// <summary>
        /// Total snapshot count reported by the service over all drives; it becomes the slider
        /// Maximum and the value InitReg stores.
        /// </summary>
        private int numofbkup = 0;
        /// <summary>
        /// Index i lines up with bit i of uHdMaskBit, so GetAllOfBkupVolm can name the drive for
        /// each set bit.
        /// </summary>
        private string[] strVolmAry = new string[] {"A:", "B:", "C:", "D:", "E:", "F:", "G:", "H:", 
                                           "I:", "J:", "K:", "L:", "M:", "N:", "O:", "P:", 
                                           "Q:", "R:", "S:", "T:", "U:", "V:", "W:", "X:", 
                                           "Y:", "Z:"};
        /// <summary>
        /// Slider position of the snapshot currently in effect, 0 meaning Now; trackBar1_MouseUp
        /// compares against it, and t1/t2 put the slider back to it when an unmount fails.
        /// </summary>
        private int preValue = 0;
        /// <summary>
        /// Icon index buildListv gives every folder item; listView1_MouseDoubleClick compares
        /// against it to tell folders from files.
        /// </summary>
        private int iDirIconIndex = 0;
        // UI element
        private ImageList m_smImgLst = new ImageList();

        // backup service    
        private List<SNAPSHOTINFO> lstSSInfo = new List<SNAPSHOTINFO>();
        /// <summary>
        /// Mount paths of the mounted snapshot, taken from the comma-separated GETMOUNTPATHS reply
        /// in t2_TimeUp.
        /// </summary>
        private List<string> disklist = new List<string>();
        /// <summary>
        /// One entry per drive with query-remove notification enabled by EnDetector; OnQueryRemove
        /// removes the entry for a drive being removed.
        /// </summary>
        private List<DrvDetorObj> lstDriDetector = new List<DrvDetorObj>();
        /// <summary>
        /// Snapshot currently mounted; a null SnapshotID means nothing is mounted, and t1, t2 and
        /// Form1_FormClosing only send UNMOUNT when it is set.
        /// </summary>
        private SNAPSHOTINFO mountedSS = new SNAPSHOTINFO();
        /// <summary>
        /// t1 and t2 fire 5 ms after the slider or an arrow enables them; each Elapsed handler
        /// disables its own timer first, so a change runs once.
        /// </summary>
        private System.Timers.Timer t1 = new System.Timers.Timer(5);
        private System.Timers.Timer t2 = new System.Timers.Timer(5);
        /// <summary>
        /// Ticks once a second while a tree drag is in progress, counting how long the pointer has
        /// stayed on one node.
        /// </summary>
        private System.Timers.Timer t3 = new System.Timers.Timer(1000);
        // t4 shows "Scanning ...." on the date label once the service reports a device change.
        private System.Windows.Forms.Timer t4 = new System.Windows.Forms.Timer() { Interval = 1000 };

        // components
        private const int ALT = 0x0020;
        /// <summary>
        /// Bits of DragEventArgs.KeyState that listView1_DragOver tests: 4 is Shift, 8 is Ctrl and
        /// 32 is Alt.
        /// </summary>
        private const int CTRL = 0x0008;
        private const int SHIFT = 0x0004;

        // modify distance between panel and trakc bar
        private int org_panel_w = 0;
        /// <summary>
        /// Designer sizes recorded by GetDistance; panel1_SizeChanged widens the slider by however
        /// much the panel has grown past org_panel_w.
        /// </summary>
        private int org_trackBar_w = 0;
        /// <summary>
        /// Distance from NextBtn's left edge to the panel's right edge, kept constant on resize so
        /// the button stays at the right end.
        /// </summary>
        private int dx_btn = 0;

        // target node cursor triggered in 2 seconds
        private int iCount = 0;
        /// <summary>
        /// Sent as the -machine argument of every GETVERS, MOUNT and UNMOUNT command.
        /// </summary>
        private string _ComputerName;
        /// <summary>
        /// Tree path of the last left-clicked node; clicking the same node again is ignored, so the
        /// list is not rebuilt.
        /// </summary>
        private string prePath = null;
        /// <summary>
        /// File-system folder shown in the list, normally with a trailing backslash, for example
        /// "C:\Data\"; it stays null until a folder or drive has been opened.
        /// </summary>
        private string curPath = null;
        /// <summary>
        /// Localized "Now" text that GetLCID sets and the date label shows at slider position 0.
        /// </summary>
        private string strNow = null;
        /// <summary>
        /// Set to CREATE or DELETE by the watcher handlers just before they invoke RefreshCurNode,
        /// which reads it to choose its branch.
        /// </summary>
        private uint action = 0;

        // button event
        private bool bPreBtnDown = false;
        /// <summary>
        /// Set on a left press only when a step is possible; the matching MouseUp steps only when
        /// it is set and then clears it.
        /// </summary>
        private bool bNextBtnDown = false;

        // expand only one level
        private bool bExpandOnly = false;
        /// <summary>
        /// While true, t3 counts seconds; tree drag enter and drag over set it, and drag leave and
        /// drop clear it.
        /// </summary>
        private bool bStartCount = false;

        /// <summary>
        /// Reply of the last MOUNT command, which is the mount folder on success or an error text.
        /// </summary>
        private string NewDir = null;
        /// <summary>
        /// Only proc_queue uses this, to hold the parent folder of the current run of queued paths.
        /// </summary>
        private string Folder = null;
        /// <summary>
        /// Cursor states passed to delg_ChgCursor from the t2 thread.
        /// </summary>
        private const uint DEFAULT = 0;
        private const uint BUSY = 1;

        /// <summary>
        /// Values of action; RefreshCurNode reads DELETE as "the path itself was removed" and
        /// CREATE as "a child appeared in the path's parent".
        /// </summary>
        private const uint DELETE = 0;
        private const uint CREATE = 1;
        /// <summary>
        /// Node whose contents the list shows; PopulateDriveList sets it to the root, and clicks,
        /// double-clicks and navigation move it. Many handlers read it without a null check.
        /// </summary>
        private TreeNode selectedNode = null;
        /// <summary>
        /// Tree node under the pointer during a drag; t3 expands it after two seconds on it, and a
        /// drop clears it.
        /// </summary>
        private TreeNode dragNode = null;

        // dirve type
        private const int Removable = 2;
        /// <summary>
        /// Win32_LogicalDisk DriveType codes: 2 is removable and 3 is local disk. PopulateDriveList
        /// and buildListv skip every other type.
        /// </summary>
        private const int LocalDisk = 3;
        #endregion

        #region delegate
        /// <summary>
        /// These delegate types let the timer threads run these operations on the UI thread through
        /// Invoke.
        /// </summary>
        private delegate void disabCtrl(bool bDisable);
        private delegate int Delg_GetTrackValue(int tVal);
        private delegate IntPtr Delg_GetHandle();
        private delegate void Delg_RefreshCurNode(string fullPath);
        private delegate void Delg_SetCursor(uint state);
        private delegate void Delg_SelectToFolder(string path);
        private delegate void Delg_SetDateLab(string text);
        #endregion

        #region constructor
        public Form1()
        {
            InitializeComponent();
            // Machine name sent with every snapshot command to the service.
            _ComputerName = SystemInformation.ComputerName;
            m_smImgLst.Images.Add(global::gsr2.Properties.Resources.diskdrive);
        }
        #endregion

        #region event handler
        /// <summary>
        /// Starts the notification server, checks for the service process, loads the snapshot list
        /// and slider range, then builds the image lists, tree and list in that order.
        /// </summary>
        private void Form1_Load(object sender, EventArgs e)
        {
            string reply = "";
            // A background thread does not keep the process alive after the window closes; the
            // server loops on it for the life of the process.
            new Thread(new ThreadStart(BandPipeServer)) { IsBackground = true }.Start();
            {
                // Whether the service process is running decides whether the snapshot controls are
                // usable; the file browser works either way.
                Process[] rpmdaemon = Process.GetProcessesByName("RPMDaemon");
                // Records the designer layout before any resize, as the baselines for
                // panel1_SizeChanged, and sets the "Now" label, with or without the service.
                GetDistance();
                GetLCID();
                // Without the service no pipe command is sent and t1–t4 are never wired or
                // started, so the slider and arrows stay disabled.
                if (rpmdaemon.Length < 1)
                {
                    Program.outLog.wrLog("RPMDaemon.exe is not running.", true);
                    trackBar1.Enabled = false;
                    PreBtn.Enabled = false;
                    NextBtn.Enabled = false;
                    trackBar1.Refresh();
                }
                else
                {
                    #region get volumn
                    // Each command is a UTF-16 string ending in '\0'; BCLSystemIOPipeClient
                    // returns the text of the reply before its first null.
                    reply = BCLSystemIOPipeClient("GETADRV\0");
                    // The reply is a drive bitmask (see GetAllOfBkupVolm) as a plain decimal number.
                    // An empty reply, when the pipe was not ready in time, leaves the mask 0: no
                    // backups.
                    int.TryParse(reply, out uHdMaskBit);
                    // Also fills lstSSInfo, sorted newest first, which maps slider position k to
                    // lstSSInfo[k - 1].
                    numofbkup = GetAllOfBkupVolm(uHdMaskBit);
                    #endregion

                    #region Set component environment

                    // Stores the snapshot count in the current user's registry before the controls
                    // are set up.
                    InitReg(numofbkup);
                    t1.Elapsed += new ElapsedEventHandler(t1_TimeUp);
                    t2.Elapsed += new ElapsedEventHandler(t2_TimeUp);
                    t3.Elapsed += new ElapsedEventHandler(t3_Timeup);
                    // Only t3 and t4 run continuously. t1 and t2 are started one run at a time by the
                    // slider and the arrows.
                    t3.Enabled = true;
                    t4.Tick += new EventHandler(t4_TimeUp);
                    t4.Enabled = true;
                    if (this.numofbkup == 0)
                    {
                        Program.outLog.wrLog("No any backup has been found.", true);
                        trackBar1.Enabled = false;
                        PreBtn.Enabled = false;
                        NextBtn.Enabled = false;
                        // Maximum 1 gives the disabled slider a valid range with only the Now
                        // position in use.
                        trackBar1.Maximum = 1;
                        trackBar1.Refresh();
                    }
                    else
                    {
                        // Position 0 is Now and position k is the k-th newest snapshot; for
                        // example, with 3 snapshots, position 1 is the newest and position 3 the
                        // oldest.
                        trackBar1.Maximum = this.numofbkup;
                        trackBar1.Refresh();
                    }
                }
                #endregion

                #region build image, tree and listview
                // The system image lists must be attached before buildListv assigns system icon
                // indices to items.
                SetImgList();
                // True also expands My Computer and enables removal detection for removable
                // drives; the collapse handler rebuilds with false.
                PopulateDriveList(true);
                #endregion
            }
        }

        // treeView handlers
        private void treeView1_AfterCollapse(object sender, TreeViewEventArgs e)
        {
            // Collapsing the root rebuilds all drive nodes and their watchers without new
            // detectors, and leaves the root selected with the drive list shown.
            if (e.Node.FullPath == "My Computer")
            {
                // remove My Computer node
                treeView1.Nodes[0].Nodes.Clear();
                // repopulate the drives.
                PopulateDriveList(false);
            }
        }

        /// <summary>
        /// Loads the children of each child of the node being expanded, so each child shows an
        /// expand mark only if it has visible subfolders.
        /// </summary>
        private void treeView1_BeforeExpand(object sender, TreeViewCancelEventArgs e)
        {
            Program.outLog.wrLog("tree expand", false);
            // The first expansion is the one PopulateDriveList(true) starts. Its drive nodes
            // already have their children from GetSubDir, so it is skipped.
            if (bFirstRun)
            {
                bFirstRun = false;
                return;
            }

            // Drive nodes under the root are filled when the drive list is built, so expanding the
            // root needs no loading.
            if (e.Node.FullPath == "My Computer") return;
            bExpandOnly = true;
            Cursor = Cursors.WaitCursor;
            for (int i = 0; i < e.Node.Nodes.Count; i++)
            {
                TreeNode node = e.Node.Nodes[i];
                // GetSubDir clears and reloads the child's nodes, so any of its expanded state
                // refers to removed nodes; the child is collapsed to match.
                GetSubDir(node);
                if (node.IsExpanded == true)
                    node.Collapse();
            }

            Cursor = Cursors.Default;
        }

        /// <summary>
        /// Only resets the flag that treeView1_BeforeExpand sets.
        /// </summary>
        private void treeView1_AfterExpand(object sender, TreeViewEventArgs e)
        {
            if (bExpandOnly == true)
            {
                bExpandOnly = false;
            }
        }

        private void treeView1_NodeMouseClick(object sender, TreeNodeMouseClickEventArgs e)
        {
            // Right clicks do not change the shown folder.
            if (e.Button != MouseButtons.Left)
                return;

            if (e.Node.FullPath == prePath)
                return;

            Program.outLog.wrLog("treeView1_NodeMouseClick trigger", false);
            selectedNode = e.Node;
            Program.outLog.wrLog("selected node:" + e.Node.FullPath, false);
            prePath = e.Node.FullPath;

            // SelectedImageIndex 0 marks the My Computer root. For other nodes, the 12-character
            // "My Computer\" prefix is cut, so "My Computer\C:\Data" becomes "C:\Data\". For the
            // root, curPath keeps its previous value.
            if (e.Node.SelectedImageIndex != 0)
            {
                curPath = prePath.Remove(0, 12);
                if (curPath.Substring(curPath.Length - 1) != "\\")
                    curPath += "\\";
            }

            Cursor = Cursors.WaitCursor;
            // Rebuilds the list for the clicked node from disk.
            buildListv(e.Node);
            Cursor = Cursors.Default;
        }

        // listview handlers
        private void listView1_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            if (listView1.SelectedItems.Count == 1)
            {
                Cursor = Cursors.WaitCursor;
                // Image index 8 is what buildListv gives drive items in the root view, and
                // iDirIconIndex is what it gives folders; both open the item rather than launching
                // it.
                if (listView1.SelectedItems[0].ImageIndex == iDirIconIndex
                    || listView1.SelectedItems[0].ImageIndex == 8)
                {
                    // The item is matched by name against the selected node's children. If no
                    // child node has that name, nothing opens.
                    foreach (TreeNode node in selectedNode.Nodes)
                    {
                        if (node.Text == listView1.SelectedItems[0].Text)
                        {
                            // curPath grows by one folder: "C:\" plus "Data" gives "C:\Data\". A drive
                            // opened from My Computer starts it anew.
                            if (curPath != null && selectedNode.SelectedImageIndex != 0)
                                curPath = curPath + node.Text + "\\";
                            else
                                curPath = node.Text + "\\";

                            // Keeps the tree selection, selectedNode and the list on the same
                            // folder, so later drops and pastes use the right curPath.
                            selectedNode = treeView1.SelectedNode = node;
                            treeView1.Select();
                            node.Expand();
                            buildListv(node);
                            break;
                        }
                    }
                }
                else
                {
                    try
                    {
                        // Anything that is not a folder or drive is handed to the shell, which
                        // opens it with its associated program.
                        string filename = curPath + listView1.SelectedItems[0].Text;
                        ShellRun(filename, null);
                    }
                    catch (Exception ex)
                    {
                        Program.outLog.wrLog("[ex017]: " + ex.Message, false);
                    }
                }
                Cursor = Cursors.Default;
            }
        }

        private void listView1_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button != MouseButtons.Right)
                return;
            if (curPath == null)
                return;

            // Only logs the selection count; right clicks with no opened folder are not logged.
            Program.outLog.wrLog("1 listView Selected.Items.Coutn = " + listView1.SelectedItems.Count.ToString(), false);
        }

        private void listView1_MouseClick(object sender, MouseEventArgs e)
        {
            if (e.Button != MouseButtons.Right)
                return;
            if (curPath == null)
                return;

            Program.outLog.wrLog("2 listView Selected.Items.Coutn = " + listView1.SelectedItems.Count.ToString(), false);
        }
        // button event
        private void PreBtn_MouseEnter(object sender, EventArgs e)
        {
            PreBtn.BackgroundImage = global::gsr2.Properties.Resources.arrow_L_o;
        }

        private void PreBtn_MouseLeave(object sender, EventArgs e)
        {
            PreBtn.BackgroundImage = global::gsr2.Properties.Resources.arrow_L_n;
        }

        private void PreBtn_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button != MouseButtons.Left)
                return;

            // At position 0 (Now) there is nothing earlier to step to, so the press is not
            // recorded.
            if (trackBar1.Value > 0)
            {
                PreBtn.BackgroundImage = global::gsr2.Properties.Resources.arrow_L_d;
                bPreBtnDown = true;
            }
        }

        private void PreBtn_MouseUp(object sender, MouseEventArgs e)
        {
            if (bPreBtnDown == true)
            {
                PreBtn.BackgroundImage = global::gsr2.Properties.Resources.arrow_L_o;
                // A step that lands on 1 or more mounts that snapshot through t2; a step from 1 to
                // 0 returns to Now through t1. For example, going from 2 to 1 shows
                // lstSSInfo[0].BackupTime, while going from 1 to 0 shows strNow.
                if (trackBar1.Value > 1)
                {
                    // The old position is saved first so a failed unmount can put the slider back.
                    preValue = trackBar1.Value;
                    trackBar1.Value -= 1;
                    t2.Enabled = true;
                    labDate.Text = lstSSInfo[trackBar1.Value - 1].BackupTime;
                }
                else
                {
                    preValue = trackBar1.Value;
                    trackBar1.Value -= 1;
                    t1.Enabled = true;
                    labDate.Text = strNow;
                }

                bPreBtnDown = false;
            }
        }

        private void NextBtn_MouseEnter(object sender, EventArgs e)
        {
            NextBtn.BackgroundImage = global::gsr2.Properties.Resources.arrow_R_o;
        }

        private void NextBtn_MouseLeave(object sender, EventArgs e)
        {
            NextBtn.BackgroundImage = global::gsr2.Properties.Resources.arrow_R_n;
        }

        private void NextBtn_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button != MouseButtons.Left)
                return;
            // At the last position (the oldest snapshot) there is nothing further, so the press is
            // not recorded.
            if (trackBar1.Value < trackBar1.Maximum)
            {
                NextBtn.BackgroundImage = global::gsr2.Properties.Resources.arrow_R_d;
                bNextBtnDown = true;
            }
        }

        private void NextBtn_MouseUp(object sender, MouseEventArgs e)
        {
            if (bNextBtnDown == true)
            {
                NextBtn.BackgroundImage = global::gsr2.Properties.Resources.arrow_R_o;
                // Stepping forward always lands on a snapshot, so only t2 is needed. Going from 0
                // to 1 mounts the newest snapshot.
                if (trackBar1.Value < trackBar1.Maximum)
                {
                    preValue = trackBar1.Value;
                    trackBar1.Value += 1;
                    t2.Enabled = true;
                    labDate.Text = lstSSInfo[trackBar1.Value - 1].BackupTime;
                }

                bNextBtnDown = false;
            }
        }

        // timer
        private void t1_TimeUp(object sender, EventArgs e)
        {
            // Runs on a timer pool thread. It returns the view to the live disks by unmounting the
            // current snapshot, and sets the slider to 0 only if that succeeds.
            string task = null;
            string rtn1 = null;
            bool bUnmountFail = false;
            disabCtrl del_Disableobj = new disabCtrl(delg_DisableCtrl);
            Delg_GetTrackValue del_GetTrackVal = new Delg_GetTrackValue(delg_GetTrackBarVal);

            Cursor = Cursors.WaitCursor;
            t1.Enabled = false;

            // Invoke blocks until the controls are disabled on the UI thread, so no new slider
            // change can start while the unmount runs.
            this.Invoke(del_Disableobj, true);
            // if current path is snapshot folder, change path to my computer
            if (mountedSS.RootPath != null)
                SelectToNode(mountedSS.RootPath);
            Thread.Sleep(500);

            if (mountedSS.SnapshotID != null)
            {
                // All snapshot commands name the snapshot id, the backed-up volume and this
                // machine, and end in '\0'.
                task = "UNMOUNT -id:" + mountedSS.SnapshotID + " -backupTarget:" + mountedSS.RootPath + " -machine:" + _ComputerName + "\0";
                rtn1 = BCLSystemIOPipeClient(task);
                // "0" is success. Any other reply, including the empty one returned on a timeout,
                // puts the slider back to preValue and keeps mountedSS; only "2404" is logged.
                if (rtn1 != "0")
                {
                    this.Invoke(del_GetTrackVal, preValue);
                    if (rtn1 == "2404")
                        Program.outLog.wrLog("unmount fail id: " + mountedSS.SnapshotID, true);
                    bUnmountFail = true;
                }
            }

            // After a successful unmount, or when nothing was mounted, mountedSS is cleared and
            // both the slider and preValue become 0.
            if (!bUnmountFail)
            {
                mountedSS.BackupTime = null;
                mountedSS.RootPath = null;
                mountedSS.SnapshotID = null;
                preValue = 0;
                this.Invoke(del_GetTrackVal, 0);
            }
            this.Invoke(del_Disableobj, false);
            Cursor = Cursors.Default;
        }

        /// <summary>
        /// Runs on a timer pool thread. It unmounts any mounted snapshot, then mounts the one at
        /// the slider position and opens its folder in the tree and list.
        /// </summary>
        private void t2_TimeUp(object sender, EventArgs e)
        {
            string task = null;
            string rtn = null, rtn1 = null, strChildName = null;
            int tok = 0, entryStart = 0;
            int trackVal = 0;
            bool bUnmountFail = false;
            IntPtr Ctrl_hWnd = new IntPtr(0);
            disabCtrl del_Disableobj = new disabCtrl(delg_DisableCtrl);
            Delg_GetHandle del_GethWnd = new Delg_GetHandle(delg_GetHandle);
            Delg_GetTrackValue del_GetTrackVal = new Delg_GetTrackValue(delg_GetTrackBarVal);
            Delg_SetCursor del_ChangeCursor = new Delg_SetCursor(delg_ChgCursor);

            // UI work such as the cursor, control states and the slider value goes through Invoke
            // because this runs off the UI thread.
            this.Invoke(del_ChangeCursor, BUSY);
            t2.Enabled = false;

            this.Invoke(del_Disableobj, true);
            Ctrl_hWnd = (IntPtr)this.Invoke(del_GethWnd);
            // Close on the window menu stays greyed from here until the mount sequence has
            // finished below.
            this.EnableCloseButton(Ctrl_hWnd, false);

            // -1 makes delg_GetTrackBarVal read the slider instead of setting it.
            trackVal = (int)Invoke(del_GetTrackVal, -1);
            Thread.Sleep(500);

            // need unmount backup current volume first if last time has mounted disk
            if (mountedSS.SnapshotID != null)
            {
                task = "UNMOUNT -id:" + mountedSS.SnapshotID + " -backupTarget:" + mountedSS.RootPath + " -machine:" + _ComputerName + "\0";
                rtn1 = BCLSystemIOPipeClient(task);
                if (rtn1 != "0")
                {
                    this.Invoke(del_GetTrackVal, preValue);
                    labDate.Text = lstSSInfo[preValue - 1].BackupTime;
                    bUnmountFail = true;
                }
            }

            if (!bUnmountFail)
            {
                // mount backup
                task = "MOUNT -id:" + lstSSInfo[trackVal - 1].SnapshotID + " -backupTarget:" + lstSSInfo[trackVal - 1].RootPath + " -machine:" + _ComputerName + "\0";
                NewDir = BCLSystemIOPipeClient(task);
                Program.outLog.wrLog("Mount path: " + NewDir, true);
                // A reply starting with "err", in any case, is a mount failure and is shown as is, and
                // so is one too short to be a folder, such as the empty reply of a timeout. Any
                // other reply is the folder where the snapshot was mounted.
                if (NewDir.Length < 3 || NewDir.Substring(0, 3).ToLower() == "err")
                {
                    MessageBox.Show(NewDir, "Mount fail", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                else
                {
                    // mountedSS changes only on a successful mount, so t1, t2 and
                    // Form1_FormClosing later unmount the snapshot that is actually mounted.
                    this.mountedSS.BackupTime = lstSSInfo[trackVal - 1].BackupTime;
                    this.mountedSS.RootPath = lstSSInfo[trackVal - 1].RootPath;
                    this.mountedSS.SnapshotID = lstSSInfo[trackVal - 1].SnapshotID;

                    // create a list stored mount paths of current snapshot
                    task = "GETMOUNTPATHS -id:" + this.mountedSS.SnapshotID + " -rootpath\0";
                    rtn = BCLSystemIOPipeClient(task);
                    if (disklist.Count != 0)
                        disklist.Clear();

                    while ((tok = rtn.IndexOf(',', entryStart)) != -1)
                    {
                        strChildName = rtn.Substring(entryStart, tok - entryStart);
                        disklist.Add(strChildName);
                        entryStart = tok + 1;
                    }

                    // change current path to the mount path and update record
                    curPath = NewDir;
                    SelectToNode(NewDir);
                    // preValue moves only after a successful mount; after a failed mount it keeps
                    // the old position, even though the slider has moved.
                    preValue = trackVal;
                }
            }

            // The window handle was read once on the UI thread; the same handle restores Close
            // here.
            EnableCloseButton(Ctrl_hWnd, true);
            this.Invoke(del_Disableobj, false);
            this.Invoke(del_ChangeCursor, DEFAULT);
        }

        /// <summary>
        /// Counts whole seconds while a tree drag is active. When the count reaches exactly 2 on
        /// one node, that node is expanded if it has children and is collapsed.
        /// </summary>
        private void t3_Timeup(object sender, EventArgs e)
        {
            if (bStartCount == true)
                iCount += 1;

            // DragOver resets iCount when the pointer moves to another node, so expanding needs
            // two ticks on the same node. Later ticks make the count 3 or more, so the node is not
            // expanded again.
            if (iCount == 2 && dragNode.GetNodeCount(false) > 0 && !dragNode.IsExpanded)
                dragNode.Expand();
        }

        /// <summary>
        /// Polls, once a second on the UI thread, the flag that BandPipeServer sets. The flag is
        /// cleared when read, so each notification shows the text once.
        /// </summary>
        private void t4_TimeUp(object sender, EventArgs e)
        {
            if (Program.bScan == true)
            {
                labDate.Text = "Scanning ....";
                Program.bScan = false;
            }
        }

        // keyboard event handler
        protected override void WndProc(ref Message m)
        {
            #region Drive Change
            // Only WM_DEVICECHANGE is handled here, and it is not passed on to the base class;
            // every other message goes to base.WndProc.
            if ((Msgs)m.Msg == Msgs.WM_DEVICECHANGE)
            {
                // added a drive event
                if (m.WParam.ToInt32() == (int)DBT.DBT_DEVICEARRIVAL)
                {
                    // On arrival every drive is checked, and each ready fixed or removable drive
                    // without a watcher is added to the tree, the list and the watcher list.
                    DriveInfo[] drives = DriveInfo.GetDrives();
                    foreach (DriveInfo di in drives)
                    {
                        bool bFound = false;
                        string drive = null;
                        // filter floppy drive
                        if (di.Name == "A:\\")
                            continue;

                        foreach (WatcherObj watchobj in Program.WatchObj_List)
                        {
                            // DriveInfo names look like "E:\"; the first two characters match the
                            // Drive value the watchers were created with.
                            drive = di.Name.Remove(2);
                            if (drive == watchobj.Drive)
                            {
                                bFound = true;
                                break;
                            }
                        }

                        // A drive with no media has no folder to watch and waits for its own
                        // arrival.
                        if (!bFound && di.IsReady)
                        {
                            if (di.DriveType == DriveType.Fixed || di.DriveType == DriveType.Removable)
                            {
                                try
                                {
                                    // build drive space in treeview
                                    TreeNode node = new TreeNode(drive, 1, 1);
                                    treeView1.Nodes[0].Nodes.Add(node);
                                    // Loads two folder levels under the new drive node so it shows
                                    // expand marks at once.
                                    Add2LNode(node);
                                    // When the root view is shown, the drive item is added with
                                    // icon 8, as buildListv does, so the list matches without a
                                    // rebuild.
                                    if (selectedNode.FullPath == treeView1.Nodes[0].FullPath)
                                        listView1.Items.Add(drive, 8);

                                    // create watch list
                                    WatcherObj newnode = new WatcherObj(drive);
                                    newnode.chgWatcher.Filter = "*.*";
                                    newnode.chgWatcher.Path = newnode.Drive + "\\";
                                    newnode.chgWatcher.IncludeSubdirectories = true;
                                    newnode.chgWatcher.Created += new FileSystemEventHandler(chgWatcher_Create);
                                    newnode.chgWatcher.Deleted += new FileSystemEventHandler(chgWatcher_Delete);
                                    newnode.chgWatcher.EnableRaisingEvents = true;
                                    Program.WatchObj_List.Add(newnode);
                                    // Removal notification is enabled here for fixed drives as
                                    // well as removable ones.
                                    EnDetector(di.Name);
                                }
                                catch (Exception ex)
                                {
                                    Program.outLog.wrLog("[ex016]: " + ex.Message, true);
                                    // The first failure stops the scan, so drives after it in the
                                    // list are not added on this arrival.
                                    return;
                                }
                            }
                        }
                    }
                }

                // removed drive event
                if (m.WParam.ToInt32() == (int)DBT.DBT_DEVICEREMOVECOMPLETE)
                {
                    DriveInfo[] drives = DriveInfo.GetDrives();
                    while (true)
                    {
                        bool bRemoved = false;
                        foreach (TreeNode node in treeView1.Nodes[0].Nodes)
                        {
                            bool bFound = false;
                            // GetNodePath turns "My Computer\E:" into "E:\", the same form as
                            // DriveInfo.Name.
                            string compareStr = GetNodePath(node.FullPath);

                            // compare disk list with tree nodes
                            foreach (DriveInfo di in drives)
                            {
                                if (di.DriveType == DriveType.CDRom)
                                    continue;
                                if (compareStr == di.Name)
                                {
                                    bFound = true;
                                    break;
                                }
                            }

                            if (!bFound)
                            {
                                node.Remove();
                                // Its watcher goes too, so the drive is added again when it returns.
                                foreach (WatcherObj gone in Program.WatchObj_List.FindAll(w => w.Drive == node.Text))
                                {
                                    gone.chgWatcher.Dispose();
                                    Program.WatchObj_List.Remove(gone);
                                }
                                // When the root view is shown, the drive's item is removed as
                                // well, so the list matches the tree.
                                if (selectedNode.FullPath == treeView1.Nodes[0].FullPath)
                                {
                                    for (int i = 0; i < listView1.Items.Count; i++)
                                    {
                                        ListViewItem li = listView1.Items[i];
                                        if (li.Text == node.Text)
                                        {
                                            li.Remove();
                                            break;
                                        }
                                    }
                                }
                                bRemoved = true;
                                break;
                            }
                        }
                        if (!bRemoved)
                            break;
                    }
                }
            }
            else
            {
                base.WndProc(ref m);
            }
            return;
            #endregion
        }

        /// <summary>
        /// Unmounts any mounted snapshot before the window closes; closing goes on whatever the
        /// reply is, and only "2404" is logged.
        /// </summary>
        private void Form1_FormClosing(object sender, FormClosingEventArgs e)
        {
            string task = null;
            string rtn = null;

            if (mountedSS.SnapshotID != null)
            {
                task = "UNMOUNT -id:" + mountedSS.SnapshotID + " -backupTarget:" + mountedSS.RootPath + " -machine:" + _ComputerName + "\0";
                rtn = BCLSystemIOPipeClient(task);
                if (rtn == "2404")
                    Program.outLog.wrLog("Unmount fail while Form_closing", true);
            }
        }

        // file system watcher Created EventHandler, view file system watcher for more detail
        private void chgWatcher_Create(object sender, FileSystemEventArgs e)
        {
            // Runs on a watcher thread. action is set before the synchronous Invoke, and
            // RefreshCurNode reads it on the UI thread.
            Delg_RefreshCurNode del_RefreshCurNode = new Delg_RefreshCurNode(RefreshCurNode);
            this.action = CREATE;
            Program.outLog.wrLog("Trigger Create: " + e.FullPath, false);
            this.Invoke(del_RefreshCurNode, e.FullPath);
        }

        private void chgWatcher_Delete(object sender, FileSystemEventArgs e)
        {
            Delg_RefreshCurNode del_RefreshCurNode = new Delg_RefreshCurNode(RefreshCurNode);
            this.action = DELETE;
            this.Invoke(del_RefreshCurNode, e.FullPath);
        }

        // delegate function
        private void delg_ChgCursor(uint State)
        {
            if (State == BUSY)
                Cursor = Cursors.WaitCursor;
            else
                Cursor = Cursors.Default;
        }

        /// <summary>
        /// Serves both directions through one delegate. -1 returns the slider value; any other
        /// value is assigned and 1 is returned. For example, passing 0 moves the slider to Now.
        /// </summary>
        private int delg_GetTrackBarVal(int tVal)
        {
            if (tVal == -1)
                return trackBar1.Value;
            else
            {
                trackBar1.Value = tVal;
                return 1;
            }
        }

        /// <summary>
        /// Selects and lists the folder for a path such as "D:\mnt\": it finds the drive node,
        /// reloads that drive's children and picks the matching node. Only the drive itself or one
        /// of its direct subfolders can be found, because GetSubDir loads one level.
        /// </summary>
        private void delg_select_to_folder(string path)
        {
            int pos;
            string drive = null;
            TreeNode node = null;

            // find ":" to cut the input path and search the selected node from treenode
            pos = path.IndexOf(':');
            if (pos == -1) { return; }
            // Paths without ":\" right after their first colon, such as "D:" alone or names
            // without a drive, select nothing.
            if (path.Substring(pos, 2) != ":\\") { return; }
            drive = path.Substring(0, pos + 1);
            node = GetNodeFromPath(treeView1.Nodes[0], "My Computer\\" + drive);
            if (node == null)
            {
                Program.outLog.wrLog("delg_select_to_folder(): miss Node", false);
                return;
            }

            // build directory stucture and select node
            if (node.IsExpanded == true)
                node.Collapse();
            GetSubDir(node);
            // With the trailing backslash removed, "D:\" becomes "D:" and matches the drive node
            // itself, while "D:\mnt" is looked up by its full tree path "My Computer\D:\mnt".
            if (path.Substring(path.Length - 1) == "\\")
                drive = path.Substring(0, path.Length - 1);
            if (node.Text != drive)
            {
                node = GetNodeFromPath(node, "My Computer\\" + drive);
            }
            if (node != null)
            {
                selectedNode = treeView1.SelectedNode = node;
                treeView1.Select();
                buildListv(node);
            }
        }

        private void delg_set_date_lab_text(string text)
        {
            labDate.Text = text;
        }

        // control function
        private void SelectToNode(string path)
        {
            // Timer threads call this, so the work is marshalled to the UI thread when needed and
            // run directly otherwise.
            Delg_SelectToFolder del_SelectToFolder = new Delg_SelectToFolder(delg_select_to_folder);
            if (InvokeRequired)
            {
                Invoke(del_SelectToFolder, path);
            }
            else
            {
                delg_select_to_folder(path);
            }
        }

        // get language from current UI culture
        public void GetLCID()
        {
            // LCIDs 1028 and 2052 are the Chinese (Taiwan) and Chinese (PRC) UI cultures; each
            // gets its own text, and any other culture gets "Now".
            int lanID = CultureInfo.CurrentUICulture.LCID;
            switch (lanID)
            {
                case 1028:
                    labDate.Text = "現在";
                    strNow = "現在";
                    break;
                case 2052:
                    labDate.Text = "现在";
                    strNow = "现在";
                    break;
                default:
                    labDate.Text = "Now";
                    strNow = "Now";
                    break;
            }
        }

        // trackbar
        private void trackBar1_Enter(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Mounting and unmounting start only when the left button is released, so dragging the
        /// slider only changes the label until then.
        /// </summary>
        private void trackBar1_MouseUp(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                if (trackBar1.Value != preValue)
                {
                    // preValue is the position the next change is compared with. t1 and t2 set it
                    // once they succeed, so a failed unmount returns the slider to the old position.
                    if (trackBar1.Value == 0)
                    {
                        // Moving to 0 with nothing mounted needs no unmount, so only the position
                        // is recorded.
                        if (mountedSS.SnapshotID != null)
                        {
                            t1.Enabled = true;
                            labDate.Text = strNow;
                        }
                        else
                            preValue = 0;
                    }
                    else
                    {
                        t2.Enabled = true;
                        labDate.Text = lstSSInfo[trackBar1.Value - 1].BackupTime;
                    }
                }
            }
        }

        /// <summary>
        /// Keeps the label on the time under the thumb while dragging. Keyboard moves also raise
        /// Scroll, but they start no mount because only MouseUp does that.
        /// </summary>
        private void trackBar1_Scroll(object sender, EventArgs e)
        {
            if (trackBar1.Value > 0)
            {
                labDate.Text = lstSSInfo[trackBar1.Value - 1].BackupTime;
            }
            else
            {
                labDate.Text = strNow;
            }
        }

        // panel
        private void panel1_SizeChanged(object sender, EventArgs e)
        {
            // With the designer size (panel 784, slider 698, NextBtn at 747, so dx_btn is 37), a
            // panel width of 984 gives dx 200, NextBtn at 947 and a slider 898 wide; the label is
            // recentred on the panel.
            int dx, dx1, dx2;
            dx = panel1.Size.Width - org_panel_w;
            NextBtn.Location = new Point(panel1.Size.Width - dx_btn, NextBtn.Location.Y);
            trackBar1.Size = new Size(org_trackBar_w + dx, trackBar1.Size.Height);
            dx1 = labDate.Size.Width / 2;
            dx2 = panel1.Size.Width / 2;
            labDate.Location = new Point(dx2 - dx1, labDate.Location.Y);
        }
        #endregion

        #region TreeView function
        // Drag & Drop handler
        private void treeView1_ItemDrag(object sender, ItemDragEventArgs e)
        {
            // The TreeNode object itself is the drag data, so drops test for the
            // "System.Windows.Forms.TreeNode" format.
            Program.outLog.wrLog("trigger treeView1_ItemDrag", false);
            // initiate the DragDrop
            this.DoDragDrop(e.Item, DragDropEffects.Copy | DragDropEffects.Move);
        }

        /// <summary>
        /// Starts t3's counting when a drag enters the tree.
        /// </summary>
        private void treeView1_DragEnter(object sender, DragEventArgs e)
        {
            if (!this.bStartCount)
                this.bStartCount = true;
        }

        /// <summary>
        /// Leaving the tree stops the count and resets it, so a later return needs two new seconds.
        /// </summary>
        private void treeView1_DragLeave(object sender, EventArgs e)
        {
            Program.outLog.wrLog("trigger treeView1_DragLeave",false);
            if (bStartCount == true)
            {
                bStartCount = false;
                iCount = 0;
            }
        }

        /// <summary>
        /// Copies what was dropped on a tree node into that node's folder: either a node dragged
        /// from this tree or files from a file drop.
        /// </summary>
        private void treeView1_DragDrop(object sender, DragEventArgs e)
        {
            Program.outLog.wrLog("trigger treeView1_DragDrop", false);
            bStartCount = false;
            iCount = 0;
            dragNode = null;
            // DragOver selects the node under the pointer, so SelectedNode is the drop target
            // here; drops on My Computer are ignored.
            if (treeView1.SelectedNode.Text == "My Computer")
                return;

            Cursor = Cursors.WaitCursor;
            if (e.Data.GetDataPresent("System.Windows.Forms.TreeNode", false))
            {
                TreeView tv = (TreeView)sender;
                Point p = ((TreeView)sender).PointToClient(new Point(e.X, e.Y));
                TreeNode destNode = tv.GetNodeAt(p);

                // If the drop target differs from the dragged node, copy or move to the folder.
                TreeNode dn = (TreeNode)e.Data.GetData("System.Windows.Forms.TreeNode");
                // The destination is the target folder plus the dragged item's name. Dragging "My
                // Computer\C:\A\x" onto "My Computer\D:\B" gives the source "C:\A\x" and the
                // destination "D:\B\x".
                if (destNode.FullPath != dn.FullPath)
                {
                    string dtn = GetNodePath(destNode.FullPath);
                    string tDir = dn.FullPath.Substring(12);
                    dtn += Path.GetFileName(tDir);

                    // A dragged node whose path no longer exists on disk does nothing.
                    bool isDir = Directory.Exists(tDir);
                    bool isFile = File.Exists(tDir);
                    if (!isDir && !isFile)
                    {
                        return;
                    }

                    try
                    {
                        switch (e.Effect)
                        {
                            case DragDropEffects.Copy:
                                if (isFile)
                                    File.Copy(tDir, dtn, true);
                                else
                                {
                                    DirectoryCopy(tDir, dtn, true);
                                    destNode.Expand();
                                }
                                break;

                            case DragDropEffects.Move:
                                if (isFile)
                                    File.Move(tDir, dtn);
                                break;

                            case DragDropEffects.Copy | DragDropEffects.Move:
                                break;
                            case DragDropEffects.Link:
                                break;
                        }
                    }
                    catch (IOException se)
                    {
                        MessageBox.Show(this, "Failed to perform the specified operation:\n\n" + se.Message, "File operation failed",
                            MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                }
            }
            else if (e.Data.GetDataPresent(DataFormats.FileDrop))
            {
                TreeView tv = (TreeView)sender;
                Point p = ((TreeView)sender).PointToClient(new Point(e.X, e.Y));
                TreeNode destNode = tv.GetNodeAt(p);
                // The target node's path without the 12-character prefix, with a trailing
                // backslash, is the folder each dropped name is appended to.
                string tDir = destNode.FullPath.Substring(12);
                if (tDir.Substring(tDir.Length - 1) != "\\")
                {
                    tDir += "\\";
                }

                // GetFileFolder
                string[] filesOrFolders = (string[])e.Data.GetData(DataFormats.FileDrop);
                foreach (string fileORfolder in filesOrFolders)
                {
                    string fileName = Path.GetFileName(fileORfolder);
                    string dtn = tDir + fileName;
                    bool isDir = Directory.Exists(fileORfolder);
                    bool isFile = File.Exists(fileORfolder);

                    if (isDir || isFile)
                    {
                        try
                        {
                            switch (e.Effect)
                            {
                                case DragDropEffects.Copy:
                                    if (isFile)
                                        File.Copy(fileORfolder, dtn, true);
                                    else
                                    {
                                        DirectoryCopy(fileORfolder, dtn, true);
                                        // A node is added for the copied folder. RefreshCurNode,
                                        // reached through the watcher, skips a name that is
                                        // already present, so it adds no duplicate.
                                        TreeNode newNode = new TreeNode(fileName, 2, 2);
                                        destNode.Nodes.Add(newNode);
                                    }
                                    break;
                                case DragDropEffects.Move:
                                    if (isFile)
                                        File.Move(fileORfolder, dtn);
                                    break;
                                case DragDropEffects.Copy | DragDropEffects.Move:
                                    break;
                                case DragDropEffects.Link:
                                    break;
                            }
                        }
                        // A folder that takes no writes fails each file alone, like any other I/O error.
                        catch (Exception se) when (se is IOException || se is UnauthorizedAccessException)
                        {
                            MessageBox.Show(this, "Failed to perform the specified operation:\n\n" + se.Message, "File operation failed",
                                MessageBoxButtons.OK, MessageBoxIcon.Error);
                        }
                    }
                }
            }

            Cursor = Cursors.Default;
        }

        /// <summary>
        /// Selects the node under the pointer on each move, so DragDrop can read the target from
        /// SelectedNode. It also tracks that node for t3's expand count.
        /// </summary>
        private void treeView1_DragOver(object sender, DragEventArgs e)
        {
            TreeView tv = sender as TreeView;
            Point p = tv.PointToClient(Control.MousePosition);
            TreeNode destNode = tv.GetNodeAt(p);

            if (destNode == null)
            {
                Program.outLog.wrLog("No any node selected", false);
                return;
            }
            tv.SelectedNode = destNode;
            tv.Select();
            Program.outLog.wrLog("Selected Node = " + destNode.Text, false);

            if (dragNode == null)
            {
                dragNode = destNode;
                bStartCount = true;
            }
            else
            {
                try
                {
                    // Moving to a different node restarts the two-second count for that node.
                    if (destNode.FullPath != this.dragNode.FullPath)
                    {
                        iCount = 0;
                        dragNode = destNode;
                    }
                }
                catch (Exception ex)
                {
                    MessageBox.Show(String.Format("[ex010]: {0}, dragNode = {1}", ex.Message, dragNode.Text));
                }
            }

            // Both accepted formats are always offered as Copy; anything else gets no drop.
            if (e.Data.GetDataPresent(DataFormats.FileDrop) ||
                e.Data.GetDataPresent("System.Windows.Forms.TreeNode", false))
                e.Effect = DragDropEffects.Copy;
            else
                e.Effect = DragDropEffects.None;
        }
        #endregion

        #region ListView function
        // ListView drag over handler
        private void listView1_DragOver(object sender, DragEventArgs e)
        {
            // select a item at last
            Point p = listView1.PointToClient(new Point(e.X, e.Y));
            ListViewItem destNode = listView1.GetItemAt(p.X, p.Y);
            if (destNode != null)
            {
                foreach (ListViewItem item in listView1.Items)
                {
                    if (item.Text == destNode.Text)
                        item.Selected = true;
                    else if (item.Selected)
                        item.Selected = false;
                }
            }

            // reject My Computer node
            if (selectedNode.Text == "My Computer")
            {
                e.Effect = DragDropEffects.None;
                return;
            }

            // make sure they're actually dropping files (not text or anything else)
            if (e.Data.GetDataPresent(DataFormats.FileDrop))
            {
                // allow them to continue
                // (without this, the cursor stays a "no-drop" icon)

                // Move
                if ((e.KeyState & SHIFT) == SHIFT && (e.AllowedEffect & DragDropEffects.Move) == DragDropEffects.Move)
                {
                    e.Effect = DragDropEffects.Move;
                }
                // Copy
                else if ((e.KeyState & CTRL) == CTRL && (e.AllowedEffect & DragDropEffects.Copy) == DragDropEffects.Copy)
                {
                    e.Effect = DragDropEffects.Copy;
                }
                // Move or Copy
                else if ((e.AllowedEffect & DragDropEffects.Move) == DragDropEffects.Move)
                {
                    e.Effect = DragDropEffects.Move;

                    string[] filesOrFolders = (string[])e.Data.GetData(DataFormats.FileDrop);
                    if (filesOrFolders.Length > 0)
                    {
                        if ((e.AllowedEffect & DragDropEffects.Copy) == DragDropEffects.Copy)
                            e.Effect = DragDropEffects.Copy;
                    }
                }
            }
            else if (e.Data.GetDataPresent("System.Windows.Forms.TreeNode", false))
                e.Effect = DragDropEffects.Copy;
            else
                e.Effect = DragDropEffects.None;         

        }

        /// <summary>
        /// Copies or moves dropped files into the folder item under the pointer, or into curPath
        /// when the drop is not on an item, then reloads the shown folder.
        /// </summary>
        private void listView1_DragDrop(object sender, DragEventArgs e)
        {
            string copytoFolder = null;
            if (selectedNode.Text == "My Computer")
            {
                return;
            }

            Program.outLog.wrLog("listView1_DragDrop trigger", false);
            Point p = listView1.PointToClient(new Point(e.X, e.Y));
            ListViewItem destNode = listView1.GetItemAt(p.X, p.Y);
            if (destNode != null)
            {
                // Dropping on a file item does nothing; only folder items are drop targets.
                copytoFolder = curPath + destNode.Text + "\\";
                bool isDir = Directory.Exists(copytoFolder);
                if (!isDir)
                {
                    return;
                }
            }

            // what operation are we handling (i.e., copy, move, link, etc.)
            if (e.Data.GetDataPresent(DataFormats.FileDrop))
            {
                Cursor = Cursors.WaitCursor;
                // Paths are built by appending names directly, so curPath gets its trailing
                // backslash first.
                if (curPath.Substring(curPath.Length - 1) != "\\")
                    curPath += "\\";
                string[] Files = (string[])e.Data.GetData(DataFormats.FileDrop);
                foreach (string src in Files)
                {
                    string des = null;
                    bool isDir = Directory.Exists(src);
                    bool isFile = File.Exists(src);
                    if (isDir || isFile)
                    {
                        if (destNode != null)
                            des = copytoFolder + Path.GetFileName(src);
                        else
                            des = curPath + Path.GetFileName(src);

                        try
                        {
                            switch (e.Effect)
                            {
                                case DragDropEffects.Copy:
                                    if (isFile)
                                        File.Copy(src, des, true);
                                    else
                                        DirectoryCopy(src, des, true);
                                    break;
                                case DragDropEffects.Move:
                                    if (isFile)
                                        File.Move(src, des);
                                    break;
                                case DragDropEffects.Copy | DragDropEffects.Move:
                                    break;
                                case DragDropEffects.Link:
                                    break;
                            }
                        }
                        // A folder that takes no writes fails each file alone, like any other I/O error.
                        catch (Exception se) when (se is IOException || se is UnauthorizedAccessException)
                        {
                            Program.outLog.wrLog("[ex009]: " + se.Message, true); 
                        }
                    }
                }
                // Reloads the selected node's folders and list from disk so new items appear at
                // once.
                RefreshCurNode(null);
                Cursor = Cursors.Default;
            }
            else if (e.Data.GetDataPresent("System.Windows.Forms.TreeNode", false))
            {
                TreeNode dn = (TreeNode)e.Data.GetData("System.Windows.Forms.TreeNode");
                // A node dragged from the tree is copied as a folder into the target folder under
                // its own name. Dropping "My Computer\C:\A" on item "B" in "D:\" copies C:\A to
                // D:\B\A.
                string tDir = dn.FullPath.Substring(12);

                Cursor = Cursors.WaitCursor;
                if (destNode == null)
                    copytoFolder = curPath;

                copytoFolder += dn.Text;
                try
                {
                    switch (e.Effect)
                    {
                        case DragDropEffects.Copy:
                            DirectoryCopy(tDir, copytoFolder, true);
                            break;

                        case DragDropEffects.Move:
                            break;

                        case DragDropEffects.Copy | DragDropEffects.Move:
                            break;
                        case DragDropEffects.Link:
                            break;
                    }
                }
                catch (IOException se)
                {
                    MessageBox.Show(this, "Failed to perform the specified operation:\n\n" + se.Message, "File operation failed",
                        MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                RefreshCurNode(null);
                Cursor = Cursors.Default;
            }
        }

        /// <summary>
        /// Drags the selected items as file-drop paths, which the tree, this list and other
        /// programs all accept.
        /// </summary>
        private void listView1_ItemDrag(object sender, ItemDragEventArgs e)
        {
            // reject My on the left
            if (selectedNode.Text == "My Computer")
            {
                return;
            }

            string[] attachments = GetSelection();
            if (attachments != null)
            {
                this.DoDragDrop(new DataObject(DataFormats.FileDrop, attachments),
                    DragDropEffects.Copy | DragDropEffects.Move);
            }
        }

        private void listView1_MouseMove(object sender, MouseEventArgs e)
        {
        }
        #endregion

        #region Contextmenu event handler
        private void tsmi_Copy_Click(object sender, EventArgs e)
        {
            CopyToClipboard(false);
        }

        private void tsmi_Paste_Click(object sender, EventArgs e)
        {
            // My Computer is no folder: curPath is unset at start, or left from the last folder.
            if (!Clipboard.ContainsFileDropList() || selectedNode.Text == "My Computer")
                return;

            // Reads the list in the form that Copy's SetFileDropList gives back.
            System.Collections.Specialized.StringCollection Files = Clipboard.GetFileDropList();
            foreach (string src in Files)
            {
                string des = null;
                // The source's attributes decide between a recursive folder copy and a single file
                // copy, overwriting existing files either way.
                FileAttributes attr = File.GetAttributes(src);

                if (curPath.Substring(curPath.Length - 1) != "\\")
                    des = curPath + "\\" + Path.GetFileName(src);
                else
                    des = curPath + Path.GetFileName(src);

                try
                {
                    if ((attr & FileAttributes.Directory) == FileAttributes.Directory)
                        DirectoryCopy(src, des, true);
                    else
                        FileCopy(src, des, true);
                }
                catch (IOException se)
                {
                    MessageBox.Show(se.Message, "ex007", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
            RefreshCurNode(null);
        }

        /// <summary>
        /// Copies one file, overwriting the destination unless bOverWrite is false.
        /// </summary>
        public void FileCopy(string Src, string Dest, bool bOverWrite = true)
        {
            FileInfo fileInfo = new FileInfo(Src);
            fileInfo.CopyTo(Dest, bOverWrite);
        }

        /// <summary>
        /// Deletes each selected item, folders with all their contents. One failure is logged and
        /// the rest still go; the list is updated through the watcher's Deleted events.
        /// </summary>
        private void tsmi_Delete_Click(object sender, EventArgs e)
        {
            if (curPath == null)
                return;

            if (curPath.Substring(curPath.Length - 1) != "\\")
                curPath += "\\";

            // get current item state
            foreach (ListViewItem item in listView1.SelectedItems)
            {
                string folderORfile = curPath + item.Text;
                bool isDir = Directory.Exists(folderORfile);
                try
                {
                    if (isDir)
                    {
                        Directory.Delete(folderORfile, true);
                    }
                    else
                    {
                        File.Delete(folderORfile);
                    }
                }
                catch (Exception ex)
                {
                    Program.outLog.wrLog("[ex015]: " + ex.Message, true);
                }
            }
        }

        /// <summary>
        /// Puts full paths of the selected items on the clipboard as a file-drop list. In the root
        /// view, before any folder is opened, items are drive names, so "C:" becomes "C:\".
        /// </summary>
        private void CopyToClipboard(bool cut)
        {
            System.Collections.Specialized.StringCollection filesToCopy = new System.Collections.Specialized.StringCollection();
            foreach (ListViewItem selectedItem in listView1.SelectedItems)
            {
                string file = null;
                if (curPath != null)
                {
                    if (curPath.Substring(curPath.Length - 1) != "\\")
                        file = curPath + "\\" + selectedItem.Text;
                    else
                        file = curPath + selectedItem.Text;
                }
                else
                    file = selectedItem.Text + "\\"; 

                filesToCopy.Add(file);
            }
            Clipboard.SetFileDropList(filesToCopy);
        }

        /// <summary>
        /// Returns full paths of the selected items for a drag, or null when none are selected,
        /// which stops listView1_ItemDrag from starting one.
        /// </summary>
        private string[] GetSelection()
        {
            if (listView1.SelectedItems.Count == 0)
                return null;

            string[] selection = new string[listView1.SelectedItems.Count];
            int i = 0;
            if (curPath.Substring(curPath.Length - 1) != "\\")
                curPath += "\\";

            foreach (ListViewItem item in listView1.SelectedItems)
                selection[i++] = curPath + item.Text;
            return selection;
        }

        /// <summary>
        /// Enables Copy only when items are selected, and Paste only when the clipboard holds a
        /// file-drop list.
        /// </summary>
        private void contextMenuStrip1_Opening(object sender, CancelEventArgs e)
        {
            // Copy 
            if (listView1.SelectedItems.Count < 1)
            {
                tsmi_Copy.Enabled = false;
            }
            else
            {
                tsmi_Copy.Enabled = true;
            }

            // paste detext if clipboard contains any data
            if (!Clipboard.ContainsFileDropList())
            {
                tsmi_Paste.Enabled = false;
            }
            else
            {
                tsmi_Paste.Enabled = true;
            }
        }
        #endregion

        #region user define function
        /// <summary>
        /// With a path, this applies one watcher event to the tree and list; with null, it reloads
        /// the selected node and its list from disk.
        /// </summary>
        private void RefreshCurNode(string fullPath)
        {
            #region Refresh via root path
            string tpath = null;
            #endregion

            Cursor = Cursors.WaitCursor;

            try
            {
                #region Refresh selected node and remain user selection
                if (fullPath != null)
                {
                    int p = fullPath.LastIndexOf('\\');
                    string f = "", g = "";
                    TreeNode map = null;
                    bool isDir = false;

                    // A path with no backslash cannot be split into folder and name, so it is
                    // ignored.
                    if (p == -1)
                    {
                        Cursor = Cursors.Default;
                        return;
                    }

                    // cut the createorshotup file name
                    g = Path.GetFileName(fullPath);

                    // get the directory path
                    if (action == DELETE)
                        f = "My Computer\\" + fullPath;
                    else
                        f = "My Computer\\" + fullPath.Substring(0, p);

                    // find up to node now
                    map = GetNodeFromPath(treeView1.Nodes[0], f);

                    // ignore createorshotup file action
                    if (action == CREATE && map == null)
                    {
                        Cursor = Cursors.Default;
                        return;
                    }

                    if (action == CREATE)
                    {
                        isDir = Directory.Exists(fullPath);

                        // if creator is directory
                        if (isDir == true)
                        {
                            // A new folder gets a node only if no child of that name exists yet,
                            // so drops that already added it do not duplicate it.
                            bool bfound = false;
                            foreach (TreeNode node in map.Nodes)
                            {
                                if (node.Text == g)
                                {
                                    bfound = true;
                                    break;
                                }
                            }

                            if (bfound == false)
                            {
                                TreeNode newNode = new TreeNode(g, 2, 2);
                                map.Nodes.Add(newNode);
                            }

                            if (map.FullPath == selectedNode.FullPath)
                                buildListv(map);
                        }
                        else
                        {
                            // a file is created
                            if (map.FullPath == selectedNode.FullPath)
                                buildListv(map);
                        }
                    }
                    else
                    {
                        // The deleted item has no node: it is a file or a folder not loaded. The
                        // list is rebuilt only if its parent folder is the one shown.
                        if (map == null)
                        {
                            int p1 = f.LastIndexOf('\\');
                            if (p1 == -1)
                            {
                                Cursor = Cursors.Default;
                                return;
                            }
                            string temPath = f.Substring(0, p1);
                            if (temPath == selectedNode.FullPath)
                                buildListv(selectedNode);
                        }
                        else
                        {
                            // The list is rebuilt when the deleted folder's parent or the folder
                            // itself is shown, and then its node is removed.
                            int p2 = map.FullPath.LastIndexOf('\\');
                            if (p2 != -1)
                            {
                                string temPath1 = map.FullPath.Substring(0, p2);

                                if (temPath1 == selectedNode.FullPath)
                                    buildListv(selectedNode);
                            }

                            if (map.FullPath == selectedNode.FullPath)
                                buildListv(selectedNode);
                            map.Remove();
                        }
                    }
                }
                #endregion

                #region Refresh current node
                else
                {
                    // refresh after paste operation
                    if (selectedNode.IsExpanded)
                        selectedNode.Collapse();
                    selectedNode.Nodes.Clear();
                    tpath = selectedNode.FullPath.Remove(0, 12);
                    if (tpath.Substring(tpath.Length - 1) != "\\")
                        tpath += "\\";
                    DirectoryInfo Dir = new DirectoryInfo(tpath);
                    if (Dir.Exists == true)
                    {
                        try
                        {
                            mGetDirectories(Dir.GetDirectories(), selectedNode, tpath);
                        }
                        catch (Exception e)
                        {
                            MessageBox.Show("[ex008]: " + e.Message);
                        }
                    }
                    buildListv(selectedNode);
                    // The node was left collapsed above, so Toggle expands it; BeforeExpand then
                    // loads the new children's own subfolders.
                    selectedNode.Toggle();
                }
                #endregion
            }
            catch (Exception e )
            {
                Program.outLog.wrLog("[ex013]: " + e.Message, false);
            }
            Cursor = Cursors.Default;
        }

        /// <summary>
        /// UseShellExecute lets a document path open in its associated program instead of being run
        /// as an executable.
        /// </summary>
        public void ShellRun(string Exe, string strCmd)
        {
            Process p = new Process();
            ProcessStartInfo psi = new ProcessStartInfo();
            psi.FileName = Exe;
            psi.Arguments = strCmd;
            psi.CreateNoWindow = true;
            psi.UseShellExecute = true;
            psi.WindowStyle = ProcessWindowStyle.Normal;
            
            p.StartInfo = psi;
            p.Start();
        }

        /// <summary>
        /// Turns a tree path into a folder path ending in a backslash: "My Computer\C:" gives
        /// "C:\". The root's own path is 11 characters, so Substring(12) throws for it.
        /// </summary>
        public string GetNodePath(string fullpath)
        {
            string rtn = null;

            rtn = fullpath.Substring(12);
            if (rtn.Substring(rtn.Length - 1) != "\\")
                rtn += "\\";
            return rtn;
        }

        /// <summary>
        /// Loops forever on whichever thread calls it. It takes paths from Program.FileChgQue and
        /// groups consecutive ones under the first one's parent folder, logging that folder once
        /// when a path falls outside it or the queue runs empty.
        /// </summary>
        public void proc_queue()
        {
            string _path = null;
            while (true)
            {
                if (Program.FileChgQue.Count > 0)
                {
                    _path = Program.FileChgQue.Dequeue();
                    string parentDir = null;
                    int pos = -1;
                    bool bLast = false;

                    pos = _path.LastIndexOf('\\');
                    if (pos != -1)
                    {
                        parentDir = _path.Substring(0, pos);
                        if (Folder == null)
                            Folder = parentDir;
                        // With one path left, it waits a second so paths arriving together can
                        // join the same group. If the queue is empty after that, the current path
                        // ends the group.
                        if (Program.FileChgQue.Count == 1)
                            Thread.Sleep(1000);
                        if (Program.FileChgQue.Count == 0)
                            bLast = true;
                        if (_path.Contains(Folder))
                        {
                            if (bLast == false)
                                continue;
                        }
                        Program.outLog.wrLog("Refresh path: " + Folder,false);
                        Folder = null;
                    }
                }
                else
                    Thread.Sleep(1000);
            }
        }

        /// <summary>
        /// Copies a folder's files, overwriting existing ones, and with copySubDirs true recurses
        /// into each subfolder, creating destination folders as needed.
        /// </summary>
        public void DirectoryCopy(string sourceDirName, string destDirName, bool copySubDirs)
        {
            // Get the subdirectories for the specified directory.
            DirectoryInfo dir = new DirectoryInfo(sourceDirName);
            // GetDirectories runs before the Exists check, so a missing source throws from here.
            DirectoryInfo[] dirs = dir.GetDirectories();

            if (!dir.Exists)
            {
                throw new DirectoryNotFoundException(
                    "Source directory does not exist or could not be found: "
                    + sourceDirName);
            }

            // If the destination directory doesn't exist, create it.
            if (!Directory.Exists(destDirName))
            {
                Directory.CreateDirectory(destDirName);
            }

            // Get the files in the directory and copy them to the new location.
            FileInfo[] files = dir.GetFiles();
            foreach (FileInfo file in files)
            {
                string temppath = Path.Combine(destDirName, file.Name);
                file.CopyTo(temppath, true);
            }

            // If copying subdirectories, copy them and their contents to new location.
            if (copySubDirs)
            {
                foreach (DirectoryInfo subdir in dirs)
                {
                    string temppath = Path.Combine(destDirName, subdir.Name);
                    DirectoryCopy(subdir.FullName, temppath, copySubDirs);
                }
            }
        }

        /// <summary>
        /// Wired to the context menu's Popup. It offers Copy only with a selection and Paste only
        /// for a file-drop clipboard.
        /// </summary>
        private void contextMenu1_Popup(object sender, EventArgs e)
        {
            // Copy 
            if (listView1.SelectedItems.Count < 1)
            {
                tsmi_Copy.Enabled = false;
            }
            else
            {
                tsmi_Copy.Enabled = true;
            }

            // paste detext if clipboard contains any data
            IDataObject dataObj = Clipboard.GetDataObject();
            // Paste is offered only for file-drop data, the only kind tsmi_Paste_Click accepts. An
            // empty clipboard may give no data object at all.
            if (dataObj == null || !dataObj.GetDataPresent(DataFormats.FileDrop))
            {
                tsmi_Paste.Enabled = false;
            }
            else
            {
                tsmi_Paste.Enabled = true;
            }
        }

        // conjunction with drive detector
        private void OnQueryRemove(Object sender, DriveDetectorEventArgs e)
        {
            string drive = e.Drive.Substring(0, 2);

            // if my computer path equal to removed drive switch path to mycomputer
            if (selectedNode.FullPath.Contains(drive))
            {
                // The view moves to the first drive node, for example "C:\".
                TreeNode mynode = treeView1.Nodes[0].Nodes[0];
                string temp = mynode.FullPath.Remove(0, 12);
                if (temp.Substring(temp.Length - 1) != "\\")
                    temp += "\\";
                this.SelectToNode(temp);
            }

            // remove file system watcher
            foreach (WatcherObj fsw in Program.WatchObj_List)
            {
                // Each drive has at most one watcher and one detector entry here, so the loop
                // stops after the first match; that also keeps it clear of the changed list.
                if (fsw.Drive == drive)
                {
                    fsw.chgWatcher.EnableRaisingEvents = false;
                    fsw.chgWatcher.Dispose();
                    Program.WatchObj_List.RemoveAt(Program.WatchObj_List.IndexOf(fsw));
                    break;
                }
            }

            // remove drive detector
            foreach (DrvDetorObj ddobj in lstDriDetector)
            {
                if (ddobj.Drive == drive)
                {
                    ddobj.dDtor.DisableQueryRemove();
                    lstDriDetector.Remove(ddobj);
                    break;
                }
            }
        }
        #endregion

        #region imags init
        /// <summary>
        /// Gives the list view the system small and large image lists, so GetIconIndex values can
        /// be used directly as ImageIndex.
        /// </summary>
        public bool SetImgList()
        {
            // smImgLst contain root, folder, harddrive images and
            // iDirIconIndex is folder icon index

            SHFILEINFO shfi = new SHFILEINFO();
            IntPtr fhImgLst;
            uint flags = SHGFI_SYSICONINDEX | SHGFI_SMALLICON;

            // An empty path with FILE_ATTRIBUTE_NORMAL is enough to obtain the image list handle;
            // shfi is not read.
            fhImgLst = SHGetFileInfo("", FILE_ATTRIBUTE_NORMAL, ref shfi,
                (uint)Marshal.SizeOf(shfi), flags);
            SendMessage( listView1.Handle, LVM_SETIMAGELIST, LVSIL_SMALL, fhImgLst );

            flags = SHGFI_SYSICONINDEX;
            fhImgLst = SHGetFileInfo("", FILE_ATTRIBUTE_NORMAL, ref shfi,
                (uint)Marshal.SizeOf(shfi), flags);
            SendMessage( listView1.Handle, LVM_SETIMAGELIST, LVSIL_NORMAL, fhImgLst );
            return true;
        }
        #endregion

        #region parsing string to build tree and listview
        /// <summary>
        /// Rebuilds the whole tree from the WMI drive list, replacing every watcher. For each
        /// removable drive with media or local disk, it adds a node and its first folder level,
        /// then selects the root and lists the drives.
        /// </summary>
        public void PopulateDriveList(bool bExpand)
        {
            TreeNode tn;
            int nImage = 0;
            int nSelImage = 0;
            Cursor = Cursors.WaitCursor;
            treeView1.Nodes.Clear();
            // Each rebuild makes new watchers, so the last rebuild's go.
            foreach (WatcherObj old in Program.WatchObj_List)
                old.chgWatcher.Dispose();
            Program.WatchObj_List.Clear();

            // Create a root node for My Computer.
            tn = new TreeNode("My Computer", 0, 0);

            // add the tree node to the tree
            treeView1.Nodes.Add(tn);

            // set up for getting any child nodes.
            TreeNodeCollection tnc = tn.Nodes;

            // Get all of the interesting drives
            ManagementObjectCollection drives = getDrives();
            foreach (ManagementObject drv in drives)
            {
                switch (int.Parse(drv["DriveType"].ToString()))
                {
                    // Removable drives get removal detection only on the first build (bExpand
                    // true); a rebuild from the collapse handler adds none.
                    case Removable:
                        // A drive with no media, such as an empty card reader slot, has no folder
                        // to watch. It is added as it arrives, when media is inserted.
                        if (!new DriveInfo(drv["Name"].ToString()).IsReady)
                            continue;
                        nImage = 1;
                        nSelImage = 1;
                        if (bExpand == true)
                            EnDetector(drv["Name"].ToString());
                        break;
                    case LocalDisk:
                        nImage = 1;
                        nSelImage = 1;

                        break;
                    default:
                        continue;
                }
                // Drive names from WMI look like "C:", so the tree path of a drive is "My
                // Computer\C:".
                tn = new TreeNode(drv["Name"].ToString(), nImage, nSelImage);

                // Add a file system watcher for each drive
                WatcherObj newnode = new WatcherObj(drv["Name"].ToString());
                newnode.chgWatcher.Filter = "*.*";
                // One watcher per drive covers all subfolders; its Created and Deleted events
                // drive RefreshCurNode.
                newnode.chgWatcher.Path = newnode.Drive + "\\";
                newnode.chgWatcher.IncludeSubdirectories = true;
                newnode.chgWatcher.Created += new FileSystemEventHandler(chgWatcher_Create);
                newnode.chgWatcher.Deleted += new FileSystemEventHandler(chgWatcher_Delete);
                newnode.chgWatcher.EnableRaisingEvents = true;
                Program.WatchObj_List.Add(newnode);
                // Add sub directories
                GetSubDir(tn);
                tnc.Add(tn);
            }

            // expand My Computer only
            if (bExpand)
                treeView1.Nodes[0].Expand();

            selectedNode = treeView1.SelectedNode = treeView1.Nodes[0];
            treeView1.Select();

            // populate the items
            buildListv(treeView1.Nodes[0]);
            Cursor = Cursors.Default;
        }

        /// <summary>
        /// Replaces a node's children with its visible subfolders one level deep, taking the folder
        /// from the tree path after its first backslash: "My Computer\C:\Data" gives "C:\Data\".
        /// </summary>
        public void GetSubDir(TreeNode nd)
        {
            // clear first
            string tDir = "";
            nd.Nodes.Clear();
            try
            {
                int p = nd.FullPath.IndexOf('\\');
                tDir = nd.FullPath.Substring(p + 1);
            }
            catch (Exception e)
            {
                Program.outLog.wrLog("[ex002]: " + e.Message, true);
            }

            // A drive node not yet in the tree has no "My Computer\" prefix. Its path is either
            // read as just "C:" or, if FullPath throws, left empty and rebuilt from the node's
            // text; both give "C:\".
            if (tDir == "")
                tDir = nd.Text + "\\";

            if (tDir.Substring(tDir.Length - 1) != "\\")
                tDir += "\\";

            DirectoryInfo Dir = new DirectoryInfo(tDir);
            if (Dir.Exists == true)
            {
                try
                {
                    mGetDirectories(Dir.GetDirectories(), nd, tDir);
                }
                catch (Exception e)
                {
                    Program.outLog.wrLog("[ex003]: " + e.Message, true);
                }
            }
        }

        /// <summary>
        /// Loads two levels of visible folders under a newly arrived drive node, trying once a
        /// second to read the node's path; after 61 failed tries it gives up. Called from WndProc,
        /// so the waiting happens on the UI thread.
        /// </summary>
        public void Add2LNode(TreeNode addToNode)
        {
            string _path = null;
            int rtyCnt = 0; // avoid no sense thread
            while (true)
            {
                try
                {
                    _path = GetNodePath(addToNode.FullPath);
                    Program.outLog.wrLog("Get _path= " + _path,false);
                }
                catch (Exception ex)
                {
                    Program.outLog.wrLog("[ex014]: " + ex.Message, false);
                }

                if (_path != null)
                    break;

                if (rtyCnt == 60)
                    return;
                rtyCnt++;
                Thread.Sleep(1000);
            }

            DirectoryInfo Dir = new DirectoryInfo(_path);
            if (Dir.Exists == true)
            {
                DirectoryInfo[] dirs = Dir.GetDirectories();
                        
                foreach (DirectoryInfo di in dirs)
                {
                    // _path ends in a backslash from GetNodePath, so appending the name gives a
                    // full path such as "E:\Photos".
                    string subPath = _path + di.Name;
                    FileAttributes attr = File.GetAttributes(subPath);
                    if ((attr & FileAttributes.Hidden) != FileAttributes.Hidden
                        && (attr & FileAttributes.System) != FileAttributes.System)
                    {
                        TreeNode tn = new TreeNode(di.Name, 2, 2);
                        addToNode.Nodes.Add(tn);

                        DirectoryInfo dtmp = new DirectoryInfo(subPath);
                        if (subPath.Substring(subPath.Length - 1) != "\\")
                            subPath += "\\";
                        if (dtmp.Exists == true)
                        {
                            mGetDirectories(dtmp.GetDirectories(), tn, subPath);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Adds a child node for each subfolder that is neither hidden nor system and not already
        /// present by name. fullPath must end in a backslash, as "C:\" plus "Data" gives "C:\Data".
        /// </summary>
        private void mGetDirectories(DirectoryInfo[] subDirs,
            TreeNode nodeToAddTo, string fullPath)
        {
            TreeNode tn;
            bool bfind;
            string temps;
            foreach (DirectoryInfo subDir in subDirs)
            {
                bfind = false;
                temps = fullPath + subDir.Name;

                foreach (TreeNode itn in nodeToAddTo.Nodes)
                {
                    if (itn.Text == subDir.Name)
                    {
                        bfind = true;
                        break;
                    }
                }

                if (bfind == false)
                {
                    FileAttributes attr = File.GetAttributes(temps);
                    if ((attr & FileAttributes.Hidden) != FileAttributes.Hidden
                        && (attr & FileAttributes.System) != FileAttributes.System)
                    {
                        tn = new TreeNode(subDir.Name, 2, 2);
                        nodeToAddTo.Nodes.Add(tn);
                    }
                }
            }
        }

        /// <summary>
        /// Clear also removes the columns, so the four detail columns are added again each time the
        /// list leaves the drive view.
        /// </summary>
        protected void InitListView()
        {
            listView1.Clear();
            listView1.Columns.Add("Name", 150, HorizontalAlignment.Left);
            listView1.Columns.Add("Date created", 140, HorizontalAlignment.Left);
            listView1.Columns.Add("Date modified", 140, HorizontalAlignment.Left);
            listView1.Columns.Add("Size", 75, HorizontalAlignment.Right);
        }

        // query logical disks through WMI
        protected ManagementObjectCollection getDrives()
        {
            ManagementObjectSearcher searcher = new ManagementObjectSearcher("SELECT * From Win32_LogicalDisk ");
            ManagementObjectCollection diskCollection = searcher.Get();
            return diskCollection;
        }

        // populate listview
        private void buildListv(TreeNode CurNode)
        {
            int icon = 0;
            string NodePath = "";

            // clear all list view item
            listView1.Items.Clear();

            // if my computer get drive list
            if (CurNode.SelectedImageIndex == 0)
            {
                // set view column
                listView1.View = View.LargeIcon;

                // get all logical drive 
                ManagementObjectCollection drives = getDrives();
                foreach (ManagementObject drv in drives)
                {
                    switch (int.Parse(drv["DriveType"].ToString()))
                    {
                        case Removable:
                            // Both drive types get image index 8 in the system image list, which
                            // listView1_MouseDoubleClick treats as a drive.
                            icon = 8;
                            break;
                        case LocalDisk:
                            icon = 8;
                            break;
                        default:
                            continue;
                    }
                    listView1.Items.Add(drv["Name"].ToString(),icon);
                }
            }
            else
            {
                int iPos = 0;
                // The columns are rebuilt only when switching into Details, so moving between
                // folders keeps their widths.
                if (listView1.View != View.Details)
                {
                    listView1.View = View.Details;
                    InitListView();
                }
                NodePath = CurNode.FullPath;
                iPos = NodePath.IndexOf('\\');
                // "My Computer\C:\Data" gives "C:\Data\"; for a drive node, "My Computer\C:" gives
                // "C:\".
                NodePath = NodePath.Substring(iPos + 1) + "\\";
                try
                {
                    DirectoryInfo Dir = new DirectoryInfo(NodePath);
                    if (Dir.Exists == false)
                    {
                        Program.outLog.wrLog(NodePath + "path not exist", true);
                        return;
                    }

                    // add directorys to list view
                    DirectoryInfo[] dirs = Dir.GetDirectories();
                    // The index returned for an empty path is used for every folder item, and
                    // double-clicks compare against this same value.
                    iDirIconIndex = GetIconIndex("");

                    foreach (DirectoryInfo di in dirs)
                    {
                        string tpath = NodePath + di.Name;
                        FileAttributes attr = File.GetAttributes(tpath);

                        if ((attr & FileAttributes.Hidden) != FileAttributes.Hidden
                        && (attr & FileAttributes.System) != FileAttributes.System)
                        {
                            ListViewItem li = new ListViewItem(di.Name);
                            li.ImageIndex = iDirIconIndex;
                            listView1.Items.Add(li);
                        }
                    }

                    // add files to list view
                    string[] Files = Directory.GetFiles(NodePath);

                    foreach (string fname in Files)
                    {
                        long lSize = 0;
                        string[] modItem = new string[4];
                        FileAttributes attr = File.GetAttributes(fname);

                        if ((attr & FileAttributes.Hidden) != FileAttributes.Hidden
                         && (attr & FileAttributes.System) != FileAttributes.System)
                        {
                            FileInfo fi = new FileInfo(fname);
                            lSize = fi.Length;
                            DateTime cDate = fi.CreationTime;
                            DateTime mDate = fi.LastWriteTime;

                            // Both times are local already, with daylight saving as it was on
                            // their date, and are shown as they are.
                            modItem[0] = Path.GetFileName(fname);
                            modItem[1] = formatDate(cDate);
                            modItem[2] = formatDate(mDate);

                            modItem[3] = formatSize(lSize);
                            ListViewItem li = new ListViewItem(modItem);
                            li.ImageIndex = GetIconIndex(fname);
                            listView1.Items.Add(li);
                        }
                    }
                }
                catch (Exception e)
                {
                    MessageBox.Show(e.Message, "gsr2.exe", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
            }
        }

        /// <summary>
        /// Both parts use the current culture's short formats.
        /// </summary>
        protected string formatDate(DateTime dtDate)
        {
            string sRet = "";

            sRet = dtDate.ToShortDateString() + " " + dtDate.ToShortTimeString();
            return sRet;
        }

        /// <summary>
        /// Shows sizes in whole kilobytes, truncated. Anything from 1 to 1023 bytes shows as 1 KB
        /// and only 0 shows 0. 1,572,864 bytes is 1536 KB, formatted as "1,536.00" and trimmed to
        /// "1,536 KB".
        /// </summary>
        protected string formatSize(long lSize)
        {
            string tmp, sRet = "";
            // A new NumberFormatInfo has invariant settings: "," groups, "." decimals and two
            // decimal digits, which the ".00" removal relies on.
            NumberFormatInfo format = new NumberFormatInfo();
            long lKBSize = 0;
            if (lSize < 1024)
            {
                if (lSize == 0)
                    sRet = "0";
                else
                    sRet = "1";
            }
            else
            {
                lKBSize = lSize / 1024;
                tmp = lKBSize.ToString("n", format);
                sRet = tmp.Replace(".00", "");
            }

            return sRet + " KB";
        }

        /// <summary>
        /// Returns the system image list index for a file's small icon.
        /// </summary>
        public int GetIconIndex(string filename)
        {
            SHFILEINFO shfi = new SHFILEINFO();
            uint flags = 0;
            flags = SHGFI_SYSICONINDEX | SHGFI_SMALLICON;

            SHGetFileInfo(filename, 0, ref shfi,
                (uint)Marshal.SizeOf(shfi), flags);
            // Only iIcon, the index into the system image list, is used. SHGFI_SYSICONINDEX gives
            // it without making an icon handle that would have to be destroyed.
            return shfi.iIcon;
        }
        #endregion

        #region BCLSystemIO
        /// <summary>
        /// Serves notifications on the local pipe BandNamedPipe: one client at a time, one message
        /// per connection, each answered with a fixed reply before disconnecting. Any exception
        /// ends the loop and the thread.
        /// </summary>
        public void BandPipeServer()
        {
            NamedPipeServerStream pipeStream = null;
            try
            {
                string reply;
                String remain1;
                string pipHead = "BandNamedPipe";

                PipeSecurity ps = new PipeSecurity();
                // Read/write is granted to the Everyone group so processes under other accounts
                // can connect.
                ps.SetAccessRule(new PipeAccessRule("Everyone", PipeAccessRights.ReadWrite, AccessControlType.Allow));
                pipeStream = new NamedPipeServerStream(pipHead, PipeDirection.InOut, -1, PipeTransmissionMode.Message,
                        PipeOptions.None, BUFFER_SIZE, BUFFER_SIZE, ps, HandleInheritability.None);
                while (true)
                {
                    pipeStream.WaitForConnection();
                    do
                    {
                        Byte[] in1 = new Byte[BUFFER_SIZE];
                        int readLen1 = BUFFER_SIZE;

                        pipeStream.Read(in1, 0, readLen1);
                        remain1 = Encoding.Unicode.GetString(in1);
                        // The buffer starts zeroed, so a UTF-16 message shorter than the buffer
                        // ends at the first '\0'. The text before it is the request.
                        int indexOfZero1 = remain1.IndexOf('\0'); remain1 = remain1.Remove(indexOfZero1);

                        // check process request does need response
                        if (remain1 == "DEVCHG")
                        {
                            Program.outLog.wrLog("scanning ... ",false);
                            Program.bScan = true;
                        }

                        // if function does not need response sent response anytime.
                        reply = "Default response from server\0";                     
                        Byte[] out1 = Encoding.Unicode.GetBytes(reply);
                        int writeLen1 = out1.Length;
                        pipeStream.Write(out1, 0, writeLen1);
                    } while (!pipeStream.IsMessageComplete);
                    pipeStream.Flush();
                    pipeStream.Disconnect();
                }
            }
            catch (System.Exception e)
            {
                Console.WriteLine("The server throws the error: {0}", e.Message);
            }
            finally
            {
                if (pipeStream != null)
                {
                    pipeStream.Close();
                }
            }
        }

        /// <summary>
        /// Sends one command to the service on the local pipe Sr2NamedPipe and returns its reply
        /// text up to the first '\0'. A connection that times out returns "", and callers treat ""
        /// as failure or zero.
        /// </summary>
        public string BCLSystemIOPipeClient(string strCmd)
        {
            string strServerName = ".";
            string strPipeName = "Sr2NamedPipe";
            String remain = "";

            NamedPipeClientStream pipeStream = null;
            try
            {
                pipeStream = new NamedPipeClientStream(strServerName, strPipeName,
                    PipeDirection.InOut, PipeOptions.None, TokenImpersonationLevel.Anonymous);
                // Waits up to 60 seconds for the service pipe, during which the calling thread,
                // often the UI thread, is blocked.
                pipeStream.Connect(60000);
                pipeStream.ReadMode = PipeTransmissionMode.Message;
                Byte[] inStream = new Byte[BUFFER_SIZE];

                // Send BackupTarget to NamedPipeServer
                Byte[] outStream = Encoding.Unicode.GetBytes(strCmd);
                Int32 bufferLen = outStream.Length;
                if (pipeStream.CanWrite == true)
                {
                    pipeStream.Write(outStream, 0, bufferLen);
                }
                pipeStream.Flush();

                // Read the server response
                int readLen = BUFFER_SIZE;
                do
                {
                    if (pipeStream.CanRead == true)
                    {
                        pipeStream.Read(inStream, 0, readLen);
                        remain = Encoding.Unicode.GetString(inStream);
                        int indexOfZero = remain.IndexOf('\0'); remain = remain.Remove(indexOfZero);
                    }
                } while (!pipeStream.IsMessageComplete);
            }
            catch (TimeoutException)
            {
            }
            catch (System.Exception e)
            {
                MessageBox.Show(e.Message, "err014");
            }
            finally
            {
                if (pipeStream != null)
                {
                    pipeStream.Close();
                }
            }
            return remain;
        }

        /// <summary>
        /// driveName is a root such as "E:\"; the detector list entry is keyed by "E:", the form
        /// OnQueryRemove looks up.
        /// </summary>
        public void EnDetector(string driveName)
        {
            string driveLetter = driveName.Substring(0, 2);
            DrvDetorObj newDvObj = new DrvDetorObj(driveLetter);
            newDvObj.dDtor.QueryRemove += new DriveDetectorEventHandler(OnQueryRemove);
            newDvObj.dDtor.EnableQueryRemove(driveName);

            lstDriDetector.Add(newDvObj);
        }
        #endregion

        #region Windows composite function
        /// <summary>
        /// Writes the snapshot count as the DWORD value "Count" under a key in the current user's
        /// registry, creating the key when it is missing.
        /// </summary>
        public void InitReg(int iCount)
        {
            string strCount = String.Format("{0}", iCount);
            RegistryKey regKey = Registry.CurrentUser;
            regKey = regKey.OpenSubKey("Software\\Gigabyte\\RescuePlan", true);
            if (regKey == null)
            {
                // create the key when it does not exist yet
                regKey = Registry.CurrentUser;
                try
                {
                    regKey = regKey.CreateSubKey("Software\\Gigabyte\\RescuePlan", RegistryKeyPermissionCheck.ReadWriteSubTree);
                    regKey.SetValue("Count", strCount, RegistryValueKind.DWord);
                    regKey.Flush();
                    regKey.Close();
                }
                catch (System.Security.SecurityException se)
                {
                    MessageBox.Show(se.Message, "err002");
                }
            }
            else
            {
                try
                {
                    regKey.SetValue("Count", strCount, RegistryValueKind.DWord);
                    regKey.Flush();
                }
                catch (System.Security.SecurityException se)
                {
                    MessageBox.Show(se.Message, "err003");
                }
                regKey.Close();
            }
        }

        /// <summary>
        /// For each drive whose bit is set, it asks the service for the snapshot count and, when
        /// positive, reads all records from the shared mapping. It returns the sum of the counts,
        /// which may differ from the number of records parsed.
        /// </summary>
        public int GetAllOfBkupVolm(int uHdMask)
        {
            int totalOfBkup = 0;
            int iMask = 0x01;
            string resp = null;
            if (lstSSInfo.Count != 0)
                lstSSInfo.Clear();

            for (int i = 0; i < 26; i++)
            {
                int t = 0;
                int tok = 0;
                // Bit i selects strVolmAry[i]. A mask of 12 (binary 1100) selects C: and D:.
                int r = uHdMask & iMask;
                int iSnapshotsOfVolm = 0;
                if (r != 0)
                {
                    resp = "GETVERS -backupTarget:" + strVolmAry[i] + " -machine:" + _ComputerName + "\0";
                    resp = BCLSystemIOPipeClient(resp);  
                    int.TryParse(resp, out iSnapshotsOfVolm);

                    if (iSnapshotsOfVolm > 0)
                    {
                        totalOfBkup += iSnapshotsOfVolm;
                        resp = GetDataFromMapFile();
                        Program.outLog.wrLog("Backup Data: " + resp,false);
                        // An unreadable mapping has shown its message already and, like a broken
                        // record below, ends the scan with a return of 0.
                        if (resp == null)
                            return 0;

                        // Each record is "time,root,id@". The text "T1,C:,X1@T2,C:,X2@" gives two
                        // records, and text after the last '@' with no comma is ignored.
                        while ((tok = resp.IndexOf(',', t)) != -1)
                        {
                            SNAPSHOTINFO ssInfo = new SNAPSHOTINFO();
                            ssInfo.BackupTime = resp.Substring(t, tok - t);
                            // A time that Convert.ToDateTime cannot parse in the current culture
                            // throws out of this method.
                            ssInfo.dtBkupTime = Convert.ToDateTime(ssInfo.BackupTime);
                            t = tok + 1;
                            tok = resp.IndexOf(',', t);
                            if (tok == -1)
                            {
                                MessageBox.Show("Get SSInfo fail", "err010", MessageBoxButtons.OK, MessageBoxIcon.Error);
                                return 0;
                            }
                            ssInfo.RootPath = resp.Substring(t, tok - t);
                            t = tok + 1;
                            tok = resp.IndexOf('@', t);
                            if (tok == -1)
                            {
                                MessageBox.Show("Get SSInfo fail", "err011", MessageBoxButtons.OK, MessageBoxIcon.Error);
                                return 0;
                            }
                            ssInfo.SnapshotID = resp.Substring(t, tok - t);
                            lstSSInfo.Add(ssInfo);
                            t = tok + 1;
                        }
                    }
                }
                iMask *= 2;
            }

            // sort the ss infomation from newest backup date time to oldest
            if (lstSSInfo.Count != 0)
            {
                // Sorted newest first by parsed time, so slider position 1 is the newest snapshot
                // and the highest position the oldest.
                lstSSInfo.Sort((ss1, ss2) => ss2.dtBkupTime.CompareTo(ss1.dtBkupTime));
            }

            for (int i = 0; i < lstSSInfo.Count; i++)
            {
                string temp = String.Format("idx= {0}, backup time= {1}", i.ToString(), lstSSInfo[i].BackupTime);
                Program.outLog.wrLog(temp,false);
            }

            return totalOfBkup;
        }

        /// <summary>
        /// Opens the named mapping in the session's Local namespace, reads a null-terminated UTF-16
        /// string from the start of a MAP_BUFFER_SIZE view, then releases the view and handle. It
        /// returns null after showing a message when either step fails.
        /// </summary>
        public string GetDataFromMapFile()
        {
            // open handle to map file
            string FILEMAPNAME = "Local\\Sr2Filemaping";
            IntPtr hMap = FileMappingNative.OpenFileMapping(FileMapAccess.FILE_MAP_ALL_ACCESS, false, FILEMAPNAME);
            if (hMap == IntPtr.Zero)
            {
                MessageBox.Show("Open Mapping file fail", "err008", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return null;
            }

            // get Interlock pointer of mem-map file 
            IntPtr lpcBase = FileMappingNative.MapViewOfFile(hMap, FileMapAccess.FILE_MAP_ALL_ACCESS, 0, 0, MAP_BUFFER_SIZE);
            if (lpcBase == IntPtr.Zero)
            {
                MessageBox.Show("Create file view from the file mapping object fail", "err009", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return null;
            }
            string rtnStr = Marshal.PtrToStringUni(lpcBase);

            // release handle
            FileMappingNative.UnmapViewOfFile(lpcBase);
            FileMappingNative.CloseHandle(hMap);
            return rtnStr;
        }

        /// <summary>
        /// Greys or restores Close on the window menu; t2_TimeUp greys it for the length of a
        /// mount.
        /// </summary>
        public void EnableCloseButton(IntPtr hWnd, bool bEnabled)
        {
            IntPtr hMenu;
            hMenu = GetSystemMenu(hWnd, false);
            EnableMenuItem(hMenu, SC_CLOSE, bEnabled ? MF_ENABLED : MF_GRAYED);

        }

        /// <summary>
        /// Enables or disables both arrows and the slider together.
        /// </summary>
        private void delg_DisableCtrl(bool bDisable)
        {
            if (bDisable)
            {
                PreBtn.Enabled = false;
                NextBtn.Enabled = false;
                trackBar1.Enabled = false;
            }
            else
            {
                PreBtn.Enabled = true;
                NextBtn.Enabled = true;
                trackBar1.Enabled = true;
            }
        }

        /// <summary>
        /// Invoked from the t2 thread so the window handle is read on the UI thread.
        /// </summary>
        private IntPtr delg_GetHandle()
        {
            return this.Handle;
        }

        /// <summary>
        /// Searches the descendants of node depth-first, in tree order, for one whose FullPath
        /// equals fullPath. Only loaded nodes are searched, node itself is not checked, and null
        /// means no match.
        /// </summary>
        public TreeNode GetNodeFromPath(TreeNode node, string fullPath)
        {
            TreeNode gResult = null;
            foreach (TreeNode n in node.Nodes)
            {
                if (n.FullPath == fullPath)
                {
                    return n;
                }
                else if (n.Nodes.Count > 0)
                {
                    gResult = GetNodeFromPath(n, fullPath);
                }

                if (gResult != null)
                {
                    return gResult;
                }
            }
            return null;
        }

        /// <summary>
        /// Must run before any resize, since panel1_SizeChanged measures every change from these
        /// designer values.
        /// </summary>
        private void GetDistance()
        {
            org_panel_w = panel1.Size.Width;
            org_trackBar_w = trackBar1.Size.Width;
            dx_btn = panel1.Size.Width - NextBtn.Location.X;
        }
        #endregion
    }
}
