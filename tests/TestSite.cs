/*
 * Provides the fixture the tests share: a unique temporary folder whose site subfolder is served
 * over HTTP on a free loopback port by a background thread, and a settings file that sends the
 * program's output into the folder's out subfolder. Tests call Put or PutPage to add content,
 * UseSettings to install the settings and Download to run the main window. They then inspect the
 * outcome through History, Get and Field, which reach private fields and nested controls by name.
 * Dispose closes the listener, which ends the serving thread, and deletes the folder. Parallel
 * test runs are disabled for the assembly, so tests never overlap while UseSettings replaces the
 * static Settings instance field.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using CyriTro.main;
using CyriTro.main.settings;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace CyriTro.Tests
{
    /// <summary>
    /// A site served on 127.0.0.1 from a temporary folder, a settings file whose default template
    /// saves into that folder's "out", and helpers that drive the program's forms.
    /// </summary>
    internal sealed class TestSite : IDisposable
    {
        /// <summary>
        /// A GUID in N format (32 hex digits, no hyphens) gives every site its own folder under the
        /// temp path.
        /// </summary>
        public readonly string Root = Path.Combine(Path.GetTempPath(), "cyritro-" + Guid.NewGuid().ToString("N"));
        public readonly string BaseUrl;
        private readonly HttpListener listener = new HttpListener();

        public TestSite()
        {
            Directory.CreateDirectory(Path.Combine(Root, "site"));
            // Binding to port 0 lets the system pick a free port. The probe is stopped at once so
            // that HttpListener can take that port, and the prefix ends in a slash as HttpListener
            // prefixes require.
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            BaseUrl = "http://127.0.0.1:" + port + "/";
            listener.Prefixes.Add(BaseUrl);
            listener.Start();
            // A background thread cannot keep the test process alive after the tests end.
            new Thread(serve) { IsBackground = true }.Start();
        }

        public string Out
        {
            get { return Path.Combine(Root, "out"); }
        }

        private void serve()
        {
            // Closing the listener in Dispose makes GetContext throw, which returns from this loop
            // and ends the thread.
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = listener.GetContext();
                }
                catch (Exception)
                {
                    return;
                }
                // The request path maps onto the site folder after its leading slash is dropped
                // and it is unescaped: /img/a.png becomes Root\site\img\a.png.
                string path = Path.Combine(Root, "site", Uri.UnescapeDataString(context.Request.Url.AbsolutePath.TrimStart('/')));
                if (File.Exists(path))
                {
                    byte[] data = File.ReadAllBytes(path);
                    // The Content-Length header is set before any body bytes are written.
                    context.Response.ContentLength64 = data.Length;
                    context.Response.OutputStream.Write(data, 0, data.Length);
                }
                else
                {
                    // A missing file gets a 404 with an empty body, which the tests expect for
                    // gone.png.
                    context.Response.StatusCode = 404;
                }
                context.Response.Close();
            }
        }

        public void Put(string path, byte[] data)
        {
            string full = Path.Combine(Root, "site", path);
            // Parent folders are created first so that nested paths such as img/a.png can be
            // written.
            Directory.CreateDirectory(Path.GetDirectoryName(full));
            File.WriteAllBytes(full, data);
        }

        public void PutPage(string path, string title, string body)
        {
            Put(path, Encoding.UTF8.GetBytes("<html><head><meta charset=\"UTF-8\"><title>" + title + "</title></head><body>" + body + "</body></html>"));
        }

        public static byte[] Png(int width, int height)
        {
            using (Bitmap bitmap = new Bitmap(width, height))
            using (MemoryStream stream = new MemoryStream())
            {
                // A new Bitmap of the given size is encoded as PNG into memory, giving real image
                // bytes for the server to return.
                bitmap.Save(stream, ImageFormat.Png);
                return stream.ToArray();
            }
        }

        /// <summary>
        /// Writes a settings file with the given general groups and one default template (saving
        /// .png and .zip links of img/src and a/href into Out), and makes it the program's settings.
        /// </summary>
        public string UseSettings(string general = "", string template = "")
        {
            string path = Path.Combine(Root, "settings.xml");
            // general goes before the Template element and template after the default test entry,
            // so callers can add settings groups and extra templates while the default stays as
            // written.
            File.WriteAllText(path,
                "<?xml version=\"1.0\" encoding=\"UTF-8\"?><CyriTroloader2>" + general +
                "<Template><test><Default>True</Default><URI></URI>" +
                "<Tag AttributeName=\"src\">img</Tag><Tag AttributeName=\"href\">a</Tag>" +
                "<SaveEnd>.png</SaveEnd><SaveEnd>.zip</SaveEnd><Directory>" + Out + "</Directory>" +
                "<Encoding>自動判定</Encoding><MinSize>0</MinSize></test>" + template +
                "</Template></CyriTroloader2>", Encoding.UTF8);
            // The private static instance field of Settings is overwritten through reflection with
            // the object that Settings.get builds from this file, replacing whatever a previous
            // test left there.
            typeof(Settings).GetField("instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, Settings.get(path));
            return path;
        }

        /// <summary>
        /// Opens the main window and downloads one page of this site as its ダウンロード button does.
        /// </summary>
        public MainForm Download(string path)
        {
            MainForm form = new MainForm();
            // The form is shown first because Button.PerformClick raises Click only on a control
            // that can be selected, which needs it to be visible.
            form.Show();
            Get<TextBox>(form, "URLTextBox").Text = BaseUrl + path;
            Get<Button>(form, "DownloadButton").PerformClick();
            return form;
        }

        public static ArrayList History(MainForm form)
        {
            // Returns the main form's private resultListArray. The tests cast its items to
            // ResultList and read index 0 after a single download.
            return (ArrayList)Field(form, "resultListArray");
        }

        /// <summary>
        /// Answers the next window that the program opens (a dialog or a message box) while the
        /// caller's own modal loop runs.
        /// </summary>
        public static void Answer(Action<Form> answer)
        {
            // The windows already open are recorded so that only one appearing later becomes the
            // target.
            Form[] open = Application.OpenForms.Cast<Form>().ToArray();
            // A Windows Forms timer ticks on the UI thread, so this 50 ms polling works only while
            // a message loop, such as the caller's modal dialog, is running.
            System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 50 };
            timer.Tick += (sender, e) =>
            {
                Form dialog = Application.OpenForms.Cast<Form>().FirstOrDefault(form => form.Visible && !open.Contains(form));
                if (dialog != null)
                {
                    // The timer is disposed before answer runs so that later ticks cannot pick
                    // another window, even if answer opens its own modal loop.
                    timer.Dispose();
                    answer(dialog);
                }
            };
            timer.Start();
        }

        public static T Get<T>(Form form, string name) where T : Control
        {
            // Find searches all nested controls. Single throws when the name matches none or more
            // than one, so a renamed control fails the test at once.
            return (T)form.Controls.Find(name, true).Single();
        }

        public static object Field(object target, string name)
        {
            // Only non-public instance fields declared on the runtime type are found. For a
            // missing name GetField returns null, so GetValue throws.
            return target.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(target);
        }

        public void Dispose()
        {
            listener.Close();
            try
            {
                // Deleting the folder removes the site, the output and the settings file. An
                // IOException, such as one from a file still held open, is ignored so that cleanup
                // does not fail the test.
                Directory.Delete(Root, true);
            }
            catch (IOException)
            {
            }
        }
    }
}
