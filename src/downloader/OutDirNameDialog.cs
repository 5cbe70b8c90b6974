/*
 * Modal prompt for an output directory name. The caller seeds the text box through the string
 * constructor, shows the dialog, and reads the trimmed name back with get() after it closes.
 * Cancel clears the box first, so a cancelled dialog yields an empty string from get().
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;


namespace CyriTro.main.downloader {
    public class OutDirNameDialog : Form {
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Button NGButton;
        private System.Windows.Forms.Button OKButton;
        private System.Windows.Forms.TextBox DirNameTextBox;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.Label label1;

        public OutDirNameDialog() {
            InitializeComponent();
        }

        public OutDirNameDialog(string dirName) {
            InitializeComponent();
            // Trimmed so leading and trailing spaces never reach the box; a null dirName would
            // throw here.
            DirNameTextBox.Text = dirName.Trim();
        }

        private void OKButton_Click(object sender, EventArgs e) {
            DialogResult=DialogResult.OK;
            Close();
        }

        private void NGButton_Click(object sender, EventArgs e) {
            DirNameTextBox.Text = "";
            DialogResult=DialogResult.Cancel;
            Close();
        }

        public String get() {
            return DirNameTextBox.Text.Trim();
        }

        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent() {
            this.NGButton = new System.Windows.Forms.Button();
            this.OKButton = new System.Windows.Forms.Button();
            this.DirNameTextBox = new System.Windows.Forms.TextBox();
            this.label7 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // NGButton
            // 
            this.NGButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.NGButton.Location = new System.Drawing.Point(653, 72);
            this.NGButton.Name = "NGButton";
            this.NGButton.Size = new System.Drawing.Size(75, 23);
            this.NGButton.TabIndex = 27;
            this.NGButton.Text = "CANCEL";
            this.NGButton.UseVisualStyleBackColor = true;
            this.NGButton.Click += new System.EventHandler(this.NGButton_Click);
            // 
            // OKButton
            // 
            this.OKButton.Location = new System.Drawing.Point(550, 71);
            this.OKButton.Name = "OKButton";
            this.OKButton.Size = new System.Drawing.Size(75, 23);
            this.OKButton.TabIndex = 26;
            this.OKButton.Text = "OK";
            this.OKButton.UseVisualStyleBackColor = true;
            this.OKButton.Click += new System.EventHandler(this.OKButton_Click);
            // 
            // DirNameTextBox
            // 
            this.DirNameTextBox.AllowDrop = true;
            this.DirNameTextBox.Location = new System.Drawing.Point(28, 40);
            this.DirNameTextBox.Name = "DirNameTextBox";
            this.DirNameTextBox.Size = new System.Drawing.Size(700, 19);
            this.DirNameTextBox.TabIndex = 25;
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Location = new System.Drawing.Point(26, 71);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(359, 12);
            this.label7.TabIndex = 24;
            this.label7.Text = "ディレクトリ名を変更せずに[OK]を押すと、既存のディレクトリに上書きします。";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(26, 20);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(329, 12);
            this.label1.TabIndex = 28;
            this.label1.Text = "この名前のディレクトリは存在します。ディレクトリ名を入力してください。";
            // 
            // OutDirNameDialog
            // 
            this.AcceptButton = this.OKButton;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.NGButton;
            this.ClientSize = new System.Drawing.Size(754, 112);
            this.ControlBox = false;
            this.Controls.Add(this.label1);
            this.Controls.Add(this.NGButton);
            this.Controls.Add(this.OKButton);
            this.Controls.Add(this.DirNameTextBox);
            this.Controls.Add(this.label7);
            this.Name = "OutDirNameDialog";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "CyriTro - ディレクトリ指定";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
