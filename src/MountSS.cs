/*
 * Sends text commands to a local named pipe that unmount and mount an item given by id, backup
 * target and machine, and steers another application's window to show a folder path. Mount first
 * points that window's path box at the target, unmounts the previously mounted id if one is set,
 * sends MOUNT, keeps the pipe's reply in the static NewDir and puts that reply into the same path
 * box. SetDir clicks the toolbar handle, then walks the child windows of the other handle through
 * the ComboBoxEx32, ComboBox and Edit classes and sets that Edit's text. BCLSystemIOPipeClient
 * opens one connection per command, writes it as UTF-16 and returns the reply text before its
 * first null character, or an empty string after an error box.
 */
using System;
using Microsoft.Win32;
using System.Text;
using System.Runtime.InteropServices;
using System.Collections.Generic;
using System.IO.Pipes;

namespace gsr2
{
    class MountSS
    {
        /// <summary>
        /// Win32 message and key codes for SendMessage; WM_KEYDOWN's value, 256, is also used below
        /// as the size of the class-name buffer.
        /// </summary>
        const int VK_RETURN = 0x0D;
        const int MK_LBUTTON = 0x1;
        const int WM_SETFOCUS = 0x7;
        const int WM_LBUTTONDOWN = 0x0201;
        const int WM_KEYDOWN = 0x0100;
        const int WM_SETTEXT = 0x000C;

        /// <summary>
        /// Reply buffer size in bytes, which is up to 4096 UTF-16 characters per read.
        /// </summary>
        const int BUFFER_SIZE1 = 8192;
        /// <summary>
        /// A zero handle makes SetDir do nothing.
        /// </summary>
        private IntPtr iptr_MscPrg32 = new IntPtr(0);
        private IntPtr iptr_Toolbar = new IntPtr(0);
        /// <summary>
        /// ssid and TargetHD describe the item to mount, while the Mnted fields describe the one
        /// already mounted.
        /// </summary>
        private string ssid;
        private string TargetHD;
        private string ComputerName;
        private string MntedSsid;
        private string MntedTargHd;
        
        [DllImport("user32.dll", SetLastError = true, CharSet = CharSet.Auto, EntryPoint = "GetClassName")]
        internal static extern Int32 GetClassName(IntPtr hWnd,StringBuilder lpClassName, Int32 nMaxCount);
        [DllImport("user32.dll", EntryPoint = "GetWindow")]
        public static extern IntPtr GetWindow(IntPtr hWnd, int wFlag);
        /// <summary>
        /// Bound to the ANSI SendMessageA, so lParam strings are marshalled as single-byte text.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "SendMessageA")]
        public static extern int SendMessage(IntPtr hwnd, int wMsg, IntPtr wParam, [MarshalAs(UnmanagedType.LPStr)]string lParam);
        
        /// <summary>
        /// Static, so the folder returned by the latest Mount is shared by all instances.
        /// </summary>
        public static string NewDir;
        
        public MountSS(IntPtr iptr1, IntPtr iptr2, string mountedSSID, string mountedHdName, string mountedCmpName,
            string NewSsid, string NewTargHd)
        {
            iptr_MscPrg32 = iptr1;
            iptr_Toolbar = iptr2;
            MntedSsid = mountedSSID;
            MntedTargHd = mountedHdName;
            ComputerName = mountedCmpName;
            ssid = NewSsid;
            TargetHD = NewTargHd;
        }

        /// <summary>
        /// Both handles stay zero here, so SetDir does nothing, and ssid and TargetHD stay null;
        /// this form serves UnMount.
        /// </summary>
        public MountSS(string mntedSnapSID, string mntedTargetHd, string computer_name){
            MntedSsid = mntedSnapSID;
            MntedTargHd = mntedTargetHd;
            ComputerName = computer_name;
        }


        public void Mount()
        {
            string MountCmd = null;


            SetDir(TargetHD);
            // A null previous id skips the unmount, so a first mount sends only MOUNT.
            if (MntedSsid != null)
            {
                // Example: id 5, target D: and machine PC1 give "UNMOUNT -id:5 -backupTarget:D:
                // -machine:PC1" with a null character appended.
                MountCmd = "UNMOUNT -id:"+ MntedSsid +" -backupTarget:"+ MntedTargHd + " -machine:" + ComputerName + "\0";
                BCLSystemIOPipeClient(MountCmd);
            }
            MountCmd = "MOUNT -id:"+ ssid +" -backupTarget:"+ TargetHD + " -machine:" + ComputerName + "\0";
            // The reply is used as the folder path; after a pipe error it is empty, so SetDir
            // writes an empty string.
            NewDir = BCLSystemIOPipeClient(MountCmd);
            SetDir(NewDir);
        }


        public void UnMount()
        {
            string MountCmd = null;
                        
            MountCmd = "UNMOUNT -id:" + MntedSsid + " -backupTarget:" + MntedTargHd + " -machine:" + ComputerName + "\0";
            BCLSystemIOPipeClient(MountCmd);
        }


