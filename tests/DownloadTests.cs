using System.IO;
using System.Windows.Forms;
using CyriTro.main;
using CyriTro.main.result;
using Xunit;

namespace CyriTro.Tests
{
    public class DownloadTests
    {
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
                site.PutPage("page.html", "Page One", "<img src=\"img/a.png\"><a href=\"b.png\">b</a><a href=\"other.html\">o</a>");
                site.Put("img/a.png", TestSite.Png(40, 30));
                site.Put("b.png", TestSite.Png(20, 20));
                using (MainForm form = site.Download("page.html"))
                {
                    string dir = Path.Combine(site.Out, "Page One");
                    Assert.True(File.Exists(Path.Combine(dir, "a.png")));
                    Assert.True(File.Exists(Path.Combine(dir, "b.png")));
                    Assert.False(File.Exists(Path.Combine(dir, "other.html")));
                    Assert.Contains("<title>Page One</title>", File.ReadAllText(Path.Combine(dir, "Page One.html")));
                    Assert.Contains("URL=" + site.BaseUrl + "page.html", File.ReadAllText(Path.Combine(dir, "Page One.URL")));

                    ResultList list = (ResultList)Assert.Single(TestSite.History(form));
                    Assert.Equal(ResultList.STATUS.DONE, list.getStatus());
                    Assert.Equal(2, list.Count);
                    Assert.NotNull(list.getHTMLResult());
                    Assert.NotNull(list.getSHORTCUTResult());
                    Assert.Equal("Page One", list.getName());
                    Assert.EndsWith("完了", TestSite.Get<Label>(form, "StatusLabel").Text);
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
                string urls = site.BaseUrl + "one.html\r\n\r\n" + site.BaseUrl + "two.html\r\n";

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
