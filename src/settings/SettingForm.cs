/*
 * Dialog that edits the template list, the selected template's fields and the general options on
 * the object returned by Settings.get(). The field current records which template the template
 * controls show. takeTemplate writes those controls back into that template and must run while
 * current still holds the old index, which is why list-changing actions call it first; putTemplate
 * loads the newly selected one. refresh rebuilds the list and drives selection through the
 * SelectedIndexChanged handler. Edits go into the in-memory settings as they happen, and only the
 * save button calls settings.save().
 */
using System;
using System.Windows.Forms;

namespace CyriTro.main.settings
{
	/// <summary>
	/// 設定ウィンドウ。テンプレートの追加・名前変更・削除・標準指定、各テンプレートの設定、
	/// 全般の設定を編集し、設定ファイルに保存する。
	/// </summary>
	public class SettingForm : Form
	{
		/// <summary>
		/// SaveFileComboBox の項目の順
		/// </summary>
		private static readonly Settings.SAVEFILE[] SAVEFILES = { Settings.SAVEFILE.TITLE, Settings.SAVEFILE.URL, Settings.SAVEFILE.NONE };

		/// <summary>
		/// Settings object that every read and write in this dialog goes through.
		/// </summary>
		private Settings settings;

		/// <summary>
		/// 表示中のテンプレートのインデックス（なければ -1）
		/// </summary>
		private int current = -1;

