// Placeholders that let PSTReader64Bit.cs import the recovery engine's namespaces until the
// engine lands; it replaces this file.
namespace PSTReaderLib
{
    internal class Placeholder
    {
    }
}

namespace PrinoVex.PstFileReaderDotNet32
{
    internal class Placeholder
    {
    }
}
