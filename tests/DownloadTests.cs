/*
 * Drives the main window against pages served by TestSite and checks what lands on disk, in the
 * result history and in the status label. Each test sets up its settings and puts pages and images
 * on the site, then presses the form's buttons. Any answer to a dialog is registered with
 * TestSite.Answer before the click that brings the dialog up. The cases are a single Shift_JIS
 * page, a title folder that already exists, bad input with failing pages, and a URL list under the
 * Skip and OverWrite folder rules.
 */
using System.IO;
using System.Text;
using System.Windows.Forms;
using CyriTro.main;
using CyriTro.main.result;
using Xunit;

namespace CyriTro.Tests
{
    public class DownloadTests
    {
        /// <summary>
        /// Creates and shows a main window for the caller to dispose, so each settings variant
        /// below gets a fresh form.
        /// </summary>
        private static MainForm Start()
        {
            MainForm form = new MainForm();
            form.Show();
            return form;
        }

        [Fact]
        public void DownloadsOnePageIntoTheFolderNamedByItsTitle()
        {
            using (TestSite site = new TestSite())
            {
                site.UseSettings();
                // The page is encoded as Shift_JIS, declares that charset in an upper-case META
                // tag and has an entity in its title. The asserts therefore check the decoding,
                // that &amp; becomes & in the folder and file names, and that the saved HTML keeps
                // the entity escaped.
                site.Put("page.html", Encoding.GetEncoding("Shift_JIS").GetBytes(
                    "<html><head><META HTTP-EQUIV=\"Content-Type\" CONTENT=\"text/html; charset=Shift_JIS\"><title>ページ &amp; 一</title></head>" +
                    "<body><IMG SRC=\"img/a.png\"><a href=\"b.png\">b</a><a href=\"other.html\">o</a></body></html>"));
                // The two images are reached by different routes, an IMG SRC under a subfolder and
                // an a href to a .png, while the third link, other.html, must not be saved.
                site.Put("img/a.png", TestSite.Png(40, 30));
                site.Put("b.png", TestSite.Png(20, 20));
                using (MainForm form = site.Download("page.html"))
                {
                    // The folder is named by the decoded title, so it is site.Out joined with "ページ
                    // & 一".
                    string dir = Path.Combine(site.Out, "ページ & 一");
                    Assert.True(File.Exists(Path.Combine(dir, "a.png")));
                    Assert.True(File.Exists(Path.Combine(dir, "b.png")));
                    Assert.False(File.Exists(Path.Combine(dir, "other.html")));
                    Assert.Contains("<title>ページ &amp; 一</title>", File.ReadAllText(Path.Combine(dir, "ページ & 一.html"), Encoding.GetEncoding("Shift_JIS")));
                    Assert.Contains("URL=" + site.BaseUrl + "page.html", File.ReadAllText(Path.Combine(dir, "ページ & 一.URL")));
                    // The shortcut is read as raw ASCII bytes, so the test fails if it does not
                    // open with the section header followed by a bare \n.
                    Assert.StartsWith("[InternetShortcut]\n", Encoding.ASCII.GetString(File.ReadAllBytes(Path.Combine(dir, "ページ & 一.URL"))));

                    // A single page yields exactly one history entry, which must be finished and
                    // named by the decoded title.
                    ResultList list = (ResultList)Assert.Single(TestSite.History(form));
                    Assert.Equal(ResultList.STATUS.DONE, list.getStatus());
                    Assert.Equal(2, list.Count);
                    Assert.NotNull(list.getHTMLResult());
                    Assert.NotNull(list.getSHORTCUTResult());
                    Assert.Equal("ページ & 一", list.getName());
                    // The status label ends with 完了 once the page is done.
                    Assert.EndsWith("完了", TestSite.Get<Label>(form, "StatusLabel").Text);
                }
            }
        }

        [Fact]
        public void AnExistingFolderAsksForAnotherNameOrCancels()
        {
            using (TestSite site = new TestSite())
            {
                site.UseSettings();
                site.PutPage("p.html", "P", "<img src=\"a.png\">");
                site.Put("a.png", TestSite.Png(5, 5));
                // Creating folder P in advance makes the title folder collide, which brings up the
                // naming dialog.
                Directory.CreateDirectory(Path.Combine(site.Out, "P"));
                using (MainForm form = new MainForm())
                {
                    form.Show();
                    TestSite.Get<TextBox>(form, "URLTextBox").Text = site.BaseUrl + "p.html";
                    // The first answer presses NGButton. The download is then cancelled, nothing
                    // enters the history and the status ends with the CANCELED name.
                    TestSite.Answer(dialog => TestSite.Get<Button>(dialog, "NGButton").PerformClick());
                    TestSite.Get<Button>(form, "DownloadButton").PerformClick();
                    Assert.Empty(TestSite.History(form));
                    Assert.EndsWith(ResultList.getStatusName(ResultList.STATUS.CANCELED), TestSite.Get<Label>(form, "StatusLabel").Text);

                    // The second attempt gives a different folder, Q, as a full path. The files go
                    // there and the existing P stays empty.
                    TestSite.Answer(dialog =>
                    {
                        TestSite.Get<TextBox>(dialog, "DirNameTextBox").Text = Path.Combine(site.Out, "Q");
                        TestSite.Get<Button>(dialog, "OKButton").PerformClick();
                    });
                    TestSite.Get<Button>(form, "DownloadButton").PerformClick();
                    Assert.True(File.Exists(Path.Combine(site.Out, "Q", "a.png")));
                    Assert.True(File.Exists(Path.Combine(site.Out, "Q", "P.html")));
                    Assert.Empty(Directory.GetFiles(Path.Combine(site.Out, "P")));
                }
            }
        }

