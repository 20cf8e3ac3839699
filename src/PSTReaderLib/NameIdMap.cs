namespace PSTReaderLib
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Runtime.CompilerServices;
    using System.Text;

    /// <summary>
    /// The named-property map of a PST ([MS-PST] 2.4.7, NID 0x61): which property ID (0x8000 and up)
    /// a named property (property set GUID with a numeric LID or a string name) has in this file.
    /// </summary>
    public class NameIdMap
    {
        public static readonly Guid PS_MAPI = new Guid("00020328-0000-0000-C000-000000000046");
        public static readonly Guid PS_PUBLIC_STRINGS = new Guid("00020329-0000-0000-C000-000000000046");
        public static readonly Guid PS_INTERNET_HEADERS = new Guid("00020386-0000-0000-C000-000000000046");
        public static readonly Guid PSETID_Appointment = new Guid("00062002-0000-0000-C000-000000000046");
        public static readonly Guid PSETID_Address = new Guid("00062004-0000-0000-C000-000000000046");
        public static readonly Guid PSETID_Common = new Guid("00062008-0000-0000-C000-000000000046");
        public static readonly Guid PSETID_Log = new Guid("0006200A-0000-0000-C000-000000000046");
        public static readonly Guid PSETID_Remote = new Guid("00062014-0000-0000-C000-000000000046");
        public static readonly Guid PSETID_Meeting = new Guid("6ED8DA90-450B-101B-98DA-00AA003F1305");

        private Dictionary<string, int> m_dicIds = new Dictionary<string, int>();

        /// <summary>
        /// Reads the map from the file's NID 0x61 (GUID, entry and string streams); a missing or damaged
        /// map leaves it empty.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public NameIdMap(PSTFile p_objFile)
        {
            PSTNode objNode;
            if (p_objFile == null || !p_objFile.Nodes.TryGetValue(0x61, out objNode))
            {
                return;
            }
            PropertyBag objBag = PropertyBag.ReadPropertyContext(objNode);
            byte[] arrGuids = objBag.GetBytes(2) ?? new byte[0], arrEntries = objBag.GetBytes(3) ?? new byte[0], arrStrings = objBag.GetBytes(4) ?? new byte[0];
            for (int iOffset = 0; iOffset + 8 <= arrEntries.Length; iOffset += 8)
            {
                int iKey = BitConverter.ToInt32(arrEntries, iOffset), iGuid = BitConverter.ToUInt16(arrEntries, iOffset + 4) >> 1;
                Guid objGuid = iGuid == 1 ? PS_MAPI : iGuid == 2 ? PS_PUBLIC_STRINGS : Guid.Empty;
                if (iGuid >= 3 && (iGuid - 2) * 16 <= arrGuids.Length)
                {
                    byte[] arrGuid = new byte[16];
                    Buffer.BlockCopy(arrGuids, (iGuid - 3) * 16, arrGuid, 0, 16);
                    objGuid = new Guid(arrGuid);
                }
                string strName = "#" + iKey;
                if ((arrEntries[iOffset + 4] & 1) != 0 && iKey >= 0 && iKey + 4 <= arrStrings.Length)
                {
                    strName = Encoding.Unicode.GetString(arrStrings, iKey + 4, Math.Min(BitConverter.ToInt32(arrStrings, iKey), arrStrings.Length - iKey - 4));
                }
                m_dicIds[objGuid + ":" + strName] = 0x8000 + BitConverter.ToUInt16(arrEntries, iOffset + 6);
            }
        }

        /// <summary>
        /// The property ID of a named property with a numeric LID; 0 when the file has none.
        /// </summary>
        public int Id(Guid p_objGuid, int p_iLid)
        {
            return Id(p_objGuid, "#" + p_iLid);
        }

        /// <summary>
        /// The property ID of a named property with a string name; 0 when the file has none.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public int Id(Guid p_objGuid, string p_strName)
        {
            int iId;
            return m_dicIds.TryGetValue(p_objGuid + ":" + p_strName, out iId) ? iId : 0;
        }

        /// <summary>
        /// The string names a property set has in this file, with their property IDs.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public IEnumerable<KeyValuePair<string, int>> Names(Guid p_objGuid)
        {
            string strPrefix = p_objGuid + ":";
            return m_dicIds.Where(objEntry => objEntry.Key.StartsWith(strPrefix) && !objEntry.Key.StartsWith(strPrefix + "#"))
                .Select(objEntry => new KeyValuePair<string, int>(objEntry.Key.Substring(strPrefix.Length), objEntry.Value));
        }
    }
}