		/// <summary>
		/// <see cref="SettingForm"/>クラスのインスタンスを初期化します。
		/// </summary>
		public SettingForm()
		{
			this.InitializeComponent();
			this.settings = Settings.get();
			// The encoding list is filled before refresh so the combo box already has its items
			// when the first template is shown.
			this.EncodingComboBox.Items.AddRange(SiteSetting.getEncnameList());
			putGeneral();
			// A negative default index becomes 0, so the first template is selected; with no
			// templates, refresh selects nothing.
			refresh(Math.Max(settings.getDefaultIndex(), 0));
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
		/// テンプレート一覧を作り直し、指定した番目を選択する。
		/// </summary>
		private void refresh(int select)
		{
			// Reset before rebuilding so the handler treats the coming selection as new and does
			// not write the controls into whatever template now sits at the old index. For
			// example, after deleting index 1, refresh(1) fires the handler with current -1 and
			// SelectedIndex 1. takeTemplate returns early, current becomes 1 and putTemplate loads
			// the template that moved into that slot.
			current = -1;
			TemplateListBox.Items.Clear();
			for (int i = 0; i < settings.countTemplate(); i++)
			{
				SiteTemplate template = settings.getTemplate(i);
				// The default template is shown with the "(標準)" suffix.
				TemplateListBox.Items.Add(template.isDefault() ? template.getName() + " (標準)" : template.getName());
			}
			if (0 <= select && select < TemplateListBox.Items.Count)
			{
				TemplateListBox.SelectedIndex = select;
			}
			// current is only non-negative here if setting SelectedIndex above ran the handler, so
			// the editing controls stay disabled when nothing is selected.
			TemplateGroupBox.Enabled = (current >= 0);
			RenameButton.Enabled = (current >= 0);
			DeleteButton.Enabled = (current >= 0);
			DefaultButton.Enabled = (current >= 0);
		}

		/// <summary>
		/// 選択中のテンプレートをコントロールに表示する。
		/// </summary>
		private void putTemplate()
		{
			SiteTemplate template = settings.getTemplate(current);
			// Null strings are shown as empty text.
			URITextBox.Text = template.getURI() ?? "";
			DirTextBox.Text = template.getDir() ?? "";
			EncodingComboBox.Text = template.getEncoding() ?? "";
			TitleTagTextBox.Text = template.getTitleTag() ?? "";
			MaxSizeTextBox.Text = template.getMaxSize().ToString();
			MinSizeTextBox.Text = template.getMinSize().ToString();
			SettingUtils.putTagAttr(template, TagAttrGridView);
			SettingUtils.putSaveStrStart(template, SaveStartGridView);
			SettingUtils.putSaveStrEnd(template, SaveEndGridView);
			SettingUtils.putIgnoreStrStart(template, IgnoreStartGridView);
			SettingUtils.putIgnoreStrEnd(template, IgnoreEndGridView);
			SettingUtils.putPixRestriction(template, PixGridView);
		}

		/// <summary>
		/// コントロールの値を選択中のテンプレートに戻す。
		/// </summary>
		private void takeTemplate()
		{
			// Nothing to write back when no template is shown.
			if (current < 0)
			{
				return;
			}
			SiteTemplate template = settings.getTemplate(current);
			SettingUtils.setURL(template, URITextBox);
			SettingUtils.setDir(template, DirTextBox);
			SettingUtils.setEncoding(template, EncodingComboBox);
			SettingUtils.setTitleTag(template, TitleTagTextBox);
			SettingUtils.getFileSize(template, MaxSizeTextBox, MinSizeTextBox);

			// 一覧は置き換える（空の行は残さない）
			while (template.getTagCount() > 0)
			{
				template.removeTagAttr(0);
			}
			SettingUtils.setTagAttr(template, TagAttrGridView);
			for (int i = template.getTagCount() - 1; i >= 0; i--)
			{
				if (template.getTag(i).Length == 0)
				{
					template.removeTagAttr(i);
				}
			}
			// The save and ignore lists are likewise emptied before being refilled from their
			// grids.
			while (template.getSaveStrStartCount() > 0)
			{
				template.removeSaveStrStart(0);
			}
			while (template.getSaveStrEndCount() > 0)
			{
				template.removeSaveStrEnd(0);
			}
			while (template.getIgnoreStrStartCount() > 0)
			{
				template.removeIgnoreStrStart(0);
			}
			while (template.getIgnoreStrEndCount() > 0)
			{
				template.removeIgnoreStrEnd(0);
			}
			SettingUtils.setSaveStrStart(template, SaveStartGridView, 0);
			SettingUtils.setSaveStrEnd(template, SaveEndGridView, 0);
			SettingUtils.setIgnoreStrStart(template, IgnoreStartGridView, 0);
			SettingUtils.setIgnoreStrEnd(template, IgnoreEndGridView, 0);
			SettingUtils.setPixRestriction(template, PixGridView);
		}

		/// <summary>
		/// 全般の設定をコントロールに表示する。
		/// </summary>
		private void putGeneral()
		{
			UserAgentTextBox.Text = settings.getUserAgent();
			// The enum value is used directly as the item index, so the combo items must stay in
			// the same order as the enum's numeric values.
			LumpComboBox.SelectedIndex = (int)settings.getLumpIfDirExists();
			// Array.IndexOf maps the enum to its position in SAVEFILES, whose order matches the
			// Title, URL, None items.
			SaveFileComboBox.SelectedIndex = Array.IndexOf(SAVEFILES, settings.getSaveFile());
			AppLogCheckBox.Checked = settings.isApplicationLogEnabled();
			PageLogCheckBox.Checked = settings.isPageLogEnabled();
			ResultMaxCountTextBox.Text = settings.getResultMaxCount().ToString();
			SettingUtils.putReplace(settings, ReplaceGridView);
		}

		/// <summary>
		/// 全般の設定をコントロールから戻す。結果の最大保存数が数値でなければ false。
		/// </summary>
		private bool takeGeneral()
		{
			int count;
			// The number is checked before any setter runs, so invalid input leaves every general
			// setting unchanged.
			if (!int.TryParse(ResultMaxCountTextBox.Text.Trim(), out count))
			{
				MessageBox.Show("結果の最大保存数は数値で入力してください。", "設定");
				return false;
			}
			settings.setResultMaxCount(count);
			settings.setUserAgent(UserAgentTextBox.Text);
			settings.setLumpIfDirExists((Settings.IfDirExists)LumpComboBox.SelectedIndex);
			settings.setSaveFile(SAVEFILES[SaveFileComboBox.SelectedIndex]);
			settings.setApplicationLogEnabled(AppLogCheckBox.Checked);
			settings.setPageLogEnabled(PageLogCheckBox.Checked);
			SettingUtils.setReplace(settings, ReplaceGridView);
			return true;
		}

		/// <summary>
		/// テンプレート名として使えるかを確認し、使えなければその旨を表示する。
		/// </summary>
		private bool checkName(string name)
		{
			if (SiteTemplate.checkName(name))
			{
				return true;
			}
			MessageBox.Show("「" + name + "」はテンプレート名に使えません。", "設定");
			return false;
		}

		#region ボタンイベント

		/// <summary>
		/// Writes back to the old template before switching, then loads the new one; re-selecting
		/// the same index does nothing.
		/// </summary>
		private void TemplateListBox_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (current != TemplateListBox.SelectedIndex)
			{
				takeTemplate();
				current = TemplateListBox.SelectedIndex;
				if (current >= 0)
				{
					putTemplate();
				}
			}
		}

		private void AddButton_Click(object sender, EventArgs e)
		{
			// Edits to the current template are stored first because refresh rebuilds the list and
			// the selection.
			takeTemplate();
			using (SettingNameAndURIDialog dialog = new SettingNameAndURIDialog("", ""))
			{
				if (dialog.ShowDialog(this) == DialogResult.OK && checkName(dialog.getName()))
				{
					SiteTemplate template = settings.create(dialog.getName());
					template.setURI(dialog.getURI());
					settings.setTemplate(template);
					// The new template is selected by looking up its name; a cancelled dialog or a
					// rejected name changes nothing.
					refresh(settings.getTemplateIndex(template.getName()));
				}
			}
		}

