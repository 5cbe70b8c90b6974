/*
 * Downloads a site's page as a string, first working out the character encoding when the setting
 * does not name one. Detection reads the page once as UTF-8, loads it into a hidden WebBrowser,
 * takes the charset from its meta tags, and stores it back into the setting. The page is then
 * downloaded again with that encoding. Request, response, stream and reader creation each sit in a
 * helper that logs failures and returns null. A null anywhere makes load return null.
 */
using System;
using System.Text;
using System.IO;
using System.Windows.Forms;

using CyriTro.main.settings;

namespace CyriTro.main.downloader {
	class PageLoader {

		/// <summary>
		/// When true, errors are only logged and no message box interrupts the run.
		/// </summary>
		private Boolean skipIfError;

		/// <summary>
		/// The browser that owns the document being examined; disposed once detection is done.
		/// </summary>
		private WebBrowser br;
		
		// **************************************************

		public PageLoader(Boolean skipIfError) {
			this.skipIfError = skipIfError;
		}

		// **************************************************
		// メソッド

		public String load(SiteSetting setting) {
			// An unset name, an empty name or ENCNAME_UNDEF all trigger detection.
			String encName = setting.getEncoding();
			if (encName == null || encName.Length == 0 || encName.Equals(SiteSetting.ENCNAME_UNDEF)) {
				encName = getEncoding(setting);
				if (encName != null) {
					// Saving the detected name means later loads of this setting skip detection
					// and its extra download.
					setting.setEncoding(encName);
				}
			} else {
				encName = setting.getEncoding();
			}
			// A null name means detection failed or found no charset, and then nothing is returned
			// at all rather than falling back to a default encoding. So does a name that the
			// runtime does not know.
			if (encName != null) {
				// An encoding name the runtime does not recognise makes GetEncoding throw
				// ArgumentException.
				Encoding enc;
				try {
					enc = Encoding.GetEncoding(encName);
				} catch (ArgumentException ex) {
					Log.writeErrorLog(setting, "エンコーディング名が不正です。", ex);
					return null;
				}
				return load(setting, enc);
			} else {
				return null;
			}
		}

		private String getEncoding(SiteSetting setting) {
			MainForm.instance.setStatus("ページのエンコーディングを取得");
			// The first read uses UTF-8 only to reach the meta tags, which are ASCII in common
			// encodings.
			Encoding enc = Encoding.GetEncoding(SiteSetting.ENCNAME_UTF_8);
			String html = load(setting, enc);
			String resultEncName = null;
			try {
				HtmlDocument doc = createHtmlDocument(html);
				HtmlElementCollection metaElms = doc.GetElementsByTagName("meta");
				foreach (HtmlElement elm in metaElms) {
					String charSetStr = elm.GetAttribute("charset");
					if (charSetStr != null && charSetStr.Length > 0) {
						// The first meta tag with a charset attribute wins, and its value is
						// upper-cased.
						resultEncName = charSetStr.ToUpper();
						break;
					}
					String contentStr = elm.GetAttribute("content");
					if (contentStr != null && contentStr.Length > 0) {
						// "text/html; charset=Shift_JIS" becomes "TEXT/HTML; CHARSET=SHIFT_JIS"
						// and splits into "TEXT/HTML", "", "CHARSET", "SHIFT_JIS", giving
						// "SHIFT_JIS".
						String[] strs = contentStr.ToUpper().Split(new char[] { ' ', '=', ';' });
						for (int i = 0; i < strs.Length; i++) {
							// The bound check makes a trailing "CHARSET" with no value yield
							// nothing rather than throw.
							if (strs[i].Equals("CHARSET") && i + 1 < strs.Length) {
								resultEncName = strs[i + 1];
								break;
							}
						}
						if (resultEncName != null) {
							break;
						}
					}
				}
			} catch (Exception ex) {
				// Any failure during parsing makes detection return null, so load returns null for
				// this page.
				if (!skipIfError) {
					MessageBox.Show("HTMLドキュメントの生成でエラーが発生しました。", "ダウンロード");
				}
				Log.writeErrorLog(setting, "HTMLドキュメントの生成でエラーが発生しました。", ex);
				resultEncName = null;
			} finally {
				// Disposes the browser created by createHtmlDocument.
				if (br != null) {
					br.Dispose();
				}
			}
			return resultEncName;
		}

