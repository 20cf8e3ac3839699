/*
 * Checks that both the 32-bit and 64-bit readers convert parsed Outlook items into Redemption RDO
 * objects, and that the reader finds an HTML charset. The item kinds covered are mail, meeting,
 * contact, journal entry and distribution list. Each test builds an item in memory and pre-fills
 * the target RDO object with values that must survive. It then calls the matching conversion
 * method with the target passed by ref and compares the result. Many fields are packed into one
 * object array, so a single Assert.Equal checks them together.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using PrinoVex.Email;
using PrinoVex.Recovery.Email;
using Redemption;
using Xunit;

public class ConversionTests
{
    /// <summary>
    /// Prefix of a named MAPI property URL; tests append id and type, as in 8514000B, where 000B is
    /// the MAPI boolean type.
    /// </summary>
    const string NAMED = "http://schemas.microsoft.com/mapi/id/{00062008-0000-0000-C000-000000000046}/";
    /// <summary>
    /// One fixed timestamp for sent, received and start times, so results compare exactly.
    /// </summary>
    static readonly DateTime Sent = new DateTime(2020, 3, 4, 10, 0, 0);

    /// <summary>
    /// Any width other than 32 gives the 64-bit reader; the cast gives both branches of the
    /// conditional the PSTReaderManager type.
    /// </summary>
    static PSTReaderManager Reader(int bits)
    {
        return bits == 32 ? (PSTReaderManager)new PSTReader32Bit() : new PSTReader64Bit();
    }

    /// <summary>
    /// A plain IPM.Note with fixed header values; the given attachments are appended in order, and
    /// tests change fields afterwards.
    /// </summary>
    static EmailItem Mail(params Attachment[] atts)
    {
        var mail = new EmailItem { MessageClass = "IPM.Note", Subject = "Hello", Body = "plain", SenderName = "Ann", SenderEmailAddress = "ann@x.org", To = "Bob", ReceivedTime = Sent, SentOn = Sent, Importance = 2, FlagIcon = 3 };
        mail.Attachments.AddRange(atts);
        return mail;
    }

    [Theory, InlineData(32), InlineData(64)]
    public void MailCarriesValuesInlinePlainAndEmbeddedAttachments(int bits)
    {
        // The meta tag names iso-8859-1, and the é is encoded in that charset, not UTF-8.
        string html = "<html><head><meta charset=\"iso-8859-1\"></head><body>café <img src=\"cid:img1\"></body></html>";
        byte[] raw = Encoding.GetEncoding("iso-8859-1").GetBytes(html);
        var inner = new AppointmentItem { MessageClass = "IPM.Appointment", Subject = "Inner", Start = Sent };
        // HTML bytes with no meta charset, plus Importance 7 and FlagIcon 9, which the test
        // expects to come out as 0.
        var noCharset = new EmailItem { MessageClass = "IPM.Note", Subject = "Raw", Importance = 7, FlagIcon = 9, ByteArrHtmlBody = new byte[] { 60, 98, 62 } };
        // Inline picture (its content id is used by cid:img1), hidden plain file without content
        // id, embedded appointment and embedded raw mail. RDO collections are 1-based, so these
        // become Attachments[1] to [4].
        EmailItem mail = Mail(
            new Attachment { AsArray = new byte[] { 1, 2 }, DisplayName = "pic.png", FileName = "pic.png", ContentID = "img1", Hidden = true, Position = 1 },
            new Attachment { AsArray = new byte[] { 3 }, DisplayName = "a.txt", FileName = "a.txt", Hidden = true, Position = 2 },
            new Attachment { IsEmbedded = true, EmbeddedMessage = inner, DisplayName = "Inner" },
            new Attachment { IsEmbedded = true, EmbeddedMessage = noCharset, DisplayName = "Raw" });
        mail.ByteArrHtmlBody = raw;
        // A UTF-8 decode of Latin-1 bytes does not give é, so the later check for café passes only
        // if the conversion decodes ByteArrHtmlBody with the meta charset.
        mail.HTMLBody = Encoding.UTF8.GetString(raw);
        mail.Sensitivity = 4;
        mail.BodyFormat = 4;
        mail.SentOn = OutlookItem.NoDate;
        // Preset values the conversion must keep; ReminderTime is never set on the source mail.
        var rdo = new RDOMail { Sensitivity = 3, BodyFormat = 1, SentOn = Sent.AddDays(1), ReminderTime = Sent };

        // Returns true on success; the RDO object is passed by ref.
        Assert.True(Reader(bits).EmailItemToRDOMail(mail, ref rdo, false));

        // Sent is expected true even though SentOn on the source is NoDate.
        Assert.Equal(new object[] { "Hello", "plain", "Ann", "ann@x.org", "Bob", Sent, 2, 3, true }, new object[] { rdo.Subject, rdo.Body, rdo.SenderName, rdo.SenderEmailAddress, rdo.To, rdo.ReceivedTime, rdo.Importance, rdo.FlagIcon, rdo.Sent });
        // No date and out-of-range values leave the message's own alone.
        Assert.Equal(new object[] { 3, 1, Sent.AddDays(1), Sent }, new object[] { rdo.Sensitivity, rdo.BodyFormat, rdo.SentOn, rdo.ReminderTime });
        Assert.Contains("café", rdo.HTMLBody);
        Assert.Equal(4, rdo.Attachments.Count);
        RDOAttachment inline = rdo.Attachments[1], plain = rdo.Attachments[2], att = rdo.Attachments[3];
        // 0x3712001E is PR_ATTACH_CONTENT_ID as a string; the inline attachment keeps its content
        // id and stays hidden.
        Assert.Equal("img1", inline["http://schemas.microsoft.com/mapi/proptag/0x3712001E"]);
        Assert.True(inline.Hidden);
        // The plain attachment keeps its bytes and name, but Hidden, true on the source, is
        // expected false since it has no content id.
        Assert.Equal(new byte[] { 3 }, plain.AsArray);
        Assert.Equal("a.txt", plain.FileName);
        Assert.False(plain.Hidden);
        // With an HTML body present, this named boolean stays unset; the journal test shows the
        // opposite case.
        Assert.Null(rdo[NAMED + "8514000B"]);
        // An embedded message goes through the conversion of its own kind.
        var embedded = Assert.IsType<RDOAppointmentItem>(att.EmbeddedMsg);
        // The attachment's display name and the embedded appointment's subject are both Inner.
        Assert.Equal(new object[] { "Inner", "Inner", Sent, "IPM.Appointment" }, new object[] { att.DisplayName, embedded.Subject, embedded.Start, embedded.MessageClass });
        // No codepage and no charset: the raw HTML bytes go to PR_HTML as they are.
        RDOMail rawMail = rdo.Attachments[4].EmbeddedMsg;
        // 0x10130102 is PR_HTML as binary, holding the bytes unchanged; out-of-range Importance
        // and FlagIcon become 0.
        Assert.Equal(new object[] { noCharset.ByteArrHtmlBody, 0, 0 }, new object[] { rawMail[0x10130102], rawMail.Importance, rawMail.FlagIcon });
    }

    [Theory, InlineData(32), InlineData(64)]
    public void MeetingCarriesAttendeesWithTheirRoles(int bits)
    {
        // Each recipient's role comes from finding its name in RequiredAttendees or
        // OptionalAttendees; Flags 1 ends up in PR_MESSAGE_FLAGS as a long.
        var appt = new AppointmentItem { MessageClass = "IPM.Appointment", Subject = "Plan", Location = "Room 1", Start = Sent, End = Sent.AddHours(1), BusyStatus = 2, IsRecurring = true, RequiredAttendees = "Ann; Carl", OptionalAttendees = "Bob", Flags = 1 };
        appt.Recipients.Add(new DistListEntry { Name = "Ann", EmailID = "ann@x.org", Type = "SMTP", flags = "1" });
        appt.Recipients.Add(new DistListEntry { Name = "Bob", EmailID = "bob@x.org", Type = "SMTP", flags = "1" });
        appt.Recipients.Add(new DistListEntry { Name = "Team", EmailID = "team@x.org", Type = "SMTP", flags = "3" });
        // The tentative preset must be replaced by the item's BusyStatus 2, olBusy.
        var rdo = new RDOAppointmentItem { BusyStatus = rdoBusyStatus.olTentative };

        Assert.True(Reader(bits).AppointmentItemToRDOAppt(appt, ref rdo));

        // IsRecurring lands in the named boolean 8223 of the appointment property set.
        Assert.Equal(new object[] { "Plan", "Room 1", Sent, Sent.AddHours(1), rdoBusyStatus.olBusy, rdoMeetingStatus.olMeeting, 1L, true }, new object[] { rdo.Subject, rdo.Location, rdo.Start, rdo.End, rdo.BusyStatus, rdo.MeetingStatus, rdo[PropertyTagCollection.PR_MESSAGE_FLAGS], rdo["http://schemas.microsoft.com/mapi/id/{00062002-0000-0000-C000-000000000046}/8223000B"] });
        Assert.Equal(3, rdo.Recipients.Count);
        // 0x0C150003 is PR_RECIPIENT_TYPE: Ann, a required attendee, gets 1 (To), and Bob, an
        // optional attendee, gets 2 (Cc).
        Assert.Equal(new object[] { "Ann", "ann@x.org", 1L, "Bob", "bob@x.org", 2L }, new object[] { rdo.Recipients[1].Name, rdo.Recipients[1].Address, rdo.Recipients[1][0x0C150003], rdo.Recipients[2].Name, rdo.Recipients[2].Address, rdo.Recipients[2][0x0C150003] });
        // A distribution list recipient (flags bit 2) keeps its flags and gets no role.
        Assert.Equal(3L, rdo.Recipients[3][0x5FFD0003]);
        // The list recipient's flags value 3 is stored as a long under 0x5FFD0003.
        Assert.Null(rdo.Recipients[3][0x0C150003]);

        // A free meeting with no required attendees, under a culture with another calendar: the
        // status is copied, a recipient in no list has no role of the one before, and flags that
        // are no number still add the recipient.
        var free = new AppointmentItem { MessageClass = "IPM.Appointment", Subject = "Free", Start = Sent, BusyStatus = 0, OptionalAttendees = "Bob", Resources = "Room" };
        // Zed is in no attendee list and has flags x, which is not a number; Room appears only in
        // Resources.
        foreach (string strName in new[] { "Bob", "Zed", "Room" })
        {
            free.Recipients.Add(new DistListEntry { Name = strName, EmailID = strName + "@x.org", Type = "SMTP", flags = strName == "Zed" ? "x" : "1" });
        }
        rdo = new RDOAppointmentItem { BusyStatus = rdoBusyStatus.olBusy };
        // ar-SA defaults to a non-Gregorian calendar; finally restores the thread's culture even
        // if the call throws, so later tests are not affected.
        CultureInfo objCulture = System.Threading.Thread.CurrentThread.CurrentCulture;
        System.Threading.Thread.CurrentThread.CurrentCulture = new CultureInfo("ar-SA");
        try
        {
            Assert.True(Reader(bits).AppointmentItemToRDOAppt(free, ref rdo));
        }
        finally
        {
            System.Threading.Thread.CurrentThread.CurrentCulture = objCulture;
        }
        // BusyStatus 0 replaces the olBusy preset with olFree.
        Assert.Equal(rdoBusyStatus.olFree, rdo.BusyStatus);
        // In order: Bob 2 from OptionalAttendees, Zed -1 because it is in no list, Room 3 from
        // Resources.
        Assert.Equal(new object[] { 2L, -1L, 3L }, Enumerable.Range(1, rdo.Recipients.Count).Select(i => rdo.Recipients[i][0x0C150003]));
    }

    [Theory, InlineData(32), InlineData(64)]
    public void ContactCarriesPhotoAndUserProperties(int bits)
    {
        // Gender 1 maps to olFemale; Importance 7 is out of range and leaves the preset 1.
        var cont = new ContactItem { MessageClass = "IPM.Contact", FullName = "Ann Lee", Email1Address = "ann@x.org", Birthday = new DateTime(1990, 5, 6), Gender = 1, Importance = 7 };
        // The photo flag makes it the contact photo; the test also expects no ContactPhoto.jpg
        // left in the temp folder.
        cont.Attachments.Add(new Attachment { AsArray = new byte[] { 9, 8, 7 }, FileName = "ContactPhoto.jpg", AttachmentContactPhoto = true });
        cont.UserProperties.Add(new UDefProp { name = "Shoe", value = "42" });
        cont.UserProperties.Add(new UDefProp { name = "Pet", value = "Cat" });
        var rdo = new RDOContactItem { Importance = 1 };

        Assert.True(Reader(bits).ContactItemToRDOCont(cont, ref rdo));

        // Anniversary is never set and is expected as DateTime.MinValue.
        Assert.Equal(new object[] { "Ann Lee", "ann@x.org", new DateTime(1990, 5, 6), rdoGender.olFemale, 1, DateTime.MinValue }, new object[] { rdo.FullName, rdo.Email1Address, rdo.Birthday, rdo.Gender, rdo.Importance, rdo.Anniversary });
        RDOAttachment photo = rdo.Attachments.Cast<RDOAttachment>().Single();
        Assert.Equal(new byte[] { 9, 8, 7 }, photo.AsArray);
        Assert.Equal(true, photo[PropertyTagCollection.PR_ATTACHMENT_CONTACTPHOTO]);
        Assert.False(System.IO.File.Exists(System.IO.Path.Combine(System.IO.Path.GetTempPath(), "ContactPhoto.jpg")));
        // User properties keep insertion order, with values as strings.
        Assert.Equal(new[] { "Shoe=42", "Pet=Cat" }, rdo.UserProperties.Cast<RDOUserProperty>().Select(p => p.Name + "=" + p.Value));
    }

    [Fact]
    public void JournalEntryCarriesItsValues()
    {
        // FlagIcon 9 is out of range and is expected as 0; SentOn is never set and stays MinValue.
        var jrnl = new JournalItem { MessageClass = "IPM.Activity", Subject = "Call", Type = "Phone call", Start = Sent, End = Sent.AddMinutes(5), Duration = 5, DocPrinted = true, Flags = 1, FlagIcon = 9 };
        jrnl.Attachments.Add(new Attachment { AsArray = new byte[] { 1 }, DisplayName = "note.png", ContentID = "n1" });
        var rdo = new RDOJournalItem();

        // Journal conversion is exercised with the 32-bit reader only.
        Assert.True(Reader(32).JournalItemToRDOJrnl(jrnl, ref rdo));

        Assert.Equal(new object[] { "Call", "Phone call", Sent, Sent.AddMinutes(5), 5, true, 1L, 0, DateTime.MinValue }, new object[] { rdo.Subject, rdo.Type, rdo.Start, rdo.End, rdo.Duration, rdo.DocPrinted, rdo[PropertyTagCollection.PR_MESSAGE_FLAGS], rdo.FlagIcon, rdo.SentOn });
        // With no HTML body every attachment with a content id counts as inline.
        Assert.Equal("n1", rdo.Attachments[1][0x3712001E]);
        // The named boolean that stays null for a mail with HTML is true here.
        Assert.Equal(true, rdo[NAMED + "8514000B"]);
    }

    [Fact]
    public void DistributionListCarriesMembers()
    {
        var dl = new DistListItem { MessageClass = "IPM.DistList", Subject = "Team", DLName = "Team", Flags = 1 };
        dl.Members.Add(new DistListEntry { Name = "Ann", EmailID = "ann@x.org", Type = "SMTP" });
        dl.Members.Add(new DistListEntry { Name = "Bob", EmailID = "bob@x.org", Type = "SMTP" });
        var rdo = new RDODistListItem();

        // List conversion is exercised with the 64-bit reader only.
        Assert.True(Reader(64).DistListItemToRDODistLst(dl, ref rdo));

        // A converted list is expected to count as sent, with both members.
        Assert.Equal(new object[] { "Team", "Team", true, 2 }, new object[] { rdo.Subject, rdo.DLName, rdo.Sent, rdo.Members.Count });
        // 0x3002001F is PR_ADDRTYPE as a Unicode string, carrying the member's Type.
        Assert.Equal(new object[] { "Bob", "bob@x.org", "SMTP" }, new object[] { rdo.Members[2].Name, rdo.Members[2].Address, rdo.Members[2][0x3002001F] });
    }

    [Fact]
    public void GetCharSetReadsTheMetaTag()
    {
        PSTReaderManager reader = Reader(64);
        // Tag and attribute names match in any case, and single quotes are accepted.
        Assert.Equal("utf-8", reader.getCharSet("<html><head><META CHARSET='utf-8'></head></html>"));
        // The charset can also come from the content attribute of a Content-Type meta tag.
        Assert.Equal("windows-1252", reader.getCharSet("<meta http-equiv=\"Content-Type\" content=\"text/html; charset=windows-1252\">"));
        // charset= in body text outside a meta tag does not count, and null input also gives an
        // empty string rather than an exception.
        Assert.Equal("", reader.getCharSet("<html><body>charset=x</body></html>"));
        Assert.Equal("", reader.getCharSet(null));
    }
}
