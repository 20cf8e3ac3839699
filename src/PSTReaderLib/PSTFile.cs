/*
 * Opens a PST file read-only, checks its header, and walks the node and block B-trees once into
 * two maps: Nodes by NID, and m_dicBlocks by BID with each block's file offset and size. Later
 * calls are served from those maps. ReadBlock finds a block, checks its trailer and decodes it,
 * while ReadData and ReadSubnodes follow data trees and subnode trees made of such blocks. PSTNode
 * wraps one entry and reads its subnode tree on first use. Every read seeks the one shared
 * FileStream before reading, so the constructor must finish before anything else is called, and
 * after Dispose every block read throws.
 */
namespace PSTReaderLib
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Runtime.CompilerServices;

    using PrinoVex.PstFileReaderDotNet32;

    /// <summary>
    /// The node database of a PST file ([MS-PST] 2.2): the header, the node and block B-trees, blocks
    /// with their encoding, data trees (XBLOCK/XXBLOCK) and subnode trees (SLBLOCK/SIBLOCK).
    /// Damaged pages are logged and skipped; what they held is missing from Nodes.
    /// </summary>
    public class PSTFile : IDisposable
    {
        #region Members

        /// <summary>
        /// Receives the message of each B-tree page that ReadPage skips as damaged.
        /// </summary>
        private static readonly log4net.ILog m_objLogFile = log4net.LogManager.GetLogger(typeof(PSTFile));

        // [MS-PST] 5.1: mpbbR followed by mpbbS; mpbbI is the inverse of mpbbR.
        private static readonly byte[] m_arrCrypt = Convert.FromBase64String(
            "QTYTYqghbrv0FswEf2ToXR7yyyp0xV410pVHnpYtmohMfYQ/26wxtkhf9sTYOYvnIzs4jsjB3yWxIKVGYE6c+6rTVlFFfFUAB8krnYWbCaCPrbMPY6uJS9enFVpxZkK/" +
            "JkprmPrqd1OycAUs/Vk6hn7OBuuCeFfHjUOvtBzUW83i6SdPwwhygM+w7/Uobb4wTTSS1Q48IjLl5PmfwtEKgRLh7pGDduOX5mGKF3mkt9yQelyMAqbKad5QGhGTuVKH" +
            "WPztHTdJG2rgKTOZvWzZlPNAVG/wxnO41j5lGEQf3WcQ8QwZ7K4DoRR7qQv/+KPAogH3LrwkaHUN/rovtdDaPRRTD1azyHqc62VIFxYVnwLMVHyDAA0MC6JiqHbb2e3H" +
            "xaTcrIV01tCnm66alnFmw2OZuN1zko6EfaVe0V2TsVdRUICJUpRPTgprvI1/bkdGQUBEARHLAz/39OGpjzw6+fvwGTCCCS7JnaCGSe5vTW3ELYE0JYcbiKr8BqESOP1M" +
            "QnJkEzckanV3Q//mtEs2XOTYNT1FuSzstzErKQdoow5pexieITm+KBpbePUjyiqwrz7+BIzn5ZgyldP2Suim6unz1S9wIPIfBWetVRDOzeMnO9q618Im1JEd0hwiM/j6" +
            "8Vrvz5C2i7W9wL8Ilx5s4mHgxsFZq7tY3l/fYHl+soo=");
        /// <summary>
        /// Filled by the static constructor so that m_arrCryptInverse[m_arrCrypt[i]] == i for i in
        /// 0..255.
        /// </summary>
        private static readonly byte[] m_arrCryptInverse = new byte[256];

        /// <summary>
        /// Opened by the constructor and shared by every Read, which sets Position before each
        /// read.
        /// </summary>
        private FileStream m_objStream;
        /// <summary>
        /// Key: a BID with bit 0 cleared, so lookups ignore that bit. Value: { file offset of the
        /// block, byte count of its data without the trailer }.
        /// </summary>
        private Dictionary<ulong, long[]> m_dicBlocks = new Dictionary<ulong, long[]>();
        /// <summary>
        /// bCryptMethod from the header: 1 selects the table decoding, 2 the cyclic decoding, and
        /// any other value leaves block bytes as read.
        /// </summary>
        private byte m_bCryptMethod;

        public string FilePath;
        // 1 = 32-bit (ANSI), 2 = 64-bit (Unicode).
        public int Format;
        /// <summary>
        /// AnsiLayout for Format 1 and the base PSTLayout for Format 2; every offset used below
        /// comes from it.
        /// </summary>
        public PSTLayout Layout;
        // Every node of the node B-tree by NID.
        public Dictionary<uint, PSTNode> Nodes = new Dictionary<uint, PSTNode>();

        #endregion

        #region Methods: Public

        /// <summary>
        /// Builds the inverse table. For example, if m_arrCrypt[5] is x, then m_arrCryptInverse[x]
        /// becomes 5.
        /// </summary>
        static PSTFile()
        {
            for (int iCounter = 0; iCounter < 256; iCounter++)
            {
                m_arrCryptInverse[m_arrCrypt[iCounter]] = (byte)iCounter;
            }
        }

        /// <summary>
        /// Opens the file and reads its header and B-trees. The header's wVer tells the format; where it
        /// does not, p_iFileFormat does (1 = 32-bit, 2 = 64-bit), else UnknownPSTFormatException.
        /// A file that is no PST: InvalidPSTFileException.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public PSTFile(string p_strFilePath, int p_iFileFormat)
        {
            FilePath = p_strFilePath;
            // FileShare.ReadWrite lets the file open even while another process holds it open for
            // writing.
            m_objStream = new FileStream(p_strFilePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
            try
            {
                // The header is read as 564 bytes. A shorter file makes Read throw
                // InvalidDataException, which the first catch turns into InvalidPSTFileException.
                byte[] arrHeader = Read(0, 564);
                // dwMagic check on the first four bytes.
                if (arrHeader[0] != 0x21 || arrHeader[1] != 0x42 || arrHeader[2] != 0x44 || arrHeader[3] != 0x4E)
                {
                    throw new InvalidPSTFileException();
                }
                int iVersion = BitConverter.ToUInt16(arrHeader, 10);
                // wVer 14 or 15 means 32-bit and 23 to 37 means 64-bit; these override the
                // caller's value. For example, wVer 23 gives 2 even when p_iFileFormat is 1, and
                // an unlisted wVer falls back to p_iFileFormat.
                Format = (iVersion == 14 || iVersion == 15) ? 1 : (iVersion >= 23 && iVersion <= 37) ? 2 : p_iFileFormat;
                if (Format != 1 && Format != 2)
                {
                    throw new UnknownPSTFormatException();
                }
                Layout = Format == 1 ? new AnsiLayout() : new PSTLayout();
                m_bCryptMethod = arrHeader[Layout.CryptOffset];
                // Node B-tree pages carry ptype 0x81 and block B-tree pages 0x80. ReadPage logs
                // and swallows damage, so a bad root only leaves the maps empty.
                ReadPage(Layout.Id(arrHeader, Layout.NbtRootOffset), 0x81, 0);
                ReadPage(Layout.Id(arrHeader, Layout.BbtRootOffset), 0x80, 0);
                // Because ReadPage never throws, an empty map is the only sign that a whole tree
                // was unreadable.
                if (Nodes.Count == 0 || m_dicBlocks.Count == 0)
                {
                    throw new InvalidPSTFileException();
                }
            }
            catch (Exception ex) when (ex is IOException || ex is InvalidDataException)
            {
                // Short reads (EndOfStreamException is an IOException) and failed checks become
                // InvalidPSTFileException. The stream is closed first because the caller never
                // receives this object to dispose.
                Dispose();
                throw new InvalidPSTFileException();
            }
            catch (Exception)
            {
                // Any other exception, including the two PST exceptions thrown above, closes the
                // stream and propagates unchanged.
                Dispose();
                throw;
            }
        }

        /// <summary>
        /// Closes the stream only. Nodes and the PSTNode objects remain, but any block read after
        /// this fails.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Dispose()
        {
            m_objStream.Dispose();
        }

        /// <summary>
        /// The decoded bytes of one block (internal blocks are not encoded).
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public byte[] ReadBlock(ulong p_ulBid)
        {
            long[] arrEntry;
            // Bit 0 is cleared to match how ReadPage stored the key.
            if (!m_dicBlocks.TryGetValue(p_ulBid & ~1UL, out arrEntry))
            {
                throw new InvalidDataException("Block " + p_ulBid + " is not in the block B-tree.");
            }
            int iSize = (int)arrEntry[1];
            // On disk, data plus trailer is padded to a multiple of 64. For example, size 100 with
            // a 16-byte trailer gives 116, rounded up to 128, so the trailer starts at 112.
            byte[] arrBlock = Read(arrEntry[0], (iSize + Layout.TrailerSize + 63) & ~63);
            int iTrailer = arrBlock.Length - Layout.TrailerSize;
            // The trailer's cb must equal the size in the block B-tree, and its bid must equal the
            // requested BID, bit 0 ignored on both sides.
            if (BitConverter.ToUInt16(arrBlock, iTrailer) != iSize || (Layout.Id(arrBlock, iTrailer + Layout.TrailerBidOffset) & ~1UL) != (p_ulBid & ~1UL))
            {
                throw new InvalidDataException("Block " + p_ulBid + " is damaged.");
            }
            // Drops the padding and trailer so callers see exactly iSize data bytes.
            Array.Resize(ref arrBlock, iSize);
            // Bit value 2 of a BID marks an internal block (XBLOCK, XXBLOCK, SLBLOCK, SIBLOCK),
            // which both decodings skip.
            if ((p_ulBid & 2) == 0 && m_bCryptMethod == 1)
            {
                for (int iCounter = 0; iCounter < iSize; iCounter++)
                {
                    arrBlock[iCounter] = m_arrCryptInverse[arrBlock[iCounter]];
                }
            }
            else if ((p_ulBid & 2) == 0 && m_bCryptMethod == 2)
            {
                // [MS-PST] 5.2 cyclic encoding, keyed by the low DWORD of the BID.
                uint uiKey = (uint)p_ulBid;
                // The 16-bit key is the XOR of the two halves of the BID's low DWORD; for example
                // 0x00010004 gives 0x0001 ^ 0x0004 = 0x0005. It then increases by one per byte,
                // wrapping at 16 bits.
                ushort usKey = (ushort)(uiKey ^ (uiKey >> 16));
                for (int iCounter = 0; iCounter < iSize; iCounter++, usKey++)
                {
                    // All byte sums and differences wrap modulo 256. The second lookup indexes the
                    // second 256-byte half of m_arrCrypt.
                    byte bValue = (byte)(arrBlock[iCounter] + (byte)usKey);
                    bValue = (byte)(m_arrCrypt[bValue] + (byte)(usKey >> 8));
                    bValue = (byte)(m_arrCrypt[256 + bValue] - (byte)(usKey >> 8));
                    arrBlock[iCounter] = (byte)(m_arrCryptInverse[bValue] - (byte)usKey);
                }
            }
            return arrBlock;
        }

        /// <summary>
        /// The data blocks of a node's data tree, in order (one block, or the leaves of an XBLOCK/XXBLOCK).
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public List<byte[]> ReadData(ulong p_ulBid)
        {
            // Depth starts at 0 so AddData can limit nesting. A DataBid of 0 yields an empty list.
            List<byte[]> lstBlocks = new List<byte[]>();
            AddData(p_ulBid, lstBlocks, 0);
            return lstBlocks;
        }

        /// <summary>
        /// The entries of a subnode tree (SLBLOCK/SIBLOCK) by NID.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Dictionary<uint, PSTNode> ReadSubnodes(ulong p_ulBid)
        {
            // NIDs are dictionary keys, so a later entry with the same NID replaces an earlier
            // one.
            Dictionary<uint, PSTNode> dicNodes = new Dictionary<uint, PSTNode>();
            AddSubnodes(p_ulBid, dicNodes, 0);
            return dicNodes;
        }

        #endregion

        #region Methods: Private

        /// <summary>
        /// Checks the range before seeking, so offsets read from damaged structures fail with
        /// InvalidDataException instead of reading past the end.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private byte[] Read(long p_lOffset, int p_iLength)
        {
            byte[] arrData = new byte[p_iLength];
            if (p_lOffset < 0 || p_lOffset + p_iLength > m_objStream.Length)
            {
                throw new InvalidDataException("Offset " + p_lOffset + " is beyond the end of the file.");
            }
            m_objStream.Position = p_lOffset;
            // FileStream.Read may return fewer bytes than asked, so the loop reads until the
            // buffer is full. A return of 0 means end of file.
            for (int iRead = 0, iCount; iRead < p_iLength; iRead += iCount)
            {
                iCount = m_objStream.Read(arrData, iRead, p_iLength - iRead);
                if (iCount <= 0)
                {
                    throw new EndOfStreamException();
                }
            }
            return arrData;
        }

        /// <summary>
        /// Reads one B-tree page (ptype 0x81 node, 0x80 block) and the pages below it into Nodes or the block map.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ReadPage(ulong p_ulOffset, int p_iType, int p_iDepth)
        {
            // A damaged page is logged and its subtree skipped. Each recursive call has its own
            // try, so sibling pages still load.
            try
            {
                byte[] arrPage = Read((long)p_ulOffset, 512);
                // cEnt, then cbEnt two bytes later and cLevel three bytes later; cEntMax is not
                // used.
                int iCount = arrPage[Layout.PageCountOffset], iEntrySize = arrPage[Layout.PageCountOffset + 2], iLevel = arrPage[Layout.PageCountOffset + 3];
                int iIdSize = Layout.IdSize;
                // ptype and its repeat byte must both match. Depth over 8 stops page cycles. An
                // entry must hold at least three IDs, and the entries must fit before the cEnt
                // field.
                if (arrPage[Layout.PageTypeOffset] != p_iType || arrPage[Layout.PageTypeOffset + 1] != p_iType || p_iDepth > 8
                    || iEntrySize < 3 * iIdSize || iCount * iEntrySize > Layout.PageCountOffset)
                {
                    throw new InvalidDataException("B-tree page at " + p_ulOffset + " is damaged.");
                }
                for (int iOffset = 0; iOffset < iCount * iEntrySize; iOffset += iEntrySize)
                {
                    if (iLevel > 0)
                    {
                        // An intermediate entry holds a key and a BREF (bid, ib). The ib at
                        // 2*IdSize is the file offset of the child page.
                        ReadPage(Layout.Id(arrPage, iOffset + 2 * iIdSize), p_iType, p_iDepth + 1);
                    }
                    else if (p_iType == 0x81)
                    {
                        // A leaf entry is nid, bidData, bidSub, nidParent. The NID field is IdSize
                        // wide and is cut to its low 32 bits.
                        uint uiNid = (uint)Layout.Id(arrPage, iOffset);
                        Nodes[uiNid] = new PSTNode(this, uiNid, Layout.Id(arrPage, iOffset + iIdSize), Layout.Id(arrPage, iOffset + 2 * iIdSize), BitConverter.ToUInt32(arrPage, iOffset + 3 * iIdSize));
                    }
                    else
                    {
                        // A leaf entry is BREF (bid, ib) followed by a 16-bit cb, stored as {
                        // offset, cb }.
                        m_dicBlocks[Layout.Id(arrPage, iOffset) & ~1UL] = new long[] { (long)Layout.Id(arrPage, iOffset + iIdSize), BitConverter.ToUInt16(arrPage, iOffset + 2 * iIdSize) };
                    }
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.Error(ex.Message);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void AddData(ulong p_ulBid, List<byte[]> p_lstBlocks, int p_iDepth)
        {
            // A BID of 0 means the node has no data.
            if (p_ulBid == 0)
            {
                return;
            }
            byte[] arrBlock = ReadBlock(p_ulBid);
            // A block without bit value 2 is a data block and becomes one list element.
            if ((p_ulBid & 2) == 0)
            {
                p_lstBlocks.Add(arrBlock);
                return;
            }
            // An internal block in a data tree must have btype 1. Depth over 1 allows XXBLOCK →
            // XBLOCK → data blocks and nothing deeper.
            if (arrBlock[0] != 1 || p_iDepth > 1)
            {
                throw new InvalidDataException("Data tree block " + p_ulBid + " is damaged.");
            }
            // Child BIDs start at byte 8 and their count is the 16-bit value at byte 2. They are
            // visited in order, so the data blocks keep file order.
            for (int iCounter = 0; iCounter < BitConverter.ToUInt16(arrBlock, 2); iCounter++)
            {
                AddData(Layout.Id(arrBlock, 8 + iCounter * Layout.IdSize), p_lstBlocks, p_iDepth + 1);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void AddSubnodes(ulong p_ulBid, Dictionary<uint, PSTNode> p_dicNodes, int p_iDepth)
        {
            // Subnode tree blocks must have btype 2. As in AddData, only one SIBLOCK level above
            // the SLBLOCKs is accepted.
            byte[] arrBlock = ReadBlock(p_ulBid);
            if (arrBlock[0] != 2 || p_iDepth > 1)
            {
                throw new InvalidDataException("Subnode block " + p_ulBid + " is damaged.");
            }
            // cLevel 0 marks an SLBLOCK with entries (nid, bidData, bidSub). Otherwise it is an
            // SIBLOCK with entries (nid, bid of a lower block).
            int iIdSize = Layout.IdSize, iEntrySize = (arrBlock[1] == 0 ? 3 : 2) * iIdSize;
            for (int iCounter = 0; iCounter < BitConverter.ToUInt16(arrBlock, 2); iCounter++)
            {
                int iOffset = Layout.SubnodeHeaderSize + iCounter * iEntrySize;
                if (arrBlock[1] == 0)
                {
                    uint uiNid = (uint)Layout.Id(arrBlock, iOffset);
                    // Subnodes get parent NID 0; only node B-tree entries carry a parent.
                    p_dicNodes[uiNid] = new PSTNode(this, uiNid, Layout.Id(arrBlock, iOffset + iIdSize), Layout.Id(arrBlock, iOffset + 2 * iIdSize), 0);
                }
                else
                {
                    // The SIBLOCK entry's second ID is the BID of the next subnode block.
                    AddSubnodes(Layout.Id(arrBlock, iOffset + iIdSize), p_dicNodes, p_iDepth + 1);
                }
            }
        }

        #endregion
    }

    /// <summary>
    /// A node of the node B-tree or of a subnode tree: its data tree and its subnodes.
    /// </summary>
    public class PSTNode
    {
        /// <summary>
        /// Null until Subnodes is first read. A failed read leaves it null, so the next access
        /// tries again.
        /// </summary>
        private Dictionary<uint, PSTNode> m_dicSubnodes;

        public PSTFile File;
        public uint Nid;
        public uint ParentNid;
        public ulong DataBid;
        /// <summary>
        /// 0 means the node has no subnode tree.
        /// </summary>
        public ulong SubnodeBid;

        public PSTNode(PSTFile p_objFile, uint p_uiNid, ulong p_ulDataBid, ulong p_ulSubnodeBid, uint p_uiParentNid)
        {
            File = p_objFile;
            Nid = p_uiNid;
            DataBid = p_ulDataBid;
            SubnodeBid = p_ulSubnodeBid;
            ParentNid = p_uiParentNid;
        }

        /// <summary>
        /// NID type: 2 folder, 4 message, 5 attachment, ...
        /// </summary>
        public int Type
        {
            get
            {
                // The low 5 bits of the NID; for example 0x122 & 0x1F = 2.
                return (int)(Nid & 0x1F);
            }
        }

        public Dictionary<uint, PSTNode> Subnodes
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // Reads the subnode tree once and caches it; SubnodeBid 0 gives an empty map.
                return m_dicSubnodes ?? (m_dicSubnodes = SubnodeBid == 0 ? new Dictionary<uint, PSTNode>() : File.ReadSubnodes(SubnodeBid));
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public List<byte[]> ReadData()
        {
            // Not cached: each call reads and decodes the blocks again.
            return File.ReadData(DataBid);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public PSTNode Subnode(uint p_uiNid)
        {
            PSTNode objNode;
            // Throws when the NID is absent, and also when the subnode tree itself cannot be read.
            if (!Subnodes.TryGetValue(p_uiNid, out objNode))
            {
                throw new InvalidDataException("Subnode " + p_uiNid + " of node " + Nid + " is missing.");
            }
            return objNode;
        }
    }
}
