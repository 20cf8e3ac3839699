using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using MimeKit;
using PrinoVex.Recovery.Email;
using Redemption;
using Xunit;
using MsgMessage = MsgReader.Outlook.Storage.Message;
using MsgAttachment = MsgReader.Outlook.Storage.Attachment;

public class RedemptionExportTests : IDisposable
{
    static readonly DateTime Sent = new DateTime(2021, 6, 7, 8, 9, 10, DateTimeKind.Utc);
    readonly string m_strDir = Path.Combine(Path.GetTempPath(), "rdo-export-" + Guid.NewGuid().ToString("N"));

    public RedemptionExportTests()
    {
        Directory.CreateDirectory(m_strDir);
    }

    public void Dispose()
    {
        Directory.Delete(m_strDir, true);
    }

    static EmailItem Mail()
    {
        var inner = new EmailItem { MessageClass = "IPM.Note", Subject = "Inner", Body = "inner body", SenderName = "Cy", SenderEmailAddress = "cy@z.org" };
        var mail = new EmailItem { MessageClass = "IPM.Note", Subject = "Quarterly report", Body = "See attached.", HTMLBody = "<html><body>See <b>attached</b>.</body></html>", SenderName = "Ann Lee", SenderEmailAddress = "ann@x.org", To = "Bob Ray <bob@y.org>; Dee", CC = "cat@y.org", SentOn = Sent, ReceivedTime = Sent, InternetCodepage = 65001 };
        // Two attachments of one name: MSG files refuse that, the export keeps both.
        mail.Attachments.Add(new Attachment { AsArray = new byte[] { 1, 2, 3 }, FileName = "data.bin", DisplayName = "data.bin", Type = 1 });
        mail.Attachments.Add(new Attachment { AsArray = new byte[] { 4 }, FileName = "data.bin", DisplayName = "data.bin", Type = 1 });
        mail.Attachments.Add(new Attachment { IsEmbedded = true, EmbeddedMessage = inner, DisplayName = "Inner", Type = 5 });
        return mail;
    }

    static AppointmentItem Meeting()
    {
        var appt = new AppointmentItem { MessageClass = "IPM.Schedule.Meeting.Request", Subject = "Planning", Location = "Room 4", Start = new DateTime(2021, 6, 8, 9, 0, 0, DateTimeKind.Utc), End = new DateTime(2021, 6, 8, 10, 30, 0, DateTimeKind.Utc), SenderName = "Ann Lee", SenderEmailAddress = "ann@x.org", RequiredAttendees = "Bob Ray", OptionalAttendees = "Dee Fox" };
        appt.Recipients.Add(new DistListEntry { Name = "Bob Ray", EmailID = "bob@y.org", Type = "SMTP", flags = "1" });
        appt.Recipients.Add(new DistListEntry { Name = "Dee Fox", EmailID = "dee@y.org", Type = "SMTP", flags = "1" });
        return appt;
    }

    [Fact]
    public void ConvertedMailSavesAsMsgAndEml()
    {
        string strMsg = Path.Combine(m_strDir, "mail.msg"), strEml = Path.Combine(m_strDir, "mail.eml");
        RDOMail rdo = new RDOSession().CreateMessageFromMsgFile(strMsg, "IPM.Note");
        Assert.True(new PSTReader64Bit().EmailItemToRDOMail(Mail(), ref rdo, false));

        rdo.Save();
        rdo.SaveAs(strEml, rdoSaveAsType.olRFC822);

        using (var msg = new MsgMessage(strMsg))
        {
            Assert.Equal("Quarterly report", msg.Subject);
            Assert.Equal("ann@x.org", msg.Sender.Email);
            Assert.Equal("Ann Lee", msg.Sender.DisplayName);
            Assert.Equal(new[] { "To bob@y.org Bob Ray", "To  Dee", "Cc cat@y.org " }, msg.Recipients.Select(r => r.Type + " " + r.Email + " " + r.DisplayName).ToArray());
            Assert.Equal("See attached.", msg.BodyText.Trim());
            Assert.Contains("<b>attached</b>", msg.BodyHtml);
            Assert.Equal(Sent, msg.SentOn.Value.UtcDateTime);
            MsgAttachment[] atts = msg.Attachments.Cast<MsgAttachment>().ToArray();
            Assert.Equal(new[] { "data.bin", "1_data.bin", "Inner.msg" }, atts.Select(a => a.FileName).ToArray());
            Assert.Equal(new byte[] { 1, 2, 3 }, atts[0].Data);
            Assert.Equal(new byte[] { 4 }, atts[1].Data);
            using (var inner = new MsgMessage(new MemoryStream(atts[2].Data)))
                Assert.Equal("Inner", inner.Subject);
        }

        MimeMessage eml = MimeMessage.Load(strEml);
        Assert.Equal("Quarterly report", eml.Subject);
        Assert.Equal("\"Ann Lee\" <ann@x.org>", eml.From.ToString());
        Assert.Equal("Bob Ray <bob@y.org>, Dee <>", eml.Headers[HeaderId.To].Trim());
        Assert.Equal("cat@y.org", eml.Cc.ToString());
        Assert.Equal(Sent, eml.Date.UtcDateTime);
        Assert.Equal("See attached.", eml.TextBody.Trim());
        Assert.Contains("<b>attached</b>", eml.HtmlBody);
        MimePart[] parts = eml.Attachments.OfType<MimePart>().ToArray();
        Assert.Equal(new[] { "data.bin", "data.bin" }, parts.Select(p => p.FileName).ToArray());
        var data = new MemoryStream();
        parts[0].Content.DecodeTo(data);
        Assert.Equal(new byte[] { 1, 2, 3 }, data.ToArray());
        MessagePart embedded = eml.Attachments.OfType<MessagePart>().Single();
        Assert.Equal("Inner", embedded.Message.Subject);
        Assert.Equal("inner body", embedded.Message.TextBody.Trim());
    }

