/*
 * Runs the downloader end to end against a local TestSite. Each test writes a settings file,
 * serves pages and files over HTTP and clicks the main window's download button. It then checks
 * the saved files, the result history, the log files or the Settings object. UseSettings runs
 * first in each test, before any form or Settings call, so that the program reads that test's
 * file.
 */
using System.IO;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using CyriTro.main;
using CyriTro.main.result;
using CyriTro.main.settings;
using Xunit;

namespace CyriTro.Tests
{
    public class SlipTests
    {
        [Fact]
        public void ALinkedFileThatIsNoImageIsSaved()
        {
            using (TestSite site = new TestSite())
            {
                site.UseSettings();
                site.PutPage("p.html", "P", "<a href=\"data.zip\">zip</a>");
                site.Put("data.zip", new byte[3000]);
                using (MainForm form = site.Download("p.html"))
                {
                    // The test expects the page title "P" as the folder name under Out. All 3000
                    // bytes must arrive, since the template's .zip ending lets a/href links be
                    // saved.
                    Assert.Equal(3000, new FileInfo(Path.Combine(site.Out, "P", "data.zip")).Length);
                    Assert.Equal(ResultList.STATUS.DONE, ((ResultList)TestSite.History(form)[0]).getStatus());
                }
            }
        }

        [Fact]
        public void ResultsKeepTheAbsoluteAddressSoTheResultsWindowFetchesAgain()
        {
            using (TestSite site = new TestSite())
            {
                site.UseSettings();
                site.PutPage("p.html", "P", "<img src=\"img/a.png\"><img src=\"gone.png\">");
                site.Put("img/a.png", TestSite.Png(8, 8));
                using (MainForm form = site.Download("p.html"))
                {
                    ResultList list = (ResultList)TestSite.History(form)[0];
                    Result saved = (Result)list[0];
                    // Both results are expected to hold the absolute URL rather than the relative
                    // src, including the missing file that the server answers with 404.
                    Assert.Equal(site.BaseUrl + "img/a.png", saved.getURI());
                    Assert.Equal(site.BaseUrl + "gone.png", ((Result)list[1]).getURI());
                    Assert.Equal(404, ((Result)list[1]).getResultCode());

                    // Deleting the saved file shows that the download started from ResultForm
                    // fetches the file again from its stored URL.
                    File.Delete(saved.getFilepath());
                    using (ResultForm results = new ResultForm(TestSite.History(form)))
                    {
                        results.Show();
                        DataGridView grid = TestSite.Get<DataGridView>(results, "ResultGridView");
                        grid.ClearSelection();
                        // Only the third grid row is selected before the click, and the test
                        // expects this to bring back the deleted image with code NOERR.
                        grid.Rows[2].Selected = true;
                        TestSite.Get<Button>(results, "DownloadButton").PerformClick();
                    }
                    Assert.True(File.Exists(saved.getFilepath()));
                    Assert.Equal(Result.NOERR, saved.getResultCode());
                }
            }
        }

        [Fact]
        public void EachPageLogLiesInThePageFolderAndTheApplicationLogBesideTheExe()
        {
            using (TestSite site = new TestSite())
            {
                site.UseSettings();
                site.PutPage("p.html", "P", "");
                site.Download("p.html").Close();
                Assert.Contains("HTML 保存", File.ReadAllText(Path.Combine(site.Out, "P", "P.log")));
                // The application log is the executable path with a case-insensitive .exe ending
                // swapped for .log, e.g. C:\run\host.EXE becomes C:\run\host.log.
                string appLog = Regex.Replace(Application.ExecutablePath, @"^(.+)\.[eE][xX][eE]$", "$1.log");
                Assert.Contains("ページ保存 完了 " + site.Out, File.ReadAllText(appLog));
            }
        }

        [Fact]
        public void TheSettingsFileIsNeverTheExe()
        {
            using (TestSite site = new TestSite())
            {
                Settings settings = Settings.get(site.UseSettings());
                // getXmlFilepath is private, so it is invoked through reflection on the instance
                // built from the test's settings file.
                string path = (string)typeof(Settings).GetMethod("getXmlFilepath", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(settings, null);
                Assert.NotEqual(Application.ExecutablePath, path);
            }
        }

        [Fact]
        public void SetTemplateOverwritesTheEntryOfTheSameName()
        {
            using (TestSite site = new TestSite())
            {
                Settings settings = Settings.get(site.UseSettings());
                // The written file already holds a template named test, so storing one under that
                // name must replace it: the count stays 1 and the empty URI becomes the new one.
                SiteTemplate template = settings.create("test");
                template.setURI("http://example.test/");
                settings.setTemplate(template);
                Assert.Equal(1, settings.countTemplate());
                Assert.Equal("http://example.test/", settings.getTemplate("test").getURI());
            }
        }
    }
}
