using System.Runtime.CompilerServices;

// The tests reach the internal classes of the parts (BMarque, ...).
[assembly: InternalsVisibleTo("Enterprise.Tests")]
