// Stands in for Redemption (Outlook MAPI), which needs Outlook and is not on these machines.
// Own code, written from the callers in this project: the base of the stand-in objects that
// keeps the MAPI properties set on them by tag.
namespace Redemption
{
    using System;
    using System.Collections;
    using System.Collections.Generic;

    public abstract class RDOProps
    {
        private const string PROPTAG_URL = "http://schemas.microsoft.com/mapi/proptag/";
        /// <summary>
        /// Values by tag: an int or uint tag, "0xXXXXXXXX" and the proptag URL of the same tag all
        /// become "0xXXXXXXXX"; named-property URLs stay as they are.
        /// </summary>
        internal Dictionary<string, object> m_dictFields = new Dictionary<string, object>();

        public object this[object PropTag]
        {
            get
            {
                object objValue;
                m_dictFields.TryGetValue(TagKey(PropTag), out objValue);
                return objValue;
            }
            set
            {
                m_dictFields[TagKey(PropTag)] = value;
            }
        }

        public void set_Fields(object PropTag, object Value)
        {
            this[PropTag] = Value;
        }

        internal static string TagKey(object p_objTag)
        {
            string strTag = p_objTag as string;
            if (strTag == null)
            {
                return "0x" + unchecked((uint)Convert.ToInt64(p_objTag)).ToString("X8");
            }
            if (strTag.StartsWith(PROPTAG_URL, StringComparison.OrdinalIgnoreCase))
            {
                strTag = strTag.Substring(PROPTAG_URL.Length);
            }
            return strTag.StartsWith("0x", StringComparison.OrdinalIgnoreCase) ? "0x" + strTag.Substring(2).ToUpperInvariant() : strTag;
        }
    }

    /// <summary>
    /// A 1-based collection, as Redemption's collections are.
    /// </summary>
    public abstract class RDOCollection<T> : IEnumerable
    {
        internal List<T> m_lstItems = new List<T>();

        public int Count
        {
            get { return m_lstItems.Count; }
        }

        public T this[object Index]
        {
            get { return m_lstItems[Convert.ToInt32(Index) - 1]; }
        }

        public IEnumerator GetEnumerator()
        {
            return m_lstItems.GetEnumerator();
        }
    }
}
