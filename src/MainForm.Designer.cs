namespace CloudDictionaries
{
    partial class MainForm
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainForm));
            this.listLocal = new System.Windows.Forms.ListView();
            this.columnName = new System.Windows.Forms.ColumnHeader();
            this.columnSize = new System.Windows.Forms.ColumnHeader();
            this.columnModified = new System.Windows.Forms.ColumnHeader();
            this.imagesDics = new System.Windows.Forms.ImageList(this.components);
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.listCloud = new System.Windows.Forms.ListView();
            this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader2 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader3 = new System.Windows.Forms.ColumnHeader();
            this.contextMenuCloud = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.downloadDictionaryToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.deleteDictionaryToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.buttonUpload = new System.Windows.Forms.Button();
            this.buttonDownload = new System.Windows.Forms.Button();
            this.linkChangeID = new System.Windows.Forms.LinkLabel();
            this.bgAmazoner = new System.ComponentModel.BackgroundWorker();
            this.bgUploader = new System.ComponentModel.BackgroundWorker();
            this.bgDownloader = new System.ComponentModel.BackgroundWorker();
            this.contextMenuCloud.SuspendLayout();
            this.SuspendLayout();
            // 
            // listLocal
            // 
            resources.ApplyResources(this.listLocal, "listLocal");
            this.listLocal.Activation = System.Windows.Forms.ItemActivation.OneClick;
            this.listLocal.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnName,
            this.columnSize,
            this.columnModified});
            this.listLocal.FullRowSelect = true;
            this.listLocal.GridLines = true;
            this.listLocal.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this.listLocal.HideSelection = false;
            this.listLocal.Name = "listLocal";
            this.listLocal.ShowItemToolTips = true;
            this.listLocal.SmallImageList = this.imagesDics;
            this.listLocal.UseCompatibleStateImageBehavior = false;
            this.listLocal.View = System.Windows.Forms.View.Details;
            this.listLocal.SelectedIndexChanged += new System.EventHandler(this.listLocal_SelectedIndexChanged);
            // 
            // columnName
            // 
            resources.ApplyResources(this.columnName, "columnName");
            // 
            // columnSize
            // 
            resources.ApplyResources(this.columnSize, "columnSize");
            // 
            // columnModified
            // 
            resources.ApplyResources(this.columnModified, "columnModified");
            // 
            // imagesDics
            // 
            this.imagesDics.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imagesDics.ImageStream")));
            this.imagesDics.TransparentColor = System.Drawing.Color.Transparent;
            this.imagesDics.Images.SetKeyName(0, "VOC.png");
            this.imagesDics.Images.SetKeyName(1, "DIC.png");
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // listCloud
            // 
            resources.ApplyResources(this.listCloud, "listCloud");
            this.listCloud.Activation = System.Windows.Forms.ItemActivation.OneClick;
            this.listCloud.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader1,
            this.columnHeader2,
            this.columnHeader3});
            this.listCloud.ContextMenuStrip = this.contextMenuCloud;
            this.listCloud.FullRowSelect = true;
            this.listCloud.GridLines = true;
            this.listCloud.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this.listCloud.HideSelection = false;
            this.listCloud.Name = "listCloud";
            this.listCloud.ShowItemToolTips = true;
            this.listCloud.SmallImageList = this.imagesDics;
            this.listCloud.UseCompatibleStateImageBehavior = false;
            this.listCloud.View = System.Windows.Forms.View.Details;
            this.listCloud.SelectedIndexChanged += new System.EventHandler(this.listLocal_SelectedIndexChanged);
            // 
            // columnHeader1
            // 
            resources.ApplyResources(this.columnHeader1, "columnHeader1");
            // 
            // columnHeader2
            // 
            resources.ApplyResources(this.columnHeader2, "columnHeader2");
            // 
            // columnHeader3
            // 
            resources.ApplyResources(this.columnHeader3, "columnHeader3");
            // 
            // contextMenuCloud
            // 
            resources.ApplyResources(this.contextMenuCloud, "contextMenuCloud");
            this.contextMenuCloud.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.downloadDictionaryToolStripMenuItem,
            this.deleteDictionaryToolStripMenuItem});
            this.contextMenuCloud.Name = "contextMenuCloud";
            this.contextMenuCloud.Opening += new System.ComponentModel.CancelEventHandler(this.contextMenuCloud_Opening);
            // 
            // downloadDictionaryToolStripMenuItem
            // 
            resources.ApplyResources(this.downloadDictionaryToolStripMenuItem, "downloadDictionaryToolStripMenuItem");
            this.downloadDictionaryToolStripMenuItem.Name = "downloadDictionaryToolStripMenuItem";
            this.downloadDictionaryToolStripMenuItem.Click += new System.EventHandler(this.downloadDictionaryToolStripMenuItem_Click);
            // 
            // deleteDictionaryToolStripMenuItem
            // 
            resources.ApplyResources(this.deleteDictionaryToolStripMenuItem, "deleteDictionaryToolStripMenuItem");
            this.deleteDictionaryToolStripMenuItem.Name = "deleteDictionaryToolStripMenuItem";
            this.deleteDictionaryToolStripMenuItem.Click += new System.EventHandler(this.deleteDictionaryToolStripMenuItem_Click);
            // 
            // buttonUpload
            // 
            resources.ApplyResources(this.buttonUpload, "buttonUpload");
            this.buttonUpload.Name = "buttonUpload";
            this.buttonUpload.UseVisualStyleBackColor = true;
            this.buttonUpload.Click += new System.EventHandler(this.buttonUpload_Click);
            // 
            // buttonDownload
            // 
            resources.ApplyResources(this.buttonDownload, "buttonDownload");
            this.buttonDownload.Name = "buttonDownload";
            this.buttonDownload.UseVisualStyleBackColor = true;
            this.buttonDownload.Click += new System.EventHandler(this.buttonDownload_Click);
            // 
            // linkChangeID
            // 
            resources.ApplyResources(this.linkChangeID, "linkChangeID");
            this.linkChangeID.Name = "linkChangeID";
            this.linkChangeID.TabStop = true;
            this.linkChangeID.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkChangeID_LinkClicked);
            // 
            // bgAmazoner
            // 
            this.bgAmazoner.DoWork += new System.ComponentModel.DoWorkEventHandler(this.bgAmazoner_DoWork);
            this.bgAmazoner.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.bgAmazoner_RunWorkerCompleted);
            // 
            // bgUploader
            // 
            this.bgUploader.DoWork += new System.ComponentModel.DoWorkEventHandler(this.bgUploader_DoWork);
            this.bgUploader.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.bgUploader_RunWorkerCompleted);
            // 
            // bgDownloader
            // 
            this.bgDownloader.DoWork += new System.ComponentModel.DoWorkEventHandler(this.bgDownloader_DoWork);
            this.bgDownloader.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.bgDownloader_RunWorkerCompleted);
            // 
            // MainForm
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ContextMenuStrip = this.contextMenuCloud;
            this.Controls.Add(this.linkChangeID);
            this.Controls.Add(this.buttonDownload);
            this.Controls.Add(this.buttonUpload);
            this.Controls.Add(this.listCloud);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.listLocal);
            this.Name = "MainForm";
            this.Shown += new System.EventHandler(this.MainForm_Shown);
            this.SizeChanged += new System.EventHandler(this.MainForm_SizeChanged);
            this.contextMenuCloud.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.ListView listLocal;
        private System.Windows.Forms.ColumnHeader columnName;
        private System.Windows.Forms.ColumnHeader columnSize;
        private System.Windows.Forms.ColumnHeader columnModified;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.ListView listCloud;
        private System.Windows.Forms.ColumnHeader columnHeader1;
        private System.Windows.Forms.ColumnHeader columnHeader2;
        private System.Windows.Forms.ColumnHeader columnHeader3;
        private System.Windows.Forms.Button buttonUpload;
        private System.Windows.Forms.Button buttonDownload;
        private System.Windows.Forms.ImageList imagesDics;
        private System.Windows.Forms.LinkLabel linkChangeID;
        private System.ComponentModel.BackgroundWorker bgAmazoner;
        private System.ComponentModel.BackgroundWorker bgUploader;
        private System.ComponentModel.BackgroundWorker bgDownloader;
        private System.Windows.Forms.ContextMenuStrip contextMenuCloud;
        private System.Windows.Forms.ToolStripMenuItem downloadDictionaryToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem deleteDictionaryToolStripMenuItem;
    }
}
