/*
 * Reads the executing assembly's version and turns it into display strings, including a build date
 * recovered from the build and revision numbers.
 */
using System;
using System.Windows.Forms;
using System.Net.NetworkInformation;
using System.Reflection;

namespace CyriTro.main
{
	/// <summary>
	/// CyriTro全体で使用可能なUtilityクラス
	/// </summary>
	public class Util
	{
		#region public
		public static System.Version getVersion()
		{
			return System.Reflection.Assembly.GetExecutingAssembly().GetName().Version;	//AssemblyInfo.cs
		}
			
		public static System.DateTime getBuildDate()
		{
			System.Version version = getVersion();	// VisualStudio ソリューションエクスプローラー AssemblyInfo.cs
			int day = version.Build;
			// Build is a day count added to the base date, and Revision counts two-second steps;
			// for example, Revision 18000 adds 36000 seconds, which is ten hours.
			int sec = version.Revision * 2; // 引数の値をすべて2倍にして 2 秒単位の値を返します。
			return new System.DateTime(2000, 1, 1).AddDays(day).AddSeconds(sec);
		}

		public static string getBuildDateString()
		{
				 return getBuildDate().ToString("yyyy/MM/dd");
		}
			
		public static string getVersionLongString()
		{
			System.Version version = getVersion();	// VisualStudio ソリューションエクスプローラー AssemblyInfo.cs
			// ToString(4) gives all four parts, such as 1.2.4800.18000, while ToString(3) below
			// drops the revision and gives 1.2.4800.
			return version.ToString(4);
		}

		public static string getVersionShortString()
		{
			System.Version version = getVersion();	// VisualStudio ソリューションエクスプローラー AssemblyInfo.cs
			return version.ToString(3);
		}
		#endregion

	}
}
