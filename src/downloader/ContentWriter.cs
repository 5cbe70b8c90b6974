/*
 * Scans a downloaded page's elements for configured tag and attribute pairs, filters each
 * attribute value through wildcard save and ignore patterns, downloads each accepted URL, and
 * saves it to a directory. Each saved file or failed download is recorded in a ResultList. The
 * public write(SiteSetting, ...) drives the chain: attribute value, cut and pattern checks, then
 * the private URL overload. That overload enforces the size and image dimension rules and calls
 * the file-writing overload. The ArrayList overload instead downloads existing Result entries
 * again and updates them in place. The writeErrorLog overloads turn exceptions into log lines,
 * Result codes and list status.
 */
using System;
using System.Collections;
using System.Text.RegularExpressions;
using System.Net;
using System.IO;
using System.Drawing;
using System.Windows.Forms;

using CyriTro.main.settings;
using CyriTro.main.result;

namespace CyriTro.main.downloader {
	class ContentWriter {

		private Boolean skipIfError;

		// **************************************************

		public ContentWriter(Boolean skipIfError) {
			this.skipIfError = skipIfError;
		}

		// **************************************************
		// メソッド

		public void write(SiteSetting setting, String dirName, HtmlDocument doc, ResultList resultList) {

			// タグと属性の一覧を取得
			String[,] tagAttr = setting.getTagAttr();

			// 指定されているタグの取得対象属性を取得する。
			for (int cnt = 0; cnt < tagAttr.GetLength(0); cnt++) {

				// 取得タグ
				String tag = tagAttr[cnt, Downloader.COL_TAG];

				// 取得属性
				String attr = tagAttr[cnt, Downloader.COL_ATTR];

				// 取得タグ・属性
				if (tag != null && tag.Length > 0 && attr != null && attr.Length > 0) {

					// タグに含まれる属性値を取得する。
					HtmlElementCollection elms = doc.GetElementsByTagName(tag);
					// For each configured row that has both a tag and an attribute name, every
					// matching element's attribute is tried in turn. Rows with a missing tag or
					// attribute are skipped.
					if (elms != null && elms.Count > 0) {
						foreach (HtmlElement elm in elms) {
							// Any exception while handling one element is swallowed, so one bad
							// element never stops the remaining elements or rows.
							try {
								String attrValue = elm.GetAttribute(attr);
								if (attrValue != null) {
									// Removes "about:" and then cuts at the first "?":
									// "about:/img/a.jpg?v=2" becomes "/img/a.jpg". Values that end
									// up empty are dropped by the next check.
									attrValue = cut(attrValue.Replace("about:", "").Trim(), "?"); // 「about:」と「?」以後カット
									// A value is downloaded only if it passes the save patterns
									// and no ignore pattern matches it.
									if (attrValue.Length > 0
											&& match(attrValue, setting.getSaveStrStart(), setting.getSaveStrEnd())
											&& !ignore(attrValue, setting.getIgnoreStrStart(), setting.getIgnoreStrEnd())) {
										write(dirName, attrValue, setting, resultList);
									}
								}
							} catch (Exception) {
								// なにもしない
							}

							// Lets the form handle pending window messages between elements, so
							// the UI stays responsive during a long scan.
							Application.DoEvents();
						}
					}
				}
			}
			tagAttr = null;
		}
		
		/// <summary>
		/// 属性値を比較する
		/// </summary>
		private Boolean match(String attrValue, String[] strStart, String[] strEnd) {
			Boolean matchResult;
			// An empty or null start list lets every value pass this step. The end list is still
			// checked, and because find returns false for an empty list, an empty end list rejects
			// every value.
			if (strStart != null && strStart.Length > 0) {
				matchResult = find(attrValue, strStart, SiteTemplate.MATCHPOS_START);
			} else {
				matchResult = true;
			}
			if (matchResult) {
				matchResult = find(attrValue, strEnd, SiteTemplate.MATCHPOS_END);
			}
			return matchResult;
		}

		/// <summary>
		/// True when any start pattern matches as a prefix or any end pattern matches as a suffix.
		/// Empty or null lists never cause a value to be ignored.
		/// </summary>
		private Boolean ignore(String attrValue, String[] strStart, String[] strEnd) {
			Boolean ignoreResult = false;
			ignoreResult = find(attrValue, strStart, SiteTemplate.MATCHPOS_START);
			if (!ignoreResult) {
				ignoreResult = find(attrValue, strEnd, SiteTemplate.MATCHPOS_END);
			}
			return ignoreResult;
		}

