/*
 * Checks two windows: the About box's labels and picture, and the results window opened from the
 * main form after two downloads. In the results window the test selects grid rows, presses Open,
 * accepts a prompt and clears the history. It then confirms that a file was really launched by
 * polling for a marker file that the file creates.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using CyriTro.main;
using Xunit;

namespace CyriTro.Tests
{
    public class FormTests
    {
        [Fact]
        public void AboutShowsNameVersionBuildDateCopyrightAndPicture()
        {
            using (About about = new About())
            {
                Assert.Equal("CyriTroloader2", TestSite.Get<Label>(about, "ApplicationNameLabel").Text);
                Assert.StartsWith("Version 2.0.", TestSite.Get<Label>(about, "VersionLabel").Text);
                // The build date label is parsed as [yyyy/MM/dd] and must fall within two days
                // before now, so a build older than that fails.
                DateTime built = DateTime.ParseExact(TestSite.Get<Label>(about, "BuildDateLabel").Text, "[yyyy/MM/dd]", null);
                Assert.InRange((DateTime.Now - built).TotalDays, 0, 2);
                Assert.StartsWith("Copyright", TestSite.Get<Label>(about, "CopyrightLabel").Text);
                Assert.NotNull(TestSite.Get<PictureBox>(about, "pictureBox1").Image);
            }
        }

        [Fact]
        public void TheResultsWindowListsEachPageAndClearsTheHistory()
        {
            using (TestSite site = new TestSite())
            {
                site.UseSettings();
                site.PutPage("one.html", "One", "<img src=\"a.png\"><a href=\"run.zip\">r</a><img src=\"gone.png\">");
                site.PutPage("two.html", "Two", "");
                site.Put("a.png", TestSite.Png(5, 5));
                // Under Mono the shell runs an executable file, so opening this one leaves a mark.
                string mark = Path.Combine(site.Root, "opened");
                // run.zip is a shell script that creates the mark file. The chmod below expects it
                // to have been saved in the One folder.
                site.Put("run.zip", Encoding.ASCII.GetBytes("#!/bin/sh\ntouch " + mark + "\n"));
                using (MainForm form = site.Download("one.html"))
                {
                    // The downloaded copy must be executable for the shell to run it when it is
                    // opened.
                    Process.Start("chmod", "+x " + Path.Combine(site.Out, "One", "run.zip")).WaitForExit();
                    TestSite.Get<TextBox>(form, "URLTextBox").Text = site.BaseUrl + "two.html";
                    TestSite.Get<Button>(form, "DownloadButton").PerformClick();

                    string[] names = null;
                    int rows = 0;
                    // The handler works inside the results window. It reads the page names, picks
                    // the first page, and selects rows 4 and 3 of its grid before pressing Open.
                    TestSite.Answer(results =>
                    {
                        ListBox list = TestSite.Get<ListBox>(results, "DownloadedListBox");
                        names = list.Items.Cast<string>().ToArray();
                        list.SelectedIndex = 0;
                        DataGridView grid = TestSite.Get<DataGridView>(results, "ResultGridView");
                        rows = grid.Rows.Count;
                        grid.ClearSelection();
                        grid.Rows[4].Selected = true; // run.zip
                        grid.Rows[3].Selected = true; // gone.png (404)
                        TestSite.Get<Button>(results, "OpenButton").PerformClick();
                        // This answer clicks the first button of the next box. It is registered
                        // before Clear so that the confirmation is accepted and the history is
                        // emptied.
                        TestSite.Answer(box => box.Controls.OfType<Button>().First().PerformClick()); // はい
                        TestSite.Get<Button>(results, "ClearButton").PerformClick();
                    });
                    TestSite.Get<Button>(form, "ResultButton").PerformClick();

                    Assert.Equal(new[] { "One", "Two" }, names);
                    Assert.Equal(5, rows);
                    // Opening does not finish before the click returns, so the test waits up to 50
                    // × 100 ms = 5 s for the mark before asserting.
                    for (int i = 0; i < 50 && !File.Exists(mark); i++)
                    {
                        Thread.Sleep(100);
                    }
                    Assert.True(File.Exists(mark));
                    Assert.Empty(TestSite.History(form));
                }
            }
        }
    }
}