    [Fact]
    public void ConvertedMeetingSavesAsMsgWithStartAndEnd()
    {
        string strMsg = Path.Combine(m_strDir, "meeting.msg");
        RDOSession session = new RDOSession();
        var rdo = (RDOAppointmentItem)session.LogonPstStore(Path.Combine(m_strDir, "s.pst")).IPMRootFolder.Items.Add("IPM.Schedule.Meeting.Request");
        Assert.True(new PSTReader64Bit().AppointmentItemToRDOAppt(Meeting(), ref rdo));

        rdo.SaveAs(strMsg, rdoSaveAsType.olMSG);

        using (var msg = new MsgMessage(strMsg))
        {
            Assert.Equal("Planning", msg.Subject);
            Assert.Equal(new DateTime(2021, 6, 8, 9, 0, 0), msg.Appointment.Start.Value.UtcDateTime);
            Assert.Equal(new DateTime(2021, 6, 8, 10, 30, 0), msg.Appointment.End.Value.UtcDateTime);
            Assert.Equal("Room 4", msg.Appointment.Location);
            Assert.Equal(new[] { "To bob@y.org", "Cc dee@y.org" }, msg.Recipients.Select(r => r.Type + " " + r.Email).ToArray());
        }
    }

    [Fact]
    public void PstStoreKeepsFoldersAndItemsAfterLogoff()
    {
        string strPst = Path.Combine(m_strDir, "out.pst");
        RDOSession session = new RDOSession();
        RDOStore store = session.LogonPstStore(strPst, 3, "Recovered");
        RDOFolder inbox = store.IPMRootFolder.Folders.Add("Inbox");
        RDOFolder calendar = store.IPMRootFolder.Folders.Add("Calendar");
        long lEmpty = new FileInfo(strPst).Length;
        RDOMail mail = inbox.Items.Add("IPM.Note");
        Assert.True(new PSTReader64Bit().EmailItemToRDOMail(Mail(), ref mail, false));
        mail.Save();
        long lOne = new FileInfo(strPst).Length;
        var appt = (RDOAppointmentItem)calendar.Items.Add("IPM.Schedule.Meeting.Request");
        Assert.True(new PSTReader64Bit().AppointmentItemToRDOAppt(Meeting(), ref appt));
        appt.Save();
        Assert.True(lEmpty < lOne && lOne < new FileInfo(strPst).Length);
        session.Logoff();

        XElement xml = XElement.Load(strPst);
        Assert.Equal(new[] { "3", "ANSI", "Recovered" }, new[] { (string)xml.Attribute("Format"), (string)xml.Attribute("Encoding"), (string)xml.Attribute("DisplayName") });
        RDOFolder root = new RDOSession().LogonPstStore(strPst).IPMRootFolder;
        Assert.Equal(new[] { "Inbox", "Calendar" }, root.Folders.Cast<RDOFolder>().Select(f => f.Name).ToArray());
        RDOMail back = root.Folders[1].Items[1];
        Assert.Equal(new object[] { 1, "Quarterly report", "Bob Ray <bob@y.org>; Dee", Sent, 65001, true }, new object[] { root.Folders[1].Items.Count, back.Subject, back.To, back.SentOn, back.InternetCodepage, back.Sent });
        Assert.Equal(new byte[] { 1, 2, 3 }, back.Attachments[1].AsArray);
        Assert.Equal("inner body", back.Attachments[3].EmbeddedMsg.Body);
        var apptBack = (RDOAppointmentItem)root.Folders[2].Items[1];
        Assert.Equal(new object[] { "Planning", new DateTime(2021, 6, 8, 9, 0, 0, DateTimeKind.Utc), "Room 4", "dee@y.org", 2L }, new object[] { apptBack.Subject, apptBack.Start, apptBack.Location, apptBack.Recipients[2].Address, apptBack.Recipients[2][0x0C150003] });
    }
}