		/// <summary>
		/// ターゲット文字列に、マッチする文字列があるかどうか
		/// </summary>
		private Boolean find(String targetStr, String[] matchingStrs, int matchPos) {
			// Returns true at the first pattern that matches; null or empty pattern arrays give
			// false.
			Boolean matchResult = false;
			if (matchingStrs != null && matchingStrs.Length > 0) {
				foreach (String matchingStr in matchingStrs) {
					if (match(targetStr, matchingStr, matchPos)) {
						matchResult = true;
						break;
					}
				}
			}
			return matchResult;
		}

		/// <summary>
		/// マッチング判定
		/// </summary>
		/// <param name="targetStr">チェック対象の文字列</param>
		/// <param name="matchingStr">マッチングに利用する文字列（全部の文字を完全一致で比較する、ワイルドカードの?(1文字),*(0文字以上)は利用可能）</param>
		/// <param name="matchPos">マッチング位置</param>
		/// <returns></returns>
		private Boolean match(String targetStr, String matchingStr, int matchPos) {

			// 正規表現にマッチさせるための変換
			MatchEvaluator e = new MatchEvaluator(WildCardMatchEvaluator);
			// Each character is rewritten by WildCardMatchEvaluator, so "*.jpg" becomes ".*\.jpg",
			// and with MATCHPOS_END it becomes ".*\.jpg$".
			matchingStr = Regex.Replace(matchingStr, ".", e);
			// MATCHPOS_START anchors the pattern at the start and MATCHPOS_END at the end. Any
			// other value, such as MATCHPOS_MID, matches anywhere in the string.
			switch (matchPos) {
				case SiteTemplate.MATCHPOS_START: // 前方一致
					matchingStr = "^" + matchingStr;
					break;
				case SiteTemplate.MATCHPOS_END: // 後方一致
					matchingStr = matchingStr + "$";
					break;
				default:
					break;
			}

			// マッチング判定
			return Regex.IsMatch(targetStr, matchingStr);
		}

		/// <summary>
		/// 文字列を正規表現のマッチに合わせて変換する
		/// </summary>
		/// <param name="m"></param>
		/// <returns></returns>
		private String WildCardMatchEvaluator(Match m) {

			// クォートされた文字列
			String str = m.Value;

			if (str.Equals("?")) { // 任意の文字 1 文字
				return ".";
			} else if (str.Equals("*")) { // 任意の文字 0 文字以上
				return ".*";
			} else { // それ以外の文字
				// Escaping makes regex metacharacters such as "." or "+" in a pattern match
				// literally; only ? and * act as wildcards.
				return Regex.Escape(str);
			}
		}
		
		/// <summary>
		/// Every call builds a fresh client, which the caller disposes with using. The User-Agent
		/// header is added only when the global setting is non-empty.
		/// </summary>
		private WebClient createClient() {
			WebClient wc = new WebClient();
			String userAgent = Settings.get().getUserAgent();
			if (userAgent != null && userAgent.Length > 0) {
				wc.Headers.Add("User-Agent", userAgent);
			}
			return wc;
		}
		
		/// <summary>
		/// Downloads again the URI of each Result in the list and overwrites its file path. Each
		/// Result is updated in place rather than new entries being added. One client is shared for
		/// the whole loop.
		/// </summary>
		public void write(ArrayList list) {

			using (WebClient wc = createClient()) {
				foreach (Result res in list) {

					Byte[] data = null;
					try {
						data = wc.DownloadData(res.getURI()); // ダウンロード

						// バイナリファイルの場合
						if (data != null) {
							File.WriteAllBytes(res.getFilepath(), data);
							// Success records the byte count with NOERR and clears the message.
							res.set(data.Length, Result.NOERR, "");
						}

					} catch (WebException ex) {
						// Failures leave the Result's size and code as they were, unless the
						// handler sets an error.
						writeErrorLog(ex, res);

					} catch (NotSupportedException ex) {
						writeErrorLog(ex, res);
					}
					data = null;

					Application.DoEvents();

				} // foreach (Result res in list)

			} // using (WebClient wc = new WebClient())
		}
		
