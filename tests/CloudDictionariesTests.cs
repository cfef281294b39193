/*
 * End-to-end xUnit tests of the program, run on the Host fixture. Each test calls Host.Begin for a
 * fresh registry install and cloud ID, then seeds dictionary files, registry entries or cloud
 * objects. It then builds forms on Host's single UI thread and finds their controls by name.
 * Background work is awaited through Host.WaitForListing, which polls until the main form is
 * enabled again and owns no progress form. Results are checked in the lists, registry values,
 * files on disk and the cloud listing read back through Amazoner.
 */
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using System.Windows.Forms;
using Microsoft.Win32;
using Xunit;

namespace CloudDictionaries.Tests
{
    public class CloudDictionariesTests : IClassFixture<Host>
    {
        /// <summary>
        /// HKLM path under which downloaded dictionaries must appear as subkeys. It is read after
        /// the UI work finishes.
        /// </summary>
        const string UserDictionaries = @"SOFTWARE\Informatic\Obrizo\12.0\User Dictionaries\";
        /// <summary>
        /// One fixed timestamp, so file write times, list columns and cloud dates can be compared
        /// exactly.
        /// </summary>
        static readonly DateTime Date = new DateTime(2020, 1, 2, 3, 4, 5);

        [Fact]
        public void Language_ComesFromSetupInfBesideTheExe()
        {
            // ExeFolder is the program's startup folder, so the language file is looked up here.
            // The finally block deletes it so later forms fall back to English.
            string inf = Path.Combine(Host.ExeFolder, "setup32.inf");
            try
            {
                Host.OnUiThread(() =>
                {
                    File.WriteAllText(inf, "[GENERAL]\n[INTERFACE LANGUAGE]\n1049\n");
                    MainForm form = new MainForm();
                    Assert.Equal("Облачные словари", form.Text);
                    Assert.Equal("Локальные словари", Host.Find<Label>(form, "label1").Text);
                    Assert.Equal("Получение словарей...", Strings.ObtainingDics);

                    // Strings is shared static state, and every new MainForm resets it from the
                    // file. The German form therefore changes Strings.ObtainingDics too.
                    File.WriteAllText(inf, "[INTERFACE LANGUAGE]\n1031\n");
                    form = new MainForm();
                    Assert.Equal("Hochladen", Host.Find<Button>(form, "buttonUpload").Text);
                    Assert.Equal("Wörterbücher werden abgerufen...", Strings.ObtainingDics);

                    // Without the [INTERFACE LANGUAGE] header the ID line is ignored, and English
                    // is the result.
                    File.WriteAllText(inf, "1049\n");
                    form = new MainForm();
                    Assert.Equal("Upload", Host.Find<Button>(form, "buttonUpload").Text);
                    Assert.Equal("Obtaining dictionaries...", Strings.ObtainingDics);
                });
            }
            finally
            {
                File.Delete(inf);
            }
        }

        [Fact]
        public void CloudID_IsMadeAndCheckedByItsChecksum()
        {
            string id = UserIDManager.CreateID();
            // Changing only the last character, or dropping the last four, must make VerifyID
            // reject the ID.
            Assert.Equal(36, id.Length);
            Assert.True(UserIDManager.VerifyID(id));
            Assert.False(UserIDManager.VerifyID(id.Substring(0, 35) + (id[35] == '0' ? '1' : '0')));
            Assert.False(UserIDManager.VerifyID(id.Substring(0, 32)));

            Host.OnUiThread(() =>
            {
                // Show rather than ShowDialog, so the test keeps control and can click the buttons
                // itself.
                NewUID dialog = new NewUID("not an ID");
                dialog.Show();
                TextBox box = dialog.Controls.OfType<TextBox>().Single();
                Button ok = (Button)dialog.AcceptButton;
                Assert.False(ok.Enabled);
                // The only button that is neither the accept nor the cancel button is New ID. Its
                // generated ID must pass VerifyID, which enables OK.
                dialog.Controls.OfType<Button>().Single(b => b != ok && b != dialog.CancelButton).PerformClick();
                Assert.True(UserIDManager.VerifyID(box.Text));
                Assert.True(ok.Enabled);
                ok.PerformClick();
                Assert.Equal(box.Text, dialog.newID);

                // Even with a valid ID, Cancel must leave newID empty.
                dialog = new NewUID(id);
                dialog.Show();
                ((Button)dialog.CancelButton).PerformClick();
                Assert.Equal("", dialog.newID);
            });
        }

