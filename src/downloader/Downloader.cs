/*
 * Loads one page for a site setting, parses it inside a hidden WebBrowser, and saves its content
 * into a folder named after the page title. write drives the whole sequence: load, parse, choose
 * and check the folder, open the page log, then run the content, page and shortcut writers while
 * reporting progress and result status. createHtmlDocument keeps the browser in a field so the
 * document stays usable until write disposes it at the end. The static helpers build file names
 * from a page title or the last URL segment, apply the configured replacement pairs, and accept a
 * path only when it resolves strictly beneath its base directory.
 */
using CyriTro.main.result;
using CyriTro.main.settings;
using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Windows.Forms;

namespace CyriTro.main.downloader
{
    public class Downloader
    {



        /// <summary>
        /// Column positions 0 and 1 of a two-column tag/attribute layout; COLS holds the column
        /// count.
        /// </summary>
        public const int COL_TAG = 0;
        public const int COL_ATTR = 1;
        public const int COLS = 2;


        /// <summary>
        /// When true, failures are logged and recorded in the result without message boxes; it is
        /// also passed to every loader and writer.
        /// </summary>
        private bool skipIfError;
        /// <summary>
        /// Assigned by write and used by createHtmlDocument and getOutDirectory to record errors,
        /// so those helpers must only run after write has set it.
        /// </summary>
        private ResultList resultList;
        /// <summary>
        /// Created in createHtmlDocument and disposed at the end of write.
        /// </summary>
        private WebBrowser browser;


        /// <summary>
        /// Builds the save path from the page title or from the URL, depending on the SAVEFILE
        /// setting. It returns null when no name is produced, when the setting matches neither
        /// case, or when the decoded path leaves dirName. An empty title produces just the
        /// directory plus a separator, which isInside rejects because the lengths match.
        /// </summary>
        public static string getFilePath(string URI, string dirName, HtmlDocument doc, string titleTag, string ext)
        {
            string fileName = null;
            switch (Settings.get().getSaveFile())
            {
                case Settings.SAVEFILE.TITLE:
                    fileName = getFilename(doc, titleTag, ext);
                    break;
                case Settings.SAVEFILE.URL:
                    fileName = getFilename(URI, ext);
                    break;
            }
            if (fileName != null)
            {
                string filePath = dirName + "\\" + replace(fileName);
                // Decoding happens after replace and before isInside, so the containment check
                // sees the final path, including any characters that came from entities such as
                // "&amp;".
                filePath = System.Net.WebUtility.HtmlDecode(filePath);
                if (isInside(dirName, filePath))
                {
                    return filePath;
                }
            }
            return null;
        }


        /// <summary>
        /// URL-only variant; unlike the title path, no replacement pairs are applied to the name.
        /// </summary>
        public static string getFilePath(string URI, string dirName, string ext)
        {
            string fileName = getFilename(URI, ext);
            if (fileName != null)
            {
                string filePath = dirName + "\\" + fileName;
                filePath = System.Net.WebUtility.HtmlDecode(filePath);
                if (isInside(dirName, filePath))
                {
                    return filePath;
                }
            }
            return null;
        }


        /// <summary>
        /// Both paths are resolved, and the full path must start with the base plus a trailing
        /// separator and be strictly longer. This rejects the base itself and a sibling such as
        /// "C:\out2" for base "C:\out"; "C:\out\..\x.html" resolves to "C:\x.html" and is also
        /// rejected. Any exception from GetFullPath counts as outside.
        /// </summary>
        private static bool isInside(string baseDir, string path)
        {
            try
            {
                string basePath = Path.GetFullPath(baseDir + "\\");
                string fullPath = Path.GetFullPath(path);
                return fullPath.Length > basePath.Length
                    && fullPath.StartsWith(basePath, StringComparison.OrdinalIgnoreCase);
            }
            catch (Exception)
            {
                return false;
            }
        }



        private static string getFilename(string URI, string ext)
        {
            string filename = Path.GetFileName(cutTailSlash(Uri.UnescapeDataString(URI)));
            if (filename != null)
            {
                if (filename.Contains("."))
                {
                    // A segment that starts with its only dot, such as ".htaccess", gives index 0
                    // and leaves an empty name before ext is appended.
                    int extIdx = filename.LastIndexOf(".");
                    if (0 <= extIdx)
                    {
                        filename = filename.Substring(0, extIdx).Trim();
                    }
                }
                filename = filename + ext;
            }
            return filename;
        }


        /// <summary>
        /// Loops because trimming whitespace can expose further slashes. For example, "a/ /"
        /// becomes "a/", and the next pass gives "a". Input without a trailing slash is returned
        /// untrimmed.
        /// </summary>
        private static string cutTailSlash(string URI)
        {
            char[] SLASH = { '\\', '/' };
            while (URI.Trim().EndsWith("\\") || URI.Trim().EndsWith("/"))
            {
                URI = URI.Trim().TrimEnd(SLASH).Trim();
            }
            return URI;
        }


