using System.Reflection;
using System.Runtime.InteropServices;

[assembly: AssemblyTitle("CytaVan Creative Studio")]
[assembly: AssemblyDescription("")]
[assembly: AssemblyCompany("CytaVan")]
[assembly: AssemblyProduct("CytaVan Creative Studio")]
[assembly: AssemblyCopyright("")]
[assembly: ComVisible(false)]
// LicenseSummary reads this Guid (GetCustomAttributes(typeof(GuidAttribute))[0]).
[assembly: Guid("196ffa9e-0570-4bc5-831f-5daa032dcce4")]
[assembly: AssemblyVersion("7.0.0.0")]
[assembly: AssemblyFileVersion("7.0.0.0")]
