/*
 * Saves a downloaded page's HTML to disk and records the outcome in a ResultList. Both write
 * overloads only choose the target path through Downloader.getFilePath: one uses the document and
 * the site's title tag, the other only the full path of the directory. Both then share writeExec,
 * which does the writing, the status messages on MainForm.instance and the result bookkeeping.
 */
using System;
using System.Windows.Forms;
using System.IO;
using System.Text;

using CyriTro.main.settings;
using CyriTro.main.result;


namespace CyriTro.main.downloader {

    internal class PageWriter {
        bool skipIfError;

        public PageWriter(bool skipIfError) {
            this.skipIfError=skipIfError;
        }

        public void write(SiteSetting setting, string dirName, HtmlDocument doc, string html, Encoding enc, ResultList resultList) {

            string pathname = Downloader.getFilePath(setting.getURI(), dirName, doc, setting.getTitleTag(), ".html");
            writeExec(setting.getURI(), pathname, html, enc, resultList);
        }

        public void write(SiteSetting setting, string dirName, string html, Encoding enc, ResultList resultList) {
            // 1ページのみの場合
            string pathname = Downloader.getFilePath(setting.getURI(), Path.GetFullPath(dirName).Trim(), ".html");
            writeExec(setting.getURI(), pathname, html, enc, resultList);
        }

        void writeExec(string URI, string pathname, string html, Encoding enc, ResultList resultList) {

            // A null or empty path writes nothing and only marks the whole list PAGEERROR.
            if(pathname!=null && pathname.Length>0) {
                // ページ書出し
                MainForm.instance.setStatus("ページ保存 "+pathname);
                try {
                    File.WriteAllText(pathname, html, enc);
                    resultList.Add(Result.KIND.HTML, URI, pathname, 0);
                    MainForm.instance.setStatus("ページ保存 完了 "+pathname);
                }catch(Exception ex) {
                    resultList.Add(Result.KIND.HTML, URI, pathname, 0, Result.ERROR, ex.Message);
                    resultList.setStatus(ResultList.STATUS.ERROR);
                    // The exception is rethrown after the error row and the ERROR status are
                    // recorded, so the caller also sees the failure.
                    throw ex;
                }
            }else {
                resultList.setStatus(ResultList.STATUS.PAGEERROR);
            }
        }
    }
}