        /// <summary>
        /// ext is appended only to a non-blank title; a null or blank title is returned unchanged,
        /// so callers must handle both.
        /// </summary>
        private static string getFilename(HtmlDocument doc, string titleTag, string ext)
        {
            string filename = getTitle(doc, titleTag);
            if (filename != null && filename.Trim().Length > 0)
            {
                filename = filename.Trim() + ext;
            }
            return filename;
        }



        /// <summary>
        /// Uses the inner text of the first element with titleTag, passed through replace and
        /// trimmed. It returns null when no such element exists, and "" when that element has no
        /// text.
        /// </summary>
        private static string getTitle(HtmlDocument doc, string titleTag)
        {
            HtmlElementCollection titles = doc.GetElementsByTagName(titleTag);
            if (0 < titles.Count)
            {
                string title = titles[0].InnerText;
                title = replace(title).Trim();
                return title;
            }
            return null;
        }


        /// <summary>
        /// Applies every configured from/to pair in list order, so a later pair works on the output
        /// of earlier ones. Null or empty input gives "".
        /// </summary>
        public static string replace(string str)
        {
            if (str != null && 0 < str.Length)
            {
                Settings settings = Settings.get();
                foreach (Settings.ReplaceSet set in settings.getReplaceSetList())
                {
                    str = str.Replace(set.from, set.to);
                }
            }
            else
            {
                str = "";
            }
            return str;
        }


        public Downloader(bool skipIfError)
        {
            this.skipIfError = skipIfError;
        }


        /// <summary>
        /// Each writer runs in its own try block, so a failure is logged and the following writers
        /// still run. The result becomes DONE only if it is still RUN, so error or cancel states
        /// set along the way are kept.
        /// </summary>
        public void write(SiteSetting setting, Settings.IfDirExists action, ResultList resultList)
        {
            this.resultList = resultList;
            if (setting is SiteTemplate)
            {
                MainForm.instance.setCurrentTitleText(((SiteTemplate)setting).getName());
            }
            else
            {
                MainForm.instance.setCurrentTitleText("");
            }
            MainForm.instance.setStatus("ページ読み込み中 ...");
            string content = new PageLoader(skipIfError).load(setting);
            // Failing here returns before any browser is created.
            if (content == null || content.Length == 0)
            {
                // リザルト「エラー：ロード失敗」
                resultList.setStatus(ResultList.STATUS.PAGEERROR);
                return;
            }
            MainForm.instance.setStatus("ページ読み込み 完了");

            MainForm.instance.setStatus("HTMLドキュメント生成中 ...");
            HtmlDocument doc = createHtmlDocument(setting, content);
            if (doc == null)
            {
                return;
            }
            MainForm.instance.setStatus("HTMLドキュメント生成 完了");

            string baseDir = setting.getDir();
            string titleTag = setting.getTitleTag();
            string outDirName = getOutDirectory(setting, doc, baseDir, titleTag);
            if (outDirName != null)
            {
                // Null means skipped, cancelled or not created. With Skip no status is set, so a
                // RUN result still becomes DONE below.
                outDirName = checkOutDirectory(outDirName, action, resultList);
                if (outDirName != null && outDirName.Length > 0)
                {
                    // The page log is named after the title with ".log" and placed inside the
                    // chosen folder.
                    Log.openPageLog(">", getLogFilePath(outDirName, doc, setting.getTitleTag()), SourceLevels.All);
                    if (setting is SiteTemplate)
                    {
                        SiteTemplate template = (SiteTemplate)setting;
                        MainForm.instance.setCurrentTitleText(template.getName() + " - " + getTitle(doc, template.getTitleTag()));
                    }


                    MainForm.instance.setStatus("ダウンロード対象 検索");
                    try
                    {
                        new ContentWriter(skipIfError).write(setting, outDirName, doc, resultList);
                    }
                    catch (Exception e)
                    {
                        Log.writeErrorLog(setting, e);
                    }


                    MainForm.instance.setStatus("HTML 保存");
                    try
                    {
                        // Encoding.GetEncoding throws for an unknown encoding name; the catch logs
                        // it like any other writer failure.
                        new PageWriter(skipIfError).write(setting, outDirName, doc, content, Encoding.GetEncoding(setting.getEncoding()), resultList);
                    }
                    catch (Exception e)
                    {
                        Log.writeErrorLog(setting, e);
                    }


                    MainForm.instance.setStatus("ショートカット 保存");
                    try
                    {
                        new ShortcutWriter(skipIfError).write(setting, outDirName, doc, resultList);
                    } catch(Exception e)
                    {
                        Log.writeErrorLog(setting, e);
                    }
                }
                if (resultList.getStatus() == ResultList.STATUS.RUN)
                {
                    resultList.setStatus(ResultList.STATUS.DONE);
                }
            }
            doc = null;
            // Disposing the browser releases the document created from it.
            browser.Dispose();
            MainForm.instance.setCurrentTitleText("");
        }


