namespace PrinoVex.PstFileReaderDotNet32
{
    using PSTReaderLib;

    /// <summary>
    /// The 32-bit (ANSI) PST structures ([MS-PST] 2.2.2): 4-byte BIDs, IBs and NIDs, the ANSI HEADER
    /// and ROOT (BREFNBT at 184, BREFBBT at 192, bCryptMethod at 461), 496 bytes of B-tree entries
    /// before cEnt, the 12-byte BLOCKTRAILER (cb, wSig, bid, dwCRC) and the 4-byte SLBLOCK header.
    /// </summary>
    public class AnsiLayout : PSTLayout
    {
        public AnsiLayout()
        {
            IdSize = 4;
            CryptOffset = 461;
            NbtRootOffset = 188;
            BbtRootOffset = 196;
            PageCountOffset = 496;
            PageTypeOffset = 500;
            TrailerSize = 12;
            TrailerBidOffset = 4;
            SubnodeHeaderSize = 4;
        }
    }
}
