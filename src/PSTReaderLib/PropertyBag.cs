/*
 * Decodes the property contexts and table contexts of PST nodes into dictionaries keyed by
 * property ID. Both readers open the node's heap, find each raw value and pass it to Decode, and
 * FixedSize decides whether a value sits inline or behind an HNID that GetHnid resolves. A value
 * that throws while decoding is logged and left out, so a bag can lack IDs the node holds. The Get
 * methods then read values back, returning a default when the ID is absent or holds another CLR
 * type.
 */
namespace PSTReaderLib
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Runtime.CompilerServices;
    using System.Text;

    /// <summary>
    /// Property values by property ID: the properties of a property context ([MS-PST] 2.3.3) or one
    /// row of a table context (2.3.4). Values are decoded: int, long, double, bool, DateTime (local
    /// time), string, Guid, byte[] (binary, object and others), object[] (multi-valued).
    /// </summary>
    public class PropertyBag : Dictionary<int, object>
    {
        /// <summary>
        /// Records each property or column that was skipped because decoding it threw.
        /// </summary>
        private static readonly log4net.ILog m_objLogFile = log4net.LogManager.GetLogger(typeof(PropertyBag));

        #region Methods: Public

        [MethodImpl(MethodImplOptions.NoInlining)]
        public string GetString(int p_iId)
        {
            object objValue;
            // An empty string is returned both for a missing ID and for a value of another type,
            // such as a byte array, so callers cannot tell these apart from a stored empty string.
            return TryGetValue(p_iId, out objValue) && objValue is string ? (string)objValue : "";
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public int GetInt(int p_iId)
        {
            object objValue;
            // Type 0x02 values are widened to int by Decode and are found here, but 0x14 values
            // are stored as long and give 0.
            return TryGetValue(p_iId, out objValue) && objValue is int ? (int)objValue : 0;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool GetBool(int p_iId)
        {
            object objValue;
            // False for a missing ID, for a value of another type, and for a stored false.
            return TryGetValue(p_iId, out objValue) && objValue is bool && (bool)objValue;
        }

        /// <summary>
        /// Binary value; a string value as its bytes in p_objEncoding; null when absent.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public byte[] GetBytes(int p_iId, Encoding p_objEncoding = null)
        {
            object objValue;
            // TryGetValue leaves objValue null when the ID is absent, so the as-cast below yields
            // null. A string converts only when an encoding is passed; without one a string value
            // also gives null.
            TryGetValue(p_iId, out objValue);
            return objValue is string && p_objEncoding != null ? p_objEncoding.GetBytes((string)objValue) : objValue as byte[];
        }

        /// <summary>
        /// The properties of a property context node (bClientSig 0xBC).
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static PropertyBag ReadPropertyContext(PSTNode p_objNode)
        {
            HeapOnNode objHeap = new HeapOnNode(p_objNode);
            if (objHeap.ClientSignature != 0xBC)
            {
                throw new InvalidDataException("Node " + p_objNode.Nid + " is no property context.");
            }
            PropertyBag objBag = new PropertyBag();
            // Each record holds a 2-byte property ID at offset 0, a 2-byte type at 2 and a 4-byte
            // value field at 4.
            foreach (byte[] arrRecord in objHeap.ReadBTree(objHeap.UserRoot))
            {
                int iId = BitConverter.ToUInt16(arrRecord, 0), iType = BitConverter.ToUInt16(arrRecord, 2);
                try
                {
                    int iSize = FixedSize(iType);
                    // Values of 1 to 4 bytes sit in the record's value field. Eight- and 16-byte
                    // values and variable-length ones are elsewhere, and the field holds an HNID.
                    // For example, type 0x03 has size 4 and is read from offset 4 of the record,
                    // while 0x14 has size 8 and is fetched through GetHnid.
                    byte[] arrData = iSize > 0 && iSize <= 4 ? arrRecord : objHeap.GetHnid(BitConverter.ToUInt32(arrRecord, 4));
                    // Inline data is decoded from offset 4 with its fixed size, and fetched data
                    // from offset 0 with its full length. The indexer lets a duplicate ID
                    // overwrite the earlier value.
                    objBag[iId] = Decode(iType, arrData, arrData == arrRecord ? 4 : 0, arrData == arrRecord ? iSize : arrData.Length, p_objNode.File.Layout.AnsiEncoding);
                }
                catch (Exception ex)
                {
                    // Only this property is lost; the loop goes on with the next record.
                    m_objLogFile.Error("Property " + iId + " of node " + p_objNode.Nid + ": " + ex.Message);
                }
            }
            return objBag;
        }

        /// <summary>
        /// The rows of a table context node (bClientSig 0x7C); the row matrix may lie in a subnode.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<PropertyBag> ReadTableContext(PSTNode p_objNode)
        {
            HeapOnNode objHeap = new HeapOnNode(p_objNode);
            byte[] arrInfo = objHeap.Get(objHeap.UserRoot);
            // The header is at least 22 bytes: column descriptors start at offset 22, 8 bytes
            // each.
            if (objHeap.ClientSignature != 0x7C || arrInfo.Length < 22 || arrInfo[0] != 0x7C)
            {
                throw new InvalidDataException("Node " + p_objNode.Nid + " is no table context.");
            }
            // Byte 1 is the column count. Offset 6 is where the cell-existence bitmap starts
            // within each row, and offset 8 is the row size in bytes.
            int iColumns = arrInfo[1], iBitmap = BitConverter.ToUInt16(arrInfo, 6), iRowSize = BitConverter.ToUInt16(arrInfo, 8);
            // The number of records in the row-index B-tree whose root is at offset 10 caps how
            // many rows are read. Trailing space in the last block therefore does not turn into
            // extra rows.
            int iRowCount = objHeap.ReadBTree(BitConverter.ToUInt32(arrInfo, 10)).Count;
            uint uiRows = BitConverter.ToUInt32(arrInfo, 14);
            // At offset 14 is the row matrix reference. Zero means no rows. If the low 5 bits are
            // clear it is a heap ID and the matrix is one block in this heap, e.g. 0x20.
            // Otherwise, e.g. 0x21, it names a subnode whose data blocks are read in order.
            List<byte[]> lstBlocks = uiRows == 0 ? new List<byte[]>() : (uiRows & 0x1F) == 0 ? new List<byte[]> { objHeap.Get(uiRows) } : p_objNode.Subnode(uiRows).ReadData();
            List<PropertyBag> lstRows = new List<PropertyBag>();
            foreach (byte[] arrBlock in lstBlocks)
            {
                // Rows never straddle blocks: each block is stepped in row-size strides until a
                // whole row no longer fits or iRowCount rows exist. A zero row size stops at once
                // instead of looping without advancing.
                for (int iRow = 0; iRow + iRowSize <= arrBlock.Length && lstRows.Count < iRowCount && iRowSize > 0; iRow += iRowSize)
                {
                    PropertyBag objBag = new PropertyBag();
                    for (int iColumn = 0; iColumn < iColumns; iColumn++)
                    {
                        int iDesc = 22 + 8 * iColumn, iType = BitConverter.ToUInt16(arrInfo, iDesc), iId = BitConverter.ToUInt16(arrInfo, iDesc + 2);
                        // Descriptor layout: type at 0, ID at 2, cell offset within the row at 4,
                        // cell size at 6, and bitmap bit index at 7.
                        int iOffset = iRow + BitConverter.ToUInt16(arrInfo, iDesc + 4), iSize = arrInfo[iDesc + 6], iBit = arrInfo[iDesc + 7];
                        // Bits count from the high bit of each byte. Bit 10, for example, tests
                        // bitmap byte 1 with mask 0x80 >> 2 = 0x20. A clear bit means the cell is
                        // empty, so the column is left out rather than decoded from zeros.
                        if ((arrBlock[iRow + iBitmap + iBit / 8] & (0x80 >> (iBit % 8))) == 0)
                        {
                            continue;
                        }
                        try
                        {
                            // Unlike in a property context, cells of up to 8 bytes are inline
                            // here. Only 16-byte GUIDs and variable-length types hold an HNID.
                            if (FixedSize(iType) > 0 && FixedSize(iType) <= 8)
                            {
                                objBag[iId] = Decode(iType, arrBlock, iOffset, iSize, p_objNode.File.Layout.AnsiEncoding);
                            }
                            else
                            {
                                byte[] arrData = objHeap.GetHnid(BitConverter.ToUInt32(arrBlock, iOffset));
                                objBag[iId] = Decode(iType, arrData, 0, arrData.Length, p_objNode.File.Layout.AnsiEncoding);
                            }
                        }
                        catch (Exception ex)
                        {
                            m_objLogFile.Error("Column " + iId + " of table " + p_objNode.Nid + ": " + ex.Message);
                        }
                    }
                    // A row is added even if every column was empty or failed, so list positions
                    // stay aligned with the matrix rows.
                    lstRows.Add(objBag);
                }
            }
            return lstRows;
        }

        #endregion

        #region Methods: Private

        /// <summary>
        /// Size of a fixed-length property type; 0 for variable-length and multi-valued types.
        /// </summary>
        private static int FixedSize(int p_iType)
        {
            // A return of 0 sends both readers down the HNID path. Unlisted types return 0,
            // including 0x1E, 0x1F and every multi-valued type.
            switch (p_iType)
            {
                case 0x0B:
                    return 1;
                case 0x02:
                    return 2;
                case 0x03:
                case 0x04:
                case 0x0A:
                    return 4;
                case 0x05:
                case 0x06:
                case 0x07:
                case 0x14:
                case 0x40:
                    return 8;
                case 0x48:
                    return 16;
                default:
                    return 0;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static object Decode(int p_iType, byte[] p_arrData, int p_iOffset, int p_iLength, Encoding p_objAnsi)
        {
            switch (p_iType)
            {
                case 0x02:
                    // 2-byte integers and 4-byte floats are widened to int and double, so callers
                    // meet fewer CLR types.
                    return (int)BitConverter.ToInt16(p_arrData, p_iOffset);
                case 0x03:
                case 0x0A:
                    return BitConverter.ToInt32(p_arrData, p_iOffset);
                case 0x04:
                    return (double)BitConverter.ToSingle(p_arrData, p_iOffset);
                case 0x05:
                case 0x07:
                    return BitConverter.ToDouble(p_arrData, p_iOffset);
                case 0x06:
                case 0x14:
                    return BitConverter.ToInt64(p_arrData, p_iOffset);
                case 0x0B:
                    return p_arrData[p_iOffset] != 0;
                case 0x40:
                    long lTime = BitConverter.ToInt64(p_arrData, p_iOffset);
                    // Zero, negative values and values at or above the upper bound give null, so a
                    // present property may hold null. Any other value is read as a UTC file time
                    // and converted to local time.
                    return lTime <= 0 || lTime >= 0x0C00000000000000L ? (object)null : DateTime.FromFileTimeUtc(lTime).ToLocalTime();
                case 0x48:
                    byte[] arrGuid = new byte[16];
                    Buffer.BlockCopy(p_arrData, p_iOffset, arrGuid, 0, 16);
                    return new Guid(arrGuid);
                case 0x1E:
                    return p_objAnsi.GetString(p_arrData, p_iOffset, p_iLength).TrimEnd('\0');
                case 0x1F:
                    // The length is rounded down to even, e.g. 7 bytes read as 6, i.e. three
                    // UTF-16 characters. Trailing NULs are trimmed as for ANSI strings.
                    return Encoding.Unicode.GetString(p_arrData, p_iOffset, p_iLength & ~1).TrimEnd('\0');
            }
            if ((p_iType & 0x1000) != 0)
            {
                // Multi-valued: packed fixed-size values, or a count and offsets before variable-size ones.
                int iType = p_iType & 0xFFF, iSize = FixedSize(iType);
                // Packed fixed elements give count = length / size, e.g. a 12-byte 0x1003 value
                // holds three ints. Variable elements begin with a 4-byte count at the value's
                // start.
                int iCount = iSize > 0 ? p_iLength / iSize : BitConverter.ToInt32(p_arrData, p_iOffset);
                object[] arrValues = new object[iCount];
                for (int iCounter = 0; iCounter < iCount; iCounter++)
                {
                    int iStart = iSize > 0 ? iCounter * iSize : BitConverter.ToInt32(p_arrData, p_iOffset + 4 + 4 * iCounter);
                    // Each variable element ends where the next begins and the last one at
                    // p_iLength. For example, count 2 with offsets 12 and 17 in a 20-byte value
                    // gives elements of 5 and 3 bytes.
                    int iEnd = iSize > 0 ? iStart + iSize : iCounter + 1 < iCount ? BitConverter.ToInt32(p_arrData, p_iOffset + 8 + 4 * iCounter) : p_iLength;
                    arrValues[iCounter] = Decode(iType, p_arrData, p_iOffset + iStart, iEnd - iStart, p_objAnsi);
                }
                return arrValues;
            }
            // Any other type is copied into a new array, so the bag does not share the source
            // block's buffer.
            byte[] arrValue = new byte[p_iLength];
            Buffer.BlockCopy(p_arrData, p_iOffset, arrValue, 0, p_iLength);
            return arrValue;
        }

        #endregion
    }
}
