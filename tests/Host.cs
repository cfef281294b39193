using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using CloudDictionaries;
using Microsoft.Win32;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace CloudDictionaries.Tests
{
    /// <summary>
    /// What the program runs on here: s3rver from stubs/, a fresh Mono registry with the OBRIZO
    /// stand-in in it, and this folder as the program's own (its StartupPath).
    /// </summary>
    public class Host : IDisposable
    {
        public static readonly string Root = Path.Combine(Path.GetTempPath(), "clouddictionaries-" + Guid.NewGuid().ToString("N"));
        public static readonly string ExeFolder = AppDomain.CurrentDomain.BaseDirectory;
        private readonly Process s3rver;

        // Application.StartupPath is the folder of the process's first argument: under the test
        // host that is the SDK's folder, so it is pointed at the program's exe beside the tests.
        [DllImport("__Internal")]
        private static extern int mono_runtime_set_main_args(int argc, string[] argv);

        public Host()
        {
            Directory.CreateDirectory(Root);
            Environment.SetEnvironmentVariable("MONO_REGISTRY_PATH", Path.Combine(Root, "registry"));
            mono_runtime_set_main_args(1, new[] { Path.Combine(ExeFolder, "CloudDictionaries.exe") });
            string stubs = ExeFolder;
            while (!Directory.Exists(Path.Combine(stubs, "stubs")))
                stubs = Path.GetDirectoryName(stubs.TrimEnd('/'));
            s3rver = Process.Start(new ProcessStartInfo("node", "s3.js 0 " + Path.Combine(Root, "s3"))
            {
                WorkingDirectory = Path.Combine(stubs, "stubs"),
                UseShellExecute = false,
                RedirectStandardOutput = true
            });
            string port = s3rver.StandardOutput.ReadLine().Split(' ').Last();
            Environment.SetEnvironmentVariable("AWS_ENDPOINT_URL_S3", "http://127.0.0.1:" + port);
            StartUiThread();
        }

        public void Dispose()
        {
            s3rver.Kill();
            Directory.Delete(Root, true);
        }

        /// <summary>
        /// A fresh OBRIZO 12.0 with no dictionaries, whose startup dir is returned, and a new cloud ID.
        /// </summary>
        public static string Begin(out string cloudID)
        {
            string dir = Path.Combine(Root, Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            Registry.LocalMachine.DeleteSubKeyTree(@"SOFTWARE\Informatic", false);
            ObrizoStandIn.Install(dir);
            cloudID = UserIDManager.CreateID();
            Registry.SetValue(@"HKEY_LOCAL_MACHINE\SOFTWARE\Renrilix\User\Obrizo", "CloudID", cloudID);
            return dir;
        }

        public static OBRIZODictionary Dictionary(string path, string content, DateTime modified)
        {
            File.WriteAllText(path, content);
            File.SetLastWriteTime(path, modified);
            return new OBRIZODictionary { Name = Path.GetFileNameWithoutExtension(path), Path = path, Modified = modified, Size = content.Length };
        }

        /// <summary>
        /// Puts dictionaries into the cloud folder of an ID, as the program uploads them.
        /// </summary>
        public static void Upload(string cloudID, params OBRIZODictionary[] files)
        {
            new Amazoner().UploadFiles(MainForm.OBRIZO_USER_DICTIONARIES_BUCKET, "", "", cloudID, files, null);
        }

        public static OBRIZODictionary[] CloudList(string cloudID)
        {
            return new Amazoner().GetFilesList("", "", MainForm.OBRIZO_USER_DICTIONARIES_BUCKET, cloudID + "/");
        }

        /// <summary>
        /// Runs a test's forms on the one thread that serves as the program's UI thread: Mono's
        /// WindowsFormsSynchronizationContext posts to the thread that first made one.
        /// </summary>
        public static void OnUiThread(Action action)
        {
            Exception error = null;
            using (ManualResetEventSlim finished = new ManualResetEventSlim())
            {
                work.Add(() =>
                {
                    try { action(); }
                    catch (Exception e) { error = e; }
                    foreach (Form form in Application.OpenForms.Cast<Form>().ToList())
                        form.Dispose();
                    finished.Set();
                });
                finished.Wait();
            }
            if (error != null)
                ExceptionDispatchInfo.Capture(error).Throw();
        }

        private static readonly BlockingCollection<Action> work = new BlockingCollection<Action>();

        private static void StartUiThread()
        {
            Thread thread = new Thread(() =>
            {
                SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext());
                foreach (Action action in work.GetConsumingEnumerable())
                    action();
            }) { IsBackground = true };
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
        }

        public static MainForm Open()
        {
            MainForm form = new MainForm();
            bool shown = false;
            form.Shown += (sender, e) => shown = true;
            form.Show();
            WaitFor(() => shown);
            WaitForListing(form);
            return form;
        }

        /// <summary>
        /// Until the lists are read again: the form enabled, its progress form closed.
        /// </summary>
        public static void WaitForListing(Form form)
        {
            WaitFor(() => form.Enabled && form.OwnedForms.Length == 0);
        }

        public static void WaitFor(Func<bool> done)
        {
            Stopwatch watch = Stopwatch.StartNew();
            while (!done())
            {
                if (watch.Elapsed > TimeSpan.FromMinutes(1))
                    throw new TimeoutException();
                Application.DoEvents();
                Thread.Sleep(10);
            }
        }

        public static T Find<T>(Control form, string name) where T : Control
        {
            return (T)form.Controls[name];
        }
    }
}
