/*
 * Checks the two server calls around an authorized conversion against a local TestServer: the
 * upload of the converted file and the entry in the conversion log. The first test keeps the query
 * string of each upload, so it can compare a conversion upload, which makes a new document of the
 * case, with a plain revision upload. The second test keeps the request body and changes the reply
 * status between calls, so it sees both the success path and the error path of LogClient.
 */
using System;
using System.IO;
using System.Text;
using System.Threading.Tasks;
using JalviLor.DownloadUpload;
using JalviLor.Models;
using Xunit;

namespace JalviLor.Tests
{
    public class ConversionTests
    {
        [Fact]
        public async Task ConvertedCopyIsUploadedAsANewDocumentOfTheCase()
        {
            string query = null;
            // The handler overwrites query on every request, so each assertion reads the query of
            // the upload made just before it.
            using (var server = new TestServer((request, response) =>
            {
                query = request.Url.Query;
                TestServer.Reply(response, 200, "{\"IdDokument\":77,\"FileName\":\"a\",\"Ext\":\"pdf\",\"RevizeAktualni\":1}");
            }))
            {
                string file = Path.GetTempFileName();
                // The metadata is Base64 of UTF-8 JSON. Its IdPripad 15 and
                // IdVPripadDokumentParentSeq 3 are expected back in the query as idPripad=15 and
                // idVPripadDokumentParentSeq=3.
                string metadata = Convert.ToBase64String(Encoding.UTF8.GetBytes("{\"IdPripad\":15,\"IdVPripadDokumentParentSeq\":3}"));

                var result = await DocumentUploader.UploadDocumentByActionAsync(SynchronizerArgumentAction.AuthorizedConversionLE, metadata, server.Endpoint, "tok", file);

                Assert.True(result.IsSuccess, result.Message);
                Assert.Equal(77, result.Data.Info.IdDokument);
                // A conversion upload given no revision asks for mode=new with orgRev=null, which
                // files the document under case 15 and parent 3.
                Assert.Contains("mode=new&orgRev=null&idPripad=15&idVPripadDokumentParentSeq=3", query);

                // With the Download action and revision 2, the same metadata is expected to be
                // ignored: the query holds mode=rev, orgRev=2 and idPripad=null.
                await DocumentUploader.UploadDocumentByActionAsync(SynchronizerArgumentAction.Download, metadata, server.Endpoint, "tok", file, 2);
                Assert.Contains("mode=rev&orgRev=2&idPripad=null", query);
            }
        }

        [Fact]
        public async Task ConversionLogReturnsTheServersNumberOrItsError()
        {
            // The handler reads status on every request, so setting it to 500 before the second
            // call makes only that reply fail.
            int status = 200;
            string body = null;
            using (var server = new TestServer((request, response) =>
            {
                body = TestServer.ReadBody(request);
                TestServer.Reply(response, status, status == 200 ? "123" : "Log refused");
            }))
            {
                // A 200 reply with the body 123 is expected to come back as the int 123 in Data.
                var logged = await LogClient.LogAuthorizedConversionAsync(server.Endpoint, "tok", "Legal2ElectronicNamed", "success", "user", "input", new DateTime(2026, 1, 2), "N-1");

                Assert.True(logged.IsSuccess, logged.Message);
                Assert.Equal(123, logged.Data);
                Assert.Contains("\"ConversionNumber\":\"N-1\"", body);
                Assert.Contains("\"PCName\":\"" + Environment.MachineName + "\"", body);

                status = 500;
                // On a 500 reply the test expects Data to be -1 and the reply body "Log refused"
                // to be the message.
                var failed = await LogClient.LogAuthorizedConversionAsync(server.Endpoint, "tok", "Legal2ElectronicNamed", "fail", "user", "input", null, null, "refused");

                Assert.False(failed.IsSuccess);
                Assert.Equal(-1, failed.Data);
                Assert.Equal("Log refused", failed.Message);
            }
        }
    }
}