        /// <summary>
        /// Writes the loaded HTML into a blank WebBrowser document instead of navigating to the
        /// site. Navigating to about:blank provides a Document, and OpenNew(false) starts a fresh
        /// one in the same window. On failure it shows a message unless skipIfError is set, logs
        /// the error, marks PAGEERROR and returns null.
        /// </summary>
        private HtmlDocument createHtmlDocument(SiteSetting setting, String html)
        {
            try
            {
                // The browser owns the document, so it lives until write has finished with it.
                browser = new WebBrowser();
                browser.Navigate("about:blank");
                browser.ScriptErrorsSuppressed = true;
                HtmlDocument doc = browser.Document;
                doc.OpenNew(false);
                doc.Write(html);
                return doc;
            }
            catch (Exception e)
            {
                if (!skipIfError)
                {
                    MessageBox.Show("HTMLドキュメントの生成でエラーが発生しました。", "ダウンロード");
                }
                Log.writeErrorLog(setting, "HTMLドキュメントの生成でエラーが発生しました。", e);
                resultList.setStatus(ResultList.STATUS.PAGEERROR);
                return null;
            }
        }


        private string getLogFilePath(string outDirName, HtmlDocument doc, string titleTag)
        {
            return outDirName + "\\" + getFilename(doc, titleTag, ".log");
        }


        /// <summary>
        /// The folder is the full path of the setting directory joined with the title after
        /// replacements. It is accepted only if it stays strictly inside that directory; otherwise
        /// a title failure is reported and PAGEERROR is set.
        /// </summary>
        private string getOutDirectory(SiteSetting setting, HtmlDocument doc, string dirName, string titleTag)
        {
            string outDir = getTitle(doc, titleTag);
            if (outDir != null && outDir.Length > 0)
            {
                string baseFullDir = Path.GetFullPath(dirName).Trim();
                outDir = baseFullDir + "\\" + outDir;
                if (isInside(baseFullDir, outDir))
                {
                    return outDir;
                }
            }
            if (!skipIfError)
            {
                MessageBox.Show("タイトルの取得に失敗しました。", "ダウンロード");
            }
            Log.writeErrorLog(setting, "タイトルの取得に失敗しました。");
            resultList.setStatus(ResultList.STATUS.PAGEERROR);
            return null;
        }


        /// <summary>
        /// A missing folder is created. For an existing one, OverWrite reuses it, Skip returns null
        /// without changing the status, and ShowDialog or any other value asks for a name. Cancel
        /// or a blank name sets CANCELED. A name from the dialog is created if missing and
        /// otherwise reused without asking again.
        /// </summary>
        private string checkOutDirectory(string outDirName, Settings.IfDirExists action, ResultList resultList)
        {
            if (!Directory.Exists(outDirName))
            {
                if (createDir(outDirName, resultList))
                {
                    return outDirName;
                }
                return null;
            }
            else
            {
                switch (action)
                {
                    case Settings.IfDirExists.OverWrite:
                        return outDirName;
                    case Settings.IfDirExists.Skip:
                        return null;
                    case Settings.IfDirExists.ShowDialog:
                    default:
                        using (OutDirNameDialog dialog = new OutDirNameDialog(outDirName))
                        {
                            DialogResult dialogResult = dialog.ShowDialog();
                            if (dialogResult == DialogResult.Cancel)
                            {
                                resultList.setStatus(ResultList.STATUS.CANCELED);
                                return null;
                            }
                            else
                            {
                                outDirName = dialog.get();
                                if (outDirName == null || outDirName.Length == 0)
                                {
                                    resultList.setStatus(ResultList.STATUS.CANCELED);
                                    return null;
                                }
                                if (!Directory.Exists(outDirName))
                                {
                                    if (createDir(outDirName, resultList))
                                    {
                                        return outDirName;
                                    }
                                    return null;
                                }
                                // ディレクトリ名を変更した場合は、
                                // 変更後のディレクトリ名が存在する場合は、チェックに引掛かるので、
                                // 無条件に上書き
                                return outDirName;
                            }
                        }
                }
            }
        }

        /// <summary>
        /// Directory.CreateDirectory also creates missing parent folders. On failure it logs the
        /// folder name, sets ERROR and returns false.
        /// </summary>
        private bool createDir(string outDirName, ResultList resultList)
        {
            try
            {
                Directory.CreateDirectory(outDirName);
                MainForm.instance.setStatus("保存ディレクトリ作成");
                return true;
            }
            catch (Exception e)
            {
                MainForm.instance.setStatus("保存ディレクトリ作成 ERROR.");
                Log.writeErrorLog(null, "◇◇◇ 保存ディレクトリ作成 ERROR ◇◇◇", e);
                Log.writeErrorLog("outDirName=" + outDirName);
                resultList.setStatus(ResultList.STATUS.ERROR);
                return false;
            }
        }
    }
}