		/// <summary>
		/// Resolves URL against the page's base URI, downloads it, and saves it only if the size
		/// and, for images, dimension rules pass. Rejected files leave no Result entry.
		/// </summary>
		private void write(String dirName, String URL, SiteSetting setting, ResultList resultList) {

			// ファイルサイズ
			long minSize = setting.getMinSize(); // 最小
			// Both limits count units of 1000 bytes: min 10 and max 500 keep bodies from 10000 to
			// 500000 bytes inclusive.
			long maxSize = setting.getMaxSize(); // 最大

			// 出力情報
			Uri absURI = new Uri(setting.getBaseURI(), URL);
			// A relative value such as "img/a.jpg" against a base ending in "/dir/page.html"
			// resolves to ".../dir/img/a.jpg".
			String href = absURI.AbsoluteUri;
			// The output path is computed before downloading so that the WebException handler can
			// record it.
			String outFilepath = getFilePath(dirName, href);
			absURI = null;

			using (WebClient wc = createClient()) {
				Byte[] data = null;
				try {
					// The whole body is held in memory before any size check.
					data = wc.DownloadData(href); // ダウンロード

					// バイナリファイルの場合
					if (data != null) {

						// ファイルサイズが、指定されたサイズ以下の場合は保存しない。
						if (minSize * 1000 <= data.Length && data.Length <= maxSize * 1000) {
							try {
								// Data that does not decode as an image throws
								// ArgumentException and is saved without the dimension check.
								// Only images must also pass the width and height rule.
								using (Image img = (Image)new ImageConverter().ConvertFrom(data)) {
									// Images whose width and height fail the site rule are
									// silently skipped.
									if (setting.match(img.Width, img.Height)) {
										write(outFilepath, href, data, resultList);
									}
								}
							} catch (ArgumentException) { // 画像以外のファイルの場合
								write(outFilepath, href, data, resultList);
							}
						}
					}

				} catch (WebException ex) {
					// The handler decides whether a Result entry is added and whether the list
					// status becomes ERROR, based on the HTTP status.
					writeErrorLog(dirName, href, outFilepath, ex, resultList);

				} catch (NotSupportedException ex) {
					// No Result entry is added here; only the log and list status record the
					// failure.
					writeErrorLog(setting, dirName, URL, ex);
					resultList.setStatus(ResultList.STATUS.ERROR);

				} catch (Exception ex) {
					writeErrorLog(setting, dirName, URL, ex);
					resultList.setStatus(ResultList.STATUS.ERROR);
				} finally {
					data = null;
				}
			} // using (WebClient wc = new WebClient())
		}

		/// <summary>
		/// ファイルに出力する
		/// </summary>
		/// <param name="outFilepath">出力ファイル</param>
		/// <param name="URL">URL</param>
		/// <param name="data">バイナリデータ</param>
		/// <param name="resultList">リザルトリスト</param>
		private void write(String outFilepath, String URL, Byte[] data, ResultList resultList) {

			// ファイル書込みストリーム
			File.WriteAllBytes(outFilepath, data);
			// Recorded with NOERR and the byte count; the list may drop its oldest entry to stay
			// within the configured maximum.
			resultList.Add(Result.KIND.FILE, URL, outFilepath, data.Length);
			MainForm.instance.setStatus("DOWNLOAD : " + URL);
		}


		/// <summary>
		/// Logs the exception and marks the Result as ERROR with size 0.
		/// </summary>
		private void writeErrorLog(NotSupportedException ex, Result res) { // 例外処理ブロック内の catch にのみ出現する。
			Log.writeErrorLog(null, "このメソッドは、複数のスレッドで同時に呼び出されています。", ex);
			res.set(0, Result.ERROR, "このメソッドは、複数のスレッドで同時に呼び出されています。");
		}

		/// <summary>
		/// For 4xx and 5xx the message includes the reason phrase, so 503 gives "HTTP Status[503]
		/// Service Unavailable". 2xx produces no message, and the Result is left unchanged. Other
		/// classes get only the code. An exception with no response gets a fixed message.
		/// </summary>
		private void writeErrorLog(WebException webEx, Result res) { // 例外処理ブロック内の catch にのみ出現する。
			String errMsg = "";
			WebResponse webRes = webEx.Response;
			if (webRes != null) {
				HttpWebResponse resHttp = (HttpWebResponse)webRes;
				int httpStatus = (int)resHttp.StatusCode;
				switch (httpStatus / 100) {
					case 4: // クライアント・エラー
					case 5: // サーバ・エラー
						errMsg = "HTTP Status[" + httpStatus + "] " + getHttpStatusMessage(httpStatus);
						break;
					case 2: // 成功
						break;
					default:
						errMsg = "HTTP Status[" + httpStatus + "]";
						break;
				}
				resHttp = null;
				webRes = null;
			} else {
				errMsg = "filename が null 参照 または Empty です。";
			}
			if (errMsg.Length > 0) {
				res.set(0, Result.ERROR, errMsg);
			}
		}
		
