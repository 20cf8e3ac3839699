// Stands in for Redemption (Outlook MAPI), which needs Outlook and is not on these machines.
// Own code, written from the exports' calls: Save into the stand-in PST store (RDOPstStore.cs),
// and SaveAs an MSG file (through MsgKit) or an RFC 822 file (EML, through MimeKit) built from the
// values set on the message.
namespace Redemption
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Text;
    using System.Xml.Linq;
    using MimeKit;
    using MsgKit;
    using MsgKit.Enums;

    public enum rdoSaveAsType
    {
        olMSG = 3,
        olRFC822 = 1024
    }

    public partial class RDOMail
    {
        internal RDOFolder m_objFolder;
        internal XElement m_objXml;

        /// <summary>
        /// Writes the message into its folder's store.
        /// </summary>
        public void Save()
        {
            // A message with no folder, such as one that Create makes for an embedded attachment,
            // is written nowhere by this Save and reaches a file only inside its parent's SaveAs.
            // Redemption's Save commits a message to the place where it is kept.
            if (m_objFolder != null)
            {
                if (m_objXml == null)
                    m_objFolder.Items.m_lstItems.Add(this);
                m_objXml = RDOPstStore.ToXml("Item", this);
                m_objFolder.m_objStore.Write();
            }
        }

        public void SaveAs(string Path, object Type)
        {
            rdoSaveAsType eType = (rdoSaveAsType)Convert.ToInt32(Type);
            if (eType == rdoSaveAsType.olRFC822)
            {
                ToMime().WriteTo(Path);
            }
            else if (eType == rdoSaveAsType.olMSG)
            {
                // The MSG file is rebuilt from the values that ToMsg maps: sender, recipients,
                // subject, bodies, dates, attachments and some appointment and contact fields.
                // Other values, such as Importance, Categories and UserProperties, are left out,
                // whereas Redemption's MSG export copies the message's properties.
                File.WriteAllBytes(Path, MsgBytes(ToMsg()));
            }
            else
            {
                // Only olMSG and olRFC822 are written here, and any other type, such as text or
                // HTML, throws. Redemption's SaveAs writes those other formats too.
                throw new NotSupportedException("SaveAs type " + eType);
            }
        }

        private static bool IsDate(DateTime p_dtValue)
        {
            return p_dtValue > DateTime.MinValue && p_dtValue.Year < 4500;
        }

        /// <summary>
        /// The HTML body, else the raw HTML bytes set by tag (PR_HTML).
        /// </summary>
        private string Html
        {
            get
            {
                byte[] arrHtml = this[0x10130102] as byte[];
                return HTMLBody ?? (arrHtml == null ? null : Encoding.UTF8.GetString(arrHtml));
            }
        }

        /// <summary>
        /// Name, address and type (1 To, 2 CC, 3 BCC; any other To) of each recipient: the Recipients collection,
        /// else the To, CC and BCC strings (";"-separated names or addresses).
        /// </summary>
        private List<Tuple<string, string, int>> RecipientList()
        {
            List<Tuple<string, string, int>> lstRecipients = new List<Tuple<string, string, int>>();
            foreach (RDORecipient objRecipient in Recipients)
            {
                int iType = Convert.ToInt32(objRecipient[0x0C150003] ?? 1);
                lstRecipients.Add(Tuple.Create(objRecipient.Name, objRecipient.Address, iType == 2 || iType == 3 ? iType : 1));
            }
            if (lstRecipients.Count > 0)
                return lstRecipients;
            string[] arrLists = { To, CC, BCC };
            for (int i = 0; i < 3; i++)
            {
                foreach (string strEntry in (arrLists[i] ?? "").Split(';').Select(strPart => strPart.Trim()).Where(strPart => strPart != ""))
                {
                    MailboxAddress objAddress;
                    if (MailboxAddress.TryParse(strEntry, out objAddress) && objAddress.Address.Contains("@"))
                        lstRecipients.Add(Tuple.Create(objAddress.Name, objAddress.Address, i + 1));
                    else
                        lstRecipients.Add(Tuple.Create(strEntry, "", i + 1));
                }
            }
            return lstRecipients;
        }

        private MimeMessage ToMime()
        {
            MimeMessage objMime = new MimeMessage();
            if (!string.IsNullOrEmpty(SenderName) || !string.IsNullOrEmpty(SenderEmailAddress))
                SetAddresses(objMime, HeaderId.From, new[] { Tuple.Create(SenderName, SenderEmailAddress, 1) });
            List<Tuple<string, string, int>> lstRecipients = RecipientList();
            SetAddresses(objMime, HeaderId.To, lstRecipients.Where(objRecipient => objRecipient.Item3 == 1));
            SetAddresses(objMime, HeaderId.Cc, lstRecipients.Where(objRecipient => objRecipient.Item3 == 2));
            SetAddresses(objMime, HeaderId.Bcc, lstRecipients.Where(objRecipient => objRecipient.Item3 == 3));
            objMime.Subject = Subject ?? "";
            if (IsDate(SentOn))
                objMime.Date = SentOn;
            else if (IsDate(ReceivedTime))
                objMime.Date = ReceivedTime;
            BodyBuilder objBuilder = new BodyBuilder { TextBody = Body, HtmlBody = Html };
            foreach (RDOAttachment objAttachment in Attachments)
            {
                string strContentId = objAttachment[0x3712001E] as string;
                if (objAttachment.EmbeddedMsg != null)
                    objBuilder.Attachments.Add(new MessagePart { Message = objAttachment.EmbeddedMsg.ToMime(), ContentDisposition = new ContentDisposition(ContentDisposition.Attachment) });
                else if (!string.IsNullOrEmpty(strContentId) && objBuilder.HtmlBody != null)
                    objBuilder.LinkedResources.Add(AttachmentName(objAttachment), objAttachment.AsArray ?? new byte[0]).ContentId = strContentId;
                else
                    objBuilder.Attachments.Add(AttachmentName(objAttachment), objAttachment.AsArray ?? new byte[0]);
            }
            objMime.Body = objBuilder.ToMessageBody();
            return objMime;
        }

        /// <summary>
        /// Sets the header to the names and addresses as they came; MimeKit keeps an address that is no
        /// RFC 5322 address (an Exchange address such as /O=.../CN=...) as the header's text.
        /// </summary>
        private static void SetAddresses(MimeMessage p_objMime, HeaderId p_eHeader, IEnumerable<Tuple<string, string, int>> p_objEntries)
        {
            string strValue = string.Join(", ", p_objEntries.Select(objEntry => MimeKit.Utils.MimeUtils.Quote(objEntry.Item1 ?? "") + (string.IsNullOrEmpty(objEntry.Item2) ? "" : " <" + objEntry.Item2 + ">")));
            if (strValue != "")
                p_objMime.Headers[p_eHeader] = strValue;
        }

        private static string AttachmentName(RDOAttachment p_objAttachment)
        {
            return p_objAttachment.FileName ?? p_objAttachment.DisplayName ?? "attachment";
        }

        /// <summary>
        /// An MsgKit message of the kind MsgKit has for the item (appointment, contact, else e-mail).
        /// </summary>
        private Email ToMsg()
        {
            Sender objSender = new Sender(SenderEmailAddress ?? "", SenderName ?? "", SenderEmailType == "EX" ? AddressType.Ex : AddressType.Smtp, MessageFormat.TextAndHtml, false, false);
            Email objMsg;
            RDOAppointmentItem objAppt = this as RDOAppointmentItem;
            if (objAppt != null)
            {
                Appointment objMsgAppt = new Appointment(objSender, Subject ?? "", !Sent);
                objMsgAppt.Location = objAppt.Location;
                objMsgAppt.AllDay = objAppt.AllDayEvent;
                if (IsDate(objAppt.Start))
                    objMsgAppt.MeetingStart = objAppt.Start;
                if (IsDate(objAppt.End))
                    objMsgAppt.MeetingEnd = objAppt.End;
                objMsg = objMsgAppt;
            }
            else if (this is RDOContactItem)
            {
                objMsg = ToMsgContact((RDOContactItem)this, objSender);
            }
            else
            {
                objMsg = new Email(objSender, Subject ?? "", !Sent, ReadReceiptRequested, false);
            }
            foreach (Tuple<string, string, int> objRecipient in RecipientList())
            {
                // Every recipient is written with the SMTP address type, even an Exchange one, and
                // with To, CC or BCC taken from Item3 (1, 2 or 3). Redemption keeps each
                // recipient's own address type.
                objMsg.Recipients.AddRecipient(objRecipient.Item2 ?? "", objRecipient.Item1 ?? "", AddressType.Smtp, (RecipientType)objRecipient.Item3, MapiObjectType.MAPI_MAILUSER, RecipientRowDisplayType.MessagingUser);
            }
            objMsg.BodyText = Body;
            objMsg.BodyHtml = Html;
            if (IsDate(SentOn))
                objMsg.SentOn = SentOn.ToUniversalTime();
            if (IsDate(ReceivedTime))
                objMsg.ReceivedOn = ReceivedTime.ToUniversalTime();
            HashSet<string> setNames = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            foreach (RDOAttachment objAttachment in Attachments)
            {
                byte[] arrData = objAttachment.AsArray ?? new byte[0];
                string strName = AttachmentName(objAttachment);
                string strContentId = objAttachment[0x3712001E] as string;
                if (objAttachment.EmbeddedMsg != null)
                {
                    // MsgKit has no attached-message type: the embedded message goes as an .msg file.
                    arrData = MsgBytes(objAttachment.EmbeddedMsg.ToMsg());
                    strName = (objAttachment.DisplayName ?? objAttachment.EmbeddedMsg.Subject ?? "message") + ".msg";
                }
                else if (true.Equals(objAttachment[0x7FFF000B]) && objMsg is Contact)
                {
                    ((Contact)objMsg).ContactPicture = arrData;
                    continue;
                }
                // MsgKit refuses two attachments of one name.
                for (int i = 1; !setNames.Add(strName); i++)
                    strName = i + "_" + AttachmentName(objAttachment);
                objMsg.Attachments.Add(new MemoryStream(arrData), strName, objAttachment.Position, !string.IsNullOrEmpty(strContentId), strContentId);
            }
            return objMsg;
        }

        /// <summary>
        /// The MSG file's bytes; Appointment and Contact hide Email's Save with their own.
        /// </summary>
        private static byte[] MsgBytes(Email p_objMsg)
        {
            MemoryStream objStream = new MemoryStream();
            if (p_objMsg is Appointment)
                ((Appointment)p_objMsg).Save(objStream);
            else if (p_objMsg is Contact)
                ((Contact)p_objMsg).Save(objStream);
            else
                p_objMsg.Save(objStream);
            ((IDisposable)p_objMsg).Dispose();
            return objStream.ToArray();
        }

        private static Contact ToMsgContact(RDOContactItem p_objCont, Sender p_objSender)
        {
            Contact objContact = new Contact(p_objSender, p_objCont.Subject ?? p_objCont.FullName ?? "", !p_objCont.Sent, false);
            objContact.GivenName = p_objCont.FirstName;
            objContact.MiddleName = p_objCont.MiddleName;
            objContact.SurName = p_objCont.LastName;
            objContact.Initials = p_objCont.Initials;
            objContact.Generation = p_objCont.Suffix;
            objContact.NickName = p_objCont.NickName;
            objContact.Title = p_objCont.JobTitle;
            objContact.DepartmentName = p_objCont.Department;
            objContact.FileUnder = p_objCont.FileAs;
            objContact.ManagerName = p_objCont.ManagerName;
            objContact.SpouseName = p_objCont.Spouse;
            objContact.Profession = p_objCont.Profession;
            objContact.Language = p_objCont.Language;
            objContact.OfficeLocation = p_objCont.OfficeLocation;
            objContact.PersonalHomePage = p_objCont.PersonalHomePage;
            objContact.InstantMessagingAddress = p_objCont.IMAddress;
            objContact.PostalAddress = p_objCont.MailingAddress;
            objContact.PrimaryTelephoneNumber = p_objCont.PrimaryTelephoneNumber;
            objContact.MobileTelephoneNumber = p_objCont.MobileTelephoneNumber;
            objContact.PagerTelephoneNumber = p_objCont.PagerNumber;
            objContact.CarTelePhoneNumber = p_objCont.CarTelephoneNumber;
            objContact.CallBackTelePhoneNumber = p_objCont.CallbackTelephoneNumber;
            objContact.ISDNNumber = p_objCont.ISDNNumber;
            objContact.RadioTelephoneNumber = p_objCont.RadioTelephoneNumber;
            objContact.TelexNumber = p_objCont.TelexNumber;
            objContact.TTYTDDPhoneNumber = p_objCont.TTYTDDTelephoneNumber;
            objContact.CompanyMain = new ContactCompanyMain { Name = p_objCont.CompanyName, TelephoneNumber = p_objCont.CompanyMainTelephoneNumber };
            objContact.Assistant = new ContactAssistant { Name = p_objCont.AssistantName, TelephoneNumber = p_objCont.AssistantTelephoneNumber };
            objContact.Yomi = new ContactYomi { FirstName = p_objCont.YomiFirstName, LastName = p_objCont.YomiLastName, CompanyName = p_objCont.YomiCompanyName };
            objContact.Business = new ContactBusiness { Address = p_objCont.BusinessAddress, Street = p_objCont.BusinessAddressStreet, City = p_objCont.BusinessAddressCity, State = p_objCont.BusinessAddressState,
                PostalCode = p_objCont.BusinessAddressPostalCode, Country = p_objCont.BusinessAddressCountry, TelephoneNumber = p_objCont.BusinessTelephoneNumber, FaxNumber = p_objCont.BusinessFaxNumber, HomePage = p_objCont.BusinessHomePage };
            objContact.Home = new ContactHome { Address = p_objCont.HomeAddress, Street = p_objCont.HomeAddressStreet, City = p_objCont.HomeAddressCity, State = p_objCont.HomeAddressState,
                PostalCode = p_objCont.HomeAddressPostalCode, Country = p_objCont.HomeAddressCountry, TelephoneNumber = p_objCont.HomeTelephoneNumber, TelephoneNumber2 = p_objCont.Home2TelephoneNumber, FaxNumber = p_objCont.HomeFaxNumber };
            objContact.Other = new ContactOther { Address = p_objCont.OtherAddress, Street = p_objCont.OtherAddressStreet, City = p_objCont.OtherAddressCity, State = p_objCont.OtherAddressState,
                PostalCode = p_objCont.OtherAddressPostalCode, Country = p_objCont.OtherAddressCountry, TelephoneNumber = p_objCont.OtherTelephoneNumber };
            if (!string.IsNullOrEmpty(p_objCont.Email1Address))
                objContact.Email1 = new Address(p_objCont.Email1Address, p_objCont.Email1DisplayName ?? p_objCont.Email1Address, AddressType.Smtp);
            if (!string.IsNullOrEmpty(p_objCont.Email2Address))
                objContact.Email2 = new Address(p_objCont.Email2Address, p_objCont.Email2DisplayName ?? p_objCont.Email2Address, AddressType.Smtp);
            if (!string.IsNullOrEmpty(p_objCont.Email3Address))
                objContact.Email3 = new Address(p_objCont.Email3Address, p_objCont.Email3DisplayName ?? p_objCont.Email3Address, AddressType.Smtp);
            if (IsDate(p_objCont.Birthday))
                objContact.BirthDay = p_objCont.Birthday;
            if (IsDate(p_objCont.Anniversary))
                objContact.WeddingAnniversary = p_objCont.Anniversary;
            return objContact;
        }
    }
}
