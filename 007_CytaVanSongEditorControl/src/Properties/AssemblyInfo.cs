using System.Runtime.CompilerServices;

// The tests reach the WPF-free models (Midi, the undo manager) directly.
[assembly: InternalsVisibleTo("CytaVan.Tests")]
