// Stands in for Redemption (Outlook MAPI), which needs Outlook and is not on these machines.
// Own code, written from the callers in this project: attachments, recipients and user
// properties of an item.
namespace Redemption
{
    using System;
    using System.IO;

    public interface IRDOAttachment
    {
        object this[object PropTag] { get; set; }
    }

    public class RDOAttachment : RDOProps, IRDOAttachment
    {
        public byte[] AsArray { get; set; }
        public string DisplayName { get; set; }
        public string FileName { get; set; }
        public string PathName { get; set; }
        public int Position { get; set; }
        public bool Hidden { get; set; }
        /// <summary>
        /// The message of an embedded-item attachment (Add with type 5, olEmbeddeditem), else null.
        /// </summary>
        public RDOMail EmbeddedMsg { get; internal set; }

        public void Save()
        {
            // Nothing to write: the attachment is kept in its message, which its own Save writes.
        }
    }

    public class RDOAttachments : RDOCollection<RDOAttachment>
    {
        /// <summary>
        /// Source is the data (byte[]) or the path of a file read now; for type 5 (olEmbeddeditem)
        /// the stand-in takes Source as the message class of the embedded item it makes.
        /// </summary>
        public RDOAttachment Add(object Source, object Type, object Position, object DisplayName)
        {
            RDOAttachment objAttachment = new RDOAttachment();
            if (Convert.ToInt32(Type) == 5)
            {
                objAttachment.EmbeddedMsg = RDOMail.Create(Source as string);
            }
            else
            {
                objAttachment.AsArray = Source is string ? File.ReadAllBytes((string)Source) : (byte[])Source;
            }
            objAttachment.Position = Convert.ToInt32(Position);
            objAttachment.DisplayName = DisplayName as string;
            m_lstItems.Add(objAttachment);
            return objAttachment;
        }
    }

    public class RDORecipient : RDOProps
    {
        public string Name { get; set; }
        public string Address { get; set; }
    }

    public class RDORecipients : RDOCollection<RDORecipient>
    {
        public RDORecipient Add(object Name)
        {
            RDORecipient objRecipient = new RDORecipient();
            objRecipient.Name = Name as string;
            m_lstItems.Add(objRecipient);
            return objRecipient;
        }

        /// <summary>
        /// Without an address book to ask, every recipient counts as resolved.
        /// </summary>
        public bool ResolveAll(object ShowDialog, object ParentWndHandle)
        {
            return true;
        }
    }

    public class RDOUserProperty
    {
        public string Name { get; set; }
        public rdoUserPropertyType Type { get; set; }
        public object Value { get; set; }
    }

    public class RDOUserProperties : RDOCollection<RDOUserProperty>
    {
        public RDOUserProperty Add(string Name, rdoUserPropertyType Type, object AddToFolder, object DisplayFormat)
        {
            RDOUserProperty objProperty = new RDOUserProperty();
            objProperty.Name = Name;
            objProperty.Type = Type;
            m_lstItems.Add(objProperty);
            return objProperty;
        }
    }
}
