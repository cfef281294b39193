/*
 * Shows the user's local dictionaries beside those stored in a cloud bucket under the user's ID
 * folder, and copies them either way. The constructor sets the UI culture from an ini file and
 * lays out the two lists. On Shown, the cloud ID in the registry is checked, and the user is
 * prompted if it is invalid. ReloadDictionaries then fills the local list directly and the cloud
 * list on a background worker. Uploads and downloads build OBRIZODictionary entries from list
 * rows, ask before replacing newer copies, and run on workers that report progress to a
 * ProgressForm through the shared byte counters; downloaded temp files are then put in place,
 * deleted, and both lists reloaded.
 */
using System;
using System.IO;
using System.Windows.Forms;
using Amazon.S3.Model;

namespace CloudDictionaries
{
    public partial class MainForm : Form
    {
        /// <summary>
        /// Bucket holding the dictionaries; each user's files sit under a prefix made of their
        /// cloud ID followed by a slash.
        /// </summary>
        public const string OBRIZO_USER_DICTIONARIES_BUCKET = "testorfobucket";
        /// <summary>
        /// Byte counters shared between threads: the click handlers set totalSize to the bytes
        /// being moved, and the progress callbacks add each finished file's bytes to
        /// totalTransfered.
        /// </summary>
        private long totalSize = 0, totalTransfered = 0;
        public MainForm()
        {
            // The culture must be set before InitializeComponent, because ApplyResources there
            // loads the localized texts and layout for the current UI culture.
            short nLanguage = GetLanguageFromINI();
            switch (nLanguage)
            {
                case 1031:
                    System.Threading.Thread.CurrentThread.CurrentUICulture = System.Globalization.CultureInfo.GetCultureInfo("de-DE");
                    break;
                case 1049:
                    System.Threading.Thread.CurrentThread.CurrentUICulture = System.Globalization.CultureInfo.GetCultureInfo("ru-RU");
                    break;
                default:
                    System.Threading.Thread.CurrentThread.CurrentUICulture = System.Globalization.CultureInfo.GetCultureInfo("en-US");
                    break;
            }

            InitializeComponent();
            // Runs the resize handler once so the two lists are split evenly before the form is
            // first shown.
            MainForm_SizeChanged(null, null);
        }

        /// <summary>
        /// Scans setup32.inf in the startup folder for the line containing "[INTERFACE LANGUAGE]"
        /// and parses the first four characters of the following line, so a line "1049 ..." gives
        /// 1049. A missing file, a missing section (strLine ends null), a shorter line or
        /// non-numeric text all end in the catch, leaving 1033.
        /// </summary>
        private short GetLanguageFromINI()
        {
            short language = 1033;
            try
            {
                TextReader textReader = File.OpenText(Application.StartupPath + "\\setup32.inf");
                string strLine = textReader.ReadLine();
                while (strLine != null)
                {
                    if (strLine.IndexOf("[INTERFACE LANGUAGE]") >= 0)
                    {
                        strLine = textReader.ReadLine();
                        break;
                    }
                    strLine = textReader.ReadLine();
                }
                textReader.Close();
                strLine = strLine.Substring(0, 4);
                language = Convert.ToInt16(strLine);

            }
            catch (Exception) { }

            return language;
        }
        /// <summary>
        /// Both lists are cleared and the local one refilled at once. A marquee progress window is
        /// created only if none is open, so after an upload or download the existing window is
        /// reused. The form stays disabled until bgAmazoner_RunWorkerCompleted, and the IsBusy
        /// check avoids starting a second fetch.
        /// </summary>
        private void ReloadDictionaries()
        {
            listCloud.Items.Clear();
            listLocal.Items.Clear();
            AddLocalUserDictionaries();

            if (progressForm == null)
            {
                progressForm = new ProgressForm { Text = Strings.ObtainingDics };
                progressForm.Show(this);
            }

            Enabled = false;
            if (!bgAmazoner.IsBusy)
                bgAmazoner.RunWorkerAsync();
        }