		/// <summary>
		/// Only logs; the caller sets the list status.
		/// </summary>
		private void writeErrorLog(SiteSetting setting, String dirName, String URL, NotSupportedException ex) { //ブロック内の catch にのみ出現する。
			Log.writeErrorLog(setting, "このメソッドは、複数のスレッドで同時に呼び出されています。", ex);
		}
		
		/// <summary>
		/// Logs the generic message followed by the directory and URL on separate lines.
		/// </summary>
		private void writeErrorLog(SiteSetting setting, String dirName, String URL, Exception ex) { //ブロック内の catch にのみ出現する。
			Log.writeErrorLog(setting, "その他のエラーです。", ex);
			Log.writeErrorLog("dirName=" + dirName);
			Log.writeErrorLog("URL=" + URL);
		}

		/// <summary>
		/// Adds a FILE Result whose result code is the HTTP status for any non-2xx response. 2xx
		/// adds nothing. With no response, nothing is added and the list status becomes ERROR.
		/// </summary>
		private void writeErrorLog(String dirName, String URL, String outFilepath, WebException webEx, ResultList resultList) { // ブロック内の catch にのみ出現する。
			String errMsg = "";
			WebResponse webRes = webEx.Response;
			if (webRes != null) {
				HttpWebResponse resHttp = (HttpWebResponse)webRes;
				int httpStatus = (int)resHttp.StatusCode;
				switch (httpStatus / 100) {
					case 2: // 成功
						break;
					case 4: // クライアント・エラー
					case 5: // サーバ・エラー
						errMsg = getHttpStatusMessage(httpStatus);
						resultList.Add(Result.KIND.FILE, URL, outFilepath, 0, httpStatus, "HTTP Status[" + httpStatus + "] " + errMsg);
						// A 404 is still recorded as a Result, but the list status is not set to
						// ERROR and nothing is logged. For example, 404 gives entry code 404 and
						// message "HTTP Status[404] Not Found".
						if (httpStatus == 404) { // 404 エラーは、ログには、出力しない。
							errMsg = "";
						} else {
							resultList.setStatus(ResultList.STATUS.ERROR);
						}
						if (errMsg.Length > 0) {
							Log.writeErrorLog("◇◇◇ ERROR ◇◇◇");
							switch (httpStatus / 100) {
								case 4:
									Log.writeErrorLog("クライアント・エラー");
									break;
								case 5:
									Log.writeErrorLog("サーバ・エラー");
									break;
							}
						}
						break;
					default:
						// Statuses outside 2xx, 4xx and 5xx, such as 3xx, are recorded and set
						// ERROR, but are not logged because errMsg stays empty.
						resultList.Add(Result.KIND.FILE, URL, outFilepath, 0, httpStatus, "HTTP Status[" + httpStatus + "] ");
						resultList.setStatus(ResultList.STATUS.ERROR);
						break;
				}
			} else {
				// This message is logged together with the directory, URL and stack trace below.
				errMsg = "filename が null 参照 または Empty です。";
				resultList.setStatus(ResultList.STATUS.ERROR);
			}
			if (errMsg.Length > 0) {
				Log.writeErrorLog(errMsg);
				Log.writeErrorLog("dirName=" + dirName);
				Log.writeErrorLog("URL=" + URL);
				Log.writeErrorLog(webEx.StackTrace);
			}
		}

