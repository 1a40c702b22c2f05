using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

[assembly: AssemblyTitle("CytaVan.Talk.RemoteService")]
[assembly: AssemblyProduct("CytaVan Creative Studio")]
[assembly: ComVisible(false)]
// Definitions.HandshakeKey reads this Guid by index.
[assembly: Guid("8FF4F5D8-9546-470C-A9C5-BC03EA42E97F")]
// Read back as ServiceControl.InterfaceVersion; 4.0 as in ServiceControlV40.
[assembly: AssemblyVersion("4.0.0.0")]
[assembly: AssemblyFileVersion("4.0.0.0")]
// The editor (the host) builds the remotable components through internal constructors and reads Definitions.
[assembly: InternalsVisibleTo("CytaVan Creative Studio")]
