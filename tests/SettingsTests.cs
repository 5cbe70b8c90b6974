/*
 * Exercises settings from several sides: editing and saving in the settings window, reading the
 * saved XML back, choosing a template by URI prefix, change tracking on a SiteSetting, and loading
 * bad or missing values. The first test saves through the window, reloads with Settings.get(path)
 * and downloads with the saved template. It then clears the static Settings instance by reflection
 * so that MainForm loads again. The saved file is deleted in a finally block whatever the outcome.
 */
using System.IO;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using CyriTro.main;
using CyriTro.main.settings;
using Xunit;

namespace CyriTro.Tests
{
    public class SettingsTests
    {
        [Fact]
        public void TemplatesAndGeneralSettingsEditedInTheWindowAreSavedUsedAndReadAtTheNextStart()
        {
            // The saved path is the executable path with a trailing .exe in any case replaced by
            // .xml, for example app.EXE gives app.xml. A path without .exe is left unchanged.
            string saved = Regex.Replace(Application.ExecutablePath, @"^(.+)\.[eE][xX][eE]$", "$1.xml");
            using (TestSite site = new TestSite())
            {
                site.UseSettings();
                site.PutPage("two/p.html", "ignored", "<h1>Head</h1><img src=\"a.png\"><img src=\"x.png\">");
                site.Put("two/a.png", TestSite.Png(30, 30));
                site.Put("two/x.png", TestSite.Png(30, 30));
                try
                {
                    using (SettingForm form = new SettingForm())
                    {
                        form.Show();
                        string message = null;
                        // The first add uses a name with a space. Pressing OK raises a box whose
                        // Text is 設定, and only one template exists afterwards, so the name was
                        // refused.
                        TestSite.Answer(dialog =>
                        {
                            TestSite.Get<TextBox>(dialog, "NameTextBox").Text = "bad name";
                            TestSite.Get<TextBox>(dialog, "URITextBox").Text = site.BaseUrl;
                            TestSite.Answer(box => { message = box.Text; box.Close(); });
                            TestSite.Get<Button>(dialog, "OKButton").PerformClick();
                        });
                        TestSite.Get<Button>(form, "AddButton").PerformClick();
                        Assert.Equal("設定", message);
                        Assert.Equal(1, Settings.get().countTemplate());

                        TestSite.Answer(dialog =>
                        {
                            TestSite.Get<TextBox>(dialog, "NameTextBox").Text = "two";
                            // The URI uses TWO/ in upper case while the page lives under two/. The
                            // later download still uses this template, so matching ignores case
                            // here.
                            TestSite.Get<TextBox>(dialog, "URITextBox").Text = site.BaseUrl + "TWO/";
                            TestSite.Get<Button>(dialog, "OKButton").PerformClick();
                        });
                        TestSite.Get<Button>(form, "AddButton").PerformClick();
                        Assert.Equal("two", (string)TestSite.Get<ListBox>(form, "TemplateListBox").SelectedItem);

                        // Every field of the selected template and the general settings is set and
                        // then saved once. After the reload, the asserts read the same values
                        // back.
                        TestSite.Get<TextBox>(form, "DirTextBox").Text = site.Out + "2";
                        TestSite.Get<ComboBox>(form, "EncodingComboBox").SelectedItem = SiteSetting.ENCNAME_UTF_8;
                        TestSite.Get<TextBox>(form, "TitleTagTextBox").Text = "h1";
                        TestSite.Get<TextBox>(form, "MaxSizeTextBox").Text = "500";
                        TestSite.Get<TextBox>(form, "MinSizeTextBox").Text = "0";
                        TestSite.Get<DataGridView>(form, "TagAttrGridView").Rows.Add("img", "src");
                        TestSite.Get<DataGridView>(form, "SaveEndGridView").Rows.Add(".png");
                        TestSite.Get<DataGridView>(form, "IgnoreStartGridView").Rows.Add("x");
                        // A pixel limit of >= with 10 and 20, which reads back as >=[10,20].
                        TestSite.Get<DataGridView>(form, "PixGridView").Rows.Add(">=", "10", "20");
                        TestSite.Get<TextBox>(form, "UserAgentTextBox").Text = "agent/1";
                        TestSite.Get<ComboBox>(form, "LumpComboBox").SelectedItem = "OverWrite";
                        TestSite.Get<ComboBox>(form, "SaveFileComboBox").SelectedItem = "URL";
                        TestSite.Get<CheckBox>(form, "PageLogCheckBox").Checked = false;
                        TestSite.Get<TextBox>(form, "ResultMaxCountTextBox").Text = "7";
                        // A replace set that turns Head into Top. With h1 as the title tag, this
                        // renames the download folder.
                        TestSite.Get<DataGridView>(form, "ReplaceGridView").Rows.Add("Head", "Top");
                        TestSite.Get<Button>(form, "SaveButton").PerformClick();
                    }

                    // Loading by explicit path reads the file that SaveButton just wrote.
                    Settings settings = Settings.get(saved);
                    SiteTemplate two = settings.getTemplate("two");
                    Assert.Equal(site.BaseUrl + "TWO/", two.getURI());
                    Assert.Equal(site.Out + "2", two.getDir());
                    Assert.Equal("UTF-8", two.getEncoding());
                    Assert.Equal("h1", two.getTitleTag());
                    Assert.Equal(500, two.getMaxSize());
                    Assert.Equal(new[] { "img", "src" }, two.getTagAttr(0));
                    Assert.Equal(1, two.getTagCount());
                    Assert.Equal(new[] { ".png" }, two.getSaveStrEnd());
                    Assert.Equal(new[] { "x" }, two.getIgnoreStrStart());
                    Assert.Equal(">=[10,20]", two.getPixRestriction(0).toString());
                    // The template named test is still the default one.
                    Assert.True(settings.getTemplate("test").isDefault());
                    Assert.Equal("agent/1", settings.getUserAgent());
                    Assert.Equal(Settings.IfDirExists.OverWrite, settings.getLumpIfDirExists());
                    Assert.Equal(Settings.SAVEFILE.URL, settings.getSaveFile());
                    Assert.False(settings.isPageLogEnabled());
                    Assert.Equal(7, settings.getResultMaxCount());
                    Assert.Equal("Top", settings.getReplaceSet("Head").to);

                    using (site.Download("two/p.html"))
                    {
                        // The folder comes from the h1 text Head replaced by Top. x.png is skipped
                        // by the ignore prefix, and the page is saved as p.html because SaveFile
                        // is URL.
                        Assert.True(File.Exists(Path.Combine(site.Out + "2", "Top", "a.png")));
                        Assert.False(File.Exists(Path.Combine(site.Out + "2", "Top", "x.png")));
                        Assert.True(File.Exists(Path.Combine(site.Out + "2", "Top", "p.html")));
                    }

                    // Clearing the private static instance makes the value checked after MainForm
                    // starts come from the file rather than from memory.
                    typeof(Settings).GetField("instance", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, null);
                    using (new MainForm())
                    {
                        Assert.Equal(site.BaseUrl + "TWO/", Settings.get().getTemplate("two").getURI());
                    }
                }
                finally
                {
                    File.Delete(saved);
                }
            }
        }

