using System;
using System.Net;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using JalviLor.DownloadUpload;
using JalviLor.Models.EMap;
using JalviLor.Models.WorkStatement.Results;
using JalviLor.Utils;
using Xunit;

namespace JalviLor.Tests
{
    public class WorkStatementTests
    {
        [Fact]
        public void TypedTimeIsReadAsHours()
        {
            foreach (string text in new[] { "1h 30m", "90m", "1:30", "1,5" })
            {
                Assert.Equal((true, 1.5), HumanTimeHelper.TransformFromText(text));
            }
            Assert.False(HumanTimeHelper.TransformFromText("abc").Item1);
            Assert.Equal((true, 0d), HumanTimeHelper.TransformFromText(""));
            Assert.Equal("1h 30m", HumanTimeHelper.TransformToText(1.5));
            Assert.Equal("30h 0m", HumanTimeHelper.TransformToText(30));
        }

        [Fact]
        public async Task ServerRepliesBecomeResults()
        {
            var client = new WorkStatementClient("http://127.0.0.1:1/");
            Task<Models.ResultMessage<EMapResult<WorkStatementSearchResult>>> Process(HttpStatusCode status, string body) =>
                client.ProcesResultAsync<EMapResult<WorkStatementSearchResult>>(new HttpResponseMessage(status) { Content = new StringContent(body) });

            var found = await Process(HttpStatusCode.OK, "{\"values\":[{\"IdPripad\":5,\"CisloPripadu\":\"C-5\",\"AKVec\":\"Nájem\"}]}");
            Assert.True(found.IsSuccess);
            Assert.Equal(5, found.Data.Values[0].IdPripad);
            Assert.Equal("Nájem", found.Data.Values[0].AKVec);

            Assert.False((await Process(HttpStatusCode.OK, "")).IsSuccess);
            Assert.Equal("Forbidden", (await Process(HttpStatusCode.Forbidden, "{\"message\":\"no\"}")).Message);
            Assert.Equal("Case is closed", (await Process(HttpStatusCode.BadRequest, "{\"message\":\"Case is closed\"}")).Message);
            Assert.Equal("Bad input", (await Process(HttpStatusCode.BadRequest, "{\"$body\":\"Bad input\"}")).Message);
            Assert.Equal("Gateway down", (await Process(HttpStatusCode.BadGateway, "Gateway down")).Message);
        }

        [Fact]
        public void StopwatchAddsItsOffset()
        {
            var stopwatch = new EvStopwatch(TimeSpan.FromHours(1));
            stopwatch.Start();
            Thread.Sleep(50);
            stopwatch.Stop();

            Assert.InRange(stopwatch.Elapsed, TimeSpan.FromHours(1).Add(TimeSpan.FromMilliseconds(40)), TimeSpan.FromHours(1).Add(TimeSpan.FromSeconds(5)));
            Assert.InRange(stopwatch.ElapsedMilliseconds, 3600040L, 3605000L);
        }
    }
}