		private void RenameButton_Click(object sender, EventArgs e)
		{
			takeTemplate();
			// The same position is selected again after renaming.
			int index = current;
			using (SettingNameDialog dialog = new SettingNameDialog(settings.getTemplate(index).getName()))
			{
				if (dialog.ShowDialog(this) == DialogResult.OK && checkName(dialog.get()))
				{
					settings.getTemplate(index).setName(dialog.get());
					refresh(index);
				}
			}
		}

		private void DeleteButton_Click(object sender, EventArgs e)
		{
			// No write-back here because the template is being removed. Selection stays at the
			// same position, or moves to the new last one; deleting index 2 of 3 gives min(2, 1) =
			// 1. Deleting the only template gives -1, so nothing is selected.
			int index = current;
			settings.removeTemplate(index);
			refresh(Math.Min(index, settings.countTemplate() - 1));
		}

		private void DefaultButton_Click(object sender, EventArgs e)
		{
			takeTemplate();
			int index = current;
			// refresh moves the "(標準)" suffix to the new default.
			settings.setDefault(index);
			refresh(index);
		}

		private void URIButton_Click(object sender, EventArgs e)
		{
			// The URI text box is read-only, so this dialog is the only way to change it; the
			// value reaches the template on the next takeTemplate.
			using (SettingURIDialog dialog = new SettingURIDialog())
			{
				dialog.set(URITextBox.Text);
				if (dialog.ShowDialog(this) == DialogResult.OK)
				{
					URITextBox.Text = dialog.get();
				}
			}
		}

		private void SaveButton_Click(object sender, EventArgs e)
		{
			// Template edits are written into settings before the general check, so they stay in
			// memory even if saving is aborted.
			takeTemplate();
			if (!takeGeneral())
			{
				return;
			}
			bool saved;
			try
			{
				// A false return and an exception are both reported to the user with the same
				// message; the exception is also logged.
				saved = settings.save();
			}
			catch (Exception ex)
			{
				Log.writeErrorLog(null, "設定の保存に失敗しました。", ex);
				saved = false;
			}
			if (!saved)
			{
				MessageBox.Show("設定の保存に失敗しました。", "設定");
			}
		}

		private void CloseButton_Click(object sender, EventArgs e)
		{
			// Closing keeps the current edits in the in-memory settings without saving them to the
			// file.
			takeTemplate();
			this.Close();
		}

		#endregion

		/// <summary>
		/// グリッドを初期化する。
		/// </summary>
		private static void initGrid(DataGridView grid, string name, System.Drawing.Point location, System.Drawing.Size size, int tabIndex, params DataGridViewColumn[] columns)
		{
			// Shared grid setup; Fill mode lets the columns share the grid's width.
			grid.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
			grid.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			grid.Columns.AddRange(columns);
			grid.Location = location;
			grid.Name = name;
			grid.RowHeadersWidth = 20;
			grid.RowTemplate.Height = 21;
			grid.Size = size;
			grid.TabIndex = tabIndex;
		}

		/// <summary>
		/// Builds a plain text column with the given name and header.
		/// </summary>
		private static DataGridViewTextBoxColumn column(string name, string headerText)
		{
			DataGridViewTextBoxColumn column = new DataGridViewTextBoxColumn();
			column.HeaderText = headerText;
			column.Name = name;
			return column;
		}

