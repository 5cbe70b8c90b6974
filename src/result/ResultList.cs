/*
 * Collects the results of one site's run: file results in the list itself, plus separate slots for
 * the HTML page and the shortcut. The list also carries a processing status. Adding a file entry
 * trims the oldest entries so the count never exceeds the global maximum.
 */
using CyriTro.main.settings;
using System;
using System.Collections;
using System.IO;
using CyriTro.main.downloader;

namespace CyriTro.main.result {
	public class ResultList : ArrayList {

		/// <summary>処理状況 - ステータス</summary>
		public enum STATUS {
			NOTDONE,
			RUN,
			DONE,
			CANCELED,
			PAGEERROR,
			ERROR
		}

		/// <summary>State の名前を取得する</summary>
		public static String getStatusName(STATUS status) {
			switch (status) {
				case STATUS.NOTDONE:
					return "未処理";
				case STATUS.RUN:
					return "実行中";
				case STATUS.DONE:
					return "完了";
				case STATUS.CANCELED:
					return "キャンセル";
				case STATUS.PAGEERROR:
					return "ページ・エラー";
				case STATUS.ERROR:
					return "コンテンツ・エラー";
				default:
					return "(unknown)";
			}
		}

		/// <summary>
		/// Starts as NOTDONE; callers set it, for example to ERROR on a failed download.
		/// </summary>
		private STATUS status;

		// HTML ファイルの脱出先の URI - まとめ一覧に表示するため、項目メンバーとします。
		private String URI;

		// 出力先ディレクトリ - 一覧の表示で使用します。
		private String dir;

		// HTML のダウンロード結果 - HTML ファイルを取得できない場合は、ダウンロードは始まらないため、listResultsを当項目で置き換えることとしました。
		private Result htmlResult;

		// ショートカットの作成結果
		private Result shortcutResult;

		public ResultList(String URI, String dir) : base() {
			this.URI = URI;
			this.dir = dir;
			htmlResult = null;
			shortcutResult = null;
			status = STATUS.NOTDONE;
		}

		/// <summary>
		/// HTML and SHORTCUT results replace their slot and return -1 without entering the list. A
		/// second HTML result overwrites the first. Every other kind is appended.
		/// </summary>
		public virtual int Add(Result.KIND kind, String uri, String outpath, long size, int result, String msg) {
			Result res = new Result(kind, uri, outpath, size, result, msg);
			switch (res.getKind()) {
				case Result.KIND.HTML:
					htmlResult = res;
					return -1;
				case Result.KIND.SHORTCUT:
					shortcutResult = res;
					return -1;
				default:
					return Add(res);
			}
		}

		public virtual int Add(Result.KIND kind, String uri, String outpath, long size) {
			return Add(kind, uri, outpath, size, Result.NOERR, "");
		}

		/// <summary>
		/// Returns the new index after trimming. With a maximum of 3, adding a fourth entry removes
		/// index 0 and returns 2. A maximum of 0 removes everything and returns -1.
		/// </summary>
		public override int Add(object value) {

			base.Add(value);

			// 最大保存数が数値が、実際の件数を下回っている場合は、保存件数がないか、始めに保存したものから順番に削除する。
			while (Settings.get().getResultMaxCount() < Count) {
				RemoveAt(0);
			}

			return Count - 1;
		}

		public void setStatus(STATUS status) {
			this.status = status;
		}

		public STATUS getStatus() {
			return status;
		}

		/// <summary>
		/// Prefers the HTML result, then the shortcut; otherwise the list must hold at least one
		/// entry.
		/// </summary>
		public String getName() {
			if (htmlResult != null) {
				return getName(htmlResult);
			} else if (shortcutResult != null) {
				return getName(shortcutResult);
			} else {
				return getName((Result)this[0]);
			}
		}

		private String getName(Result res) {
			// Takes the name of the folder holding the file, so "C:\out\site\a.jpg" gives "site".
			return Path.GetFileName(Path.GetDirectoryName(res.getFilepath()));
		}

		public String getURI() {
			return URI;
		}

		public String getDir() {
			return dir;
		}

		public Result getHTMLResult() {
			// An HTML result put directly into the list through Add(object) takes precedence over
			// the stored slot.
			foreach(Result res in this) {
				if (res.getKind() == Result.KIND.HTML) {
					return res;
				}
			}
			return htmlResult;
		}

		public Result getSHORTCUTResult() {
			foreach (Result res in this) {
				if (res.getKind() == Result.KIND.SHORTCUT) {
					return res;
				}
			}
			return shortcutResult;
		}
	}
}
