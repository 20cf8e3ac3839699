// The tests reach FrmMain's and MainControl's internal members through this.
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("PrinoVex.Tests")]
