using System;
using System.Windows;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Resources;
#region Assembly Attributes
[assembly: ComVisible(false)]
[assembly: ThemeInfo(ResourceDictionaryLocation.None, ResourceDictionaryLocation.SourceAssembly)]
[assembly: CLSCompliant(true)]
[assembly: AssemblyTitle("TORREBEX.WPF.Controls")]
[assembly: AssemblyDescription("")]
[assembly: AssemblyConfiguration("")]
[assembly: AssemblyCompany("Example Software")]
[assembly: AssemblyProduct("TORREBEX.WPF.Controls")]
[assembly: AssemblyCopyright("©2011-2012 Example Software")]
[assembly: AssemblyTrademark("")]
[assembly: AssemblyCulture("")]
[assembly: AssemblyVersion("1.12.10.0")]
[assembly: AssemblyFileVersion("1.12.10.0")]
#endregion
