/*
 * Main window that turns a URL, or a list of URLs, into page downloads. Each URL is resolved to a
 * copy of a settings template (one matched by URL, otherwise the default), given to a Downloader
 * together with a fresh ResultList, and the outcome is shown in the status label. Result lists
 * that hold anything are kept in an in-memory history, and that history is what the result dialog
 * receives. The constructor publishes the form through the static instance so download code can
 * report progress. Downloads run synchronously inside the click handlers, so the inputs are
 * disabled around them and labels are repainted by hand.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.Windows.Forms;

using CyriTro.main.downloader;
using CyriTro.main.result;
using CyriTro.main.settings;

namespace CyriTro.main
{
	/// <summary>
	/// メインウィンドウ。URL を指定してダウンロードし、処理状況と結果履歴を保持する。
	/// </summary>
	public class MainForm : Form
	{
		/// <summary>
		/// ダウンロード処理から状況を表示するためのインスタンス
		/// </summary>
		public static MainForm instance;

		/// <summary>
		/// 結果履歴（ページごとの ResultList）
		/// </summary>
		private ArrayList resultListArray = new ArrayList();

		/// <summary>
		/// <see cref="MainForm"/>クラスのインスタンスを初期化します。
		/// </summary>
		public MainForm()
		{
			// Assigned before anything else so callers of instance.setStatus can reach this form
			// as soon as it is built.
			instance = this;
			Settings.get();
			this.InitializeComponent();
			this.Text = Program.ApplicationName + " " + Program.Version;
		}

		/// <summary>
		/// 処理状況を表示し、ログに出力する。
		/// </summary>
		public void setStatus(string text)
		{
			// Refresh repaints at once; the download runs on the UI thread, so without it the
			// label would only update after the click handler returns.
			this.StatusLabel.Text = text;
			this.StatusLabel.Refresh();
			Log.write(TraceEventType.Information, 0, text);
		}

		/// <summary>
		/// 処理中のテンプレート名・タイトルを表示する。
		/// </summary>
		public void setCurrentTitleText(string text)
		{
			this.CurrentTitleLabel.Text = text;
			this.CurrentTitleLabel.Refresh();
		}

		/// <summary>
		/// アンマネージリソースを開放します。
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if(disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Private Method

		/// <summary>
		/// URL にマッチしたテンプレート、なければ標準テンプレートの複製に URL を設定して返す。
		/// テンプレートが無い場合は null。
		/// </summary>
		private SiteTemplate getSetting(string url)
		{
			// Lookup order is matched template first, then the default; null comes back only when
			// neither exists.
			SiteTemplate template = Settings.get().getMatchedTemplate(url);
			if (template == null)
			{
				template = Settings.get().getDefault();
			}
			if (template == null)
			{
				return null;
			}
			// The URL is set on the clone rather than on the template held by Settings.
			SiteTemplate setting = template.clone();
			setting.setURI(url);
			return setting;
		}

		/// <summary>
		/// 1ページをダウンロードし、結果を履歴に追加する。
		/// </summary>
		private void download(SiteTemplate setting, bool skipIfError, Settings.IfDirExists action)
		{
			// Each page gets its own ResultList, marked RUN before the Downloader fills it; an
			// exception is logged and turns the status to ERROR.
			ResultList resultList = new ResultList(setting.getURI(), setting.getDir());
			resultList.setStatus(ResultList.STATUS.RUN);
			try
			{
				new Downloader(skipIfError).write(setting, action, resultList);
			}
			catch (Exception e)
			{
				Log.writeErrorLog(setting, e);
				resultList.setStatus(ResultList.STATUS.ERROR);
			}
			// These steps run whether or not the download threw, so the page log is closed and the
			// title line cleared on every page.
			Log.closePageLog();
			setCurrentTitleText("");
			setStatus(setting.getURI() + " : " + ResultList.getStatusName(resultList.getStatus()));
			// A page is kept in the history only if it produced an HTML result, a shortcut result
			// or at least one item, so a failed page with nothing recorded is reported in the
			// status but not kept.
			if (resultList.getHTMLResult() != null || resultList.getSHORTCUTResult() != null || resultList.Count > 0)
			{
				resultListArray.Add(resultList);
			}
		}

		/// <summary>
		/// Turns every input and button on or off together; the download handlers call it with
		/// false before downloading and true afterwards.
		/// </summary>
		private void setEnabled(bool enable)
		{
			URLTextBox.Enabled = enable;
			DownloadButton.Enabled = enable;
			URLListTextBox.Enabled = enable;
			LumpDownloadButton.Enabled = enable;
			ResultButton.Enabled = enable;
			SettingButton.Enabled = enable;
			AboutButton.Enabled = enable;
		}

		/// <summary>
		/// C#で定義しているコントロールを初期化します。
		/// </summary>
		private void InitializeComponent()
		{
			this.URLLabel = new System.Windows.Forms.Label();
			this.URLTextBox = new System.Windows.Forms.TextBox();
			this.DownloadButton = new System.Windows.Forms.Button();
			this.URLListLabel = new System.Windows.Forms.Label();
			this.URLListTextBox = new System.Windows.Forms.TextBox();
			this.LumpDownloadButton = new System.Windows.Forms.Button();
			this.ResultButton = new System.Windows.Forms.Button();
			this.SettingButton = new System.Windows.Forms.Button();
			this.AboutButton = new System.Windows.Forms.Button();
			this.CurrentTitleLabel = new System.Windows.Forms.Label();
			this.StatusLabel = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// URLLabel
			// 
			this.URLLabel.AutoSize = true;
			this.URLLabel.Location = new System.Drawing.Point(12, 17);
			this.URLLabel.Name = "URLLabel";
			this.URLLabel.Size = new System.Drawing.Size(27, 12);
			this.URLLabel.TabIndex = 0;
			this.URLLabel.Text = "URL";
			// 
			// URLTextBox
			// 
			this.URLTextBox.AllowDrop = true;
			this.URLTextBox.Location = new System.Drawing.Point(75, 14);
			this.URLTextBox.Name = "URLTextBox";
			this.URLTextBox.Size = new System.Drawing.Size(500, 19);
			this.URLTextBox.TabIndex = 1;
			// 
			// DownloadButton
			// 
			this.DownloadButton.Location = new System.Drawing.Point(590, 12);
			this.DownloadButton.Name = "DownloadButton";
			this.DownloadButton.Size = new System.Drawing.Size(110, 23);
			this.DownloadButton.TabIndex = 2;
			this.DownloadButton.Text = "ダウンロード";
			this.DownloadButton.UseVisualStyleBackColor = true;
			this.DownloadButton.Click += new System.EventHandler(this.DownloadButton_Click);
			// 
			// URLListLabel
			// 
			this.URLListLabel.AutoSize = true;
			this.URLListLabel.Location = new System.Drawing.Point(12, 48);
			this.URLListLabel.Name = "URLListLabel";
			this.URLListLabel.Size = new System.Drawing.Size(51, 12);
			this.URLListLabel.TabIndex = 3;
			this.URLListLabel.Text = "URL一覧";
			// 
			// URLListTextBox
			// 
			this.URLListTextBox.AcceptsReturn = true;
			this.URLListTextBox.Location = new System.Drawing.Point(75, 45);
			this.URLListTextBox.Multiline = true;
			this.URLListTextBox.Name = "URLListTextBox";
			this.URLListTextBox.ScrollBars = System.Windows.Forms.ScrollBars.Both;
			this.URLListTextBox.Size = new System.Drawing.Size(500, 160);
			this.URLListTextBox.TabIndex = 4;
			this.URLListTextBox.WordWrap = false;
			// 
			// LumpDownloadButton
			// 
			this.LumpDownloadButton.Location = new System.Drawing.Point(590, 45);
			this.LumpDownloadButton.Name = "LumpDownloadButton";
			this.LumpDownloadButton.Size = new System.Drawing.Size(110, 23);
			this.LumpDownloadButton.TabIndex = 5;
			this.LumpDownloadButton.Text = "一括ダウンロード";
			this.LumpDownloadButton.UseVisualStyleBackColor = true;
			this.LumpDownloadButton.Click += new System.EventHandler(this.LumpDownloadButton_Click);
			// 
			// ResultButton
			// 
			this.ResultButton.Location = new System.Drawing.Point(590, 124);
			this.ResultButton.Name = "ResultButton";
			this.ResultButton.Size = new System.Drawing.Size(110, 23);
			this.ResultButton.TabIndex = 6;
			this.ResultButton.Text = "結果一覧";
			this.ResultButton.UseVisualStyleBackColor = true;
			this.ResultButton.Click += new System.EventHandler(this.ResultButton_Click);
			// 
			// SettingButton
			// 
			this.SettingButton.Location = new System.Drawing.Point(590, 153);
			this.SettingButton.Name = "SettingButton";
			this.SettingButton.Size = new System.Drawing.Size(110, 23);
			this.SettingButton.TabIndex = 7;
			this.SettingButton.Text = "設定";
			this.SettingButton.UseVisualStyleBackColor = true;
			this.SettingButton.Click += new System.EventHandler(this.SettingButton_Click);
			// 
			// AboutButton
			// 
			this.AboutButton.Location = new System.Drawing.Point(590, 182);
			this.AboutButton.Name = "AboutButton";
			this.AboutButton.Size = new System.Drawing.Size(110, 23);
			this.AboutButton.TabIndex = 8;
			this.AboutButton.Text = "About";
			this.AboutButton.UseVisualStyleBackColor = true;
			this.AboutButton.Click += new System.EventHandler(this.AboutButton_Click);
			// 
			// CurrentTitleLabel
			// 
			this.CurrentTitleLabel.AutoEllipsis = true;
			this.CurrentTitleLabel.Location = new System.Drawing.Point(12, 218);
			this.CurrentTitleLabel.Name = "CurrentTitleLabel";
			this.CurrentTitleLabel.Size = new System.Drawing.Size(688, 16);
			this.CurrentTitleLabel.TabIndex = 9;
			// 
			// StatusLabel
			// 
			this.StatusLabel.AutoEllipsis = true;
			this.StatusLabel.BackColor = System.Drawing.Color.White;
			this.StatusLabel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.StatusLabel.Location = new System.Drawing.Point(12, 240);
			this.StatusLabel.Name = "StatusLabel";
			this.StatusLabel.Padding = new System.Windows.Forms.Padding(3);
			this.StatusLabel.Size = new System.Drawing.Size(688, 22);
			this.StatusLabel.TabIndex = 10;
			// 
			// MainForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(714, 274);
			this.Controls.Add(this.StatusLabel);
			this.Controls.Add(this.CurrentTitleLabel);
			this.Controls.Add(this.AboutButton);
			this.Controls.Add(this.ResultButton);
			this.Controls.Add(this.SettingButton);
			this.Controls.Add(this.LumpDownloadButton);
			this.Controls.Add(this.URLListTextBox);
			this.Controls.Add(this.URLListLabel);
			this.Controls.Add(this.DownloadButton);
			this.Controls.Add(this.URLTextBox);
			this.Controls.Add(this.URLLabel);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.MaximizeBox = false;
			this.Name = "MainForm";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "MainForm";
			this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.MainForm_FormClosed);
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		#region ボタンイベント

		/// <summary>
		/// ダウンロードボタンが押された際のイベントです。
		/// </summary>
		private void DownloadButton_Click(object sender, EventArgs e)
		{
			string url = URLTextBox.Text.Trim();
			if (url.Length == 0)
			{
				MessageBox.Show("URLを入力してください。", "ダウンロード");
				return;
			}
			SiteTemplate setting = getSetting(url);
			if (setting == null)
			{
				MessageBox.Show("テンプレートがありません。設定でテンプレートを追加してください。", "ダウンロード");
				return;
			}
			setEnabled(false);
			// A single download does not skip on errors and asks the user when the target folder
			// exists.
			download(setting, false, Settings.IfDirExists.ShowDialog);
			setEnabled(true);
		}

		/// <summary>
		/// 一括ダウンロードボタンが押された際のイベントです。
		/// </summary>
		private void LumpDownloadButton_Click(object sender, EventArgs e)
		{
			// Only an empty template list is rejected up front; a URL that still finds no template
			// is logged and skipped inside the loop.
			if (URLListTextBox.Text.Trim().Length == 0)
			{
				MessageBox.Show("URLを入力してください。", "一括ダウンロード");
				return;
			}
			if (Settings.get().countTemplate() == 0)
			{
				MessageBox.Show("テンプレートがありません。設定でテンプレートを追加してください。", "一括ダウンロード");
				return;
			}
			setEnabled(false);
			// Blank lines are ignored; each remaining line is a separate download with
			// skip-on-error on and the folder action taken from settings.
			foreach (string line in URLListTextBox.Lines)
			{
				string url = line.Trim();
				if (url.Length == 0)
				{
					continue;
				}
				SiteTemplate setting = getSetting(url);
				if (setting == null)
				{
					Log.writeErrorLog(null, "テンプレートがありません。URL=" + url);
					continue;
				}
				download(setting, true, Settings.get().getLumpIfDirExists());
			}
			setEnabled(true);
		}

		/// <summary>
		/// 結果一覧ボタンが押された際のイベントです。
		/// </summary>
		private void ResultButton_Click(object sender, EventArgs e)
		{
			// The dialog gets the live history list, not a copy made here, and is disposed once
			// closed.
			using (ResultForm form = new ResultForm(resultListArray))
			{
				form.ShowDialog(this);
			}
		}

		/// <summary>
		/// 設定ボタンが押された際のイベントです。
		/// </summary>
		private void SettingButton_Click(object sender, EventArgs e)
		{
			using (SettingForm form = new SettingForm())
			{
				form.ShowDialog(this);
			}
		}

		/// <summary>
		/// Aboutボタンが押された際のイベントです。
		/// </summary>
		private void AboutButton_Click(object sender, EventArgs e)
		{
			using (About about = new About())
			{
				about.ShowDialog(this);
			}
		}

		/// <summary>
		/// All logs are closed when the main window closes.
		/// </summary>
		private void MainForm_FormClosed(object sender, FormClosedEventArgs e)
		{
			Log.closeAll();
		}

		#endregion

		#endregion

		#region Component Designer generated code

		/// <summary>
		/// 必要なデザイナ変数です。
		/// </summary>
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Label URLLabel;
		private System.Windows.Forms.TextBox URLTextBox;
		private System.Windows.Forms.Button DownloadButton;
		private System.Windows.Forms.Label URLListLabel;
		private System.Windows.Forms.TextBox URLListTextBox;
		private System.Windows.Forms.Button LumpDownloadButton;
		private System.Windows.Forms.Button ResultButton;
		private System.Windows.Forms.Button SettingButton;
		private System.Windows.Forms.Button AboutButton;
		private System.Windows.Forms.Label CurrentTitleLabel;
		private System.Windows.Forms.Label StatusLabel;

		#endregion
	}
}
