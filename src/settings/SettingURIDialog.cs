/*
 * Modal prompt for a settings URI. The caller may preload text with set(), shows the dialog, and
 * reads the trimmed value with get() after OK. The OK button is enabled only while the trimmed
 * text is non-empty, which is checked on every text change, and Cancel empties the box so get()
 * returns an empty string.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

using CyriTro.main.settings;

namespace CyriTro.main.settings {

	public class SettingURIDialog : System.Windows.Forms.Form {
		private System.ComponentModel.IContainer components = null;
		private System.Windows.Forms.Button NGButton;
		private System.Windows.Forms.Button OKButton;
		private System.Windows.Forms.TextBox URITextBox;
		private System.Windows.Forms.Label label7;

		public SettingURIDialog() {
			InitializeComponent();
		}

		private void URITextBox_TextChanged(object sender, System.EventArgs e) {
			OKButton.Enabled = (URITextBox.Text.Trim().Length>0);
		}

		private void NGButton_Click(object sender, System.EventArgs e) {
			// Clearing the text here also disables OK through URITextBox_TextChanged.
			URITextBox.Text = "";
			this.DialogResult=DialogResult.Cancel;
			this.Close();
		}

		private void OKButton_Click(object sender, System.EventArgs e) {
			this.DialogResult=DialogResult.OK;
			this.Close();
		}

		#region プロパティ

		public void set(String text) {
			// Assigning the text raises TextChanged when it differs, which updates the OK button's
			// enabled state.
			URITextBox.Text=text.Trim();
		}

		public String get() {
			return URITextBox.Text.Trim();
		}


		#endregion

		protected override void Dispose( bool disposing ) {
			if( disposing && components != null ) {
				components.Dispose();
			}
			base.Dispose( disposing );
		}

		#region Windows フォーム デザイナで生成されたコード 

		private void InitializeComponent() {
			this.NGButton = new System.Windows.Forms.Button();
			this.OKButton = new System.Windows.Forms.Button();
			this.URITextBox = new System.Windows.Forms.TextBox();
			this.label7 = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// NGButton
			// 
			this.NGButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.NGButton.Location = new System.Drawing.Point(600, 57);
			this.NGButton.Name = "NGButton";
			this.NGButton.Size = new System.Drawing.Size(75, 23);
			this.NGButton.TabIndex = 23;
			this.NGButton.Text = "CANCEL";
			this.NGButton.UseVisualStyleBackColor = true;
			this.NGButton.Click += new System.EventHandler(this.NGButton_Click);
			// 
			// OKButton
			// 
			this.OKButton.Location = new System.Drawing.Point(497, 56);
			this.OKButton.Name = "OKButton";
			this.OKButton.Size = new System.Drawing.Size(75, 23);
			this.OKButton.TabIndex = 22;
			this.OKButton.Text = "OK";
			this.OKButton.UseVisualStyleBackColor = true;
			this.OKButton.Click += new System.EventHandler(this.OKButton_Click);
			// 
			// URITextBox
			// 
			this.URITextBox.AllowDrop = true;
			this.URITextBox.Location = new System.Drawing.Point(75, 22);
			this.URITextBox.Name = "URITextBox";
			this.URITextBox.Size = new System.Drawing.Size(600, 19);
			this.URITextBox.TabIndex = 21;
			this.URITextBox.TextChanged += new System.EventHandler(this.URITextBox_TextChanged);
			// 
			// label7
			// 
			this.label7.AutoSize = true;
			this.label7.Location = new System.Drawing.Point(16, 25);
			this.label7.Name = "label7";
			this.label7.Size = new System.Drawing.Size(48, 12);
			this.label7.TabIndex = 20;
			this.label7.Text = "設定URI";
			// 
			// SettingURIDialog
			// 
			this.AcceptButton = this.OKButton;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.NGButton;
			this.ClientSize = new System.Drawing.Size(698, 98);
			this.ControlBox = false;
			this.Controls.Add(this.NGButton);
			this.Controls.Add(this.OKButton);
			this.Controls.Add(this.URITextBox);
			this.Controls.Add(this.label7);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "SettingURIDialog";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "CyriTro - 設定URI";
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		#endregion
	}
}
