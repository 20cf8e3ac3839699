namespace PSTReaderLib
{
    using System;

    /// <summary>
    /// Thrown when the selected file is no PST file at all.
    /// </summary>
    [Serializable]
    public class InvalidPSTFileException : Exception
    {
        public InvalidPSTFileException()
            : base("The selected file is not a valid PST file.")
        {
        }
    }

    /// <summary>
    /// Thrown when the header does not tell whether the file is a 32-bit (ANSI) or a 64-bit (Unicode) PST
    /// and the caller gave no format.
    /// </summary>
    [Serializable]
    public class UnknownPSTFormatException : Exception
    {
        public UnknownPSTFormatException()
            : base("The format of the selected PST file could not be determined.")
        {
        }
    }
}
