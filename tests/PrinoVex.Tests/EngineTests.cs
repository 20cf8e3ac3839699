/*
 * Runs the full PST scan on sample files from a shared samples folder and checks the folder tree
 * and items it builds. The checks cover format detection, progress and cancel callbacks, recovery
 * from damaged folder blocks and a damaged header. Damage goes into a temp copy through Copy,
 * whose callback edits the raw bytes before they are written. DamageFolder finds its target by
 * opening the undamaged sample with PSTFile to get the folder node's data block id, then searches
 * the copy's bytes for that id.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using PrinoVex.Recovery.Email;
using PSTReaderLib;
using Xunit;

public class EngineTests
{
    // ../shared/samples beside the repo root (for a worktree: beside a folder above it).
    static string Sample(string name)
    {
        // Walks up from the test assembly's folder; if no parent has the samples folder,
        // GetDirectoryName ends at null and Path.Combine throws.
        string dir = Path.GetDirectoryName(typeof(EngineTests).Assembly.Location);
        while (!Directory.Exists(Path.Combine(dir, "..", "shared", "samples")))
        {
            dir = Path.GetDirectoryName(dir);
        }
        return Path.Combine(dir, "..", "shared", "samples", name);
    }

    static Folder Find(Folder folder, string name)
    {
        // Depth-first: this folder if its name matches, else the first match in subfolder order,
        // else null.
        return folder.Name == name ? folder : folder.SubFolders.Select(sub => Find(sub, name)).FirstOrDefault(found => found != null);
    }

    // A copy of a sample in a temp dir, changed by damage.
    static string Copy(string name, Action<byte[]> damage)
    {
        byte[] data = File.ReadAllBytes(Sample(name));
        damage(data);
        // A GUID name keeps runs from sharing a file; callers delete it after the scan.
        string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".pst");
        File.WriteAllBytes(path, data);
        return path;
    }

    // Zeroes the start of the data block of the folder with this name (found by its 64-bit block trailer).
    static void DamageFolder(byte[] data, string folder)
    {
        ulong bid;
        using (var file = new PSTFile(Sample("support.pst"), 0))
        {
            // Among nodes of Type 2, takes the first whose 0x3001 (PR_DISPLAY_NAME) string equals
            // the name; its DataBid is the block to damage.
            bid = file.Nodes.Values.First(node => node.Type == 2 && PropertyBag.ReadPropertyContext(node).GetString(0x3001) == folder).DataBid;
        }
        // A block trailer is the last 16 bytes of a 64-byte-aligned unit, so candidates are
        // offsets 48, 112, 176 and so on; the block id sits 8 bytes into the trailer.
        for (int trailer = 48; trailer < data.Length; trailer += 64)
        {
            if (BitConverter.ToUInt64(data, trailer + 8) == bid)
            {
                // The first 2 trailer bytes give the data size; adding the 16-byte trailer and
                // rounding up to 64 gives the block size. For a size of 100, (116+63)&~63 is 128,
                // so the block starts 112 bytes before the trailer and its first 16 bytes are
                // zeroed.
                Array.Clear(data, trailer + 16 - ((BitConverter.ToUInt16(data, trailer) + 16 + 63) & ~63), 16);
            }
        }
    }

    [Fact]
    public void ThirtyTwoBitFilesGiveMeetingWithRecipientsAndMessageWithPicture()
    {
        // Format 0 lets the file header choose; progress and cancel callbacks are null.
        PSTReaderManager reader = PSTReaderManager.Scan(Sample("32-bit.pst"), 0, null, null);

        Assert.IsType<PSTReader32Bit>(reader);
        Assert.Equal(1, reader.FileFormat);
        Assert.Equal("Personal Folders", reader.RootFolder.Name);
        Folder calendar = Find(reader.RootFolder, "Calendar");
        Assert.Equal("IPF.Appointment", calendar.DefaultFolderType);
        var meeting = Assert.IsType<AppointmentItem>(Assert.Single(calendar.Items));
        Assert.Equal("Updated: Olympus training for new hires", meeting.Subject);
        // Times are stored in UTC and read back as local time, so the expected values are
        // converted the same way.
        Assert.Equal(new DateTime(2004, 8, 19, 18, 30, 0, DateTimeKind.Utc).ToLocalTime(), meeting.Start);
        Assert.Equal(new DateTime(2004, 8, 19, 19, 30, 0, DateTimeKind.Utc).ToLocalTime(), meeting.End);
        Assert.Equal("Cyndy Foulkrod", meeting.SenderName);
        Assert.Equal("John Harrison; Al Senzamici; Vince Raso", meeting.OptionalAttendees);
        Assert.Equal(new[] { "Cyndy Foulkrod", "Patty Fukasawa", "Barb Tentinger", "Zeeshan Farooq", "John Harrison", "Al Senzamici", "Vince Raso" }, meeting.Recipients.Select(r => r.Name));
        Assert.Equal("EX", meeting.Recipients[0].Type);
        Assert.StartsWith("{\\rtf1", meeting.RTFBody);
        // A reply time the file does not hold reads as NoDate.
        Assert.Equal(OutlookItem.NoDate, meeting.ReplyTime);

        // The header's format wins over the one given.
        reader = PSTReaderManager.Scan(Sample("sample2.pst"), 2, null, null);
        Assert.IsType<PSTReader32Bit>(reader);
        OutlookItem message = Assert.Single(Find(reader.RootFolder, "Sample2").Items);
        Assert.Equal("Here is a sample message", message.Subject);
        Assert.Contains("Aren't they cute?", message.Body);
        Attachment picture = Assert.Single(message.Attachments);
        Assert.Equal("leah_thumper.jpg", picture.FileName);
        Assert.Equal(93142, picture.AsArray.Length);
        // FF D8 is the JPEG start-of-image marker, so the attachment bytes begin where a picture
        // should.
        Assert.Equal(new byte[] { 0xFF, 0xD8 }, picture.AsArray.Take(2));
    }

    [Fact]
    public void SupportFileGivesItalianFoldersSentMessagesAndDraftsWithHtml()
    {
        var progress = new List<int>();
        // progress.Add records every reported percent; a cancel callback returning false lets the
        // scan run.
        PSTReaderManager reader = PSTReaderManager.Scan(Sample("support.pst"), 0, progress.Add, () => false);

        Assert.IsType<PSTReader64Bit>(reader);
        Assert.Equal(2, reader.FileFormat);
        Folder top = Find(reader.RootFolder, "Top of Personal Folders");
        // Subset: the top folder holds at least these localized folders.
        Assert.Subset(new HashSet<string>(top.SubFolders.Select(f => f.Name)), new HashSet<string> { "Posta in arrivo", "Posta inviata", "Bozze", "Calendario", "Contatti", "Attività" });
        List<OutlookItem> sent = Find(top, "Sent Messages").Items, drafts = Find(top, "Drafts").Items;
        Assert.Equal(11, sent.Count);
        Assert.Equal(6, drafts.Count);
        Assert.All(sent.Concat(drafts), item => Assert.IsType<EmailItem>(item));
        // 16 of the 17 items carry an HTML body starting with <html and more than 1000 raw bytes.
        Assert.Equal(16, sent.Concat(drafts).Count(item => item.HTMLBody != null && item.HTMLBody.StartsWith("<html") && item.ByteArrHtmlBody.Length > 1000));
        Assert.Equal("Desktop exploits suspension notice", sent[0].Subject);
        Assert.Equal("support@hackingteam.com", sent[0].SenderEmailAddress);
        Assert.Equal(94, sent[0].Recipients.Count);
        Assert.Equal(new[] { "support@hackingteam.it.asc", "ATT00001.htm" }, sent[5].Attachments.Select(a => a.FileName));
        Assert.Equal(3, Find(top, "Recoverable Items").SubFolders.Count);
        // Progress ends at 100 and never goes down.
        Assert.Equal(100, progress.Last());
        Assert.Equal(progress.OrderBy(p => p), progress);
        // A cancel callback returning true makes Scan return null.
        Assert.Null(PSTReaderManager.Scan(Sample("support.pst"), 0, null, () => true));
    }

    [Fact]
    public void DistListFileGivesRecurringMeetingWithExceptionsContactAndListMembers()
    {
        Folder top = Find(PSTReaderManager.Scan(Sample("dist-list.pst"), 0, null, null).RootFolder, "Top of Personal Folders");

        var meeting = Assert.IsType<AppointmentItem>(Assert.Single(Find(top, "Calendar").Items));
        Assert.Equal("Test appointment", meeting.Subject);
        Assert.Equal(new DateTime(2016, 8, 2, 15, 0, 0, DateTimeKind.Utc).ToLocalTime(), meeting.Start);
        Assert.True(meeting.IsRecurring);
        Assert.Equal("every Tuesday from 8:00 AM to 8:30 AM", meeting.RecurrencePattern);
        // The recurrence blob in hex: reader and writer version 0x3004, then weekly (0x200B).
        Assert.StartsWith("043004300B20", meeting.RecurrenceState);
        // Each exception is an embedded message, an item of its own.
        Assert.All(meeting.Attachments, a => Assert.True(a.IsEmbedded && a.AsArray == null));
        Assert.Equal(new[] { "This is the appointment at 9", "This is the one at 10" }, meeting.Attachments.Select(a => a.EmbeddedMessage.Body.Trim()));
        List<OutlookItem> contacts = Find(top, "Contacts").Items;
        ContactItem contact = contacts.OfType<ContactItem>().Single();
        Assert.Equal("contact name 1", contact.FullName);
        Assert.Equal("contact1@rjohnson.id.au", contact.Email1Address);
        DistListItem list = contacts.OfType<DistListItem>().Single();
        Assert.Equal("test dist list", list.DLName);
        Assert.Equal(new[] { "contact name 1 <contact1@rjohnson.id.au>", "dist name 1 <dist1@rjohnson.id.au>", "dist name 2 <dist2@rjohnson.id.au>" }, list.Members.Select(m => m.Name + " <" + m.EmailID + ">"));
    }

    [Fact]
    public void DamagedFoldersGiveOrphanAndRecoveredFolders()
    {
        // Both folders are damaged in one copy: Sent Messages holds items, and Recoverable Items
        // holds subfolders.
        string path = Copy("support.pst", data => { DamageFolder(data, "Sent Messages"); DamageFolder(data, "Recoverable Items"); });

        Folder root = PSTReaderManager.Scan(path, 0, null, null).RootFolder;
        File.Delete(path);

        // The damaged folder loses its name, and its 11 items reappear under Orphan folder 1 at
        // the root, while Drafts is untouched.
        Assert.Null(Find(root, "Sent Messages"));
        Assert.Equal(6, Find(root, "Drafts").Items.Count);
        Assert.Equal(new[] { "Desktop exploits suspension notice", "Release 9.5.2" }, Find(root, "Orphan folder 1").Items.Take(2).Select(i => i.Subject));
        Assert.Equal(11, root.SubFolders.Single(f => f.Name == "Orphan folder 1").Items.Count);
        // The subfolders of the damaged Recoverable Items reappear under Recovered folder 1.
        Assert.Equal(new[] { "Deletions", "Purges", "Versions" }, root.SubFolders.Single(f => f.Name == "Recovered folder 1").SubFolders.Select(f => f.Name));
    }

    [Fact]
    public void DamagedHeaderIsReadInTheGivenFormatOnly()
    {
        // In the PST header layout, bytes 10 and 11 hold the version that format detection reads.
        string path = Copy("32-bit.pst", data => { data[10] = 0; data[11] = 0; });

        // With format 0 there is nothing to choose by and it throws; forcing format 2 fails on
        // 32-bit data, and forcing 1 reads it.
        Assert.Throws<UnknownPSTFormatException>(() => PSTReaderManager.Scan(path, 0, null, null));
        Assert.Throws<InvalidPSTFileException>(() => PSTReaderManager.Scan(path, 2, null, null));
        PSTReaderManager reader = PSTReaderManager.Scan(path, 1, null, null);
        File.Delete(path);
        Assert.IsType<PSTReader32Bit>(reader);
        Assert.Single(Find(reader.RootFolder, "Calendar").Items);
    }
}
