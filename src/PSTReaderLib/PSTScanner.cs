/*
 * Turns an opened PSTFile into a tree of Folder objects holding item objects. Scan names the root
 * after the store and builds a Folder for each readable folder node. It links folders by parent
 * NID, moves folders not reachable from the root under numbered containers, then reads messages in
 * NID order and files each one. ReadItem reads a message's property context, picks the item type
 * from its message class, and copies mapped properties onto it by reflection through Fill and Set.
 * It also decodes the bodies and adds recipients, distribution-list members, user-defined fields
 * and attachments, recursing into embedded messages. Named properties resolve through one
 * NameIdMap, and each map string is parsed once and cached.
 */
namespace PSTReaderLib
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Reflection;
    using System.Runtime.CompilerServices;
    using System.Text;

    using PrinoVex.Email;
    using PrinoVex.Recovery.Email;

    /// <summary>
    /// Builds the recovered folder tree of a PST file: every readable folder (NID type 2) under its
    /// parent, every readable message (NID type 4) in its folder, as the item class its message
    /// class asks for. Unreadable folders and items are logged and skipped; items of a lost folder
    /// go to "Orphan folder N", folders cut off from the root to "Recovered folder N".
    /// </summary>
    public class PSTScanner
    {
        #region Members

        /// <summary>
        /// Errors go here for lost stores, folders, items and item parts; values that a field
        /// cannot take are logged at debug level.
        /// </summary>
        private static readonly log4net.ILog m_objLogFile = log4net.LogManager.GetLogger(typeof(PSTScanner));

        // Item fields and the properties they are read from: a property ID in hex (4 digits), or a
        // property set (A appointment, C common, D address, L log, M meeting, R remote) and the LID in hex.
        private const string COMMON = "Body=1000 MessageClass=001A SenderName=0C1A SenderEmailAddress=0C1F SenderEmailType=0C1E " +
            "SenderEntryID=0C19 SentOnBehalfOfName=0042 SentOnBehalfOfEmailAddress=0065 SentOnBehalfOfEmailType=0064 SentOnBehalfOfEntryID=0041 " +
            "ReceivedByName=0040 ReceivedOnBehalfOfName=0044 ReceivedOnBehalfOfEntryID=0043 To=0E04 CC=0E03 BCC=0E02 SentOn=0039 ReceivedTime=0E06 " +
            "CreationTime=3007 Importance=0017 Sensitivity=0036 Flags=0E07 InternetCodepage=3FDE " +
            "ConversationTopic=0070 AlternateRecipientAllowed=0002 AutoForwarded=0005 DeferredDeliveryTime=3FEF DeleteAfterSubmit=0E01 " +
            "ExpiryTime=0015 OriginatorDeliveryReportRequested=0023 ReadReceiptRequested=0029 RecipientReassignmentProhibited=002B " +
            "TransportMessageHeader=007D InternetMessageID=1035 FlagStatus=1090 FlagIcon=1095 FlagRequest=C8530 ReminderSet=C8503 " +
            "ReminderTime=C8502 ReminderMinutesBeforeStart=C8501 ReminderOverrideDefault=C851C ReminderPlaySound=C851E ReminderSoundFile=C851F " +
            "BillingInformation=C8535 Mileage=C8534 Companies=C8539 Contacts=C853A NoAging=C850E VotingResponse=C8524 InetAcctName=C8580 " +
            "InetAcctID=C8581 TaskMode=C8518 NextSendAcct=0E29 PrimarySentAcct=0E28 ListUnsubscribe=1045 RemoteEID=R8F01 ";
        /// <summary>
        /// Fill applies entries in order, so when a field appears twice (RequiredAttendees,
        /// OptionalAttendees), a value found for the later entry replaces the one from the earlier
        /// entry.
        /// </summary>
        private const string APPOINTMENT = "Start=A820D End=A820E Location=A8208 AllDayEvent=A8215 BusyStatus=A8205 IntendedBusyStatus=A8224 " +
            "Duration=A8213 IsRecurring=A8223 RecurrenceType=A8231 RecurrencePattern=A8232 ApptColor=A8214 ApptAuxFlags=A8207 TimeZone=A8234 " +
            "ClipStart=A8235 ClipEnd=A8236 CommonStart=C8516 CommonEnd=C8517 GlobalAppointmentID=M0003 RequiredAttendees=0E04 " +
            "OptionalAttendees=0E03 Resources=0E02 RequiredAttendees=A823B OptionalAttendees=A823C ResponseRequested=0063 ReplyTime=A8220 " +
            "ApptCounterProposal=A8257 ApptProposalNum=A8259 ApptCounterProposalDuration=A8256 IsOnlineMeeting=A8240 NetMeetingServer=A8242 " +
            "NetMeetingOrganizerAlias=A8243 NetMeetingAutoStart=A8244 ConferenceServerAllowExternal=A8246 NetMeetingDocPathName=A8247 " +
            "NetShowURL=A8248 ConferenceServerPassword=A8249 MeetingWorkspaceURL=A8209 MeetingRequestWasSent=A8229 RecurrenceState=A8216 " +
            "AutoStartWhen=A8245";
        private const string CONTACT = "FirstName=3A06 LastName=3A11 MiddleName=3A44 FullName=3001 Title=3A45 Suffix=3A05 NickName=3A4F " +
            "Initials=3A0A CompanyName=3A16 Department=3A18 JobTitle=3A17 OfficeLocation=3A19 Profession=3A46 ManagerName=3A4E " +
            "AssistantName=3A30 Spouse=3A48 Birthday=3A42 Anniversary=3A41 Gender=3A4D Hobby=3A43 Language=3A0C Location=3A0D " +
            "GovernmentIDNumber=3A07 OrganizationalIDNumber=3A10 CustomerID=3A4A ComputerNetworkName=3A49 FTPSite=3A4C PersonalHomePage=3A50 " +
            "BusinessHomePage=3A51 ReferredBy=3A47 Children=3A58 UserCertificate=3A70 BusinessTelephoneNumber=3A08 HomeTelephoneNumber=3A09 " +
            "PrimaryTelephoneNumber=3A1A Business2TelephoneNumber=3A1B MobileTelephoneNumber=3A1C RadioTelephoneNumber=3A1D " +
            "CarTelephoneNumber=3A1E OtherTelephoneNumber=3A1F PagerNumber=3A21 OtherFaxNumber=3A23 BusinessFaxNumber=3A24 HomeFaxNumber=3A25 " +
            "TelexNumber=3A2C ISDNNumber=3A2D AssistantTelephoneNumber=3A2E Home2TelephoneNumber=3A2F CallbackTelephoneNumber=3A02 " +
            "CompanyMainTelephoneNumber=3A57 TTYTDDTelephoneNumber=3A4B HomeAddressCity=3A59 HomeAddressCountry=3A5A HomeAddressPostalCode=3A5B " +
            "HomeAddressState=3A5C HomeAddressStreet=3A5D HomeAddressPostOfficeBox=3A5E OtherAddressCity=3A5F OtherAddressCountry=3A60 " +
            "OtherAddressPostalCode=3A61 OtherAddressState=3A62 OtherAddressStreet=3A63 OtherAddressPostOfficeBox=3A64 MailingAddress=3A15 " +
            "MailingAddressCountry=3A26 MailingAddressCity=3A27 MailingAddressState=3A28 MailingAddressStreet=3A29 MailingAddressPostalCode=3A2A " +
            "MailingAddressPostOfficeBox=3A2B BusinessAddressStreet=D8045 BusinessAddressCity=D8046 BusinessAddressState=D8047 " +
            "BusinessAddressPostalCode=D8048 BusinessAddressCountry=D8049 BusinessAddressPostOfficeBox=D804A BusinessAddress=D801B " +
            "HomeAddress=D801A OtherAddress=D801C SelectedMailingAddress=D8022 FileAs=D8005 IMAddress=D8062 WebPage=D802B Journal=D8025 " +
            "ContactCharSet=D8023 Email1Address=D8083 Email1AddressType=D8082 Email1DisplayName=D8080 Email1EntryID=D8085 Email2Address=D8093 " +
            "Email2AddressType=D8092 Email2DisplayName=D8090 Email2EntryID=D8095 Email3Address=D80A3 Email3AddressType=D80A2 " +
            "Email3DisplayName=D80A0 Email3EntryID=D80A5 Fax1AddrType=D80B2 Fax1EmailAddress=D80B3 Fax1OriginalDisplayName=D80B4 " +
            "Fax2AddrType=D80C2 Fax2EmailAddress=D80C3 Fax2OriginalDisplayName=D80C4 Fax3AddrType=D80D2 Fax3EmailAddress=D80D3 " +
            "Fax3OriginalDisplayName=D80D4 InternetFreeBusyAddress=D80D8 YomiFirstName=D802C YomiLastName=D802D YomiCompanyName=D802E " +
            "User1=D804F User2=D8050 User3=D8051 User4=D8052 HomeAddressCountryCode=D80DA WorkAddressCountryCode=D80DB " +
            "OtherAddressCountryCode=D80DC AddressCountryCode=D80DD ReplyRequested=0C17 ResponseRequested=0063 ReferredBy2=D800E " +
            "ConfServerNames=D8056 ConfDefServerIndex=D8057 ContactItemData=D8007";
        private const string JOURNAL = "Type=L8700 Start=L8706 End=L8708 Duration=L8707 DocPrinted=L870E DocSaved=L870F DocRouted=L8710 DocPosted=L8711";
        private const string DISTLIST = "DLName=D8053 CheckSum=D804C";
        /// <summary>
        /// 0x3707 follows 0x3704 and 0x370D follows 0x3708, so the long file name and long path win
        /// whenever the attachment has them.
        /// </summary>
        private const string ATTACHMENT = "DisplayName=3001 FileName=3704 FileName=3707 PathName=3708 PathName=370D Type=3705 Position=370B " +
            "ContentID=3712 ContentLocation=3713 Hidden=7FFE AttachmentContactPhoto=7FFF AttachmentLinkID=7FFA";
        /// <summary>
        /// Applied to each row of a message's recipient table.
        /// </summary>
        private const string RECIPIENT = "Name=3001 EmailID=3003 Type=3002 EntryID=0FFF flags=5FFD";

        private PSTFile m_objFile;
        private NameIdMap m_objNames;
        /// <summary>
        /// Parsed maps keyed by the full map string. Each entry is (field name, property ID), where
        /// the ID is 0 if the file does not define that named property.
        /// </summary>
        private Dictionary<string, List<KeyValuePair<string, int>>> m_dicMaps = new Dictionary<string, List<KeyValuePair<string, int>>>();

        #endregion

        #region Methods: Public

        [MethodImpl(MethodImplOptions.NoInlining)]
        public PSTScanner(PSTFile p_objFile)
        {
            m_objFile = p_objFile;
            try
            {
                // Built once per scanner; Fill only consults it the first time it parses a given
                // map string.
                m_objNames = new NameIdMap(p_objFile);
            }
            catch (Exception ex)
            {
                m_objLogFile.Error("Named-property map: " + ex.Message);
                // An empty map makes every named lookup return 0, so Fill skips those fields
                // instead of failing the scan.
                m_objNames = new NameIdMap(null);
            }
        }

        /// <summary>
        /// The root folder (named after the store) with the whole recovered tree; null when cancelled.
        /// Progress goes from 0 to 100 over the messages.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Folder Scan(Action<int> p_Progress, Func<bool> p_IsCancelled)
        {
            // Folders by NID. The two container maps are keyed by the NID of the lost parent, so
            // items or folders sharing one lost parent share one container.
            Dictionary<uint, Folder> dicFolders = new Dictionary<uint, Folder>(), dicRecovered = new Dictionary<uint, Folder>(), dicOrphans = new Dictionary<uint, Folder>();
            Folder objRoot = new Folder();
            try
            {
                // NID 0x21 is the message store and 0x3001 its display name. If the node is
                // missing, the KeyNotFoundException is caught and logged.
                objRoot.Name = PropertyBag.ReadPropertyContext(m_objFile.Nodes[0x21]).GetString(0x3001);
            }
            catch (Exception ex)
            {
                m_objLogFile.Error("Message store: " + ex.Message);
            }
            if (string.IsNullOrEmpty(objRoot.Name))
            {
                objRoot.Name = Path.GetFileNameWithoutExtension(m_objFile.FilePath);
            }
            // Folders whose parent is 0x122 attach to objRoot; the root folder's own properties
            // are not read.
            dicFolders[0x122] = objRoot;
            // NID order makes the folder order and the container numbering the same on every scan.
            List<PSTNode> lstFolders = m_objFile.Nodes.Values.Where(objNode => objNode.Type == 2 && objNode.Nid != 0x122).OrderBy(objNode => objNode.Nid).ToList();
            foreach (PSTNode objNode in lstFolders)
            {
                try
                {
                    PropertyBag objBag = PropertyBag.ReadPropertyContext(objNode);
                    // 0x3001 is the display name and 0x3613 the container class.
                    dicFolders[objNode.Nid] = new Folder { Name = objBag.GetString(0x3001), DefaultFolderType = objBag.GetString(0x3613) };
                }
                catch (Exception ex)
                {
                    m_objLogFile.Error("Folder " + objNode.Nid + " is lost: " + ex.Message);
                }
            }
            // Drops unreadable folders, so every dicFolders[objNode.Nid] lookup below succeeds.
            lstFolders.RemoveAll(objNode => !dicFolders.ContainsKey(objNode.Nid));
            // A folder listing itself as parent is not linked, so it cannot become its own
            // subfolder.
            foreach (PSTNode objNode in lstFolders.Where(objNode => dicFolders.ContainsKey(objNode.ParentNid) && objNode.ParentNid != objNode.Nid))
            {
                dicFolders[objNode.ParentNid].SubFolders.Add(dicFolders[objNode.Nid]);
            }
            // Folders cut off from the root: first those whose parent is lost, then any left in a loop.
            HashSet<Folder> setReached = new HashSet<Folder>();
            Reach(objRoot, setReached);
            for (int iPass = 0; iPass < 2; iPass++)
            {
                // Where is evaluated lazily, so folders marked by Reach during this loop are
                // skipped later in the same pass. Pass 0 moves folders whose parent is lost. Pass
                // 1 moves what is still unreached, which includes loops: if A and B are each
                // other's parent, A (lower NID) goes to a container, Reach marks A and B under it,
                // and B is skipped.
                foreach (PSTNode objNode in lstFolders.Where(objNode => !setReached.Contains(dicFolders[objNode.Nid]) && (iPass == 1 || !dicFolders.ContainsKey(objNode.ParentNid))))
                {
                    Folder objFolder = dicFolders[objNode.Nid], objParent;
                    if (dicFolders.TryGetValue(objNode.ParentNid, out objParent))
                    {
                        // Detaching from the old parent breaks a loop and keeps the folder from
                        // appearing twice.
                        objParent.SubFolders.Remove(objFolder);
                    }
                    Container(dicRecovered, objNode.ParentNid, "Recovered folder ", objRoot).SubFolders.Add(objFolder);
                    Reach(objFolder, setReached);
                }
            }
            // Embedded messages are subnodes, not entries in Nodes, so only top-level messages are
            // read here.
            List<PSTNode> lstMessages = m_objFile.Nodes.Values.Where(objNode => objNode.Type == 4).OrderBy(objNode => objNode.Nid).ToList();
            for (int iCounter = 0; iCounter < lstMessages.Count; iCounter++)
            {
                if (p_IsCancelled != null && p_IsCancelled())
                {
                    // Cancelling discards the partial tree; the caller gets null.
                    return null;
                }
                try
                {
                    OutlookItem objItem = ReadItem(lstMessages[iCounter]);
                    Folder objFolder;
                    if (!dicFolders.TryGetValue(lstMessages[iCounter].ParentNid, out objFolder))
                    {
                        // The message's parent folder is lost or was unreadable.
                        objFolder = Container(dicOrphans, lstMessages[iCounter].ParentNid, "Orphan folder ", objRoot);
                    }
                    objFolder.Items.Add(objItem);
                }
                catch (Exception ex)
                {
                    m_objLogFile.Error("Item " + lstMessages[iCounter].Nid + " is lost: " + ex.Message);
                }
                // Progress is reported only when the whole percentage changes. With 3 messages it
                // reports 33, 66 and 100, and with 300 each value 1 to 100 once.
                if ((iCounter + 1) * 100 / lstMessages.Count != iCounter * 100 / lstMessages.Count)
                {
                    p_Progress?.Invoke((iCounter + 1) * 100 / lstMessages.Count);
                }
            }
            if (lstMessages.Count == 0)
            {
                // The loop never runs with no messages, so completion is reported here.
                p_Progress?.Invoke(100);
            }
            return objRoot;
        }

        #endregion

        #region Methods: Private

        private static void Reach(Folder p_objFolder, HashSet<Folder> p_setReached)
        {
            // Add returns false for a folder already seen, which stops the recursion on loops.
            if (p_setReached.Add(p_objFolder))
            {
                foreach (Folder objFolder in p_objFolder.SubFolders)
                {
                    Reach(objFolder, p_setReached);
                }
            }
        }

        /// <summary>
        /// The "Orphan folder N" / "Recovered folder N" under the root that gathers what a lost folder held.
        /// </summary>
        private static Folder Container(Dictionary<uint, Folder> p_dicContainers, uint p_uiLostNid, string p_strName, Folder p_objRoot)
        {
            Folder objFolder;
            if (!p_dicContainers.TryGetValue(p_uiLostNid, out objFolder))
            {
                // Count is read before the new entry is stored, so the first container is numbered
                // 1.
                objFolder = p_dicContainers[p_uiLostNid] = new Folder { Name = p_strName + (p_dicContainers.Count + 1) };
                p_objRoot.SubFolders.Add(objFolder);
            }
            return objFolder;
        }

        /// <summary>
        /// One message (or embedded message) node as an item of the kind its message class names.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private OutlookItem ReadItem(PSTNode p_objNode)
        {
            PropertyBag objBag = PropertyBag.ReadPropertyContext(p_objNode);
            // Matched as uppercase prefixes; for example "IPM.Schedule.Meeting.Request" becomes an
            // AppointmentItem. Any unlisted class becomes an EmailItem with only the COMMON map.
            string strClass = objBag.GetString(0x1A).ToUpperInvariant();
            OutlookItem objItem;
            string strMap;
            if (strClass.StartsWith("IPM.APPOINTMENT") || strClass.StartsWith("IPM.SCHEDULE.MEETING"))
            {
                objItem = new AppointmentItem();
                strMap = APPOINTMENT;
            }
            else if (strClass.StartsWith("IPM.CONTACT"))
            {
                objItem = new ContactItem();
                strMap = CONTACT;
            }
            else if (strClass.StartsWith("IPM.ACTIVITY"))
            {
                objItem = new JournalItem();
                strMap = JOURNAL;
            }
            else if (strClass.StartsWith("IPM.DISTLIST"))
            {
                objItem = new DistListItem();
                strMap = DISTLIST;
            }
            else
            {
                objItem = new EmailItem();
                strMap = "";
            }
            Fill(objItem, objBag, COMMON + strMap);
            // A subject stored with its prefix starts with 0x01 and the prefix length.
            string strSubject = objBag.GetString(0x37);
            // Substring(2) drops the 0x01 marker and the length character and keeps the prefix
            // text; for example "\x01\x04RE: Hi" becomes "RE: Hi".
            Set(objItem, "Subject", strSubject.StartsWith("\x01") && strSubject.Length > 1 ? strSubject.Substring(2) : strSubject);
            // PR_HTML: binary in the internet code page, or a string (32-bit files).
            Encoding objEncoding = m_objFile.Layout.AnsiEncoding;
            try
            {
                // 0x3FDE is the internet code page. If Encoding.GetEncoding throws for it, the
                // empty catch keeps the layout's ANSI encoding.
                objEncoding = objBag.GetInt(0x3FDE) > 0 ? Encoding.GetEncoding(objBag.GetInt(0x3FDE)) : objEncoding;
            }
            catch (Exception)
            {
            }
            byte[] arrHtml = objBag.GetBytes(0x1013, objEncoding);
            string strRtf = Rtf(objBag.GetBytes(0x1009));
            if (arrHtml != null)
            {
                Set(objItem, "ByteArrHtmlBody", arrHtml);
                // The string form of 0x1013 is preferred. Otherwise the binary form is decoded
                // with the encoding chosen above.
                Set(objItem, "HTMLBody", objBag.GetString(0x1013) != "" ? objBag.GetString(0x1013) : objEncoding.GetString(arrHtml));
            }
            Set(objItem, "RTFBody", strRtf);
            // 2 for HTML, 3 for RTF, 1 for plain text, checked in that order.
            Set(objItem, "BodyFormat", arrHtml != null ? 2 : strRtf != null ? 3 : 1);
            // Bit 0 of message flags (0x0E07) is the read flag.
            Set(objItem, "UnRead", (objBag.GetInt(0x0E07) & 1) == 0);
            // The stored flag is inverted before it is assigned.
            Set(objItem, "AllowNewTimeProposal", !objBag.GetBool(m_objNames.Id(NameIdMap.PSETID_Appointment, 0x825A)));
            // Keywords is multi-valued. Values returns null when it is missing, and Set then
            // leaves Categories unset.
            Set(objItem, "Categories", Values(objBag, m_objNames.Id(NameIdMap.PS_PUBLIC_STRINGS, "Keywords")));
            object objXMailer;
            // A missing x-mailer leaves objXMailer null, which Set ignores.
            objBag.TryGetValue(m_objNames.Id(NameIdMap.PS_INTERNET_HEADERS, "x-mailer"), out objXMailer);
            Set(objItem, "XMailer", objXMailer);
            // A contact's user-defined fields: public-string properties with string names that its field definitions
            // (PidLidPropertyDefinitionStream) name, each as NmidNameLength and the Unicode NmidName.
            string strDefinitions = BitConverter.ToString(objBag.GetBytes(m_objNames.Id(NameIdMap.PSETID_Common, 0x8540)) ?? new byte[0]);
            // Only contacts are checked. A name matches when the definition stream contains its
            // character count as a 16-bit value followed by its UTF-16 bytes; for "Ab" that is
            // 02-00-41-00-62-00 in the hex text.
            foreach (KeyValuePair<string, int> objName in objItem is ContactItem ? m_objNames.Names(NameIdMap.PS_PUBLIC_STRINGS) : new KeyValuePair<string, int>[0])
            {
                object objValue;
                if (strDefinitions.Contains(BitConverter.ToString(BitConverter.GetBytes((ushort)objName.Key.Length).Concat(Encoding.Unicode.GetBytes(objName.Key)).ToArray()))
                    && objBag.TryGetValue(objName.Value, out objValue))
                {
                    UDefProp objProperty = new UDefProp { name = objName.Key };
                    // Set converts the value to the field's type, as it does for items.
                    Set(objProperty, "value", objValue);
                    ((ContactItem)objItem).UserProperties.Add(objProperty);
                }
            }
            // LID 0x8054 of PSETID_Address holds the member entry IDs. Other item types loop over
            // an empty array.
            foreach (object objEntry in (objItem is DistListItem ? Values(objBag, m_objNames.Id(NameIdMap.PSETID_Address, 0x8054)) : null) ?? new object[0])
            {
                // One-off entry ID: flags, provider UID, version, flags (0x8000 Unicode), then name, address type and address.
                byte[] arrEntry = objEntry as byte[] ?? new byte[0];
                // Bytes 22..23 hold the flags word and the strings start at byte 24; splitting on
                // NUL gives name, address type and address in that order.
                string[] arrParts = arrEntry.Length > 24 ? ((BitConverter.ToUInt16(arrEntry, 22) & 0x8000) != 0 ? Encoding.Unicode : m_objFile.Layout.AnsiEncoding).GetString(arrEntry, 24, arrEntry.Length - 24).Split('\0') : new string[0];
                // Entries with fewer than three strings are skipped.
                if (arrParts.Length > 2)
                {
                    ((DistListItem)objItem).Members.Add(new DistListEntry { Name = arrParts[0], Type = arrParts[1], EmailID = arrParts[2], EntryID = BitConverter.ToString(arrEntry).Replace("-", "") });
                }
            }
            // Each subnode has its own try, so one bad attachment or recipient table does not lose
            // the item.
            foreach (PSTNode objSubnode in p_objNode.Subnodes.Values)
            {
                try
                {
                    // NID type 0x12 is the recipient table and 5 an attachment; other subnode
                    // types are ignored.
                    if (objSubnode.Type == 0x12)
                    {
                        foreach (PropertyBag objRow in PropertyBag.ReadTableContext(objSubnode))
                        {
                            DistListEntry objRecipient = new DistListEntry();
                            Fill(objRecipient, objRow, RECIPIENT);
                            objItem.Recipients.Add(objRecipient);
                        }
                    }
                    else if (objSubnode.Type == 5)
                    {
                        objItem.Attachments.Add(ReadAttachment(objSubnode));
                    }
                }
                catch (Exception ex)
                {
                    m_objLogFile.Error("Part " + objSubnode.Nid + " of item " + p_objNode.Nid + " is lost: " + ex.Message);
                }
            }
            return objItem;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private Attachment ReadAttachment(PSTNode p_objNode)
        {
            PropertyBag objBag = PropertyBag.ReadPropertyContext(p_objNode);
            Attachment objAttachment = new Attachment();
            Fill(objAttachment, objBag, ATTACHMENT);
            byte[] arrData = objBag.GetBytes(0x3701);
            // Attach method 5 is an embedded message. At least 4 data bytes are needed to read the
            // subnode NID.
            if (objBag.GetInt(0x3705) == 5 && arrData != null && arrData.Length >= 4)
            {
                // PtypObject: the NID of the subnode that holds the embedded message.
                objAttachment.IsEmbedded = true;
                // The embedded message is a subnode of the attachment node; ReadItem recursion
                // also handles messages nested further.
                objAttachment.EmbeddedMessage = ReadItem(p_objNode.Subnode(BitConverter.ToUInt32(arrData, 0)));
            }
            else
            {
                // For other methods, the raw 0x3701 bytes are kept, or null when absent.
                objAttachment.AsArray = arrData;
            }
            return objAttachment;
        }

        private static object[] Values(PropertyBag p_objBag, int p_iId)
        {
            object objValue;
            p_objBag.TryGetValue(p_iId, out objValue);
            // Null when the property is missing or is not multi-valued.
            return objValue as object[];
        }

        /// <summary>
        /// Sets the fields a map names from the properties the bag holds.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void Fill(object p_objTarget, PropertyBag p_objBag, string p_strMap)
        {
            List<KeyValuePair<string, int>> lstMap;
            if (!m_dicMaps.TryGetValue(p_strMap, out lstMap))
            {
                // The parsed list is cached before it is filled, keyed by the full map string, so
                // each distinct map is parsed once per scanner.
                lstMap = m_dicMaps[p_strMap] = new List<KeyValuePair<string, int>>();
                foreach (string strEntry in p_strMap.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    string strSource = strEntry.Substring(strEntry.IndexOf('=') + 1);
                    // A 4-character source is a hex property ID. Otherwise the first letter picks
                    // the property set and the rest is a hex LID; any letter other than A, C, D, L
                    // or R selects PSETID_Meeting.
                    int iId = strSource.Length == 4 ? Convert.ToInt32(strSource, 16) : m_objNames.Id(
                        strSource[0] == 'A' ? NameIdMap.PSETID_Appointment : strSource[0] == 'C' ? NameIdMap.PSETID_Common : strSource[0] == 'D' ? NameIdMap.PSETID_Address
                        : strSource[0] == 'L' ? NameIdMap.PSETID_Log : strSource[0] == 'R' ? NameIdMap.PSETID_Remote : NameIdMap.PSETID_Meeting, Convert.ToInt32(strSource.Substring(1), 16));
                    lstMap.Add(new KeyValuePair<string, int>(strEntry.Substring(0, strEntry.IndexOf('=')), iId));
                }
            }
            foreach (KeyValuePair<string, int> objEntry in lstMap)
            {
                object objValue;
                // ID 0 marks a named property the file does not define, and it is skipped.
                if (objEntry.Value != 0 && p_objBag.TryGetValue(objEntry.Value, out objValue))
                {
                    Set(p_objTarget, objEntry.Key, objValue);
                }
            }
        }

        /// <summary>
        /// Sets a field or property by name, converted to its type; values that do not fit are left out.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void Set(object p_objTarget, string p_strName, object p_objValue)
        {
            // A public field is tried first, then a public property; a property without a setter
            // counts as absent.
            FieldInfo objField = p_objTarget.GetType().GetField(p_strName);
            PropertyInfo objProperty = objField == null ? p_objTarget.GetType().GetProperty(p_strName) : null;
            Type objType = objField != null ? objField.FieldType : objProperty != null && objProperty.CanWrite ? objProperty.PropertyType : null;
            if (objType == null || p_objValue == null)
            {
                return;
            }
            try
            {
                object[] arrValues = p_objValue as object[];
                // For string or object targets, a multi-valued value is joined with ", ", a byte[]
                // becomes hex without dashes ({0x0A, 0xFF} gives "0AFF"), and anything else goes
                // through Convert.ToString.
                if (objType == typeof(string) || objType == typeof(object))
                {
                    p_objValue = arrValues != null ? string.Join(", ", arrValues) : p_objValue is byte[] ? BitConverter.ToString((byte[])p_objValue).Replace("-", "") : Convert.ToString(p_objValue);
                }
                else if (objType == typeof(string[]))
                {
                    // A single value becomes a one-element array.
                    p_objValue = Array.ConvertAll(arrValues ?? new[] { p_objValue }, objItem => Convert.ToString(objItem));
                }
                else if (objType.IsEnum)
                {
                    // Enums are set from the value's Int32 conversion.
                    p_objValue = Enum.ToObject(objType, Convert.ToInt32(p_objValue));
                }
                else if (objType != p_objValue.GetType())
                {
                    p_objValue = Convert.ChangeType(p_objValue, objType);
                }
                if (objField != null)
                {
                    objField.SetValue(p_objTarget, p_objValue);
                }
                else
                {
                    objProperty.SetValue(p_objTarget, p_objValue, null);
                }
            }
            catch (Exception)
            {
                // Values that cannot be converted or assigned are logged only at debug level and
                // the field keeps its value.
                m_objLogFile.Debug("Field " + p_strName + " takes no " + p_objValue.GetType().Name + ".");
            }
        }

        /// <summary>
        /// Decompresses PR_RTF_COMPRESSED ([MS-OXRTFCP]); null when absent or not compressed RTF.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static string Rtf(byte[] p_arrData)
        {
            // At least the 16-byte header (COMPSIZE, RAWSIZE, COMPTYPE, CRC) is required.
            if (p_arrData == null || p_arrData.Length < 16)
            {
                return null;
            }
            int iRawSize = BitConverter.ToInt32(p_arrData, 4), iType = BitConverter.ToInt32(p_arrData, 8);
            // The uncompressed COMPTYPE: the text after the header is returned as ISO Latin 1,
            // capped at RAWSIZE and at the bytes present.
            if (iType == 0x414C454D)
            {
                return Encoding.GetEncoding(28591).GetString(p_arrData, 16, Math.Min(iRawSize, p_arrData.Length - 16));
            }
            // Anything other than the compressed COMPTYPE returns null.
            if (iType != 0x75465A4C)
            {
                return null;
            }
            byte[] arrDictionary = new byte[4096];
            // The dictionary starts with this prefix, and writing continues right after it.
            string strPrefix = "{\\rtf1\\ansi\\mac\\deff0\\deftab720{\\fonttbl;}{\\f0\\fnil \\froman \\fswiss \\fmodern \\fscript \\fdecor MS Sans SerifSymbolArialTimes New RomanCourier{\\colortbl\\red0\\green0\\blue0\r\n\\par \\pard\\plain\\f0\\fs20\\b\\i\\u\\tab\\tx";
            Encoding.ASCII.GetBytes(strPrefix, 0, strPrefix.Length, arrDictionary, 0);
            int iWrite = strPrefix.Length, iRead = 16;
            StringBuilder objRtf = new StringBuilder(iRawSize);
            while (iRead < p_arrData.Length)
            {
                // Each control byte flags the next eight tokens, least significant bit first: a
                // set bit is a 2-byte reference, a clear bit a literal byte.
                int iControl = p_arrData[iRead++];
                for (int iBit = 0; iBit < 8 && iRead < p_arrData.Length; iBit++)
                {
                    int iOffset = iWrite, iLength = 1;
                    if ((iControl & (1 << iBit)) != 0 && iRead + 1 < p_arrData.Length)
                    {
                        // The reference is big-endian: the upper 12 bits are the dictionary offset
                        // and the low 4 bits the length minus 2. For example 0x1234 copies 6 bytes
                        // from offset 0x123.
                        int iReference = (p_arrData[iRead] << 8) | p_arrData[iRead + 1];
                        iRead += 2;
                        iOffset = iReference >> 4;
                        iLength = (iReference & 0xF) + 2;
                        // A reference pointing at the current write position marks the end of the
                        // compressed data.
                        if (iOffset == iWrite)
                        {
                            return objRtf.ToString();
                        }
                    }
                    else
                    {
                        // A literal is written at iWrite first; the copy loop below then emits it
                        // with offset iWrite and length 1.
                        arrDictionary[iWrite] = p_arrData[iRead++];
                    }
                    for (int iCounter = 0; iCounter < iLength; iCounter++)
                    {
                        // Each byte is written back before the next is read, so a reference
                        // overlapping the write position repeats recent bytes. Positions wrap at
                        // 4096.
                        byte bValue = arrDictionary[(iOffset + iCounter) % 4096];
                        // Each byte becomes the char with the same code, 0 to 255.
                        objRtf.Append((char)bValue);
                        arrDictionary[iWrite] = bValue;
                        iWrite = (iWrite + 1) % 4096;
                    }
                }
            }
            // Also reached when the data runs out without an end reference.
            return objRtf.ToString();
        }

        #endregion
    }
}