		/// <summary>
		/// C#で定義しているコントロールを初期化します。
		/// </summary>
		private void InitializeComponent()
		{
			this.TemplateListBox = new System.Windows.Forms.ListBox();
			this.AddButton = new System.Windows.Forms.Button();
			this.RenameButton = new System.Windows.Forms.Button();
			this.DeleteButton = new System.Windows.Forms.Button();
			this.DefaultButton = new System.Windows.Forms.Button();
			this.TemplateGroupBox = new System.Windows.Forms.GroupBox();
			this.URILabel = new System.Windows.Forms.Label();
			this.URITextBox = new System.Windows.Forms.TextBox();
			this.URIButton = new System.Windows.Forms.Button();
			this.DirLabel = new System.Windows.Forms.Label();
			this.DirTextBox = new System.Windows.Forms.TextBox();
			this.EncodingLabel = new System.Windows.Forms.Label();
			this.EncodingComboBox = new System.Windows.Forms.ComboBox();
			this.TitleTagLabel = new System.Windows.Forms.Label();
			this.TitleTagTextBox = new System.Windows.Forms.TextBox();
			this.MaxSizeLabel = new System.Windows.Forms.Label();
			this.MaxSizeTextBox = new System.Windows.Forms.TextBox();
			this.MinSizeLabel = new System.Windows.Forms.Label();
			this.MinSizeTextBox = new System.Windows.Forms.TextBox();
			this.TagAttrGridView = new System.Windows.Forms.DataGridView();
			this.PixGridView = new System.Windows.Forms.DataGridView();
			this.PixSymbolColumn = new System.Windows.Forms.DataGridViewComboBoxColumn();
			this.SaveStartGridView = new System.Windows.Forms.DataGridView();
			this.SaveEndGridView = new System.Windows.Forms.DataGridView();
			this.IgnoreStartGridView = new System.Windows.Forms.DataGridView();
			this.IgnoreEndGridView = new System.Windows.Forms.DataGridView();
			this.GeneralGroupBox = new System.Windows.Forms.GroupBox();
			this.UserAgentLabel = new System.Windows.Forms.Label();
			this.UserAgentTextBox = new System.Windows.Forms.TextBox();
			this.LumpLabel = new System.Windows.Forms.Label();
			this.LumpComboBox = new System.Windows.Forms.ComboBox();
			this.SaveFileLabel = new System.Windows.Forms.Label();
			this.SaveFileComboBox = new System.Windows.Forms.ComboBox();
			this.AppLogCheckBox = new System.Windows.Forms.CheckBox();
			this.PageLogCheckBox = new System.Windows.Forms.CheckBox();
			this.ResultMaxCountLabel = new System.Windows.Forms.Label();
			this.ResultMaxCountTextBox = new System.Windows.Forms.TextBox();
			this.ReplaceGridView = new System.Windows.Forms.DataGridView();
			this.SaveButton = new System.Windows.Forms.Button();
			this.CloseButton = new System.Windows.Forms.Button();
			this.TemplateGroupBox.SuspendLayout();
			this.GeneralGroupBox.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.TagAttrGridView)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.PixGridView)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.SaveStartGridView)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.SaveEndGridView)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.IgnoreStartGridView)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.IgnoreEndGridView)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.ReplaceGridView)).BeginInit();
			this.SuspendLayout();
			// 
			// TemplateListBox
			// 
			this.TemplateListBox.FormattingEnabled = true;
			this.TemplateListBox.ItemHeight = 12;
			this.TemplateListBox.Location = new System.Drawing.Point(12, 18);
			this.TemplateListBox.Name = "TemplateListBox";
			this.TemplateListBox.Size = new System.Drawing.Size(180, 388);
			this.TemplateListBox.TabIndex = 0;
			this.TemplateListBox.SelectedIndexChanged += new System.EventHandler(this.TemplateListBox_SelectedIndexChanged);
			// 
			// AddButton
			// 
			this.AddButton.Location = new System.Drawing.Point(12, 418);
			this.AddButton.Name = "AddButton";
			this.AddButton.Size = new System.Drawing.Size(85, 23);
			this.AddButton.TabIndex = 1;
			this.AddButton.Text = "追加";
			this.AddButton.UseVisualStyleBackColor = true;
			this.AddButton.Click += new System.EventHandler(this.AddButton_Click);
			// 
			// RenameButton
			// 
			this.RenameButton.Location = new System.Drawing.Point(107, 418);
			this.RenameButton.Name = "RenameButton";
			this.RenameButton.Size = new System.Drawing.Size(85, 23);
			this.RenameButton.TabIndex = 2;
			this.RenameButton.Text = "名前変更";
			this.RenameButton.UseVisualStyleBackColor = true;
			this.RenameButton.Click += new System.EventHandler(this.RenameButton_Click);
			// 
			// DeleteButton
			// 
			this.DeleteButton.Location = new System.Drawing.Point(12, 447);
			this.DeleteButton.Name = "DeleteButton";
			this.DeleteButton.Size = new System.Drawing.Size(85, 23);
			this.DeleteButton.TabIndex = 3;
			this.DeleteButton.Text = "削除";
			this.DeleteButton.UseVisualStyleBackColor = true;
			this.DeleteButton.Click += new System.EventHandler(this.DeleteButton_Click);
			// 
			// DefaultButton
			// 
			this.DefaultButton.Location = new System.Drawing.Point(107, 447);
			this.DefaultButton.Name = "DefaultButton";
			this.DefaultButton.Size = new System.Drawing.Size(85, 23);
			this.DefaultButton.TabIndex = 4;
			this.DefaultButton.Text = "標準";
			this.DefaultButton.UseVisualStyleBackColor = true;
			this.DefaultButton.Click += new System.EventHandler(this.DefaultButton_Click);
			// 
			// TemplateGroupBox
			// 
			this.TemplateGroupBox.Controls.Add(this.URILabel);
			this.TemplateGroupBox.Controls.Add(this.URITextBox);
			this.TemplateGroupBox.Controls.Add(this.URIButton);
			this.TemplateGroupBox.Controls.Add(this.DirLabel);
			this.TemplateGroupBox.Controls.Add(this.DirTextBox);
			this.TemplateGroupBox.Controls.Add(this.EncodingLabel);
			this.TemplateGroupBox.Controls.Add(this.EncodingComboBox);
			this.TemplateGroupBox.Controls.Add(this.TitleTagLabel);
			this.TemplateGroupBox.Controls.Add(this.TitleTagTextBox);
			this.TemplateGroupBox.Controls.Add(this.MaxSizeLabel);
			this.TemplateGroupBox.Controls.Add(this.MaxSizeTextBox);
			this.TemplateGroupBox.Controls.Add(this.MinSizeLabel);
			this.TemplateGroupBox.Controls.Add(this.MinSizeTextBox);
			this.TemplateGroupBox.Controls.Add(this.TagAttrGridView);
			this.TemplateGroupBox.Controls.Add(this.PixGridView);
			this.TemplateGroupBox.Controls.Add(this.SaveStartGridView);
			this.TemplateGroupBox.Controls.Add(this.SaveEndGridView);
			this.TemplateGroupBox.Controls.Add(this.IgnoreStartGridView);
			this.TemplateGroupBox.Controls.Add(this.IgnoreEndGridView);
			this.TemplateGroupBox.Location = new System.Drawing.Point(205, 12);
			this.TemplateGroupBox.Name = "TemplateGroupBox";
			this.TemplateGroupBox.Size = new System.Drawing.Size(690, 458);
			this.TemplateGroupBox.TabIndex = 5;
			this.TemplateGroupBox.TabStop = false;
			this.TemplateGroupBox.Text = "テンプレート";
			// 
			// URILabel
			// 
			this.URILabel.AutoSize = true;
			this.URILabel.Location = new System.Drawing.Point(10, 23);
			this.URILabel.Name = "URILabel";
			this.URILabel.Size = new System.Drawing.Size(23, 12);
			this.URILabel.TabIndex = 0;
			this.URILabel.Text = "URI";
			// 
			// URITextBox
			// 
			this.URITextBox.Location = new System.Drawing.Point(100, 20);
			this.URITextBox.Name = "URITextBox";
			this.URITextBox.ReadOnly = true;
			this.URITextBox.Size = new System.Drawing.Size(500, 19);
			this.URITextBox.TabIndex = 1;
			// 
			// URIButton
			// 
			this.URIButton.Location = new System.Drawing.Point(610, 18);
			this.URIButton.Name = "URIButton";
			this.URIButton.Size = new System.Drawing.Size(70, 23);
			this.URIButton.TabIndex = 2;
			this.URIButton.Text = "変更";
			this.URIButton.UseVisualStyleBackColor = true;
			this.URIButton.Click += new System.EventHandler(this.URIButton_Click);
			// 
			// DirLabel
			// 
			this.DirLabel.AutoSize = true;
			this.DirLabel.Location = new System.Drawing.Point(10, 49);
			this.DirLabel.Name = "DirLabel";
			this.DirLabel.Size = new System.Drawing.Size(78, 12);
			this.DirLabel.TabIndex = 3;
			this.DirLabel.Text = "保存ディレクトリ";
			// 
			// DirTextBox
			// 
			this.DirTextBox.Location = new System.Drawing.Point(100, 46);
			this.DirTextBox.Name = "DirTextBox";
			this.DirTextBox.Size = new System.Drawing.Size(580, 19);
			this.DirTextBox.TabIndex = 4;
			// 
			// EncodingLabel
			// 
			this.EncodingLabel.AutoSize = true;
			this.EncodingLabel.Location = new System.Drawing.Point(10, 75);
			this.EncodingLabel.Name = "EncodingLabel";
			this.EncodingLabel.Size = new System.Drawing.Size(77, 12);
			this.EncodingLabel.TabIndex = 5;
			this.EncodingLabel.Text = "エンコーディング";
			// 
			// EncodingComboBox
			// 
			this.EncodingComboBox.Location = new System.Drawing.Point(100, 72);
			this.EncodingComboBox.Name = "EncodingComboBox";
			this.EncodingComboBox.Size = new System.Drawing.Size(120, 20);
			this.EncodingComboBox.TabIndex = 6;
			// 
			// TitleTagLabel
			// 
			this.TitleTagLabel.AutoSize = true;
			this.TitleTagLabel.Location = new System.Drawing.Point(240, 75);
			this.TitleTagLabel.Name = "TitleTagLabel";
			this.TitleTagLabel.Size = new System.Drawing.Size(63, 12);
			this.TitleTagLabel.TabIndex = 7;
			this.TitleTagLabel.Text = "タイトルタグ";
			// 
			// TitleTagTextBox
			// 
			this.TitleTagTextBox.Location = new System.Drawing.Point(320, 72);
			this.TitleTagTextBox.Name = "TitleTagTextBox";
			this.TitleTagTextBox.Size = new System.Drawing.Size(100, 19);
			this.TitleTagTextBox.TabIndex = 8;
			// 
			// MaxSizeLabel
			// 
			this.MaxSizeLabel.AutoSize = true;
			this.MaxSizeLabel.Location = new System.Drawing.Point(10, 101);
			this.MaxSizeLabel.Name = "MaxSizeLabel";
			this.MaxSizeLabel.Size = new System.Drawing.Size(82, 12);
			this.MaxSizeLabel.TabIndex = 9;
			this.MaxSizeLabel.Text = "最大サイズ(KB)";
			// 
			// MaxSizeTextBox
			// 
			this.MaxSizeTextBox.Location = new System.Drawing.Point(100, 98);
			this.MaxSizeTextBox.Name = "MaxSizeTextBox";
			this.MaxSizeTextBox.Size = new System.Drawing.Size(120, 19);
			this.MaxSizeTextBox.TabIndex = 10;
			// 
			// MinSizeLabel
			// 
			this.MinSizeLabel.AutoSize = true;
			this.MinSizeLabel.Location = new System.Drawing.Point(240, 101);
			this.MinSizeLabel.Name = "MinSizeLabel";
			this.MinSizeLabel.Size = new System.Drawing.Size(82, 12);
			this.MinSizeLabel.TabIndex = 11;
			this.MinSizeLabel.Text = "最小サイズ(KB)";
			// 
			// MinSizeTextBox
			// 
			this.MinSizeTextBox.Location = new System.Drawing.Point(320, 98);
			this.MinSizeTextBox.Name = "MinSizeTextBox";
			this.MinSizeTextBox.Size = new System.Drawing.Size(100, 19);
			this.MinSizeTextBox.TabIndex = 12;
			// 
			// TagAttrGridView
			// 
			initGrid(this.TagAttrGridView, "TagAttrGridView", new System.Drawing.Point(10, 128), new System.Drawing.Size(320, 150), 13,
				column("TagColumn", "タグ"), column("AttrColumn", "属性"));
			// 
			// PixSymbolColumn
			// 
			this.PixSymbolColumn.HeaderText = "条件";
			this.PixSymbolColumn.Items.AddRange(new object[] {
				SiteSetting.PIX_EQUALS_SYMBOL,
				SiteSetting.PIX_NOTEQUALS_SYMBOL,
				SiteSetting.PIX_LESSEQUALS_SYMBOL,
				SiteSetting.PIX_GREATEREQUALS_SYMBOL});
			this.PixSymbolColumn.Name = "PixSymbolColumn";
			// 
			// PixGridView
			// 
			initGrid(this.PixGridView, "PixGridView", new System.Drawing.Point(350, 128), new System.Drawing.Size(330, 150), 14,
				this.PixSymbolColumn, column("PixWidthColumn", "幅"), column("PixHeightColumn", "高さ"));
			// 
			// SaveStartGridView, SaveEndGridView, IgnoreStartGridView, IgnoreEndGridView
			// 
			initGrid(this.SaveStartGridView, "SaveStartGridView", new System.Drawing.Point(10, 290), new System.Drawing.Size(160, 158), 15,
				column("SaveStartColumn", "保存開始"));
			initGrid(this.SaveEndGridView, "SaveEndGridView", new System.Drawing.Point(180, 290), new System.Drawing.Size(160, 158), 16,
				column("SaveEndColumn", "保存終了"));
			initGrid(this.IgnoreStartGridView, "IgnoreStartGridView", new System.Drawing.Point(350, 290), new System.Drawing.Size(160, 158), 17,
				column("IgnoreStartColumn", "無視開始"));
			initGrid(this.IgnoreEndGridView, "IgnoreEndGridView", new System.Drawing.Point(520, 290), new System.Drawing.Size(160, 158), 18,
				column("IgnoreEndColumn", "無視終了"));
			// 
			// GeneralGroupBox
			// 
			this.GeneralGroupBox.Controls.Add(this.UserAgentLabel);
			this.GeneralGroupBox.Controls.Add(this.UserAgentTextBox);
			this.GeneralGroupBox.Controls.Add(this.LumpLabel);
			this.GeneralGroupBox.Controls.Add(this.LumpComboBox);
			this.GeneralGroupBox.Controls.Add(this.SaveFileLabel);
			this.GeneralGroupBox.Controls.Add(this.SaveFileComboBox);
			this.GeneralGroupBox.Controls.Add(this.AppLogCheckBox);
			this.GeneralGroupBox.Controls.Add(this.PageLogCheckBox);
			this.GeneralGroupBox.Controls.Add(this.ResultMaxCountLabel);
			this.GeneralGroupBox.Controls.Add(this.ResultMaxCountTextBox);
			this.GeneralGroupBox.Controls.Add(this.ReplaceGridView);
			this.GeneralGroupBox.Location = new System.Drawing.Point(12, 480);
			this.GeneralGroupBox.Name = "GeneralGroupBox";
			this.GeneralGroupBox.Size = new System.Drawing.Size(883, 150);
			this.GeneralGroupBox.TabIndex = 6;
			this.GeneralGroupBox.TabStop = false;
			this.GeneralGroupBox.Text = "全般";
			// 
			// UserAgentLabel
			// 
			this.UserAgentLabel.AutoSize = true;
			this.UserAgentLabel.Location = new System.Drawing.Point(10, 25);
			this.UserAgentLabel.Name = "UserAgentLabel";
			this.UserAgentLabel.Size = new System.Drawing.Size(63, 12);
			this.UserAgentLabel.TabIndex = 0;
			this.UserAgentLabel.Text = "User-Agent";
			// 
			// UserAgentTextBox
			// 
			this.UserAgentTextBox.Location = new System.Drawing.Point(160, 22);
			this.UserAgentTextBox.Name = "UserAgentTextBox";
			this.UserAgentTextBox.Size = new System.Drawing.Size(360, 19);
			this.UserAgentTextBox.TabIndex = 1;
			// 
			// LumpLabel
			// 
			this.LumpLabel.AutoSize = true;
			this.LumpLabel.Location = new System.Drawing.Point(10, 53);
			this.LumpLabel.Name = "LumpLabel";
			this.LumpLabel.Size = new System.Drawing.Size(143, 12);
			this.LumpLabel.TabIndex = 2;
			this.LumpLabel.Text = "一括：フォルダが存在する場合";
			// 
			// LumpComboBox
			// 
			this.LumpComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.LumpComboBox.Items.AddRange(new object[] {
				"ShowDialog",
				"OverWrite",
				"Skip"});
			this.LumpComboBox.Location = new System.Drawing.Point(160, 50);
			this.LumpComboBox.Name = "LumpComboBox";
			this.LumpComboBox.Size = new System.Drawing.Size(100, 20);
			this.LumpComboBox.TabIndex = 3;
			// 
			// SaveFileLabel
			// 
			this.SaveFileLabel.AutoSize = true;
			this.SaveFileLabel.Location = new System.Drawing.Point(280, 53);
			this.SaveFileLabel.Name = "SaveFileLabel";
			this.SaveFileLabel.Size = new System.Drawing.Size(53, 12);
			this.SaveFileLabel.TabIndex = 4;
			this.SaveFileLabel.Text = "ファイル名";
			// 
			// SaveFileComboBox
			// 
			this.SaveFileComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.SaveFileComboBox.Items.AddRange(new object[] {
				"Title",
				"URL",
				"None"});
			this.SaveFileComboBox.Location = new System.Drawing.Point(360, 50);
			this.SaveFileComboBox.Name = "SaveFileComboBox";
			this.SaveFileComboBox.Size = new System.Drawing.Size(80, 20);
			this.SaveFileComboBox.TabIndex = 5;
			// 
			// AppLogCheckBox
			// 
			this.AppLogCheckBox.AutoSize = true;
			this.AppLogCheckBox.Location = new System.Drawing.Point(12, 80);
			this.AppLogCheckBox.Name = "AppLogCheckBox";
			this.AppLogCheckBox.Size = new System.Drawing.Size(120, 16);
			this.AppLogCheckBox.TabIndex = 6;
			this.AppLogCheckBox.Text = "アプリケーションログ";
			this.AppLogCheckBox.UseVisualStyleBackColor = true;
			// 
			// PageLogCheckBox
			// 
			this.PageLogCheckBox.AutoSize = true;
			this.PageLogCheckBox.Location = new System.Drawing.Point(160, 80);
			this.PageLogCheckBox.Name = "PageLogCheckBox";
			this.PageLogCheckBox.Size = new System.Drawing.Size(72, 16);
			this.PageLogCheckBox.TabIndex = 7;
			this.PageLogCheckBox.Text = "ページログ";
			this.PageLogCheckBox.UseVisualStyleBackColor = true;
			// 
			// ResultMaxCountLabel
			// 
			this.ResultMaxCountLabel.AutoSize = true;
			this.ResultMaxCountLabel.Location = new System.Drawing.Point(280, 81);
			this.ResultMaxCountLabel.Name = "ResultMaxCountLabel";
			this.ResultMaxCountLabel.Size = new System.Drawing.Size(77, 12);
			this.ResultMaxCountLabel.TabIndex = 8;
			this.ResultMaxCountLabel.Text = "結果の最大数";
			// 
			// ResultMaxCountTextBox
			// 
			this.ResultMaxCountTextBox.Location = new System.Drawing.Point(360, 78);
			this.ResultMaxCountTextBox.Name = "ResultMaxCountTextBox";
			this.ResultMaxCountTextBox.Size = new System.Drawing.Size(80, 19);
			this.ResultMaxCountTextBox.TabIndex = 9;
			// 
			// ReplaceGridView
			// 
			initGrid(this.ReplaceGridView, "ReplaceGridView", new System.Drawing.Point(540, 18), new System.Drawing.Size(330, 122), 10,
				column("ReplaceFromColumn", "置換前"), column("ReplaceToColumn", "置換後"));
			// 
			// SaveButton
			// 
			this.SaveButton.Location = new System.Drawing.Point(729, 640);
			this.SaveButton.Name = "SaveButton";
			this.SaveButton.Size = new System.Drawing.Size(75, 23);
			this.SaveButton.TabIndex = 7;
			this.SaveButton.Text = "保存";
			this.SaveButton.UseVisualStyleBackColor = true;
			this.SaveButton.Click += new System.EventHandler(this.SaveButton_Click);
			// 
			// CloseButton
			// 
			this.CloseButton.Location = new System.Drawing.Point(820, 640);
			this.CloseButton.Name = "CloseButton";
			this.CloseButton.Size = new System.Drawing.Size(75, 23);
			this.CloseButton.TabIndex = 8;
			this.CloseButton.Text = "閉じる";
			this.CloseButton.UseVisualStyleBackColor = true;
			this.CloseButton.Click += new System.EventHandler(this.CloseButton_Click);
			// 
			// SettingForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.CloseButton;
			this.ClientSize = new System.Drawing.Size(907, 675);
			this.Controls.Add(this.TemplateListBox);
			this.Controls.Add(this.AddButton);
			this.Controls.Add(this.RenameButton);
			this.Controls.Add(this.DeleteButton);
			this.Controls.Add(this.DefaultButton);
			this.Controls.Add(this.TemplateGroupBox);
			this.Controls.Add(this.GeneralGroupBox);
			this.Controls.Add(this.SaveButton);
			this.Controls.Add(this.CloseButton);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "SettingForm";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "設定";
			this.TemplateGroupBox.ResumeLayout(false);
			this.TemplateGroupBox.PerformLayout();
			this.GeneralGroupBox.ResumeLayout(false);
			this.GeneralGroupBox.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.TagAttrGridView)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.PixGridView)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.SaveStartGridView)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.SaveEndGridView)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.IgnoreStartGridView)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.IgnoreEndGridView)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.ReplaceGridView)).EndInit();
			this.ResumeLayout(false);
		}

		#endregion

		#region Component Designer generated code

		/// <summary>
		/// 必要なデザイナ変数です。
		/// </summary>
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.ListBox TemplateListBox;
		private System.Windows.Forms.Button AddButton;
		private System.Windows.Forms.Button RenameButton;
		private System.Windows.Forms.Button DeleteButton;
		private System.Windows.Forms.Button DefaultButton;
		private System.Windows.Forms.GroupBox TemplateGroupBox;
		private System.Windows.Forms.Label URILabel;
		private System.Windows.Forms.TextBox URITextBox;
		private System.Windows.Forms.Button URIButton;
		private System.Windows.Forms.Label DirLabel;
		private System.Windows.Forms.TextBox DirTextBox;
		private System.Windows.Forms.Label EncodingLabel;
		private System.Windows.Forms.ComboBox EncodingComboBox;
		private System.Windows.Forms.Label TitleTagLabel;
		private System.Windows.Forms.TextBox TitleTagTextBox;
		private System.Windows.Forms.Label MaxSizeLabel;
		private System.Windows.Forms.TextBox MaxSizeTextBox;
		private System.Windows.Forms.Label MinSizeLabel;
		private System.Windows.Forms.TextBox MinSizeTextBox;
		private System.Windows.Forms.DataGridView TagAttrGridView;
		private System.Windows.Forms.DataGridView PixGridView;
		private System.Windows.Forms.DataGridViewComboBoxColumn PixSymbolColumn;
		private System.Windows.Forms.DataGridView SaveStartGridView;
		private System.Windows.Forms.DataGridView SaveEndGridView;
		private System.Windows.Forms.DataGridView IgnoreStartGridView;
		private System.Windows.Forms.DataGridView IgnoreEndGridView;
		private System.Windows.Forms.GroupBox GeneralGroupBox;
		private System.Windows.Forms.Label UserAgentLabel;
		private System.Windows.Forms.TextBox UserAgentTextBox;
		private System.Windows.Forms.Label LumpLabel;
		private System.Windows.Forms.ComboBox LumpComboBox;
		private System.Windows.Forms.Label SaveFileLabel;
		private System.Windows.Forms.ComboBox SaveFileComboBox;
		private System.Windows.Forms.CheckBox AppLogCheckBox;
		private System.Windows.Forms.CheckBox PageLogCheckBox;
		private System.Windows.Forms.Label ResultMaxCountLabel;
		private System.Windows.Forms.TextBox ResultMaxCountTextBox;
		private System.Windows.Forms.DataGridView ReplaceGridView;
		private System.Windows.Forms.Button SaveButton;
		private System.Windows.Forms.Button CloseButton;

		#endregion
	}
}