        [Fact]
        public void MistakesEndInAMessageOrAnErrorStatus()
        {
            using (TestSite site = new TestSite())
            {
                site.UseSettings();
                // untitled.html has no title tag and unknown.html declares a charset name that is
                // not recognised. Both must end as page errors.
                site.Put("untitled.html", Encoding.UTF8.GetBytes("<html><body><img src=\"a.png\"></body></html>"));
                site.Put("unknown.html", Encoding.UTF8.GetBytes("<html><head><meta charset=\"x-none\"><title>U</title></head></html>"));
                using (MainForm form = new MainForm())
                {
                    form.Show();
                    string message = null;
                    // The URL box is left empty, so the single download shows a box whose Text is
                    // captured. That text must be ダウンロード.
                    TestSite.Answer(box => { message = box.Text; box.Close(); });
                    TestSite.Get<Button>(form, "DownloadButton").PerformClick();
                    Assert.Equal("ダウンロード", message);

                    // The list holds text that is not a URL, an address the site does not serve,
                    // and the untitled page. None reaches the history, and the status ends with
                    // the PAGEERROR name.
                    TestSite.Get<TextBox>(form, "URLListTextBox").Text = "not a url\n" + site.BaseUrl + "missing.html\n" + site.BaseUrl + "untitled.html";
                    TestSite.Get<Button>(form, "LumpDownloadButton").PerformClick();
                    Assert.Empty(TestSite.History(form));
                    Assert.EndsWith(ResultList.getStatusName(ResultList.STATUS.PAGEERROR), TestSite.Get<Label>(form, "StatusLabel").Text);

                    TestSite.Get<TextBox>(form, "URLListTextBox").Text = site.BaseUrl + "unknown.html";
                    TestSite.Get<Button>(form, "LumpDownloadButton").PerformClick();
                    Assert.EndsWith(ResultList.getStatusName(ResultList.STATUS.PAGEERROR), TestSite.Get<Label>(form, "StatusLabel").Text);
                    // No page succeeded, so the output folder was never created.
                    Assert.False(Directory.Exists(site.Out));
                }
            }
        }

        [Fact]
        public void DownloadsAListSkippingOrOverwritingAnExistingFolder()
        {
            using (TestSite site = new TestSite())
            {
                site.PutPage("one.html", "One", "<img src=\"a.png\">");
                site.PutPage("two.html", "Two", "<img src=\"a.png\">");
                site.Put("a.png", TestSite.Png(10, 10));
                Directory.CreateDirectory(Path.Combine(site.Out, "One"));
                // The blank line and the CRLF endings check that the list splits on line breaks
                // and skips empty entries.
                string urls = site.BaseUrl + "one.html\r\n\r\n" + site.BaseUrl + "two.html\r\n";

                // Skip leaves the existing One folder untouched and saves only Two, so the history
                // holds one entry.
                site.UseSettings("<Lump><IfDirExists>Skip</IfDirExists></Lump>");
                using (MainForm form = Start())
                {
                    TestSite.Get<TextBox>(form, "URLListTextBox").Text = urls;
                    TestSite.Get<Button>(form, "LumpDownloadButton").PerformClick();

                    Assert.Empty(Directory.GetFiles(Path.Combine(site.Out, "One")));
                    Assert.True(File.Exists(Path.Combine(site.Out, "Two", "a.png")));
                    ResultList list = (ResultList)Assert.Single(TestSite.History(form));
                    Assert.Equal("Two", list.getName());
                }

                // OverWrite writes into One even though it exists, and both pages are saved, which
                // gives two history entries.
                site.UseSettings("<Lump><IfDirExists>OverWrite</IfDirExists></Lump>");
                using (MainForm form = Start())
                {
                    TestSite.Get<TextBox>(form, "URLListTextBox").Text = urls;
                    TestSite.Get<Button>(form, "LumpDownloadButton").PerformClick();

                    Assert.True(File.Exists(Path.Combine(site.Out, "One", "a.png")));
                    Assert.True(File.Exists(Path.Combine(site.Out, "One", "One.html")));
                    Assert.Equal(2, TestSite.History(form).Count);
                }
            }
        }
    }
}
