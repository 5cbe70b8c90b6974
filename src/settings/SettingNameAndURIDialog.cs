/*
 * Modal dialog that asks for a setting name and a URI. OK is enabled only while both trimmed
 * fields are non-empty, and getName and getURI return the trimmed text. Cancel clears both fields
 * and closes with a Cancel result.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;


namespace CyriTro.main.settings
{
    public class SettingNameAndURIDialog : Form
    {
        private IContainer components;
        private Button NGButton;
        private Button OKButton;
        private TextBox URITextBox;
        private Label label7;
        private TextBox NameTextBox;
        private Label label1;

        /// <summary>
        /// name and uri must not be null, because Trim is called on them directly.
        /// </summary>
        public SettingNameAndURIDialog(string name, string uri)
        {
            InitializeComponent();
            NameTextBox.Text = name.Trim();
            URITextBox.Text = uri.Trim();
            OKButton.Enabled = (NameTextBox.Text.Trim().Length > 0)&&(URITextBox.Text.Trim().Length > 0);
        }

        private void TextBox_TextChanged(object sender, EventArgs e)
        {
            OKButton.Enabled = (NameTextBox.Text.Trim().Length > 0) && (URITextBox.Text.Trim().Length > 0);
        }

        /// <summary>
        /// Clearing the boxes makes getName and getURI return "" after a cancel.
        /// </summary>
        private void NGButton_Click(object sender, EventArgs e)
        {
            NameTextBox.Text = "";
            URITextBox.Text = "";
            // リザルト「キャンセル」
            DialogResult = DialogResult.Cancel;
            this.Close();
        }

        private void OKButton_Click(object sender, EventArgs e)
        {
            // リザルト「OK」
            DialogResult = DialogResult.OK;
            this.Close();
        }


        public string getName()
        {
            return NameTextBox.Text.Trim();
        }


        public string getURI()
        {
            return URITextBox.Text.Trim();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null)) components.Dispose();
            base.Dispose(disposing);
        }

        /// <summary>
        /// Through AcceptButton and CancelButton, Enter presses OK and Escape presses CANCEL. With
        /// ControlBox off, the window has no close box, so the dialog ends only through these
        /// buttons or keys.
        /// </summary>
        private void InitializeComponent()
        {
            this.NGButton = new Button();
            this.OKButton = new Button();
            this.URITextBox = new TextBox();
            this.label7 = new Label();
            this.NameTextBox = new TextBox();
            this.label1 = new Label();
            this.SuspendLayout();
            // 
            // NGButton
            // 
            this.NGButton.DialogResult = DialogResult.Cancel;
            this.NGButton.Location = new Point(600, 86);
            this.NGButton.Name = "NGButton";
            this.NGButton.Size = new Size(75, 23);
            this.NGButton.TabIndex = 23;
            this.NGButton.Text = "CANCEL";
            this.NGButton.UseVisualStyleBackColor = true;
            this.NGButton.Click += new EventHandler(this.NGButton_Click);
            // 
            // OKButton
            // 
            this.OKButton.Location = new Point(497, 85);
            this.OKButton.Name = "OKButton";
            this.OKButton.Size = new Size(75, 23);
            this.OKButton.TabIndex = 22;
            this.OKButton.Text = "OK";
            this.OKButton.UseVisualStyleBackColor = true;
            this.OKButton.Click += new EventHandler(this.OKButton_Click);
            // 
            // URITextBox
            // 
            this.URITextBox.AllowDrop = true;
            this.URITextBox.Location = new Point(75, 51);
            this.URITextBox.Name = "URITextBox";
            this.URITextBox.Size = new Size(600, 19);
            this.URITextBox.TabIndex = 21;
            this.URITextBox.TextChanged += new EventHandler(this.TextBox_TextChanged);
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Location = new Point(16, 54);
            this.label7.Name = "label7";
            this.label7.Size = new Size(48, 12);
            this.label7.TabIndex = 20;
            this.label7.Text = "設定URI";
            // 
            // NameTextBox
            // 
            this.NameTextBox.AllowDrop = true;
            this.NameTextBox.Location = new Point(75, 18);
            this.NameTextBox.Name = "NameTextBox";
            this.NameTextBox.Size = new Size(208, 19);
            this.NameTextBox.TabIndex = 25;
            this.NameTextBox.TextChanged += new EventHandler(this.TextBox_TextChanged);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new Point(16, 21);
            this.label1.Name = "label1";
            this.label1.Size = new Size(53, 12);
            this.label1.TabIndex = 24;
            this.label1.Text = "設定名称";
            // 
            // SettingNameAndURIDialog
            // 
            this.AcceptButton = this.OKButton;
            this.AutoScaleDimensions = new SizeF(6F, 12F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.CancelButton = this.NGButton;
            this.ClientSize = new Size(698, 124);
            this.ControlBox = false;
            this.Controls.Add(this.NameTextBox);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.NGButton);
            this.Controls.Add(this.OKButton);
            this.Controls.Add(this.URITextBox);
            this.Controls.Add(this.label7);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SettingNameAndURIDialog";
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "CyriTro - 設定URI";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