		private HtmlDocument createHtmlDocument(String html) {
			// Stores the browser in the br field so that getEncoding's finally block can dispose
			// it. This method must therefore run before that block.
			br = new WebBrowser();
			br.Navigate("about:blank");
			br.ScriptErrorsSuppressed = true;
			HtmlDocument doc = br.Document;
			// OpenNew followed by Write replaces the blank page with the downloaded HTML, so its
			// elements can be queried.
			doc.OpenNew(false);
			doc.Write(html);
			return doc;
		}
		
		/// <summary>
		/// Each step returns null after logging a failure, and the chain stops there. The using
		/// blocks close the response, stream and reader on every path.
		/// </summary>
		private String load(SiteSetting setting, Encoding enc) {
			System.Net.WebRequest webreq = createRequest(setting);
			if (webreq == null) {
				return null;
			}

			using (System.Net.WebResponse webres = getResponse(setting, webreq)) {
				if (webres == null) {
					return null;
				}

				using (Stream st = getResponseStream(setting, webres)) {
					if (st == null) {
						return null;
					}

					using (StreamReader sr = getStreamReader(setting, st, enc)) {

						// Stream から、文字列を読み取る。
						String result = null;
						try {
							// Read or memory errors are logged and give a null result instead of
							// throwing.
							result = sr.ReadToEnd();
						} catch (OutOfMemoryException ex) {
							Log.writeErrorLog(setting, "返される文字列用のバッファを割り当てるためにはメモリが不足しています。", ex);
							result = null;
						} catch (IOException ex) {
							Log.writeErrorLog(setting, "I/O エラーが発生しました。", ex);
							result = null;
						}

						sr.Close();

						return result;

					} // using (StreamReader sr = getStreamReader(setting, st))

				} // using (Stream st = getResponseStream(setting, webres))

			} // using (System.Net.WebResponse webres = getResponse(setting, webreq))
			
		}

		/// <summary>
		/// リクエストを作成します。
		/// リクエストの作成でエラーが発生した場合、エラーログを出力します。
		/// 呼び出し元で、out FileNotFoundException を捕捉しないようにするために、
		/// リクエストの作成に関するメソッドでは、エラーログの出力を行います。
		/// 
		/// @param setting テキスト対象ページの設定情報
		/// @return リクエストを返します。リクエストの作成でエラーが発生した場合は、null を返します。
		/// </summary>
		private System.Net.WebRequest createRequest(SiteSetting setting) {
			try {
				// Errors from Create are caught below and logged, and the method returns null.
				System.Net.WebRequest webreq = System.Net.WebRequest.Create(setting.getURI());
				String userAgent = Settings.get().getUserAgent();
				// The cast to HttpWebRequest assumes an http or https URI.
				if (userAgent != null && userAgent.Length > 0) {
					((System.Net.HttpWebRequest)webreq).UserAgent = userAgent;
				}
				return webreq;

			} catch (NotSupportedException ex1) {
				Log.writeErrorLog(setting, "requestUriString で指定された要求スキームが登録されていません。", ex1);
				return null;
				
			} catch (ArgumentNullException ex2) {
				Log.writeErrorLog(setting, "requestUriString が null 参照 (Visual Basic では Nothing) です。", ex2);
				return null;
				
			} catch (System.Security.SecurityException ex3) {
				Log.writeErrorLog(setting, "呼び出し元に、要求された URI に接続するためのアクセス許可、または要求のリダイレクト先の URI に接続するためのアクセス許可がありません。", ex3);
				return null;
				
			} catch (UriFormatException ex4) {
				Log.writeErrorLog(setting, "requestUriString で指定された URI が有効な URI ではありません。", ex4);
				return null;
			}
		}

