/*
 * Writes Internet shortcut (.URL) files that point at a site's URI and records each outcome in a
 * ResultList. The path comes from Downloader.getFilePath, built either from the page being
 * processed or from the folder alone. Both write overloads pass into writeExec, which updates the
 * main form's status text before and after the write.
 */
using System;
using System.IO;
using System.Text;
using System.Windows.Forms;
using CyriTro.main.result;
using CyriTro.main.settings;


namespace CyriTro.main.downloader
{
	class ShortcutWriter
	{

		private bool skipIfError;
		
		public ShortcutWriter(bool skipIfError)
		{
			this.skipIfError = skipIfError;
		}

		/// <summary>
		/// 仕掛り中のHtmlから<code>.URL</code>ファイルを作成し、指定したフォルダに保存します。
		/// </summary>
		/// <param name="dirName"><code>URL</code>ファイルを保存するフォルダの完全パス名</param>
		/// <param name="doc">仕掛中の<see cref="HtmlDocument"/>インスタンス</param>
		public void write(SiteSetting setting, string dirName, HtmlDocument doc, ResultList resultList)
		{
			string filepathname = Downloader.getFilePath(setting.getURI(), dirName, doc, setting.getTitleTag(), ".URL");
			writeExec(setting.getURI(), filepathname, resultList);
		}

		public void write(SiteSetting setting, string dirName, ResultList resultList)
		{
			// The folder is made absolute and trimmed before the path is built.
			string filepathname = Downloader.getFilePath(setting.getURI(), Path.GetFullPath(dirName).Trim(), ".URL");
			writeExec(setting.getURI(), filepathname, resultList);
		}

		private void writeExec(string URI, string pathname, ResultList resultList)
		{
			if(pathname != null && 0 < pathname.Length){
				MainForm.instance.setStatus("URL保存 " + pathname);
				try{
					// UTF8Encoding(false) writes the file without a byte-order mark.
					File.WriteAllText(pathname, create(URI), new UTF8Encoding(false));
					resultList.Add(Result.KIND.SHORTCUT, URI, pathname, 0);
					MainForm.instance.setStatus("URL保存 完了 " + pathname);
				}catch(Exception ex){
					// On failure the entry is logged with the error message and the list is marked
					// ERROR before the exception is rethrown to the caller.
					resultList.Add(Result.KIND.SHORTCUT, URI, pathname, 0, Result.ERROR, ex.Message);
					resultList.setStatus(ResultList.STATUS.ERROR);
					throw ex;
				}
			}else{
				// A null or empty path writes nothing and marks the list PAGEERROR instead of
				// throwing.
				resultList.setStatus(ResultList.STATUS.PAGEERROR);
			}

		}

		private string create(string URI)
		{
			return "[InternetShortcut]" + "\n" + "URL=" + URI + "\n";
		}


	}
}
