/*
 * Checks how FileTicket is kept on disk. A ticket written with Save should read back through
 * LoadFileTicket with every field equal, LastModified included. A file with unparsable content, or
 * no file at all, should load as null rather than throw.
 */
using System;
using System.IO;
using JalviLor.Models;
using Xunit;

namespace JalviLor.Tests
{
    public class FileTicketTests
    {
        [Fact]
        public void SavedTicketLoadsBackWithItsFields()
        {
            string path = Path.GetTempFileName();
            var ticket = new FileTicket
            {
                IdDokument = 12,
                Endpoint = "https://srv:443/",
                Filename = "a.docx",
                Revision = 3,
                Hash = "H",
                HashError = "E",
                Token = "tok",
                SysRowId = "row",
                Status = FileTicketStatus.Closed,
                ErrorMessage = "err"
            };
            // LastModified is not set in the initializer, so the later comparison checks that
            // whatever value the ticket holds is written and read back unchanged.
            ticket.Save(path);

            FileTicket loaded = FileTicket.LoadFileTicket(path);

            Assert.Equal(12, loaded.IdDokument);
            Assert.Equal("https://srv:443/", loaded.Endpoint);
            Assert.Equal("a.docx", loaded.Filename);
            Assert.Equal(3, loaded.Revision);
            Assert.Equal("H", loaded.Hash);
            Assert.Equal("E", loaded.HashError);
            Assert.Equal("tok", loaded.Token);
            Assert.Equal("row", loaded.SysRowId);
            Assert.Equal(FileTicketStatus.Closed, loaded.Status);
            Assert.Equal("err", loaded.ErrorMessage);
            Assert.Equal(ticket.LastModified, loaded.LastModified);
        }

        [Fact]
        public void UnreadableTicketLoadsAsNull()
        {
            string path = Path.GetTempFileName();
            File.WriteAllText(path, "{ not a ticket");

            Assert.Null(FileTicket.LoadFileTicket(path));
            // The suffix names a file that was never created, so this covers the missing-file
            // case.
            Assert.Null(FileTicket.LoadFileTicket(path + ".missing"));
        }
    }
}
