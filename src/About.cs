using System;
using System.Diagnostics;
using System.Reflection;
using System.Windows.Forms;

namespace CyriTro.main
{
	/// <summary>
	/// アバウトダイアログボックスを表します。
	/// </summary>
	public class About : Form
	{
		/// <summary>
		/// <see cref="About"/>クラスのインスタンスを初期化します。
		/// </summary>
		public About()
		{
			// Must run first, because the labels written below are created here and are null until
			// then.
			this.InitializeComponent();
			Assembly assembly = Assembly.GetExecutingAssembly();
			// Reads the version resource of the file the assembly was loaded from; its
			// FileDescription supplies both the window title and the name label.
			FileVersionInfo fileversion_info = FileVersionInfo.GetVersionInfo(assembly.Location);

			// ダイアログのカスタマイズ
			this.Text = @"About " + fileversion_info.FileDescription;
			this.ApplicationNameLabel.Text = fileversion_info.FileDescription;
			this.VersionLabel.Text = "Version " + Util.getVersionLongString();
			this.BuildDateLabel.Text = "[" + Util.getBuildDateString() + "]";
			// The assembly must carry an AssemblyCopyrightAttribute, since the result is read on
			// the next line with no null check.
			AssemblyCopyrightAttribute assemblyCopyrightAttribute = (AssemblyCopyrightAttribute)AssemblyCopyrightAttribute.GetCustomAttribute(assembly, typeof(AssemblyCopyrightAttribute));
			this.CopyrightLabel.Text = assemblyCopyrightAttribute.Copyright;
		}

		/// <summary>
		/// アンマネージリソースを開放します。
		/// </summary>
		/// <param name="disposing"><c>true</c>の場合マネージ、アンマネージ両リソースを開放し、<c>false</c>の場合アンマネージリソースのみを開放します。</param>
		protected override void Dispose(bool disposing)
		{
			// Designer components are disposed only on an explicit Dispose, not on the finalizer
			// path.
			if(disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Private Method

		/// <summary>
		/// C#で定義しているコントロールを初期化します。
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(About));
			this.CloseButton = new System.Windows.Forms.Button();
			this.ApplicationNameLabel = new System.Windows.Forms.Label();
			this.VersionLabel = new System.Windows.Forms.Label();
			this.CopyrightLabel = new System.Windows.Forms.Label();
			this.pictureBox1 = new System.Windows.Forms.PictureBox();
			this.BuildDateLabel = new System.Windows.Forms.Label();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
			this.SuspendLayout();
			//
			// CloseButton
			//
			this.CloseButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.CloseButton.Location = new System.Drawing.Point(291, 103);
			this.CloseButton.Name = "CloseButton";
			this.CloseButton.Size = new System.Drawing.Size(75, 23);
			this.CloseButton.TabIndex = 48;
			this.CloseButton.Text = "閉じる";
			this.CloseButton.UseVisualStyleBackColor = true;
			this.CloseButton.Click += new System.EventHandler(this.CloseButton_Click);
			// 
			// ApplicationNameLabel
			// 
			this.ApplicationNameLabel.AutoSize = true;
			this.ApplicationNameLabel.Font = new System.Drawing.Font("MS UI Gothic", 14F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
			this.ApplicationNameLabel.Location = new System.Drawing.Point(21, 17);
			this.ApplicationNameLabel.Name = "ApplicationNameLabel";
			this.ApplicationNameLabel.Size = new System.Drawing.Size(155, 19);
			this.ApplicationNameLabel.TabIndex = 49;
			this.ApplicationNameLabel.Text = "QUASALOR Downloader";
			// 
			// VersionLabel
			// 
			this.VersionLabel.AutoSize = true;
			this.VersionLabel.Font = new System.Drawing.Font("MS UI Gothic", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
			this.VersionLabel.Location = new System.Drawing.Point(45, 36);
			this.VersionLabel.Name = "VersionLabel";
			this.VersionLabel.Size = new System.Drawing.Size(176, 16);
			this.VersionLabel.TabIndex = 50;
			this.VersionLabel.Text = "Version 00.00.0000.00000";
			this.VersionLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// CopyrightLabel
			// 
			this.CopyrightLabel.AutoSize = true;
			this.CopyrightLabel.Font = new System.Drawing.Font("MS UI Gothic", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
			this.CopyrightLabel.Location = new System.Drawing.Point(23, 103);
			this.CopyrightLabel.Name = "CopyrightLabel";
			this.CopyrightLabel.Size = new System.Drawing.Size(263, 12);
			this.CopyrightLabel.TabIndex = 53;
			this.CopyrightLabel.Text = "Copyright(c) Sample Works 2012-2013";
			// 
			// pictureBox1
			// 
			this.pictureBox1.Image = global::CyriTro.main.Properties.Resources.筍256color;
			this.pictureBox1.Location = new System.Drawing.Point(286, 17);
			this.pictureBox1.Name = "pictureBox1";
			this.pictureBox1.Size = new System.Drawing.Size(80, 80);
			this.pictureBox1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
			this.pictureBox1.TabIndex = 55;
			this.pictureBox1.TabStop = false;
			// 
			// BuildDateLabel
			// 
			this.BuildDateLabel.AutoSize = true;
			this.BuildDateLabel.Font = new System.Drawing.Font("MS UI Gothic", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
			this.BuildDateLabel.Location = new System.Drawing.Point(107, 56);
			this.BuildDateLabel.Name = "BuildDateLabel";
			this.BuildDateLabel.Size = new System.Drawing.Size(114, 16);
			this.BuildDateLabel.TabIndex = 57;
			this.BuildDateLabel.Text ="[YYYY/MM/DD]";
			this.BuildDateLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// About
			// 
			this.AcceptButton = this.CloseButton;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.CloseButton;
			this.ClientSize = new System.Drawing.Size(382, 142);
			this.ControlBox = false;
			this.Controls.Add(this.BuildDateLabel);
			this.Controls.Add(this.pictureBox1);
			this.Controls.Add(this.CopyrightLabel);
			this.Controls.Add(this.VersionLabel);
			this.Controls.Add(this.ApplicationNameLabel);
			this.Controls.Add(this.CloseButton);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Name = "About";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "About";
			((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		#region ボタンイベント

		/// <summary>
		/// 閉じるボタンが押された際のイベントです。
		/// </summary>
		/// <param name="sender">イベントを発生させるオブジェクト</param>
		/// <param name="e">イベントのデータ</param>
		private void CloseButton_Click(object sender, EventArgs e)
		{
			this.Close();
		}

		#endregion

		#endregion

		#region Component Designer generated code

		/// <summary>
		/// 必要なデザイナ変数です。
		/// </summary>
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Button CloseButton;
		private System.Windows.Forms.Label ApplicationNameLabel;
		private System.Windows.Forms.Label VersionLabel;
		private System.Windows.Forms.Label CopyrightLabel;
		private System.Windows.Forms.PictureBox pictureBox1;
		private System.Windows.Forms.Label BuildDateLabel;

		#endregion
	}
}