        [Fact]
        public void LocalList_ShowsObrizo12DictionariesWhoseFilesExist()
        {
            string dir = Host.Begin(out _);
            // The content is 15 characters long, so Host.Dictionary records Size 15.
            ObrizoStandIn.Register("medical", Host.Dictionary(Path.Combine(dir, "medical.dic"), "xxxxx1031\nHaus\n", Date).Path);
            ObrizoStandIn.Register("legal", Host.Dictionary(Path.Combine(dir, "legal.voc"), "voc", Date).Path);
            // This one is registered but its file is never written, so the local list must leave
            // it out.
            ObrizoStandIn.Register("gone", Path.Combine(dir, "gone.dic"));
            Host.OnUiThread(() =>
            {
                ListView local = Host.Find<ListView>(Host.Open(), "listLocal");
                // The list's order is not part of the contract, so the names are sorted before
                // comparing.
                Assert.Equal(new[] { "legal", "medical" }, local.Items.Cast<ListViewItem>().Select(i => i.Text).OrderBy(n => n));
                ListViewItem legal = local.Items.Cast<ListViewItem>().Single(i => i.Text == "legal");
                // Columns come from ToListViewItem: name, size ("voc" is 3 characters) and the
                // write time as text.
                Assert.Equal(new[] { "legal", "3", Date.ToString() }, legal.SubItems.Cast<ListViewItem.ListViewSubItem>().Select(s => s.Text));
                Assert.Equal(Path.Combine(dir, "legal.voc"), legal.ToolTipText);
                Assert.Equal("VOC.png", legal.ImageKey);
                Assert.Equal("DIC.png", local.Items.Cast<ListViewItem>().Single(i => i.Text == "medical").ImageKey);

                // With any major version other than 12, the local list must stay empty even though
                // dictionaries are registered.
                Registry.SetValue(@"HKEY_LOCAL_MACHINE\SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall\Obrizo", "VersionMajor", 11);
                Assert.Empty(Host.Find<ListView>(Host.Open(), "listLocal").Items);
            });
        }

        [Fact]
        public void CloudList_GathersEveryPageOfMoreThan1000Keys()
        {
            string dir = Host.Begin(out string id);
            OBRIZODictionary file = Host.Dictionary(Path.Combine(dir, "d.dic"), "x", Date);
            // OBRIZODictionary is a struct. Each call renames the captured copy and returns a
            // copy, giving 1001 entries that share one file under different names.
            OBRIZODictionary[] many = Enumerable.Range(0, 1001).Select(n => { file.Name = "d" + n; return file; }).ToArray();
            Host.Upload(id, many);
            Host.OnUiThread(() =>
            {
                ListView cloud = Host.Find<ListView>(Host.Open(), "listCloud");
                // S3 lists at most 1000 keys per page, so 1001 distinct names prove the program
                // follows the continuation to the second page.
                Assert.Equal(1001, cloud.Items.Cast<ListViewItem>().Select(i => i.Text).Distinct().Count());
            });
        }