        /// <summary>
        /// Runs on the worker thread and hands its result to the completion handler through the
        /// AmazonDictionaries field.
        /// </summary>
        private void bgAmazoner_DoWork(object sender, System.ComponentModel.DoWorkEventArgs e)
        {
            AmazonDictionaries = ObtainAmazonDictionaries();
        }

        /// <summary>
        /// Three outcomes: an empty array when the stored ID is not 36 characters or fails
        /// VerifyID, so the cloud list is simply empty; the listing under "ID/" when it passes; and
        /// null after logging any exception, which the completion handler reports as an error.
        /// </summary>
        private OBRIZODictionary[] ObtainAmazonDictionaries()
        {
            OBRIZODictionary[] tabDicts = new OBRIZODictionary[0];
            try
            {
                string cloudID = Microsoft.Win32.Registry.GetValue(@"HKEY_LOCAL_MACHINE\SOFTWARE\Renrilix\User\Obrizo", "CloudID", "").ToString();

                if (cloudID.Length == 36 && UserIDManager.VerifyID(cloudID))
                {
                    Amazoner am = new Amazoner();
                    tabDicts = am.GetFilesList("", "", OBRIZO_USER_DICTIONARIES_BUCKET, cloudID + "/");
                }
            }
            catch (Exception ex)
            {
                File.AppendAllText(Application.StartupPath + "\\message.log", "CloudId: " + ex);
                tabDicts = null;
            }
            return tabDicts;
        }

