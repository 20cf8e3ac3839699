// The event providers are internal; the tests reach them through this.
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("PrinoVex.Tests")]