        [Fact]
        public void Upload_SendsTheSelectionWithItsDateAndReadsTheListsAgain()
        {
            string dir = Host.Begin(out _);
            ObrizoStandIn.Register("medical", Host.Dictionary(Path.Combine(dir, "medical.dic"), "xxxxx1031\nHaus\n", Date).Path);
            ObrizoStandIn.Register("legal", Host.Dictionary(Path.Combine(dir, "legal.voc"), "voc", Date).Path);
            Host.OnUiThread(() =>
            {
                MainForm form = Host.Open();
                ListView local = Host.Find<ListView>(form, "listLocal");
                // Only medical is selected, so legal must not reach the cloud.
                local.Items.Cast<ListViewItem>().Single(i => i.Text == "medical").Selected = true;
                Host.Find<Button>(form, "buttonUpload").PerformClick();
                Host.WaitForListing(form);

                ListViewItem cloud = Host.Find<ListView>(form, "listCloud").Items.Cast<ListViewItem>().Single();
                // The size, 15, and the date must come through unchanged. The tooltip shows the
                // key within the ID's folder, without the ID prefix.
                Assert.Equal(new[] { "medical", "15", Date.ToString() }, cloud.SubItems.Cast<ListViewItem.ListViewSubItem>().Select(s => s.Text));
                Assert.Equal("medical.dic", cloud.ToolTipText);
                // Uploading leaves both local dictionaries registered.
                Assert.Equal(2, local.Items.Count);
            });
        }

        [Fact]
        public void Download_ConnectsANewDictionaryWithItsLanguageAndDate()
        {
            string dir = Host.Begin(out string id);
            byte[] voc = new byte[1024];
            // Only these two bytes are set, so the rest of the .voc file is zero.
            voc[0x1F2] = 0x0C; voc[0x1F3] = 0x04; // 1036, a language OBRIZO doesn't know here
            File.WriteAllBytes(Path.Combine(dir, "legal.voc"), voc);
            File.SetLastWriteTime(Path.Combine(dir, "legal.voc"), Date);
            OBRIZODictionary legal = new OBRIZODictionary { Name = "legal", Path = Path.Combine(dir, "legal.voc"), Modified = Date, Size = 1024 };
            OBRIZODictionary medical = Host.Dictionary(Path.Combine(dir, "medical.dic"), "xxxxx1031\nHaus\n", Date);
            Host.Upload(id, medical, legal);
            string startup = Path.Combine(dir, "startup");
            Directory.CreateDirectory(startup);
            // Installing again points the startup dir at the new folder, which is where the Engine
            // value of a downloaded dictionary comes from.
            ObrizoStandIn.Install(startup);
            Host.OnUiThread(() =>
            {
                MainForm form = Host.Open();
                foreach (ListViewItem item in Host.Find<ListView>(form, "listCloud").Items)
                    item.Selected = true;
                Host.Find<Button>(form, "buttonDownload").PerformClick();
                Host.WaitForListing(form);
                Assert.Equal(2, Host.Find<ListView>(form, "listLocal").Items.Count);
            });

            RegistryKey connected = Registry.LocalMachine.OpenSubKey(UserDictionaries + "medical");
            Assert.Equal(1, connected.GetValue("Active"));
            // Engine is the startup dir joined with insp32ml.dll, and LID takes the 1031 found in
            // the .dic content.
            Assert.Equal(startup + "\\insp32ml.dll", connected.GetValue("Engine"));
            Assert.Equal(1031, connected.GetValue("LID"));
            string path = (string)connected.GetValue("Dictionary");
            Assert.Equal("xxxxx1031\nHaus\n", File.ReadAllText(path));
            Assert.Equal(Date, File.GetLastWriteTime(path));
            // legal's language is not among the language subkeys Install creates, so no LID is
            // written for it.
            Assert.Null(Registry.LocalMachine.OpenSubKey(UserDictionaries + "legal").GetValue("LID"));
            // The download must not leave a copy of the file in the temp folder.
            Assert.False(File.Exists(Path.Combine(Path.GetTempPath(), "medical.dic")));
        }