        /// <summary>
        /// Runs on the UI thread after the fetch; it closes and clears progressForm, so the next
        /// ReloadDictionaries opens a fresh window.
        /// </summary>
        private void bgAmazoner_RunWorkerCompleted(object sender, System.ComponentModel.RunWorkerCompletedEventArgs e)
        {
            if (progressForm != null)
                progressForm.Close();
            progressForm = null;
            Enabled = true;
            BringToFront();

            if (AmazonDictionaries != null)
            {
                foreach (OBRIZODictionary oDic in AmazonDictionaries)
                    listCloud.Items.Add(oDic.ToListViewItem());
            }
            else
            {
                MessageBox.Show(Strings.ObtainDicsError, Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

            // The lists were cleared, so the button states are recomputed from the now empty
            // selections.
            listLocal_SelectedIndexChanged(null, null);
        }

        /// <summary>
        /// Any exception while listing is swallowed, leaving the local list empty or partly filled.
        /// </summary>
        private void AddLocalUserDictionaries()
        {
            try
            {
                ObrizoUD obrizo = new ObrizoUD();
                OBRIZODictionary[] dicts = obrizo.ListObrizoDictionaries();
                foreach (OBRIZODictionary dic in dicts)
                {
                    listLocal.Items.Add(dic.ToListViewItem());
                }
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Splits the width between the lists: a width of 800 gives each list 376 pixels, puts the
        /// cloud list at 396, and makes the name columns 210 wide, leaving 166 for the size and
        /// date columns.
        /// </summary>
        private void MainForm_SizeChanged(object sender, EventArgs e)
        {
            listLocal.Width = Width / 2 - 24;
            listCloud.Width = Width / 2 - 24;
            listCloud.Left = listLocal.Width + 20;
            label2.Left = listCloud.Left;
            listLocal.Columns[0].Width = listCloud.Columns[0].Width = listLocal.Width - 166;
        }

        /// <summary>
        /// Opens NewUID with the stored ID and saves a 36-character result to the registry.
        /// Otherwise, if no ID was stored at all, the process is ended at once. Any exception is
        /// swallowed.
        /// </summary>
        private void linkChangeID_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            try
            {
                string cloudID = (Microsoft.Win32.Registry.GetValue(@"HKEY_LOCAL_MACHINE\SOFTWARE\Renrilix\User\Obrizo", "CloudID", "") ?? "").ToString();
                NewUID uid = new NewUID(cloudID);
                uid.ShowDialog();
                if (uid.newID.Length == 36)
                {
                    Microsoft.Win32.Registry.SetValue(@"HKEY_LOCAL_MACHINE\SOFTWARE\Renrilix\User\Obrizo", "CloudID", uid.newID);
                }
                else
                {
                    if (cloudID == "")
                        System.Diagnostics.Process.GetCurrentProcess().Kill();
                }
            }
            catch (Exception) { }
        }

        /// <summary>
        /// The ID is checked and possibly replaced before ReloadDictionaries, so the cloud fetch
        /// uses the new ID.
        /// </summary>
        private void MainForm_Shown(object sender, EventArgs e)
        {
            try
            {
                string cloudID = (Microsoft.Win32.Registry.GetValue(@"HKEY_LOCAL_MACHINE\SOFTWARE\Renrilix\User\Obrizo", "CloudID", "") ?? "").ToString();
                if (!UserIDManager.VerifyID(cloudID))
                {
                    linkChangeID_LinkClicked(null, null);
                }
            }
            catch (Exception ex)
            {
                File.AppendAllText(Application.StartupPath + "\\message.log", "CloudId: " + ex);
            }
            ReloadDictionaries();
        }

        /// <summary>
        /// Both lists share this handler; each button is enabled only while its own list has a
        /// selection.
        /// </summary>
        private void listLocal_SelectedIndexChanged(object sender, EventArgs e)
        {
            buttonUpload.Enabled = listLocal.SelectedIndices.Count > 0;
            buttonDownload.Enabled = listCloud.SelectedIndices.Count > 0;
        }

        /// <summary>
        /// Each selected local row gives its name from the item text and its full path from the
        /// tooltip text, while size and modification time are read from the file on disk.
        /// </summary>
        private void buttonUpload_Click(object sender, EventArgs e)
        {
            if (listLocal.SelectedIndices.Count > 0)
            {
                OBRIZODictionary[] selDics = new OBRIZODictionary[listLocal.SelectedIndices.Count];
                long nn = 0;
                totalSize = totalTransfered = 0;
                FileInfo dicInfo;
                foreach (int ii in listLocal.SelectedIndices)
                {
                    selDics[nn].Path = listLocal.Items[ii].ToolTipText;
                    dicInfo = new FileInfo(selDics[nn].Path);
                    selDics[nn].Size = dicInfo.Length;
                    selDics[nn].Modified = dicInfo.LastWriteTime;
                    totalSize += selDics[nn].Size;
                    selDics[nn++].Name = listLocal.Items[ii].Text;
                }

                // GetAmazonDictionariesList(false) adds every cloud row's size to totalSize, so
                // the selected total is saved and put back to measure progress only against the
                // bytes being uploaded.
                long selectedSize = totalSize;
                // The selection is checked against every cloud row; the user is asked only when a
                // cloud file with the same name is newer.
                bool confirmed = CompareObrizoFiles(selDics, GetAmazonDictionariesList(false), false);
                totalSize = selectedSize;
                if (confirmed)
                {
                    progressForm = new ProgressForm();
                    progressForm.Show(this);
                    progressForm.Text = Strings.UploadingDics;
                    progressForm.SetStyleContinuous();

                    bgUploader.RunWorkerAsync(selDics);
                }
            }
        }

        /// <summary>
        /// The percentage is whole finished files plus the partial bytes of the current one. With
        /// files of 100 and 200 bytes (totalSize 300), the first file's final callback adds 100. At
        /// 50 bytes into the second file the result is (100 + 50) * 100 / 300 = 50.
        /// </summary>
        public void uploadFileProgressCallback(object sender, Amazon.S3.Transfer.UploadProgressArgs e)
        {
            totalTransfered += e.TransferredBytes == e.TotalBytes ? e.TotalBytes : 0;
            int percentDone = (int)(100 * (totalTransfered + (e.TransferredBytes < e.TotalBytes ? e.TransferredBytes : 0)) / totalSize);
            System.Diagnostics.Trace.WriteLine(percentDone);
            progressForm.SetProgress(percentDone);
        }

        /// <summary>
        /// Upload errors are shown from the worker; the completion handler still runs and reloads
        /// the lists.
        /// </summary>
        private void bgUploader_DoWork(object sender, System.ComponentModel.DoWorkEventArgs e)
        {
            try
            {
                OBRIZODictionary[] files = (OBRIZODictionary[])e.Argument;
                Amazoner am = new Amazoner();
                am.UploadFiles(OBRIZO_USER_DICTIONARIES_BUCKET, "", "", Microsoft.Win32.Registry.GetValue(@"HKEY_LOCAL_MACHINE\SOFTWARE\Renrilix\User\Obrizo", "CloudID", "").ToString(), files, new EventHandler<Amazon.S3.Transfer.UploadProgressArgs>(uploadFileProgressCallback));
            }
            catch (Exception)
            {
                MessageBox.Show(Strings.UploadDicsError, Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Keeps the open progress window, switching it to marquee with the fetch text, so
        /// ReloadDictionaries sees a non-null progressForm and does not open another.
        /// </summary>
        private void bgUploader_RunWorkerCompleted(object sender, System.ComponentModel.RunWorkerCompletedEventArgs e)
        {
            progressForm.Text = Strings.ObtainingDics;
            progressForm.SetStyleMarquee();
            progressForm.RefreshText();
            ReloadDictionaries();
        }

        /// <summary>
        /// Holds either the cloud listing from the last fetch or, during a download, the entries
        /// being downloaded, which CopyDictionariesToItsPlace reads before ReloadDictionaries
        /// overwrites them.
        /// </summary>
        OBRIZODictionary[] AmazonDictionaries;
        /// <summary>
        /// Null whenever no progress window is open; ReloadDictionaries and the completion handlers
        /// rely on that.
        /// </summary>
        ProgressForm progressForm;

        /// <summary>
        /// totalSize is reset first because GetAmazonDictionariesList(true) adds the selected rows'
        /// sizes to it. Those entries point into the temp folder and are checked against the local
        /// dictionaries before downloading.
        /// </summary>
        private void buttonDownload_Click(object sender, EventArgs e)
        {
            if (listCloud.SelectedIndices.Count > 0)
            {
                totalSize = totalTransfered = 0;

                OBRIZODictionary[] filesToBeDownloaded = GetAmazonDictionariesList(true);
                if (CompareObrizoFiles(filesToBeDownloaded, new ObrizoUD().ListObrizoDictionaries(), true))
                {
                    AmazonDictionaries = filesToBeDownloaded;
                    progressForm = new ProgressForm();
                    progressForm.Show(this);
                    progressForm.Text = Strings.DownloadingDics;
                    progressForm.SetStyleContinuous();

                    bgDownloader.RunWorkerAsync(filesToBeDownloaded);
                }

            }
        }

        /// <summary>
        /// Chooses dictionaries to be downloaded acording to parameter onlySelected, and returns OBRIZODictionary struct list
        /// </summary>
        /// <param name="onlySelected"></param>
        /// <returns></returns>
        private OBRIZODictionary[] GetAmazonDictionariesList(Boolean onlySelected)
        {
            // Paths are the temp folder plus each row's tooltip text. Size and modification time
            // are parsed back from the second and third column texts, with DateTime.Parse using
            // the current culture. totalSize is only added to, so callers reset or restore it.
            OBRIZODictionary[] dictionaries;
            if (onlySelected)
                dictionaries = new OBRIZODictionary[listCloud.SelectedIndices.Count];
            else
                dictionaries = new OBRIZODictionary[listCloud.Items.Count];

            // Makes sure the folder ends in a backslash before the file name is appended.
            string tempPath = Path.GetTempPath() + (Path.GetTempPath().EndsWith("\\") ? "" : "\\");

            long nn;

            if (onlySelected)
            {
                nn = 0;
                foreach (int ii in listCloud.SelectedIndices)
                {
                    dictionaries[nn].Path = tempPath + listCloud.Items[ii].ToolTipText;
                    dictionaries[nn].Size = Convert.ToInt64(listCloud.Items[ii].SubItems[1].Text);
                    dictionaries[nn].Modified = DateTime.Parse(listCloud.Items[ii].SubItems[2].Text);
                    totalSize += dictionaries[nn].Size;
                    dictionaries[nn++].Name = listCloud.Items[ii].Text;
                }
            }
            else
            {
                for (int i = 0; i < listCloud.Items.Count; i++)
                {
                    dictionaries[i].Path = tempPath + listCloud.Items[i].ToolTipText;
                    dictionaries[i].Size = Convert.ToInt64(listCloud.Items[i].SubItems[1].Text);
                    dictionaries[i].Modified = DateTime.Parse(listCloud.Items[i].SubItems[2].Text);
                    totalSize += dictionaries[i].Size;
                    dictionaries[i].Name = listCloud.Items[i].Text;
                }
            }

            return dictionaries;
        }

        /// <summary>
        /// Scans parameter lists for older versions of parameter filesNew list, if there are any, asks user for confirmation
        /// and returns true if positive answer comes back, false in the other case.
        /// </summary>
        /// <param name="filesNew"></param>
        /// <param name="filesToBeOverwritten"></param>
        /// <param name="download"></param>
        /// <returns></returns>
        private Boolean CompareObrizoFiles(OBRIZODictionary[] filesNew, OBRIZODictionary[] filesToBeOverwritten, Boolean download)
        {
            // Files are paired by file name, ignoring case. A pair is listed only when the new
            // file is older than the existing one by more than a second, so timestamps a second
            // apart or closer never prompt. For example, a new file 5 seconds older is listed.
            // With nothing listed, the result is true without asking.
            string overwrite = "";
            foreach (OBRIZODictionary newfile in filesNew)
                foreach (OBRIZODictionary oldfile in filesToBeOverwritten)
                    if (Path.GetFileName(newfile.Path).ToLower() == Path.GetFileName(oldfile.Path).ToLower())
                        if (Math.Abs((newfile.Modified - oldfile.Modified).TotalSeconds) > 1 && newfile.Modified < oldfile.Modified)
                            overwrite += "\n" + Path.GetFileName(newfile.Path);
            Boolean retValue = true;
            if (overwrite.Length > 0)
                retValue = MessageBox.Show((download ? Strings.DicsDownloadOverwriteQuestion : Strings.DicsUploadOverwriteQuestion) + overwrite + "\n" + Strings.DicsContinueYesNo, Text, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes;
            return retValue;
        }

        /// <summary>
        /// Downloads each entry to its temp-folder path under the stored cloud ID, reporting
        /// through downloadFileProgressCallback.
        /// </summary>
        private void bgDownloader_DoWork(object sender, System.ComponentModel.DoWorkEventArgs e)
        {
            OBRIZODictionary[] files = (OBRIZODictionary[])e.Argument;
            Amazoner am = new Amazoner();
            am.DownloadFiles(OBRIZO_USER_DICTIONARIES_BUCKET, "", "", Microsoft.Win32.Registry.GetValue(@"HKEY_LOCAL_MACHINE\SOFTWARE\Renrilix\User\Obrizo", "CloudID", "").ToString(), files, new EventHandler<WriteObjectProgressArgs>(downloadFileProgressCallback));
        }

        /// <summary>
        /// Same percentage calculation as uploadFileProgressCallback, driven by the object-write
        /// progress of each download.
        /// </summary>
        public void downloadFileProgressCallback(object sender, WriteObjectProgressArgs e)
        {
            totalTransfered += e.TransferredBytes == e.TotalBytes ? e.TotalBytes : 0;
            int percentDone = (int)(100 * (totalTransfered + (e.TransferredBytes < e.TotalBytes ? e.TransferredBytes : 0)) / totalSize);
            System.Diagnostics.Trace.WriteLine(percentDone);
            progressForm.SetProgress(percentDone);
        }

        /// <summary>
        /// Copying must come before ReloadDictionaries, which starts a fetch that replaces
        /// AmazonDictionaries with the cloud listing.
        /// </summary>
        private void bgDownloader_RunWorkerCompleted(object sender, System.ComponentModel.RunWorkerCompletedEventArgs e)
        {
            progressForm.Text = Strings.ObtainingDics;
            progressForm.SetStyleMarquee();
            progressForm.RefreshText();
            CopyDictionariesToItsPlace();
            ReloadDictionaries();
        }

        /// <summary>
        /// Copies downloaded dictionaries to their place
        /// </summary>
        private void CopyDictionariesToItsPlace()
        {
            ObrizoUD obrizo = new ObrizoUD();
            OBRIZODictionary[] localDictionaries = obrizo.ListObrizoDictionaries();

            if (AmazonDictionaries != null)
            {
                bool conDic;
                foreach (OBRIZODictionary downloadedDic in AmazonDictionaries)
                {
                    conDic = false;
                    foreach (OBRIZODictionary localDic in localDictionaries)
                    {
                        // The assignment inside the condition records whether a match was found,
                        // which decides the branch after the loop.
                        if (conDic = downloadedDic.Name == localDic.Name)
                        {
                            CopySingleDictionary(downloadedDic, localDic);
                            break;
                        }
                    }
                    if (!conDic)
                    {
                        CopyAndConnectDictionaryToObrizo(downloadedDic);
                    }
                }

                DeleteDownloadedDictionaries();
            }

        }

        /// <summary>
        /// The copy keeps the downloaded entry's name, size and date but points at the dictionary
        /// directory. It is connected only if the file exists there, which it won't when the user
        /// cancelled the copy retry.
        /// </summary>
        private void CopyAndConnectDictionaryToObrizo(OBRIZODictionary downloadedDic)
        {
            ObrizoUD obrizo = new ObrizoUD();
            string directory = obrizo.GetObrizoDirectory();
            OBRIZODictionary copyDic = downloadedDic;
            copyDic.Path = directory + Path.GetFileName(copyDic.Path);
            CopySingleDictionary(downloadedDic, copyDic);
            if (File.Exists(copyDic.Path))
            {
                obrizo.ConnectDictionary(copyDic);
            }
        }

        /// <summary>
        /// Deletion failures are ignored. Clearing the field stops a later
        /// CopyDictionariesToItsPlace from reusing these entries.
        /// </summary>
        private void DeleteDownloadedDictionaries()
        {
            foreach (OBRIZODictionary downloadedDic in AmazonDictionaries)
            {
                try
                {
                    File.Delete(downloadedDic.Path);
                }
                catch (Exception)
                {

                }
            }
            AmazonDictionaries = null;
        }

        /// <summary>
        /// On failure the user can retry, which calls this method again, repeating until the copy
        /// succeeds or Cancel is chosen.
        /// </summary>
        private void CopySingleDictionary(OBRIZODictionary downloadedDic, OBRIZODictionary localDic)
        {
            try
            {
                File.Copy(downloadedDic.Path, localDic.Path, true);
            }
            catch (Exception)
            {
                if (MessageBox.Show(Strings.FileCopyError + ":\n" + downloadedDic.Name, Text, MessageBoxButtons.RetryCancel, MessageBoxIcon.Error) == DialogResult.Retry)
                    CopySingleDictionary(downloadedDic, localDic);
            }
        }

        /// <summary>
        /// The menu entry runs the same path as the Download button, using the current cloud
        /// selection.
        /// </summary>
        private void downloadDictionaryToolStripMenuItem_Click(object sender, EventArgs e)
        {
            buttonDownload_Click(sender, e);
        }

        private void deleteDictionaryToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Each selected cloud item is deleted with no confirmation prompt; the lists are
            // reloaded afterwards even when nothing was selected.
            Amazoner am = new Amazoner();
            string usrID = Microsoft.Win32.Registry.GetValue(@"HKEY_LOCAL_MACHINE\SOFTWARE\Renrilix\User\Obrizo", "CloudID", "").ToString();
            if (listCloud.SelectedItems.Count > 0)
            {
                foreach (ListViewItem item in this.listCloud.SelectedItems)
                {
                    // The cloud key is the tooltip text, the name with its extension if it has one,
                    // inside the user's ID folder.
                    am.DeleteFile("", "", OBRIZO_USER_DICTIONARIES_BUCKET, usrID, item.ToolTipText);
                }
            }
            ReloadDictionaries();
        }

        /// <summary>
        /// The form's own context menu is this menu too, so it opens anywhere only while a cloud
        /// row is selected.
        /// </summary>
        private void contextMenuCloud_Opening(object sender, System.ComponentModel.CancelEventArgs e)
        {
            e.Cancel = !(listCloud.Items.Count > 0 && listCloud.SelectedIndices.Count > 0);
        }
    }
}
