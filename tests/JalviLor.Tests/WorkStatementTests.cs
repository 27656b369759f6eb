/*
 * Tests the work statement helpers without a live server. HumanTimeHelper parses and formats
 * hours. WorkStatementClient.ProcesResultAsync turns HTTP replies into ResultMessage. The tests
 * also cover the XML names of the Pripady and Udalosti models and the offset EvStopwatch adds.
 * ProcesResultAsync gets responses built in the test, so no request is sent.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using System.Xml.Serialization;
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
            // These are four notations of one and a half hours: hours and minutes, minutes only,
            // h:mm, and a decimal with a comma. Each should parse to (true, 1.5).
            foreach (string text in new[] { "1h 30m", "90m", "1:30", "1,5" })
            {
                Assert.Equal((true, 1.5), HumanTimeHelper.TransformFromText(text));
            }
            Assert.False(HumanTimeHelper.TransformFromText("abc").Item1);
            // Empty text is expected to count as a valid zero, while "abc" gives false.
            Assert.Equal((true, 0d), HumanTimeHelper.TransformFromText(""));
            Assert.Equal("1h 30m", HumanTimeHelper.TransformToText(1.5));
            // Whole hours still print their minutes, and hours above 24 stay as hours: 30 gives
            // "30h 0m".
            Assert.Equal("30h 0m", HumanTimeHelper.TransformToText(30));
        }

        [Fact]
        public async Task ServerRepliesBecomeResults()
        {
            // Nothing listens on port 1, but the client is only used to process responses built
            // here.
            var client = new WorkStatementClient("http://127.0.0.1:1/");
            Task<Models.ResultMessage<EMapResult<WorkStatementSearchResult>>> Process(HttpStatusCode status, string body) =>
                client.ProcesResultAsync<EMapResult<WorkStatementSearchResult>>(new HttpResponseMessage(status) { Content = new StringContent(body) });

            var found = await Process(HttpStatusCode.OK, "{\"values\":[{\"IdPripad\":5,\"CisloPripadu\":\"C-5\",\"AKVec\":\"Nájem\"}]}");
            Assert.True(found.IsSuccess);
            Assert.Equal(5, found.Data.Values[0].IdPripad);
            Assert.Equal("Nájem", found.Data.Values[0].AKVec);

            // An OK reply with an empty body is expected to fail.
            Assert.False((await Process(HttpStatusCode.OK, "")).IsSuccess);
            // A Forbidden reply gives the fixed text Forbidden and ignores the body's message. A
            // 400 gives the body's message field or its $body field. Another status, here 502,
            // gives the raw body.
            Assert.Equal("Forbidden", (await Process(HttpStatusCode.Forbidden, "{\"message\":\"no\"}")).Message);
            Assert.Equal("Case is closed", (await Process(HttpStatusCode.BadRequest, "{\"message\":\"Case is closed\"}")).Message);
            Assert.Equal("Bad input", (await Process(HttpStatusCode.BadRequest, "{\"$body\":\"Bad input\"}")).Message);
            Assert.Equal("Gateway down", (await Process(HttpStatusCode.BadGateway, "Gateway down")).Message);
        }

        [Fact]
        public void CaseAndEventReadTheirXmlNames()
        {
            // IdPripad is read from an XML attribute, and the rest from snake_case or poleGUID2
            // elements. Both GUIDs are written as 32 hex digits.
            var pripad = (Pripady)new XmlSerializer(typeof(Pripady)).Deserialize(new StringReader(
                "<Pripady IdPripad=\"5\"><sys_zadal>7</sys_zadal><sys_zadano>2026-01-02T00:00:00</sys_zadano>"
                + "<sys_rowid>0102030405060708090a0b0c0d0e0f10</sys_rowid><poleGUID2>0102030405060708090a0b0c0d0e0f10</poleGUID2>"
                + "<je_omezeny_pristup>true</je_omezeny_pristup><id_nastaveni_zakaznik>3</id_nastaveni_zakaznik></Pripady>"));
            Guid rowId = new Guid("0102030405060708090a0b0c0d0e0f10");
            Assert.Equal((5, 7, new DateTime(2026, 1, 2), rowId, (Guid?)rowId, true, 3),
                (pripad.IdPripad, pripad.SysZadal, pripad.SysZadano, pripad.SysRowId, pripad.PoleGUID2, pripad.JeOmezenyPristup, pripad.IdNastaveniZakaznik));

            var serializer = new XmlSerializer(typeof(Udalosti));
            var writer = new StringWriter();
            // Writing the object and reading it back checks both directions, so the element and
            // attribute names the serializer writes are the ones it reads.
            serializer.Serialize(writer, new Udalosti { IdUdalost = 8, SysZadal = 2, SysRowId = rowId, PoleBit1 = true, SysSourceIdComp = "a-1", PoleGuid1 = rowId });
            var udalost = (Udalosti)serializer.Deserialize(new StringReader(writer.ToString()));
            Assert.Contains(" IdUdalost=\"8\"", writer.ToString());
            Assert.Contains("<sys_zadal>2</sys_zadal>", writer.ToString());
            Assert.Equal((8, 2, rowId, true, "a-1", (Guid?)rowId), (udalost.IdUdalost, udalost.SysZadal, udalost.SysRowId, udalost.PoleBit1, udalost.SysSourceIdComp, udalost.PoleGuid1));
        }

        [Fact]
        public void StopwatchAddsItsOffset()
        {
            // Elapsed should be the measured running time plus the one hour given to the
            // constructor.
            var stopwatch = new EvStopwatch(TimeSpan.FromHours(1));
            stopwatch.Start();
            Thread.Sleep(50);
            stopwatch.Stop();

            // The lower bound of 40 ms rather than 50 allows for a coarse timer. The 5 s upper
            // bound allows for a slow machine. ElapsedMilliseconds gets the same range: 3600000
            // plus 40 up to 3600000 plus 5000.
            Assert.InRange(stopwatch.Elapsed, TimeSpan.FromHours(1).Add(TimeSpan.FromMilliseconds(40)), TimeSpan.FromHours(1).Add(TimeSpan.FromSeconds(5)));
            Assert.InRange(stopwatch.ElapsedMilliseconds, 3600040L, 3605000L);
        }
    }
}