		/// <summary>
		/// コンテンツが存在するリソースへの応答を作成します。
		/// 応答の作成でエラーが発生した場合、エラーログを出力します。
		/// 呼び出し元で、out FileNotFoundException を捕捉しないようにするために、
		/// レスポンスの作成に関するメソッドでは、エラーログの出力を行います。
		/// 
		/// @param setting テキスト対象ページの設定情報
		/// @return 応答を返します。応答の作成でエラーが発生した場合は、null を返します。
		/// </summary>
		private System.Net.WebResponse getResponse(SiteSetting setting, System.Net.WebRequest webreq) {
			// Only NotImplementedException and WebException are caught here; any other exception
			// reaches the caller.
			try {
				return webreq.GetResponse();
			} catch (NotImplementedException ex) {
				Log.writeErrorLog(setting, "メソッドが派生クラスでオーバーライドされていないのに、そのメソッドへのアクセスが試行されました。 ", ex);
			} catch (System.Net.WebException ex) {
				
				String message = getExceptionStatusMessage(ex.Status);
				// A protocol error carries the server's response, so its status code and
				// description are added to the message before the response is closed.
				if (ex.Status == System.Net.WebExceptionStatus.ProtocolError) {
					message += "\nStatus Code : '" + ((System.Net.HttpWebResponse)ex.Response).StatusCode + "'";
					message += "\nStatus Description : '" + ((System.Net.HttpWebResponse)ex.Response).StatusDescription + "'";
					ex.Response.Close();
				}
				Log.writeErrorLog(setting, message, ex);
				// The message box is shown only when skipIfError is false; the log entry is always
				// written.
				if (!skipIfError) {
					MessageBox.Show(message, "サーバーからの応答エラー", MessageBoxButtons.OK);
				}
			}
			return null;
		}