        [Fact]
        public void Download_FromTheMenuReplacesAnOlderLocalDictionaryOfTheSameName()
        {
            string dir = Host.Begin(out string id);
            OBRIZODictionary newer = Host.Dictionary(Path.Combine(dir, "medical.dic"), "newer", Date);
            Host.Upload(id, newer);
            // Registered under the same name as the cloud copy, but one day older.
            string local = Host.Dictionary(Path.Combine(dir, "local.dic"), "older", Date.AddDays(-1)).Path;
            ObrizoStandIn.Register("medical", local);
            Host.OnUiThread(() =>
            {
                MainForm form = Host.Open();
                Host.Find<ListView>(form, "listCloud").Items[0].Selected = true;
                // The context menu item takes the same path as the Download button.
                form.ContextMenuStrip.Items["downloadDictionaryToolStripMenuItem"].PerformClick();
                Host.WaitForListing(form);
            });
            // The registered file is overwritten in place and takes the cloud copy's write time.
            // No second registry entry is created.
            Assert.Equal("newer", File.ReadAllText(local));
            Assert.Equal(Date, File.GetLastWriteTime(local));
            Assert.Equal(new[] { "medical" }, Registry.LocalMachine.OpenSubKey(UserDictionaries).GetSubKeyNames());
        }

        [Fact]
        public void Delete_RemovesTheSelectionFromTheCloudAndOpensOnlyWithOne()
        {
            string dir = Host.Begin(out string id);
            OBRIZODictionary medical = Host.Dictionary(Path.Combine(dir, "medical.dic"), "m", Date);
            OBRIZODictionary legal = Host.Dictionary(Path.Combine(dir, "legal.voc"), "l", Date);
            // A name with no extension also has to upload, list and delete.
            OBRIZODictionary plain = Host.Dictionary(Path.Combine(dir, "plain"), "p", Date);
            Host.Upload(id, medical, legal, plain);
            Host.OnUiThread(() =>
            {
                MainForm form = Host.Open();
                ListView cloud = Host.Find<ListView>(form, "listCloud");
                form.ContextMenuStrip.Show(cloud, 5, 5);
                // With nothing selected in the cloud list, the context menu refuses to open.
                Assert.False(form.ContextMenuStrip.Visible);

                foreach (ListViewItem item in cloud.Items.Cast<ListViewItem>().Where(i => i.Text != "medical"))
                    item.Selected = true;
                form.ContextMenuStrip.Show(cloud, 5, 5);
                Assert.True(form.ContextMenuStrip.Visible);
                // The two selected dictionaries are deleted. The list is read again, and the cloud
                // itself is checked afterwards through Amazoner.
                form.ContextMenuStrip.Items["deleteDictionaryToolStripMenuItem"].PerformClick();
                Host.WaitForListing(form);
                Assert.Equal("medical", cloud.Items.Cast<ListViewItem>().Single().Text);
            });
            Assert.Equal("medical", Host.CloudList(id).Single().Name);
        }

