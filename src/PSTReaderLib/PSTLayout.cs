namespace PSTReaderLib
{
    using System;
    using System.Text;

    /// <summary>
    /// Offsets and sizes of the on-disk structures of one PST format ([MS-PST] 2.2.2). These are the
    /// 64-bit (Unicode) ones; PrinoVex.PstFileReaderDotNet32.AnsiLayout holds the 32-bit (ANSI) ones.
    /// </summary>
    public class PSTLayout
    {
        // Width of a BID, an IB and of the NID field of the B-tree and subnode entries.
        public int IdSize = 8;
        // HEADER: bCryptMethod, BREFNBT.ib and BREFBBT.ib.
        public int CryptOffset = 513;
        public int NbtRootOffset = 224;
        public int BbtRootOffset = 240;
        // BTPAGE: cEnt (cEntMax, cbEnt and cLevel follow) and PAGETRAILER.ptype.
        public int PageCountOffset = 488;
        public int PageTypeOffset = 496;
        // BLOCKTRAILER: size and the offset of its bid.
        public int TrailerSize = 16;
        public int TrailerBidOffset = 8;
        // SLBLOCK / SIBLOCK header (btype, cLevel, cEnt, dwPadding).
        public int SubnodeHeaderSize = 8;
        // Code page of PtypString8 values (Windows Latin 1, else ISO Latin 1 where it is missing).
        public Encoding AnsiEncoding;

        public PSTLayout()
        {
            try
            {
                AnsiEncoding = Encoding.GetEncoding(1252);
            }
            catch (Exception)
            {
                AnsiEncoding = Encoding.GetEncoding(28591);
            }
        }

        /// <summary>
        /// Reads a BID, IB or NID of this format's width.
        /// </summary>
        public ulong Id(byte[] p_arrData, int p_iOffset)
        {
            return IdSize == 8 ? BitConverter.ToUInt64(p_arrData, p_iOffset) : BitConverter.ToUInt32(p_arrData, p_iOffset);
        }
    }
}