		/// <summary>
		/// Maps a 4xx or 5xx code to its standard reason phrase; codes not listed, such as 418,
		/// give "(unknown)".
		/// </summary>
		private String getHttpStatusMessage(int httpStatus) {

			String msg = "";

			switch (httpStatus) { 
				// 400
				case 400:
					msg += "Bad Request";
					break;
				case 401:
					msg += "Unauthorized";
					break;
				case 402:
					msg += "Payment Required";
					break;
				case 403:
					msg += "Forbidden";
					break;
				case 404:
					msg += "Not Found";
					break;
				case 405:
					msg += "Method Not Allowed";
					break;
				case 406:
					msg += "Not Acceptable";
					break;
				case 407:
					msg += "Proxy Authentication Required";
					break;
				case 408:
					msg += "Request Timeout";
					break;
				case 409:
					msg += "Conflict";
					break;
				case 410:
					msg += "Gone";
					break;
				case 411:
					msg += "Length Required";
					break;
				case 412:
					msg += "Precondition Failed";
					break;
				case 413:
					msg += "Request Entity Too Large";
					break;
				case 414:
					msg += "Request-URI Too Long";
					break;
				case 415:
					msg += "Unsupported Media Type";
					break;
				case 416:
					msg += "Requested Range Not Satisfiable";
					break;
				case 417:
					msg += "Expectation Failed";
					break;
				case 422:
					msg += "Unprocessable Entity";
					break;
				case 423:
					msg += "Locked";
					break;
				case 424:
					msg += "Failed Dependency";
					break;
				case 426:
					msg += "Upgrade Required";
					break;
				case 428:
					msg += "Precondition Required";
					break;
				case 429:
					msg += "Too Many Requests";
					break;
				case 431:
					msg += "Request Header Fields Too Large";
					break;

				// 500
				case 500:
					msg += "Internal Server Error";
					break;
				case 501:
					msg += "Not Implemented";
					break;
				case 502:
					msg += "Bad Gateway";
					break;
				case 503:
					msg += "Service Unavailable";
					break;
				case 504:
					msg += "Gateway Timeout";
					break;
				case 505:
					msg += "HTTP Version Not Supported";
					break;
				case 506:
					msg += "Variant Also Negotiates";
					break;
				case 507:
					msg += "Insufficient Storage";
					break;
				case 508:
					msg += "Loop Detected";
					break;
				case 510:
					msg += "Not Extended";
					break;
				case 511:
					msg += "Network Authentication Required";
					break;
				default:
					msg += "(unknown)";
					break;
			}
			return msg;
		}

		/// <summary>
		/// Files with the same name are overwritten, because WriteAllBytes replaces an existing
		/// file.
		/// </summary>
		private String getFilePath(String dirName, String URL) {
			return dirName + "\\" + getOutFilename(URL);
		}

		/// <summary>
		/// Path.GetFileName keeps the text after the last slash, so ".../img/a.jpg" yields "a.jpg".
		/// </summary>
		private String getOutFilename(String URL) {

			// 書込み対象の URLからファイル名を取得する。
			String fileName = Path.GetFileName(URL);

			// ファイル名が有る場合のみ整形する
			if (fileName != null) {

				// HTML Entity(特殊文字)を置換えます
				fileName = Downloader.replace(fileName);

				// 禁則文字の判定、置き換え、除外。
				// OS のファイル名に使用できない文字が含まれていると、実際のバックアップ取得時に例外が投げられます。
				fileName = fileName.Trim();
				// Each cut drops everything from the first forbidden character onward, not just
				// that character: "a:b.jpg" becomes "a".
				fileName = cut(fileName, "/"); // スラッシュ(/)
				fileName = cut(fileName, "\\"); // バックスラッシュ(\) JavaScript から来た場合通常は、「\\」をスラッシュに置き換えるのだが、Windows の場合はスラッシュの代替文字として使用可能です。
				fileName = cut(fileName, ":"); // コロン(:) HTTP 等も不可能ではないが記載を簡略化するため、一律制限する。
				fileName = cut(fileName, "*"); // アスタリスク(*)
				fileName = cut(fileName, "?"); // クエスチョン・マーク(?)
				fileName = cut(fileName, "\""); // ダブルクォート()
				fileName = cut(fileName, "<"); // リダイレクト(<)
				fileName = cut(fileName, ">"); // リダイレクト(>)
				fileName = cut(fileName, "|"); // パイプ(|)
			}

			return fileName;
		}

		/// <summary>
		/// Returns the prefix before the first occurrence of substr, or str unchanged if absent.
		/// After one cut the prefix no longer contains substr, so the loop runs at most once.
		/// </summary>
		private String cut(String str, String substr) {
			while (str.Contains(substr)) {
				int index = str.IndexOf(substr);
				str = str.Substring(0, index);
			}
			return str;
		}

	}

}
