namespace PSTReaderLib
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Runtime.CompilerServices;

    /// <summary>
    /// A heap-on-node ([MS-PST] 2.3.1): one heap page per data block of the node, allocations found
    /// through each page's HNPAGEMAP; and the BTree-on-heap records kept in it (2.3.2).
    /// </summary>
    public class HeapOnNode
    {
        private List<byte[]> m_lstPages;

        public PSTNode Node;
        // bClientSig: 0xBC property context, 0x7C table context, 0xB5 BTree-on-heap.
        public byte ClientSignature;
        public uint UserRoot;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public HeapOnNode(PSTNode p_objNode)
        {
            Node = p_objNode;
            m_lstPages = p_objNode.ReadData();
            if (m_lstPages.Count == 0 || m_lstPages[0].Length < 12 || m_lstPages[0][2] != 0xEC)
            {
                throw new InvalidDataException("Node " + p_objNode.Nid + " holds no heap.");
            }
            ClientSignature = m_lstPages[0][3];
            UserRoot = BitConverter.ToUInt32(m_lstPages[0], 4);
        }

        /// <summary>
        /// The bytes of the allocation a HID names (empty for HID 0).
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public byte[] Get(uint p_uiHid)
        {
            int iIndex = (int)(p_uiHid >> 5) & 0x7FF, iPage = (int)(p_uiHid >> 16);
            if (p_uiHid == 0)
            {
                return new byte[0];
            }
            if (iPage >= m_lstPages.Count)
            {
                throw new InvalidDataException("Heap item " + p_uiHid + " is missing.");
            }
            byte[] arrPage = m_lstPages[iPage];
            int iMap = BitConverter.ToUInt16(arrPage, 0);
            if (iIndex < 1 || iIndex > BitConverter.ToUInt16(arrPage, iMap))
            {
                throw new InvalidDataException("Heap item " + p_uiHid + " is missing.");
            }
            int iStart = BitConverter.ToUInt16(arrPage, iMap + 2 + 2 * iIndex), iEnd = BitConverter.ToUInt16(arrPage, iMap + 4 + 2 * iIndex);
            byte[] arrItem = new byte[iEnd - iStart];
            Buffer.BlockCopy(arrPage, iStart, arrItem, 0, arrItem.Length);
            return arrItem;
        }

        /// <summary>
        /// The bytes an HNID names: a heap item, or the data of a subnode of the heap's node.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public byte[] GetHnid(uint p_uiHnid)
        {
            if ((p_uiHnid & 0x1F) == 0)
            {
                return Get(p_uiHnid);
            }
            MemoryStream objStream = new MemoryStream();
            foreach (byte[] arrBlock in Node.Subnode(p_uiHnid).ReadData())
            {
                objStream.Write(arrBlock, 0, arrBlock.Length);
            }
            return objStream.ToArray();
        }

        /// <summary>
        /// The leaf records (key followed by data) of the BTree-on-heap whose BTHHEADER is at p_uiHid.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public List<byte[]> ReadBTree(uint p_uiHid)
        {
            byte[] arrHeader = Get(p_uiHid);
            if (arrHeader.Length < 8 || arrHeader[0] != 0xB5)
            {
                throw new InvalidDataException("BTree-on-heap " + p_uiHid + " of node " + Node.Nid + " is damaged.");
            }
            List<byte[]> lstRecords = new List<byte[]>();
            AddRecords(BitConverter.ToUInt32(arrHeader, 4), arrHeader[3], arrHeader[1], arrHeader[2], lstRecords);
            return lstRecords;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void AddRecords(uint p_uiHid, int p_iLevel, int p_iKeySize, int p_iDataSize, List<byte[]> p_lstRecords)
        {
            byte[] arrItem = Get(p_uiHid);
            int iSize = p_iKeySize + (p_iLevel > 0 ? 4 : p_iDataSize);
            for (int iOffset = 0; iOffset + iSize <= arrItem.Length && p_iLevel < 8; iOffset += iSize)
            {
                if (p_iLevel > 0)
                {
                    AddRecords(BitConverter.ToUInt32(arrItem, iOffset + p_iKeySize), p_iLevel - 1, p_iKeySize, p_iDataSize, p_lstRecords);
                }
                else
                {
                    byte[] arrRecord = new byte[iSize];
                    Buffer.BlockCopy(arrItem, iOffset, arrRecord, 0, iSize);
                    p_lstRecords.Add(arrRecord);
                }
            }
        }
    }
}
