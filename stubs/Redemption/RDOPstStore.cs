// Stands in for the PST store that Redemption's RDOSession.LogonPstStore opens through Outlook
// (a host program, not rebuilt here). Own code: not a PST file. The stand-in keeps the store's
// folders and items in the file at its path as a readable XML document: a root element naming the
// store, its format and display name; nested Folder elements with their names; Item elements with
// their kind and every value set on them (properties, Field elements for tagged properties,
// recipients, attachments in base64, embedded messages). The document is rewritten whenever an
// item or folder is saved, so the file grows with what is saved in it.
namespace Redemption
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.Reflection;
    using System.Xml;
    using System.Xml.Linq;

    public partial class RDOStore
    {
        /// <summary>
        /// Keeps a store as a tree of folder and item objects in memory and mirrors the whole tree
        /// to the store's path as XML. Open loads that tree or creates it, the folder and item
        /// collections add to it, and Write serializes everything from IPMRootFolder down, with
        /// items going through RDOPstStore's reflection-based ToXml and FromXml. Unlike Redemption,
        /// which opens and writes real PST files, this stub keeps nothing in the PST format.
        /// </summary>
        internal string m_strPath;
        internal int m_iFormat;
        internal string m_strDisplayName;

        public RDOFolder IPMRootFolder { get; private set; }

        /// <summary>
        /// Opens the store kept at the path, or makes a new one there holding an empty root folder.
        /// </summary>
        internal static RDOStore Open(string p_strPath, int p_iFormat, string p_strDisplayName)
        {
            RDOStore objStore = new RDOStore();
            objStore.m_strPath = p_strPath;
            // An existing non-empty file is parsed as this stub's XML, so a real PST file, which
            // Redemption would open, makes XElement.Load throw here instead.
            if (File.Exists(p_strPath) && new FileInfo(p_strPath).Length > 0)
            {
                XElement objXml;
                using (XmlReader objReader = XmlReader.Create(p_strPath, new XmlReaderSettings { CheckCharacters = false }))
                {
                    objXml = XElement.Load(objReader);
                }
                objStore.m_iFormat = (int)objXml.Attribute("Format");
                objStore.m_strDisplayName = (string)objXml.Attribute("DisplayName");
                objStore.IPMRootFolder = RDOFolder.Load(objStore, objXml.Element("Folder"));
                return objStore;
            }
            objStore.m_iFormat = p_iFormat == 3 ? 3 : 2;
            objStore.m_strDisplayName = string.IsNullOrEmpty(p_strDisplayName) ? Path.GetFileNameWithoutExtension(p_strPath) : p_strDisplayName;
            objStore.IPMRootFolder = RDOFolder.Make(objStore, "Top of Personal Folders");
            objStore.Write();
            return objStore;
        }

        internal void Write()
        {
            XElement objXml = new XElement("PstStore", new XAttribute("Format", m_iFormat), new XAttribute("Encoding", m_iFormat == 3 ? "ANSI" : "Unicode"),
                new XAttribute("DisplayName", m_strDisplayName), IPMRootFolder.ToXml());
            using (XmlWriter objWriter = XmlWriter.Create(m_strPath, new XmlWriterSettings { Indent = true, CheckCharacters = false }))
            {
                objXml.Save(objWriter);
            }
        }
    }

    public partial class RDOFolder
    {
        internal RDOStore m_objStore;

        internal static RDOFolder Make(RDOStore p_objStore, string p_strName)
        {
            RDOFolder objFolder = new RDOFolder();
            objFolder.m_objStore = p_objStore;
            objFolder.Name = p_strName;
            objFolder.Folders = new RDOFolders(objFolder);
            objFolder.Items = new RDOItems(objFolder);
            return objFolder;
        }

        public string Name { get; set; }
        public RDOFolders Folders { get; private set; }
        public RDOItems Items { get; private set; }

        internal XElement ToXml()
        {
            return new XElement("Folder", new XAttribute("Name", Name), Items.m_lstItems.Select(objItem => objItem.m_objXml), Folders.m_lstItems.Select(objFolder => objFolder.ToXml()));
        }

        internal static RDOFolder Load(RDOStore p_objStore, XElement p_objXml)
        {
            RDOFolder objFolder = Make(p_objStore, (string)p_objXml.Attribute("Name"));
            foreach (XElement objItemXml in p_objXml.Elements("Item"))
            {
                RDOMail objItem = (RDOMail)RDOPstStore.FromXml(objItemXml);
                objItem.m_objFolder = objFolder;
                objItem.m_objXml = objItemXml;
                objFolder.Items.m_lstItems.Add(objItem);
            }
            foreach (XElement objFolderXml in p_objXml.Elements("Folder"))
            {
                objFolder.Folders.m_lstItems.Add(Load(p_objStore, objFolderXml));
            }
            return objFolder;
        }
    }

    public class RDOFolders : RDOCollection<RDOFolder>
    {
        private readonly RDOFolder m_objParent;

        internal RDOFolders(RDOFolder p_objParent)
        {
            m_objParent = p_objParent;
        }

        public RDOFolder Add(string Name)
        {
            RDOFolder objFolder = RDOFolder.Make(m_objParent.m_objStore, Name);
            m_lstItems.Add(objFolder);
            m_objParent.m_objStore.Write();
            return objFolder;
        }
    }

    public class RDOItems : RDOCollection<RDOMail>
    {
        private readonly RDOFolder m_objFolder;

        internal RDOItems(RDOFolder p_objFolder)
        {
            m_objFolder = p_objFolder;
        }

        /// <summary>
        /// A new item of the kind that fits the message class; it joins the folder when saved.
        /// </summary>
        public RDOMail Add(object MessageClass)
        {
            RDOMail objItem = RDOMail.Create(MessageClass as string);
            objItem.m_objFolder = m_objFolder;
            return objItem;
        }
    }

    /// <summary>
    /// Writes a stand-in object (item, attachment, recipient, user property) as XML from the values
    /// it holds, and makes it again from that XML.
    /// </summary>
    internal static class RDOPstStore
    {
        internal static XElement ToXml(XName p_Name, object p_obj)
        {
            XElement objXml = new XElement(p_Name, new XAttribute("Type", p_obj.GetType().Name));
            foreach (PropertyInfo objProperty in p_obj.GetType().GetProperties())
            {
                object objValue = objProperty.GetIndexParameters().Length == 0 ? objProperty.GetValue(p_obj, null) : null;
                if (objValue is RDOMail)
                {
                    objXml.Add(new XElement(objProperty.Name, ToXml("Item", objValue)));
                }
                else if (objValue is IEnumerable && !(objValue is string) && !(objValue is byte[]))
                {
                    XElement objList = new XElement(objProperty.Name, ((IEnumerable)objValue).Cast<object>().Select(objEntry => ToXml(objEntry.GetType().Name, objEntry)));
                    if (objList.HasElements)
                        objXml.Add(objList);
                }
                else if (objValue != null && !objValue.Equals(objProperty.PropertyType.IsValueType ? Activator.CreateInstance(objProperty.PropertyType) : null))
                {
                    objXml.Add(ValueXml(objProperty.Name, objValue, objProperty.PropertyType == typeof(object)));
                }
            }
            RDOProps objProps = p_obj as RDOProps;
            if (objProps != null)
            {
                foreach (KeyValuePair<string, object> objField in objProps.m_dictFields.Where(objPair => objPair.Value != null))
                {
                    XElement objFieldXml = ValueXml("Field", objField.Value, true);
                    objFieldXml.Add(new XAttribute("Tag", objField.Key));
                    objXml.Add(objFieldXml);
                }
            }
            return objXml;
        }

        internal static object FromXml(XElement p_objXml)
        {
            object obj = Activator.CreateInstance(typeof(RDOProps).Assembly.GetType("Redemption." + (string)p_objXml.Attribute("Type")));
            foreach (XElement objChild in p_objXml.Elements())
            {
                if (objChild.Name == "Field")
                {
                    ((RDOProps)obj)[(string)objChild.Attribute("Tag")] = ValueOf(objChild, null);
                    continue;
                }
                PropertyInfo objProperty = obj.GetType().GetProperty(objChild.Name.LocalName);
                object objValue = objProperty.GetValue(obj, null);
                if (objProperty.PropertyType == typeof(RDOMail))
                {
                    objProperty.SetValue(obj, FromXml(objChild.Elements().First()), null);
                }
                else if (objValue is IEnumerable && !(objValue is string) && !(objValue is byte[]))
                {
                    IList objList = (IList)objValue.GetType().BaseType.GetField("m_lstItems", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(objValue);
                    foreach (XElement objEntry in objChild.Elements())
                    {
                        objList.Add(FromXml(objEntry));
                    }
                }
                else
                {
                    objProperty.SetValue(obj, ValueOf(objChild, objProperty.PropertyType), null);
                }
            }
            return obj;
        }

        /// <summary>
        /// A value as an element's text; typed values (tagged properties) carry their type, and an
        /// array its entries as Value elements.
        /// </summary>
        private static XElement ValueXml(XName p_Name, object p_objValue, bool p_bTyped)
        {
            XElement objXml = new XElement(p_Name);
            if (p_bTyped)
                objXml.Add(new XAttribute("Type", p_objValue.GetType().FullName));
            if (p_objValue is Array && !(p_objValue is byte[]))
                objXml.Add(((Array)p_objValue).Cast<object>().Select(objEntry => ValueXml("Value", objEntry, true)));
            else if (p_objValue is byte[])
                objXml.Value = Convert.ToBase64String((byte[])p_objValue);
            else if (p_objValue is DateTime)
                objXml.Value = XmlConvert.ToString((DateTime)p_objValue, XmlDateTimeSerializationMode.RoundtripKind);
            else
                objXml.Value = Convert.ToString(p_objValue, CultureInfo.InvariantCulture);
            return objXml;
        }

        private static object ValueOf(XElement p_objXml, Type p_Type)
        {
            string strType = (string)p_objXml.Attribute("Type");
            Type objType = strType != null ? Type.GetType(strType) : p_Type;
            if (objType.IsArray && objType != typeof(byte[]))
            {
                XElement[] arrEntries = p_objXml.Elements("Value").ToArray();
                Array arrValues = Array.CreateInstance(objType.GetElementType(), arrEntries.Length);
                for (int i = 0; i < arrEntries.Length; i++)
                    arrValues.SetValue(ValueOf(arrEntries[i], null), i);
                return arrValues;
            }
            if (objType == typeof(byte[]))
                return Convert.FromBase64String(p_objXml.Value);
            if (objType == typeof(DateTime))
                return XmlConvert.ToDateTime(p_objXml.Value, XmlDateTimeSerializationMode.RoundtripKind);
            if (objType.IsEnum)
                return Enum.Parse(objType, p_objXml.Value);
            return Convert.ChangeType(p_objXml.Value, objType, CultureInfo.InvariantCulture);
        }
    }
}
