/*
 * Browses the outcome of past downloads. Each ResultList in the array passed in becomes one entry
 * in the left list box, and selecting an entry fills the group box and grid with that list's name,
 * URI, directory, status and result rows. Each grid row keeps its Result object in the hidden last
 * column, and the selection, download and open handlers read it back from there instead of parsing
 * cell text. Selection changes enable or disable the Download and Open buttons, and a re-download
 * writes the selected file results and then redraws the current list.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.IO;
using System.Windows.Forms;
using System.Diagnostics;
using System.Reflection;

using CyriTro.main.downloader;

namespace CyriTro.main.result {

	public class ResultForm : System.Windows.Forms.Form {

		/// <summary>
		/// Column indexes follow the order of the AddRange call in InitializeComponent (Kind, URI,
		/// Filename, FileSize, Code, Message, Reslt), so reordering the columns there means
		/// renumbering these.
		/// </summary>
		const int COL_KIND		= 0;
		const int COL_URI		= 1;
		const int COL_FNAME		= 2;
		const int COL_SIZE		= 3;
		const int COL_RESULT	= 4;
		const int COL_MESSAGE	= 5;
		const int COL_OBJ		= 6;

		private System.ComponentModel.IContainer components = null;

		private System.Windows.Forms.GroupBox ResultGroupBox;
		private System.Windows.Forms.ListBox DownloadedListBox;
    private System.Windows.Forms.Label DirHeadLabel;
    private System.Windows.Forms.Label URLHeadLabel;
    private System.Windows.Forms.Label URLLabel;
    private System.Windows.Forms.Label NameLabel;
    private System.Windows.Forms.Label DirLabel;
    private System.Windows.Forms.Button CloseButton;
    private System.Windows.Forms.DataGridView ResultGridView;
    private System.Windows.Forms.Button DownloadButton;
    private Button OpenButton;
    private Label StatusLabel;
    private DataGridViewTextBoxColumn Kind;
    private DataGridViewTextBoxColumn URI;
    private DataGridViewTextBoxColumn Filename;
    private DataGridViewTextBoxColumn FileSize;
    private DataGridViewTextBoxColumn Code;
    private DataGridViewTextBoxColumn Message;
    private DataGridViewTextBoxColumn Reslt;
		private Button ClearButton;

        /// <summary>
        /// This is the same ArrayList object the caller passed in, so clearing it here also empties
        /// the caller's history.
        /// </summary>
        private ArrayList resultListArray;

		protected override void Dispose( bool disposing ) {
			if( disposing )	{
				if (components != null) {
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		private void InitializeComponent() {
            DataGridViewCellStyle dataGridViewCellStyle2 = new DataGridViewCellStyle();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ResultForm));
            this.ResultGroupBox = new System.Windows.Forms.GroupBox();
            this.StatusLabel = new System.Windows.Forms.Label();
            this.OpenButton = new System.Windows.Forms.Button();
            this.NameLabel = new System.Windows.Forms.Label();
            this.DownloadButton = new System.Windows.Forms.Button();
            this.ResultGridView = new System.Windows.Forms.DataGridView();
            this.Kind = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.URI = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Filename = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.FileSize = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Code = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Message = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Reslt = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.DirLabel = new System.Windows.Forms.Label();
            this.URLLabel = new System.Windows.Forms.Label();
            this.DirHeadLabel = new System.Windows.Forms.Label();
            this.URLHeadLabel = new System.Windows.Forms.Label();
            this.DownloadedListBox = new System.Windows.Forms.ListBox();
            this.CloseButton = new System.Windows.Forms.Button();
            this.ClearButton = new System.Windows.Forms.Button();
            this.ResultGroupBox.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ResultGridView)).BeginInit();
            this.SuspendLayout();
            // 
            // ResultGroupBox
            // 
            this.ResultGroupBox.Controls.Add(this.StatusLabel);
            this.ResultGroupBox.Controls.Add(this.OpenButton);
            this.ResultGroupBox.Controls.Add(this.NameLabel);
            this.ResultGroupBox.Controls.Add(this.DownloadButton);
            this.ResultGroupBox.Controls.Add(this.ResultGridView);
            this.ResultGroupBox.Controls.Add(this.DirLabel);
            this.ResultGroupBox.Controls.Add(this.URLLabel);
            this.ResultGroupBox.Controls.Add(this.DirHeadLabel);
            this.ResultGroupBox.Controls.Add(this.URLHeadLabel);
            this.ResultGroupBox.Location = new System.Drawing.Point(279, 21);
            this.ResultGroupBox.Name = "ResultGroupBox";
            this.ResultGroupBox.Size = new System.Drawing.Size(874, 389);
            this.ResultGroupBox.TabIndex = 0;
            this.ResultGroupBox.TabStop = false;
            this.ResultGroupBox.Text = "groupBox1";
            // 
            // StatusLabel
            // 
            this.StatusLabel.AutoSize = true;
            this.StatusLabel.BackColor = System.Drawing.Color.White;
            this.StatusLabel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.StatusLabel.Location = new System.Drawing.Point(18, 351);
            this.StatusLabel.Name = "StatusLabel";
            this.StatusLabel.Padding = new System.Windows.Forms.Padding(3);
            this.StatusLabel.Size = new System.Drawing.Size(57, 20);
            this.StatusLabel.TabIndex = 51;
            this.StatusLabel.Text = "STATUS";
            // 
            // OpenButton
            // 
            this.OpenButton.Location = new System.Drawing.Point(783, 351);
            this.OpenButton.Name = "OpenButton";
            this.OpenButton.Size = new System.Drawing.Size(75, 23);
            this.OpenButton.TabIndex = 50;
            this.OpenButton.Text = "表示";
            this.OpenButton.UseVisualStyleBackColor = true;
            this.OpenButton.Click += new System.EventHandler(this.OpenButton_Click);
            // 
            // NameLabel
            // 
            this.NameLabel.AutoSize = true;
            this.NameLabel.Location = new System.Drawing.Point(181, 359);
            this.NameLabel.Name = "NameLabel";
            this.NameLabel.Size = new System.Drawing.Size(29, 12);
            this.NameLabel.TabIndex = 19;
            this.NameLabel.Text = "名前";
            this.NameLabel.Visible = false;
            // 
            // DownloadButton
            // 
            this.DownloadButton.Location = new System.Drawing.Point(690, 351);
            this.DownloadButton.Name = "DownloadButton";
            this.DownloadButton.Size = new System.Drawing.Size(75, 23);
            this.DownloadButton.TabIndex = 49;
            this.DownloadButton.Text = "ダウンロード";
            this.DownloadButton.UseVisualStyleBackColor = true;
            this.DownloadButton.Click += new System.EventHandler(this.DownloadButton_Click);
            // 
            // ResultGridView
            // 
            this.ResultGridView.AllowUserToAddRows = false;
            this.ResultGridView.AllowUserToDeleteRows = false;
            this.ResultGridView.AllowUserToResizeColumns = false;
            this.ResultGridView.AllowUserToResizeRows = false;
            this.ResultGridView.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.ResultGridView.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.Kind,
            this.URI,
            this.Filename,
            this.FileSize,
            this.Code,
            this.Message,
            this.Reslt});
            this.ResultGridView.Location = new System.Drawing.Point(18, 81);
            this.ResultGridView.Name = "ResultGridView";
            this.ResultGridView.ReadOnly = true;
            this.ResultGridView.RowHeadersWidth = 20;
            this.ResultGridView.RowTemplate.Height = 21;
            this.ResultGridView.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.ResultGridView.Size = new System.Drawing.Size(840, 264);
            this.ResultGridView.TabIndex = 22;
            this.ResultGridView.SelectionChanged += new System.EventHandler(this.ResultGridView_SelectionChanged);
            // 
            // Kind
            // 
            this.Kind.FillWeight = 80F;
            this.Kind.HeaderText = "種別";
            this.Kind.MaxInputLength = 20;
            this.Kind.Name = "Kind";
            this.Kind.ReadOnly = true;
            this.Kind.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.Kind.Width = 80;
            // 
            // URI
            // 
            this.URI.FillWeight = 300F;
            this.URI.HeaderText = "URL";
            this.URI.Name = "URI";
            this.URI.ReadOnly = true;
            this.URI.Width = 300;
            // 
            // Filename
            // 
            this.Filename.HeaderText = "ファイル名";
            this.Filename.Name = "Filename";
            this.Filename.ReadOnly = true;
            // 
            // FileSize
            // 
            dataGridViewCellStyle2.Format = "N0";
            dataGridViewCellStyle2.NullValue = null;
            this.FileSize.DefaultCellStyle = dataGridViewCellStyle2;
            this.FileSize.FillWeight = 60F;
            this.FileSize.HeaderText = "サイズ";
            this.FileSize.MaxInputLength = 6;
            this.FileSize.Name = "FileSize";
            this.FileSize.ReadOnly = true;
            this.FileSize.Width = 60;
            // 
            // Code
            // 
            this.Code.FillWeight = 60F;
            this.Code.HeaderText = "結果";
            this.Code.MaxInputLength = 8;
            this.Code.Name = "Code";
            this.Code.ReadOnly = true;
            this.Code.Width = 60;
            // 
            // Message
            // 
            this.Message.FillWeight = 200F;
            this.Message.HeaderText = "メッセージ";
            this.Message.Name = "Message";
            this.Message.ReadOnly = true;
            this.Message.Width = 200;
            // 
            // Reslt
            // 
            this.Reslt.HeaderText = "Obj";
            this.Reslt.Name = "Reslt";
            this.Reslt.ReadOnly = true;
            this.Reslt.Visible = false;
            // 
            // DirLabel
            // 
            this.DirLabel.AutoSize = true;
            this.DirLabel.BackColor = System.Drawing.Color.White;
            this.DirLabel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.DirLabel.Location = new System.Drawing.Point(102, 46);
            this.DirLabel.Name = "DirLabel";
            this.DirLabel.Padding = new System.Windows.Forms.Padding(3);
            this.DirLabel.Size = new System.Drawing.Size(86, 20);
            this.DirLabel.TabIndex = 21;
            this.DirLabel.Text = "保存ディレクトリ";
            // 
            // URLLabel
            // 
            this.URLLabel.AutoSize = true;
            this.URLLabel.BackColor = System.Drawing.Color.White;
            this.URLLabel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.URLLabel.Location = new System.Drawing.Point(102, 17);
            this.URLLabel.Name = "URLLabel";
            this.URLLabel.Padding = new System.Windows.Forms.Padding(3);
            this.URLLabel.Size = new System.Drawing.Size(86, 20);
            this.URLLabel.TabIndex = 20;
            this.URLLabel.Text = "保存ディレクトリ";
            // 
            // DirHeadLabel
            // 
            this.DirHeadLabel.AutoSize = true;
            this.DirHeadLabel.Location = new System.Drawing.Point(16, 54);
            this.DirHeadLabel.Name = "DirHeadLabel";
            this.DirHeadLabel.Size = new System.Drawing.Size(78, 12);
            this.DirHeadLabel.TabIndex = 17;
            this.DirHeadLabel.Text = "保存ディレクトリ";
            // 
            // URLHeadLabel
            // 
            this.URLHeadLabel.AutoSize = true;
            this.URLHeadLabel.Location = new System.Drawing.Point(67, 25);
            this.URLHeadLabel.Name = "URLHeadLabel";
            this.URLHeadLabel.Size = new System.Drawing.Size(27, 12);
            this.URLHeadLabel.TabIndex = 15;
            this.URLHeadLabel.Text = "URL";
            // 
            // DownloadedListBox
            // 
            this.DownloadedListBox.FormattingEnabled = true;
            this.DownloadedListBox.ItemHeight = 12;
            this.DownloadedListBox.Location = new System.Drawing.Point(24, 21);
            this.DownloadedListBox.Name = "DownloadedListBox";
            this.DownloadedListBox.Size = new System.Drawing.Size(235, 412);
            this.DownloadedListBox.TabIndex = 1;
            this.DownloadedListBox.SelectedIndexChanged += new System.EventHandler(this.DownloadedListBox_SelectedIndexChanged);
            // 
            // CloseButton
            // 
            this.CloseButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.CloseButton.Location = new System.Drawing.Point(1078, 416);
            this.CloseButton.Name = "CloseButton";
            this.CloseButton.Size = new System.Drawing.Size(75, 23);
            this.CloseButton.TabIndex = 48;
            this.CloseButton.Text = "閉じる";
            this.CloseButton.UseVisualStyleBackColor = true;
            this.CloseButton.Click += new System.EventHandler(this.CloseButton_Click);
            // 
            // ClearButton
            // 
            this.ClearButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.ClearButton.Location = new System.Drawing.Point(969, 416);
            this.ClearButton.Name = "ClearButton";
            this.ClearButton.Size = new System.Drawing.Size(75, 23);
            this.ClearButton.TabIndex = 49;
            this.ClearButton.Text = "クリア";
            this.ClearButton.UseVisualStyleBackColor = true;
            this.ClearButton.Click += new System.EventHandler(this.ClearButton_Click);
            // 
            // ResultForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.CloseButton;
            this.ClientSize = new System.Drawing.Size(1180, 463);
            this.ControlBox = false;
            this.Controls.Add(this.ClearButton);
            this.Controls.Add(this.CloseButton);
            this.Controls.Add(this.DownloadedListBox);
            this.Controls.Add(this.ResultGroupBox);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "ResultForm";
            this.Text = "結果一覧";
            this.ResultGroupBox.ResumeLayout(false);
            this.ResultGroupBox.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ResultGridView)).EndInit();
            this.ResumeLayout(false);
        }

        public ResultForm(ArrayList resultListArray) {
			
			InitializeComponent();
            FileVersionInfo v = FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location);
            this.Text = "結果一覧 " + v.FileDescription+ " " + v.FileVersion;

            this.resultListArray=resultListArray;
			// Both buttons start disabled because no grid row is selected yet;
			// ResultGridView_SelectionChanged sets them from then on.
			DownloadButton.Enabled=false;
			OpenButton.Enabled=false;
			
			setupListbox();
			
			// Selecting the last entry raises SelectedIndexChanged and draws that list. With an
			// empty array the index is -1, nothing is selected and put() draws nothing.
			DownloadedListBox.SelectedIndex=resultListArray.Count-1;
		}


		//---------------------------------------------------------------------

		private void setupListbox() {
			
			DownloadedListBox.Items.Clear();
			foreach(ResultList l in resultListArray) {
				DownloadedListBox.Items.Add(l.getName());
			}
		}

        private void CloseButton_Click(object sender, EventArgs e) {
            Close();
        }

		private void DownloadedListBox_SelectedIndexChanged(object sender, System.EventArgs e) {
			put();
		}

		private void put() {
			// Guards the -1 index seen when nothing is selected.
			if(DownloadedListBox.SelectedIndex>=0) {
				ResultList list=(ResultList)resultListArray[DownloadedListBox.SelectedIndex];
				put(list);
			}
		}

		private void put(ResultList list) {

			ResultGroupBox.Text=list.getName();
			NameLabel.Text=list.getName();
			URLLabel.Text=list.getURI();
			DirLabel.Text=list.getDir();
			StatusLabel.Text=ResultList.getStatusName(list.getStatus());

			ResultGridView.Rows.Clear();
			// Rows are created up front because put(int, Result) indexes them directly. For
			// example, 3 results plus an HTML result and no shortcut give 4 rows, with the HTML
			// result at row 0 and the others at rows 1 to 3.
			ResultGridView.RowCount = (list.Count+(list.getHTMLResult()==null?0:1)+(list.getSHORTCUTResult()==null?0:1));
			int i=0;
			if(list.getHTMLResult() != null) {
				put(i++, list.getHTMLResult());
			}
			if(list.getSHORTCUTResult() != null) {
				put(i++, list.getSHORTCUTResult());
			}
			foreach (Result res in list) {
				put(i++, res);
			}
		}

		private void put(int row, Result res) {
			ResultGridView.Rows[row].Cells[COL_KIND].Value = res.getKindName();
			ResultGridView.Rows[row].Cells[COL_URI].Value = res.getURI();
			ResultGridView.Rows[row].Cells[COL_FNAME].Value = Path.GetFileName(res.getFilepath());
			long len ;
			// Sizes of 0 or less show as an empty cell rather than 0.
			ResultGridView.Rows[row].Cells[COL_SIZE].Value = (len = res.getSize())>0? len.ToString():"";
			ResultGridView.Rows[row].Cells[COL_RESULT].Value = res.getResultStr();
			ResultGridView.Rows[row].Cells[COL_MESSAGE].Value = res.getMessage();
			ResultGridView.Rows[row].Cells[COL_OBJ].Value = res;
		}


        private void ResultGridView_SelectionChanged(object sender, EventArgs e) {
			bool filePossible=false;
			bool openPossible=false;
			foreach(DataGridViewRow row in ResultGridView.SelectedRows) {
				Result res = (Result)row.Cells[COL_OBJ].Value;
				if(res!=null) {
					// Any one selected FILE row enables Download, and any one selected row with
					// result code NOERR enables Open; the loop ends as soon as both are known.
					if(res.getKind()==Result.KIND.FILE) {
						filePossible=true;
					}
					if(res.getResultCode()==Result.NOERR) {
						openPossible=true;
					}
					if(filePossible && openPossible) {
						break;
					}
				}
			}
			DownloadButton.Enabled=filePossible;
			OpenButton.Enabled=openPossible;
		}

		private void DownloadButton_Click(object sender, System.EventArgs e) {
			ArrayList targets = new ArrayList();
			foreach(DataGridViewRow row in ResultGridView.SelectedRows) {
				Result res = (Result)row.Cells[COL_OBJ].Value;
				if(res!=null && res.getKind()==Result.KIND.FILE) {
					targets.Add(res);
				}
			}
			if(targets.Count>0) {
				// The write runs synchronously, so the form is disabled for its duration and
				// re-enabled afterwards. put() then redraws the selected list so the grid reflects
				// whatever the write changed.
				setEnabled(false);
				ContentWriter c = new ContentWriter(false);
				c.write(targets);
				setEnabled(true);

				put();
			}
		}

        private void setEnabled(bool enable) {
            ResultGroupBox.Enabled = enable;
            DownloadedListBox.Enabled = enable;
            DirHeadLabel.Enabled = enable;
            URLHeadLabel.Enabled = enable;
            URLLabel.Enabled = enable;
            NameLabel.Enabled = enable;
            DirLabel.Enabled = enable;
            CloseButton.Enabled = enable;
            ResultGridView.Enabled = enable;
            DownloadButton.Enabled = enable;
			StatusLabel.Enabled = enable;
		}

        /// <summary>
        /// Only the first selected row with result code 0 is opened, passing its file path to the
        /// shell.
        /// </summary>
        private void OpenButton_Click(object sender, EventArgs e) {
			
			DataGridViewSelectedRowCollection rows = ResultGridView.SelectedRows;
			foreach(DataGridViewRow row in rows) {
				Result res = (Result)(row.Cells[COL_OBJ].Value);
				if(res!=null && res.getResultCode()==Result.NOERR) {
					Process.Start(res.getFilepath());
					break;
				}
			}
		}

        private void ClearButton_Click(object sender, EventArgs e) {
		    if (MessageBox.Show("結果履歴を全て削除して閉じますか？", "結果履歴の削除", MessageBoxButtons.YesNo) == DialogResult.Yes) { 
                // Only a Yes answer clears the history; the form then closes because it has
                // nothing left to show.
                resultListArray.Clear();
                Close();
            }
        }
    }
}