        [Fact]
        public void TheFirstTemplateWhoseUriStartsTheUrlIsChosen()
        {
            using (TestSite site = new TestSite())
            {
                // Three templates in the order a, b, c, where b's URI is upper case.
                Settings settings = Settings.get(site.UseSettings("",
                    "<a><URI>http://h/a/</URI></a><b><URI>HTTP://H/</URI></b><c><URI>http://h/a/b</URI></c>"));
                // Both a and c start the padded URL, yet a wins because it comes first. The
                // surrounding spaces must not prevent the match.
                Assert.Equal("a", settings.getMatchedTemplate(" http://h/a/b/page.html ").getName());
                Assert.Equal("b", settings.getMatchedTemplate("http://h/c").getName());
                // When no prefix matches, the result is null rather than the default template.
                Assert.Null(settings.getMatchedTemplate("http://other/"));
                Assert.Equal("test", settings.getDefault().getName());
            }
        }

        [Fact]
        public void ANewAddressReplacesTheBaseUriAndEmptyingAListIsAChange()
        {
            SiteSetting setting = new SiteSetting();
            setting.setURI("http://one.test/");
            // Reading the base URI once before changing the address checks that an earlier result
            // is not kept after setURI.
            setting.getBaseURI();
            setting.setURI("http://two.test/");
            Assert.Equal("http://two.test/", setting.getBaseURI().AbsoluteUri);

            setting.setSaveStrEnd(new[] { ".png" });
            // After the flag is cleared, emptying the list is the only change, and it must still
            // count as a modification.
            setting.setModified(false);
            setting.setSaveStrEnd(new string[0]);
            Assert.True(setting.hasModified());
        }

        [Fact]
        public void LoadKeepsTheDefaultForAMissingOrUnreadableValue()
        {
            using (TestSite site = new TestSite())
            {
                // Every value here is unknown or unreadable: a folder rule named Never, MaxCount
                // "many", "yes" for a log switch, a Replace holding only ReplaceStr, a non-numeric
                // MaxSize and two odd pixel limits.
                Settings settings = Settings.get(site.UseSettings(
                    "<Lump><IfDirExists>Never</IfDirExists></Lump><Result><MaxCount>many</MaxCount></Result>" +
                    "<Log><Application>yes</Application></Log><Replace><ReplaceStr>lost</ReplaceStr></Replace>",
                    "<odd><MaxSize>big</MaxSize><PixRestriction width=\"x\" height=\"1\">=</PixRestriction>" +
                    "<PixRestriction width=\"5\" height=\"6\">?</PixRestriction></odd>"));
                // Bad values do not make the file invalid. Each one keeps its default, for example
                // MaxCount "many" gives 50 and MaxSize "big" gives 2000.
                Assert.True(settings.isValid());
                Assert.Equal("", settings.getUserAgent());
                Assert.Equal(Settings.IfDirExists.Skip, settings.getLumpIfDirExists());
                Assert.Equal(Settings.SAVEFILE.TITLE, settings.getSaveFile());
                Assert.Equal(50, settings.getResultMaxCount());
                Assert.False(settings.isApplicationLogEnabled());
                Assert.True(settings.isPageLogEnabled());
                Assert.Equal(0, settings.countReplaceSet());
                SiteTemplate odd = settings.getTemplate("odd");
                Assert.Equal(2000, odd.getMaxSize());
                Assert.Equal(20, odd.getMinSize());
                Assert.Equal("title", odd.getTitleTag());
                // Only one of the two pixel limits survives, and its inequality reads as
                // PIX_NOTSPECIFIED.
                Assert.Equal(1, odd.getPixRestrictionCount());
                Assert.Equal(SiteSetting.PIX_NOTSPECIFIED, odd.getPixRestriction(0).getInequality());

                string notXml = Path.Combine(site.Root, "not.xml");
                File.WriteAllText(notXml, "not xml");
                // A file that is not XML still yields a Settings marked invalid, while a missing
                // file yields null.
                Assert.False(Settings.get(notXml).isValid());
                Assert.Null(Settings.get(Path.Combine(site.Root, "missing.xml")));
            }
        }
    }
}
