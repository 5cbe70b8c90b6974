/*
 * Holds the outcome of one item: its kind, source URI, output path, size in bytes, result code and
 * message. Kinds convert to display names and back, and a null or unmatched name gives UNKNOWN.
 * The result code is NOERR, ERROR, or an HTTP status recorded for a failed download.
 */
using System;

namespace CyriTro.main.result {
	public class Result {

		/// <summary>結果種別</summary>
		public enum KIND {
			UNKNOWN = -1,
			HTML = 1,
			SHORTCUT = 2,
			FILE = 3
		}

		/// <summary>結果種別の名前を取得する</summary>
		public static String getKindName(KIND kind) {
			switch (kind) {
				case KIND.HTML:
					return "ページ";
				case KIND.SHORTCUT:
					return "SHORTCUT";
				case KIND.FILE:
					return "ファイル";
				default:
					return "(unknown)";
			}
		}
		
		/// <summary>結果種別を取得する</summary>
		public static KIND getKind(String name) {
			if (name != null) {
				if (name.Equals(getKindName(KIND.HTML))) {
					return KIND.HTML;
				} else if (name.Equals(getKindName(KIND.SHORTCUT))) {
					return KIND.SHORTCUT;
				} else if (name.Equals(getKindName(KIND.FILE))) {
					return KIND.FILE;
				}
			}
			return KIND.UNKNOWN;
		}

		/// <summary>結果コード - エラーでない</summary>
		public const int NOERR = 0;
		/// <summary>結果コード - エラー</summary>
		public const int ERROR = -1;

		private KIND kind;
		private String URI;
		private String filepath;
		private long size;
		private int resultCode;
		private String msg;

		public Result(KIND kind, String uri, String outpath, long size, int result, String msg) {
			this.kind = kind;
			this.URI = uri;
			this.filepath = outpath;
			this.size = size;
			this.resultCode = result;
			this.msg = msg;
		}
		
		/// <summary>
		/// This overload keeps the existing message.
		/// </summary>
		public void set(long size, int result) {
			this.size = size;
			this.resultCode = result;
		}
		
		public void set(long size, int result, String msg) {
			this.size = size;
			this.resultCode = result;
			this.msg = msg;
		}

		public KIND getKind() {
			return kind;
		}

		public String getKindName() {
			return getKindName(kind);
		}

		public String getURI() {
			return URI;
		}

		public String getFilepath() {
			return filepath;
		}

		public long getSize() {
			return size;
		}

		public int getResultCode() {
			return resultCode;
		}

		public String getResultStr() {
			// Codes other than NOERR and ERROR are shown as digits, so an entry recorded with 404
			// shows "404".
			switch (resultCode) {
				case NOERR:
					return "OK";
				case ERROR:
					return "ERROR";
				default:
					return resultCode.ToString();
			}
		}

		public String getMessage() {
			return msg;
		}

	}
}
