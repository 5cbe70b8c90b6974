using System.Reflection;
using System.Runtime.InteropServices;

[assembly: AssemblyTitle(CyriTro.main.Program.ApplicationName)]
[assembly: AssemblyDescription("")]
[assembly: AssemblyProduct(CyriTro.main.Program.ApplicationName)]
[assembly: AssemblyCopyright("Copyright(c) Sample Works 2012-2013")]
[assembly: ComVisible(false)]

// Build と Revision は自動生成（Util.getBuildDate が日付に戻す）
[assembly: AssemblyVersion("2.0.*")]