		/// <summary>
		/// Maps each WebExceptionStatus to a fixed message. Values without a case fall to the
		/// default, which appends the status name.
		/// </summary>
		private String getExceptionStatusMessage(System.Net.WebExceptionStatus status) {
			String message;
			switch (status) {
				case System.Net.WebExceptionStatus.CacheEntryNotFound: {
					message = "指定したキャッシュ エントリが見つかりませんでした。";
					break;
				}
				case System.Net.WebExceptionStatus.ConnectFailure: {
					message = "トランスポート レベルで、リモート サービス ポイントと通信できませんでした。";
					break;
				}
				case System.Net.WebExceptionStatus.ConnectionClosed: {
					message = "接続を終了するのが早すぎました。";
					break;
				}
				case System.Net.WebExceptionStatus.KeepAliveFailure: {
					message = "Keep-alive ヘッダーを指定する要求のための接続が予期せずに閉じられました。";
					break;
				}
				case System.Net.WebExceptionStatus.MessageLengthLimitExceeded: {
					message = "サーバーに要求を送信、またはサーバーからの応答を受信しているときに、制限長を超えるメッセージが渡されました。";
					break;
				}
				case System.Net.WebExceptionStatus.NameResolutionFailure: {
					message = "名前解決サービスがホスト名を解決できませんでした。";
					break;
				}
				case System.Net.WebExceptionStatus.Pending: {
					message = "内部非同期要求が保留中です。";
					break;
				}
				case System.Net.WebExceptionStatus.PipelineFailure: {
					message = "要求がパイプライン処理された要求で、応答の受信前に接続が閉じられました。";
					break;
				}
				case System.Net.WebExceptionStatus.ProtocolError: {
					message = "サーバーから受信した応答は完了しましたが、プロトコルレベルのエラーを示しています。";
					break;
				}
				case System.Net.WebExceptionStatus.ProxyNameResolutionFailure: {
					message = "名前解決サービスがプロキシ ホスト名を解決できませんでした。";
					break;
				}
				case System.Net.WebExceptionStatus.ReceiveFailure: {
					message = "リモート サーバーから完全な応答が受信されませんでした。";
					break;
				}
				case System.Net.WebExceptionStatus.RequestCanceled: {
					message = "要求がキャンセルされたか、WebRequest.Abort メソッドが呼び出されたか、または分類できないエラーが発生しました。";
					break;
				}
				case System.Net.WebExceptionStatus.RequestProhibitedByCachePolicy: {
					message = "要求はキャッシュ ポリシーで許可されませんでした。";
					break;
				}
				case System.Net.WebExceptionStatus.RequestProhibitedByProxy: {
					message = "この要求はプロキシで許可されませんでした。";
					break;
				}
				case System.Net.WebExceptionStatus.SecureChannelFailure: {
					message = "SSL を使用して接続を確立する際にエラーが発生しました。";
					break;
				}
				case System.Net.WebExceptionStatus.SendFailure: {
					message = "完全な要求をリモート サーバーに送信できませんでした。";
					break;
				}
				case System.Net.WebExceptionStatus.ServerProtocolViolation: {
					message = "サーバー応答が有効な HTTP 応答ではありません。";
					break;
				}
				case System.Net.WebExceptionStatus.Success: {
					message = "エラーは発生しませんでした。";
					break;
				}
				case System.Net.WebExceptionStatus.Timeout: {
					message = "要求のタイムアウト時間中に応答が受信されませんでした。";
					break;
				}
				case System.Net.WebExceptionStatus.TrustFailure: {
					message = "サーバー証明書を検証できませんでした。";
					break;
				}
				case System.Net.WebExceptionStatus.UnknownError: {
					message = "未知の種類の例外が発生しました。";
					break;
				}
				default: {
					message = "未知の種類の例外が発生しました。:" + status;
					break;
				}
			}
			return message;
		}

		/// <summary>
		/// サーバーからのデータを含むストリームを返します。
		/// ストリームを返す際にエラーが発生した場合、エラーログを出力します。
		/// 呼び出し元で、out FileNotFoundException を捕捉しないようにするために、
		/// ストリームを返す際のメソッドでは、エラーログの出力を行います。
		/// </summary>
		private Stream getResponseStream(SiteSetting setting, System.Net.WebResponse webres) {
			// A NotSupportedException is logged and gives null, which makes load return null.
			try {
				return webres.GetResponseStream();
			} catch (NotSupportedException ex) {
				Log.writeErrorLog(setting, "メソッドが派生クラスでオーバーライドされていないのに、そのメソッドへのアクセスが試行されました。 ", ex);
				return null;
			}
		}

		/// <summary>
		/// StreamReader の新しいインスタンスを初期化します。
		/// オブジェクトの初期化でエラーが発生した場合、エラーログを出力します。
		/// 呼び出し元で、out FileNotFoundException を捕捉しないようにするために、
		/// オブジェクトの初期化に関するメソッドでは、エラーログの出力を行います。
		/// </summary>
		private StreamReader getStreamReader(SiteSetting setting, Stream st, Encoding enc) {
			// Both argument failures are logged with the stream and encoding values, and the
			// method returns null.
			try {
				return new StreamReader(st, enc);
			} catch (ArgumentNullException ex1) {
				Log.writeErrorLog(setting, "stream または encoding が null 参照 (Visual Basic では Nothing) です。 ", ex1);
				Log.writeErrorLog("Stream=" + st);
				Log.writeErrorLog("Encoding=" + enc);
				return null;
			} catch (ArgumentException ex2) {
				Log.writeErrorLog(setting, "stream が読み取りをサポートしていません。", ex2);
				Log.writeErrorLog("Stream=" + st);
				Log.writeErrorLog("Encoding=" + enc);
				return null;
			}
		}
		
	}
}
