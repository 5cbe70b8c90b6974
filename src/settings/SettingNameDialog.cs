/*
 * Modal dialog for entering one setting name. A caller may pre-fill the name through the
 * constructor or set, show the dialog, and then read the outcome from DialogResult and the trimmed
 * text from get. Cancelling empties the text, so get then returns an empty string.
 */
using System.ComponentModel;
using System.Windows.Forms;
using System;


namespace CyriTro.main.settings
{
    public class SettingNameDialog : System.Windows.Forms.Form
    {
        private IContainer components;
        private System.Windows.Forms.Button NGButton;
        private System.Windows.Forms.Button OKButton;
        private System.Windows.Forms.TextBox NameTextBox;
        private System.Windows.Forms.Label label7;

        public SettingNameDialog()
        {
            // この呼び出しはデザイナーで必要です。
            this.InitializeComponent();
        }

        public SettingNameDialog(string name)
        {
            this.InitializeComponent();
            // The TextChanged handler is attached in InitializeComponent, so this assignment
            // recomputes whether OK is enabled. name must not be null.
            this.NameTextBox.Text = name.Trim();
        }

        private void NameTextBox_TextChanged(object sender, System.EventArgs e)
        {
            // Whitespace-only input counts as empty, so "   " disables OK.
            OKButton.Enabled = NameTextBox.Text.Trim().Length > 0;
        }


        private void NGButton_Click(object sender, System.EventArgs e)
        {
            // Cleared so that a caller reading get after a cancel receives "".
            NameTextBox.Text = "";
            this.DialogResult = DialogResult.Cancel;
            Close();
        }

        private void OKButton_Click(object sender, System.EventArgs e)
        {
            this.DialogResult = DialogResult.OK;
            Close();
        }

        public void set(string text)
        {
            NameTextBox.Text = text.Trim();
        }

        public string get()
        {
            return NameTextBox.Text.Trim();
        }



        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }


        private void InitializeComponent()
        {
            this.NGButton = new System.Windows.Forms.Button();
            this.OKButton = new System.Windows.Forms.Button();
            this.NameTextBox = new System.Windows.Forms.TextBox();
            this.label7 = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // NGButton
            // 
            this.NGButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.NGButton.Location = new System.Drawing.Point(208, 59);
            this.NGButton.Name = "NGButton";
            this.NGButton.Size = new System.Drawing.Size(75, 23);
            this.NGButton.TabIndex = 23;
            this.NGButton.Text = "CANCEL";
            this.NGButton.UseVisualStyleBackColor = true;
            this.NGButton.Click += new System.EventHandler(this.NGButton_Click);
            // 
            // OKButton
            // 
            this.OKButton.Location = new System.Drawing.Point(105, 58);
            this.OKButton.Name = "OKButton";
            this.OKButton.Size = new System.Drawing.Size(75, 23);
            this.OKButton.TabIndex = 22;
            this.OKButton.Text = "OK";
            this.OKButton.UseVisualStyleBackColor = true;
            this.OKButton.Click += new System.EventHandler(this.OKButton_Click);
            // 
            // NameTextBox
            // 
            this.NameTextBox.AllowDrop = true;
            this.NameTextBox.Location = new System.Drawing.Point(75, 22);
            this.NameTextBox.Name = "NameTextBox";
            this.NameTextBox.Size = new System.Drawing.Size(208, 19);
            this.NameTextBox.TabIndex = 21;
            this.NameTextBox.TextChanged += new System.EventHandler(this.NameTextBox_TextChanged);
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Location = new System.Drawing.Point(16, 25);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(53, 12);
            this.label7.TabIndex = 20;
            this.label7.Text = "設定名称";
            // 
            // SettingNameDialog
            // 
            this.AcceptButton = this.OKButton;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.NGButton;
            this.ClientSize = new System.Drawing.Size(299, 98);
            this.ControlBox = false;
            this.Controls.Add(this.NGButton);
            this.Controls.Add(this.OKButton);
            this.Controls.Add(this.NameTextBox);
            this.Controls.Add(this.label7);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SettingNameDialog";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "CyriTro - 設定名称";
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }
}
