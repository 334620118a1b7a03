namespace gsr2
{
    partial class Form1
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Form1));
            this.panel1 = new System.Windows.Forms.Panel();
            this.labDate = new System.Windows.Forms.Label();
            this.trackBar1 = new System.Windows.Forms.TrackBar();
            this.NextBtn = new System.Windows.Forms.Button();
            this.PreBtn = new System.Windows.Forms.Button();
            this.treeView1 = new System.Windows.Forms.TreeView();
            this.imageList1 = new System.Windows.Forms.ImageList(this.components);
            this.splitter1 = new System.Windows.Forms.Splitter();
            this.listView1 = new System.Windows.Forms.ListView();
            this.contextMenu1 = new System.Windows.Forms.ContextMenu();
            this.tsmi_Copy = new System.Windows.Forms.MenuItem();
            this.tsmi_Paste = new System.Windows.Forms.MenuItem();
            this.mi_Delete = new System.Windows.Forms.MenuItem();
            this.panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.trackBar1)).BeginInit();
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.labDate);
            this.panel1.Controls.Add(this.trackBar1);
            this.panel1.Controls.Add(this.NextBtn);
            this.panel1.Controls.Add(this.PreBtn);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(784, 57);
            this.panel1.TabIndex = 0;
            this.panel1.SizeChanged += new System.EventHandler(this.panel1_SizeChanged);
            // 
            // labDate
            // 
            this.labDate.AutoSize = true;
            this.labDate.Location = new System.Drawing.Point(375, 9);
            this.labDate.Name = "labDate";
            this.labDate.Size = new System.Drawing.Size(35, 13);
            this.labDate.TabIndex = 3;
            this.labDate.Text = "label1";
            // 
            // trackBar1
            // 
            this.trackBar1.LargeChange = 1;
            this.trackBar1.Location = new System.Drawing.Point(43, 21);
            this.trackBar1.Name = "trackBar1";
            this.trackBar1.Size = new System.Drawing.Size(698, 45);
            this.trackBar1.TabIndex = 2;
            this.trackBar1.Scroll += new System.EventHandler(this.trackBar1_Scroll);
            this.trackBar1.Enter += new System.EventHandler(this.trackBar1_Enter);
            this.trackBar1.MouseUp += new System.Windows.Forms.MouseEventHandler(this.trackBar1_MouseUp);
            // 
            // NextBtn
            // 
            this.NextBtn.BackgroundImage = global::gsr2.Properties.Resources.arrow_R_n;
            this.NextBtn.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.NextBtn.Location = new System.Drawing.Point(747, 21);
            this.NextBtn.Name = "NextBtn";
            this.NextBtn.Size = new System.Drawing.Size(25, 25);
            this.NextBtn.TabIndex = 1;
            this.NextBtn.UseVisualStyleBackColor = true;
            this.NextBtn.MouseDown += new System.Windows.Forms.MouseEventHandler(this.NextBtn_MouseDown);
            this.NextBtn.MouseEnter += new System.EventHandler(this.NextBtn_MouseEnter);
            this.NextBtn.MouseLeave += new System.EventHandler(this.NextBtn_MouseLeave);
            this.NextBtn.MouseUp += new System.Windows.Forms.MouseEventHandler(this.NextBtn_MouseUp);
            // 
            // PreBtn
            // 
            this.PreBtn.BackgroundImage = global::gsr2.Properties.Resources.arrow_L_n;
            this.PreBtn.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.PreBtn.Location = new System.Drawing.Point(12, 21);
            this.PreBtn.Name = "PreBtn";
            this.PreBtn.Size = new System.Drawing.Size(25, 25);
            this.PreBtn.TabIndex = 0;
            this.PreBtn.UseVisualStyleBackColor = true;
            this.PreBtn.MouseDown += new System.Windows.Forms.MouseEventHandler(this.PreBtn_MouseDown);
            this.PreBtn.MouseEnter += new System.EventHandler(this.PreBtn_MouseEnter);
            this.PreBtn.MouseLeave += new System.EventHandler(this.PreBtn_MouseLeave);
            this.PreBtn.MouseUp += new System.Windows.Forms.MouseEventHandler(this.PreBtn_MouseUp);
            // 
            // treeView1
            // 
            this.treeView1.AllowDrop = true;
            this.treeView1.Dock = System.Windows.Forms.DockStyle.Left;
            this.treeView1.HideSelection = false;
            this.treeView1.HotTracking = true;
            this.treeView1.ImageIndex = 0;
            this.treeView1.ImageList = this.imageList1;
            this.treeView1.Location = new System.Drawing.Point(0, 57);
            this.treeView1.Name = "treeView1";
            this.treeView1.SelectedImageIndex = 0;
            this.treeView1.Size = new System.Drawing.Size(224, 504);
            this.treeView1.TabIndex = 1;
            this.treeView1.AfterCollapse += new System.Windows.Forms.TreeViewEventHandler(this.treeView1_AfterCollapse);
            this.treeView1.BeforeExpand += new System.Windows.Forms.TreeViewCancelEventHandler(this.treeView1_BeforeExpand);
            this.treeView1.AfterExpand += new System.Windows.Forms.TreeViewEventHandler(this.treeView1_AfterExpand);
            this.treeView1.ItemDrag += new System.Windows.Forms.ItemDragEventHandler(this.treeView1_ItemDrag);
            this.treeView1.NodeMouseClick += new System.Windows.Forms.TreeNodeMouseClickEventHandler(this.treeView1_NodeMouseClick);
            this.treeView1.DragDrop += new System.Windows.Forms.DragEventHandler(this.treeView1_DragDrop);
            this.treeView1.DragEnter += new System.Windows.Forms.DragEventHandler(this.treeView1_DragEnter);
            this.treeView1.DragOver += new System.Windows.Forms.DragEventHandler(this.treeView1_DragOver);
            this.treeView1.DragLeave += new System.EventHandler(this.treeView1_DragLeave);
            // 
            // imageList1
            // 
            this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
            this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
            this.imageList1.Images.SetKeyName(0, "Computer-icon.png");
            this.imageList1.Images.SetKeyName(1, "diskdrive.png");
            this.imageList1.Images.SetKeyName(2, "folder.png");
            // 
            // splitter1
            // 
            this.splitter1.Location = new System.Drawing.Point(224, 57);
            this.splitter1.Name = "splitter1";
            this.splitter1.Size = new System.Drawing.Size(3, 504);
            this.splitter1.TabIndex = 2;
            this.splitter1.TabStop = false;
            // 
            // listView1
            // 
            this.listView1.AllowDrop = true;
            this.listView1.ContextMenu = this.contextMenu1;
            this.listView1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.listView1.HideSelection = false;
            this.listView1.Location = new System.Drawing.Point(227, 57);
            this.listView1.Name = "listView1";
            this.listView1.Size = new System.Drawing.Size(557, 504);
            this.listView1.TabIndex = 3;
            this.listView1.UseCompatibleStateImageBehavior = false;
            this.listView1.ItemDrag += new System.Windows.Forms.ItemDragEventHandler(this.listView1_ItemDrag);
            this.listView1.DragDrop += new System.Windows.Forms.DragEventHandler(this.listView1_DragDrop);
            this.listView1.DragOver += new System.Windows.Forms.DragEventHandler(this.listView1_DragOver);
            this.listView1.MouseClick += new System.Windows.Forms.MouseEventHandler(this.listView1_MouseClick);
            this.listView1.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.listView1_MouseDoubleClick);
            this.listView1.MouseDown += new System.Windows.Forms.MouseEventHandler(this.listView1_MouseDown);
            this.listView1.MouseMove += new System.Windows.Forms.MouseEventHandler(this.listView1_MouseMove);
            // 
            // contextMenu1
            // 
            this.contextMenu1.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.tsmi_Copy,
            this.tsmi_Paste,
            this.mi_Delete});
            this.contextMenu1.Popup += new System.EventHandler(this.contextMenu1_Popup);
            // 
            // tsmi_Copy
            // 
            this.tsmi_Copy.Index = 0;
            this.tsmi_Copy.Shortcut = System.Windows.Forms.Shortcut.CtrlC;
            this.tsmi_Copy.Text = "Copy";
            this.tsmi_Copy.Click += new System.EventHandler(this.tsmi_Copy_Click);
            // 
            // tsmi_Paste
            // 
            this.tsmi_Paste.Index = 1;
            this.tsmi_Paste.Shortcut = System.Windows.Forms.Shortcut.CtrlV;
            this.tsmi_Paste.Text = "Paste";
            this.tsmi_Paste.Click += new System.EventHandler(this.tsmi_Paste_Click);
            // 
            // mi_Delete
            // 
            this.mi_Delete.Index = 2;
            this.mi_Delete.Shortcut = System.Windows.Forms.Shortcut.Del;
            this.mi_Delete.Text = "Delete";
            this.mi_Delete.Click += new System.EventHandler(this.tsmi_Delete_Click);
            // 
            // Form1
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.ClientSize = new System.Drawing.Size(784, 561);
            this.Controls.Add(this.listView1);
            this.Controls.Add(this.splitter1);
            this.Controls.Add(this.treeView1);
            this.Controls.Add(this.panel1);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "Form1";
            this.Text = "Smart Recovery 2";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.Form1_FormClosing);
            this.Load += new System.EventHandler(this.Form1_Load);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.trackBar1)).EndInit();
            this.ResumeLayout(false);

        }
        
        #endregion

        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Button NextBtn;
        private System.Windows.Forms.Button PreBtn;
        private System.Windows.Forms.TreeView treeView1;
        private System.Windows.Forms.Splitter splitter1;
        private System.Windows.Forms.ListView listView1;
        private System.Windows.Forms.TrackBar trackBar1;
        private System.Windows.Forms.ImageList imageList1;
        private System.Windows.Forms.Label labDate;
        private System.Windows.Forms.ContextMenu contextMenu1;
        private System.Windows.Forms.MenuItem tsmi_Copy;
        private System.Windows.Forms.MenuItem tsmi_Paste;
        private System.Windows.Forms.MenuItem mi_Delete;
    }
}