        public void SetDir(String tDir)
        {
            // Capacity and maximum length of 256 characters come from WM_KEYDOWN's value.
            StringBuilder sb = new StringBuilder(WM_KEYDOWN);
            string s =  "";
            bool b = false;
            IntPtr iptr_1 = new IntPtr(0);

            // Focus, left-click and Enter go to the toolbar before its sibling controls are
            // searched.
            if (iptr_Toolbar.ToInt32() != 0 ){
                SendMessage(iptr_Toolbar, WM_SETFOCUS, IntPtr.Zero, "");
                SendMessage(iptr_Toolbar, WM_LBUTTONDOWN,new IntPtr(MK_LBUTTON),"");
                SendMessage(iptr_Toolbar, WM_KEYDOWN, new IntPtr(VK_RETURN), "");
                if (iptr_MscPrg32.ToInt32() != 0 )
                {
                    // GetWindow flag 5 gives the first child and flag 2 the next sibling, so each
                    // loop scans one level, comparing class names in lower case.
                    iptr_1 = GetWindow(iptr_MscPrg32, 5);   // GW_CHILD
                    while (iptr_1.ToInt32() != 0 ) {
                        GetClassName(iptr_1, sb, WM_KEYDOWN);
                        s = sb.ToString();
                        s = s.ToLower();
                        if (s == "comboboxex32")
                        {
                            b = true;
                            break;
                        }
                        iptr_1 = GetWindow(iptr_1, 2); // GW_HWNDNEXT
                    }
                    // b is reset so the next level's search starts unmatched.
                    if (b == true) {
                        b = false;
                        iptr_1 = GetWindow(iptr_1, 5); // GW_CHILD
                        while (iptr_1.ToInt32() != 0 ) {
                            GetClassName(iptr_1, sb, WM_KEYDOWN);
                            s = sb.ToString();
                            s = s.ToLower();
                            if (s == "combobox")
                            {
                                b = true;
                                break;
                            }
                            iptr_1 = GetWindow(iptr_1, 2); // GW_HWNDNEXT
                        }
                        if (b == true)
                        {
                            iptr_1 = GetWindow(iptr_1, 5); // GW_CHILD
                            while (iptr_1.ToInt32() != 0 ) {
                                GetClassName(iptr_1, sb, WM_KEYDOWN);
                                s = sb.ToString();
                                s = s.ToLower();
                                if (s == "edit")
                                {
                                    // wParam carries the length and lParam the text; Enter follows
                                    // so the window acts on the new path.
                                    SendMessage(iptr_1, WM_SETTEXT, new IntPtr(tDir.Length), tDir);
                                    SendMessage(iptr_1, WM_KEYDOWN, new IntPtr(VK_RETURN), "");
                                    // Only the first Edit found is set; if any level has no match,
                                    // the method ends without changing anything.
                                    return;
                                }
                                iptr_1 = GetWindow(iptr_1, 2); // GW_HWNDNEXT
                            }
                        }
                    }
                }
            }
        }


        /// <summary>
        /// 파이프서버에게 명령을 보낸다.
        /// </summary>
        /// <param name="strCmd">서버에게 보낼 명령</param>
        /// <returns>파이프로부터 응답받은 문자열</returns>
        public string BCLSystemIOPipeClient(string strCmd)
        {
            // "." names the local machine.
            string szServer = ".";
            string szPipeName = "Sr2NamedPipe";

            string strResponse = "";

            NamedPipeClientStream NPC = null;
                        
            #region "Pipe소스"

            try
            {
                NPC = new NamedPipeClientStream(szServer, szPipeName,
                    PipeDirection.InOut, PipeOptions.None,
                    System.Security.Principal.TokenImpersonationLevel.Anonymous);

                // Waits up to 10,000 ms; on expiry the err004 box is shown and the empty reply is
                // returned.
                NPC.Connect(10000);              // 10초간 pipe 서버에 접속 시도  

                // Message mode lets IsMessageComplete report when the server's whole reply has
                // been read.
                NPC.ReadMode = PipeTransmissionMode.Message;

                byte[] _buffer; // 파이프에 보낼 명령의 byte 배열을 받을 변수
                int _len;       // 파이프에 보낼 명령의 길이
                byte[] _remsg = new byte[BUFFER_SIZE1]; // 파이프로부터 응답받을 메시지를 받을 변수

                // UTF-16LE, two bytes per character, so each command's trailing null becomes two
                // zero bytes.
                _buffer = Encoding.Unicode.GetBytes(strCmd);
                _len = _buffer.Length;

                if (NPC.CanWrite)
                {
                    NPC.Write(_buffer, 0, _len);
                }
                NPC.Flush();

                int _rlen = BUFFER_SIZE1;
                // Each pass decodes the whole buffer and keeps the text before the first null,
                // replacing what an earlier pass kept.
                do
                {
                    if (NPC.CanRead)
                    {
                        NPC.Read(_remsg, 0, _rlen);
                        strResponse = Encoding.Unicode.GetString(_remsg); // Response from BCL Server
                        int l_tokenindex = strResponse.IndexOf('\0');
                        strResponse = strResponse.Remove(l_tokenindex);
                    }
                }
                while (!NPC.IsMessageComplete);
            }
            catch (TimeoutException toe)
            {
                System.Windows.Forms.MessageBox.Show(toe.Message, "err004");
            }

            catch (Exception e)
            {
                // Any other failure shows err005 and still returns whatever reply text was set.
                System.Windows.Forms.MessageBox.Show(e.Message, "err005");

            }
            finally
            {
                // NPC is null if construction failed, so Close runs only on a created stream.
                if (NPC != null)
                {
                    NPC.Close();
                }
            }
            #endregion
            return strResponse; // Response from BCL Server
        }
    }
}