        [Fact]
        public void Proxy_FromProxyXmlCarriesAllS3Traffic()
        {
            string dir = Host.Begin(out string id);
            string endpoint = Environment.GetEnvironmentVariable("AWS_ENDPOINT_URL_S3");
            int port = new Uri(endpoint).Port;
            // A proxy on this machine that keeps the request lines it is sent and passes them on to
            // s3rver. Loopback addresses never go through a proxy, so S3 is named by a host that
            // only this proxy knows, and s3rver is handed the name it answers to.
            TcpListener proxy = new TcpListener(IPAddress.Loopback, 0);
            proxy.Start();
            ConcurrentQueue<string> requests = new ConcurrentQueue<string>();
            Task.Run(async () =>
            {
                while (true)
                {
                    TcpClient client = await proxy.AcceptTcpClientAsync();
                    // Each connection accepted from the program gets its own connection to the
                    // local S3 server.
                    TcpClient server = new TcpClient("127.0.0.1", port);
                    // Responses go back to the program unchanged. Only the client-to-server
                    // direction is inspected.
                    _ = server.GetStream().CopyToAsync(client.GetStream());
                    _ = Task.Run(async () =>
                    {
                        byte[] buffer = new byte[65536];
                        int read;
                        while ((read = await client.GetStream().ReadAsync(buffer, 0, buffer.Length)) > 0)
                        {
                            string chunk = Encoding.ASCII.GetString(buffer, 0, read);
                            // The first line of each chunk read is recorded. It holds the request
                            // line when a chunk starts a request.
                            requests.Enqueue(chunk.Split('\r')[0]);
                            // The program addresses the unresolvable s3.invalid host. Before
                            // forwarding, it is renamed to the S3 host name the local server
                            // answers to.
                            byte[] sent = Encoding.ASCII.GetBytes(chunk.Replace(".s3.invalid", ".s3.amazonaws.com"));
                            await server.GetStream().WriteAsync(sent, 0, sent.Length);
                        }
                    });
                }
            });
            string xml = Path.Combine(Host.ExeFolder, "proxy.xml");
            // proxy.xml beside the exe names the listener's address and port. Its port is taken
            // from the endpoint bound to port 0.
            File.WriteAllText(xml, "<proxy><url>127.0.0.1</url><port>" + ((IPEndPoint)proxy.LocalEndpoint).Port + "</port></proxy>");
            Environment.SetEnvironmentVariable("AWS_ENDPOINT_URL_S3", "http://s3.invalid:" + port);
            try
            {
                OBRIZODictionary medical = Host.Dictionary(Path.Combine(dir, "medical.dic"), "m", Date);
                Host.Upload(id, medical);
                Assert.Equal("medical", Host.CloudList(id).Single().Name);
            }
            finally
            {
                // The endpoint is restored and proxy.xml removed even on failure, so later tests
                // reach S3 directly again.
                Environment.SetEnvironmentVariable("AWS_ENDPOINT_URL_S3", endpoint);
                File.Delete(xml);
                proxy.Stop();
            }
            // Requests sent through an HTTP proxy carry the absolute URI in the request line. Here
            // the bucket is part of the host name.
            string absolute = "http://" + MainForm.OBRIZO_USER_DICTIONARIES_BUCKET + ".s3.invalid:" + port + "/";
            // The upload must be a PUT to the ID's folder and the listing a GET on the bucket root
            // with a query string, both through the proxy.
            Assert.Contains(requests, r => r.StartsWith("PUT " + absolute + id + "/medical.dic"));
            Assert.Contains(requests, r => r.StartsWith("GET " + absolute + "?"));
        }

        [Fact]
        public void Layout_HalvesTheWindowAndEnablesButtonsWithASelection()
        {
            string dir = Host.Begin(out _);
            ObrizoStandIn.Register("medical", Host.Dictionary(Path.Combine(dir, "medical.dic"), "m", Date).Path);
            Host.OnUiThread(() =>
            {
                MainForm form = Host.Open();
                ListView local = Host.Find<ListView>(form, "listLocal");
                Button upload = Host.Find<Button>(form, "buttonUpload");
                // Upload stays disabled until a local dictionary is selected. Download stays
                // disabled while nothing in the cloud list is selected.
                Assert.False(upload.Enabled);
                local.Items[0].Selected = true;
                Assert.True(upload.Enabled);
                Assert.False(Host.Find<Button>(form, "buttonDownload").Enabled);

                form.Width = 1000;
                ListView cloud = Host.Find<ListView>(form, "listCloud");
                // At width 1000 both lists are 476 wide, the cloud list and its label start at
                // 496, and the cloud list's first column is 310 wide.
                Assert.Equal(new[] { 476, 476, 496, 496, 310 }, new[] { local.Width, cloud.Width, cloud.Left, Host.Find<Label>(form, "label2").Left, cloud.Columns[0].Width });
            });
        }
    }
}
