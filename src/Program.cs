using System;
using System.Windows.Forms;

namespace CyriTro.main {

    static class Program {

		/// <summary>
		/// 応用プログラム定義
		/// </summary>
		public const string ApplicationName	= "CyriTroloader2";

		/// <summary>
		/// バージョン番号
		/// </summary>
		public const string Version			= "2.0.0";


        /// <summary>
        /// アプリケーションのメイン エントリ ポイントです。
        /// </summary>
        [STAThread]
        static void Main() {
			
			// Both calls must come before any window is created. SetCompatibleTextRenderingDefault
			// throws once a window exists.
			Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new MainForm());
		}
	}
}
