using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows;

[assembly: AssemblyTitle("CytaVan Creative Studio")]
[assembly: AssemblyDescription("")]
[assembly: AssemblyCompany("CytaVan")]
[assembly: AssemblyProduct("CytaVan Creative Studio")]
[assembly: AssemblyCopyright("")]
[assembly: ComVisible(false)]
// The default styles of the controls that name their own type as style key: Themes/Generic.xaml.
[assembly: ThemeInfo(ResourceDictionaryLocation.None, ResourceDictionaryLocation.SourceAssembly)]
// LicenseSummary reads this Guid (GetCustomAttributes(typeof(GuidAttribute))[0]).
[assembly: Guid("196ffa9e-0570-4bc5-831f-5daa032dcce4")]
[assembly: AssemblyVersion("7.0.0.0")]
[assembly: AssemblyFileVersion("7.0.0.0")]
