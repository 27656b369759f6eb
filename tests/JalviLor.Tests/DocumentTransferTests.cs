/*
 * Tests downloading and uploading a linked document against a local TestServer. The cache root,
 * Settings.Default.TempFolderPath, points at a fresh random temp folder for each test. A download
 * first fetches the document info, then the content. The file is expected under
 * TempFolderPath/JalviLor/host(port)/IdDokument/name. Uploads send the file with the revision it
 * was based on. The tests check the query and body of an upload and how HTTP failures map to
 * UploadErrorResults values and messages. Two of the tests also make two requests in a row on one
 * RestClient.
 */
using System.IO;
using System.Threading.Tasks;
using JalviLor.DownloadUpload;
using JalviLor.Properties;
using Xunit;

namespace JalviLor.Tests
{
    public class DocumentTransferTests
    {
        public DocumentTransferTests()
        {
            // xUnit builds a new instance for each test, so every test starts with its own empty
            // cache folder.
            Settings.Default.TempFolderPath = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())).FullName;
        }

        [Fact]
        public async Task LinkedDocumentIsDownloadedIntoTheCache()
        {
            // The handler reads fileName when a request arrives, so changing it later changes the
            // Content-Disposition header of the next download.
            string fileName = "Smlouva.docx";
            using (var server = new TestServer((request, response) =>
            {
                // Both routes require token=tok and every other request gets 404, so a wrong path
                // or a missing token shows up as a failed result.
                if (request.Url.AbsolutePath == "/api/doc-opener/info" && request.QueryString["token"] == "tok")
                {
                    TestServer.Reply(response, 200, "{\"IdDokument\":42,\"FileName\":\"Smlouva\",\"Ext\":\"docx\",\"RevizeAktualni\":3,\"SysRowId\":\"r1\",\"RdOnly\":true}");
                }
                else if (request.Url.AbsolutePath == "/api/doc-opener/download" && request.QueryString["token"] == "tok")
                {
                    // A non-null fileName is sent in the UTF-8 filename* form. A null fileName
                    // sends only the plain quoted filename parameter.
                    response.AddHeader("Content-Disposition", fileName == null ? "attachment; filename=\"Smlouva.docx\"" : $"attachment; filename*=UTF-8''{fileName}");
                    TestServer.Reply(response, 200, "document bytes");
                }
                else
                {
                    TestServer.Reply(response, 404, "");
                }
            }))
            {
                var info = await DocumentDownloader.DocumentInfo(server.Endpoint, "tok");
                Assert.True(info.IsSuccess, info.Message);
                Assert.Equal(42, info.Data.IdDokument);
                Assert.Equal(3, info.Data.RevizeAktualni);
                Assert.True(info.Data.RdOnly);

                var download = await DocumentDownloader.DownloadDocument(server.Endpoint, info.Data.IdDokument, "tok");
                Assert.True(download.IsSuccess, download.Message);
                string expected = Path.Combine(Settings.Default.TempFolderPath, "JalviLor", $"127.0.0.1({server.Port})", "42", "Smlouva.docx");
                Assert.Equal(expected, download.Data);
                Assert.Equal("document bytes", File.ReadAllText(expected));

                // A name that resolves outside the document's folder is never written.
                fileName = "..";
                // ".." combined with the id folder would point at that folder's parent, so this
                // download must fail.
                download = await DocumentDownloader.DownloadDocument(server.Endpoint, 42, "tok");
                Assert.False(download.IsSuccess);
                Assert.Contains("Invalid file name", download.Message);

                // A server that sends only the plain filename parameter.
                fileName = null;
                download = await DocumentDownloader.DownloadDocument(server.Endpoint, 42, "tok");
                Assert.True(download.IsSuccess, download.Message);
                // The plain filename parameter is expected to give the same cache path as the
                // filename* form.
                Assert.Equal(expected, download.Data);

                // The same client downloads after an earlier request.
                var client = new RestClient(server.Endpoint);
                // Both calls on one RestClient must succeed, so the client must still work for a
                // second request after the first one.
                Assert.True((await client.DocumentInfoAsync("tok")).IsSuccessStatusCode);
                Assert.True((await client.DownloadDocumentAsync("tok")).IsSuccessStatusCode);
            }
        }

        [Fact]
        public async Task DocumentInfoGivesUpAfterThreeAttemptsWithTheLastError()
        {
            int attempts = 0;
            // Every reply is 500 and carries the attempt number, so the message shows which
            // attempt was reported.
            using (var server = new TestServer((request, response) => TestServer.Reply(response, 500, "failure " + ++attempts)))
            {
                var info = await DocumentDownloader.DocumentInfo(server.Endpoint, "tok");

                Assert.False(info.IsSuccess);
                // Exactly three attempts are expected, with the body of the last reply as the
                // message.
                Assert.Equal("failure 3", info.Message);
                Assert.Equal(3, attempts);
            }
        }

        [Fact]
        public async Task SavedDocumentIsUploadedAsARevision()
        {
            string query = null, body = null;
            using (var server = new TestServer((request, response) =>
            {
                query = request.Url.Query;
                body = TestServer.ReadBody(request);
                // The reply carries revision 5 and SysRowId r2, which the upload result is
                // expected to expose in Info.
                TestServer.Reply(response, 200, "{\"IdDokument\":42,\"FileName\":\"a\",\"Ext\":\"txt\",\"RevizeAktualni\":5,\"SysRowId\":\"r2\"}");
            }))
            {
                string file = Path.Combine(Settings.Default.TempFolderPath, "a.txt");
                File.WriteAllText(file, "edited content");

                var result = await DocumentUploader.UploadDocumentAsync(server.Endpoint, "tok", file, 4);

                Assert.True(result.IsSuccess, result.Message);
                Assert.Equal(5, result.Data.Info.RevizeAktualni);
                Assert.Equal("r2", result.Data.Info.SysRowId);
                // An upload based on revision 4 sends token, mode=rev and orgRev=4 in the query
                // and the file's text in the body.
                Assert.Contains("token=tok&mode=rev&orgRev=4&", query);
                Assert.Contains("edited content", body);

                // The same client uploads after an earlier request.
                var client = new RestClient(server.Endpoint);
                Assert.True((await client.DocumentInfoAsync("tok")).IsSuccessStatusCode);
                Assert.True((await client.UploadDocumentAsync(file, "tok", 4)).IsSuccessStatusCode);
            }
        }

        [Fact]
        public async Task UploadFailuresMapToTheirResults()
        {
            int status = 0;
            string reply = null;
            // The handler reads status and reply on every request, so each pass of the loop sets
            // what the server sends back.
            using (var server = new TestServer((request, response) => TestServer.Reply(response, status, reply)))
            {
                string file = Path.Combine(Settings.Default.TempFolderPath, "a.txt");
                File.WriteAllText(file, "content");

                // 409, 403 and 404 map by status alone. A 400 whose message says Document not
                // found maps to NotFound. A 500 maps to Other whether its body is JSON or plain
                // text.
                foreach (var (code, text, expected) in new[]
                {
                    (409, "", UploadErrorResults.Conflict),
                    (403, "", UploadErrorResults.Forbidden),
                    (404, "", UploadErrorResults.NotFound),
                    (400, "{\"message\":\"Document not found (42)\"}", UploadErrorResults.NotFound),
                    (500, "{\"message\":\"Disk is full\"}", UploadErrorResults.Other),
                    (500, "Plain failure", UploadErrorResults.Other),
                })
                {
                    status = code;
                    reply = text;

                    var result = await DocumentUploader.UploadDocumentAsync(server.Endpoint, "tok", file, 1);

                    Assert.False(result.IsSuccess);
                    Assert.Equal(expected, result.Data.ErrorResult);
                }

                // After the loop the server still answers 500 with "Plain failure". A plain body
                // becomes the message as it is, while a JSON body gives its message field.
                Assert.Equal("Plain failure", (await DocumentUploader.UploadDocumentAsync(server.Endpoint, "tok", file, 1)).Message);
                reply = "{\"message\":\"Disk is full\"}";
                Assert.Equal("Disk is full", (await DocumentUploader.UploadDocumentAsync(server.Endpoint, "tok", file, 1)).Message);
            }
        }
    }
}
