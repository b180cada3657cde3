using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Xunit;

namespace Spider.Tests
{
    /// <summary>Each job through Program's run against the Hotel-Spider stand-in, on the example's avail_S.csv.</summary>
    public class JobsTests
    {
        /// <summary>
        /// Console output is redirected only for the call, so the returned text is what Run
        /// printed, which for a request includes the channel's answer; the finally restores the old
        /// writer even when Run throws, so later tests still write to the real console.
        /// </summary>
        static string Run(params string[] args)
        {
            TextWriter stdout = Console.Out;
            StringWriter captured = new StringWriter();
            Console.SetOut(captured);
            try
            {
                Program.Run(args);
            }
            finally
            {
                Console.SetOut(stdout);
            }
            return captured.ToString();
        }

        [Theory]
        [InlineData("room_U.dat", "Rooms", "Zimmer-Daten übertragen",
                    "Start=\"2026-11-29\" End=\"2026-12-01\" InvTypeCode=\"16167\"", "Count=\"5\"", "ROOM,16167,5,2,Allocated,2026-11-29,2026-12-01")]
        [InlineData("price_U.dat", "Rates", "Preis-Daten übertragen",
                    "InvTypeCode=\"16167\" InvCode=\"DZ\" Start=\"2026-11-29\" End=\"2026-12-01\"", "AmountAfterTax=\"120.00\"", "ROOM,DZ,16167,BAR,7,Open,2,10,120.00,2,EUR,2026-11-29,2026-12-01")]
        [InlineData("restrict_U.dat", "Restrictions", "Einschränkungs-Daten übertragen",
                    "Start=\"2026-11-29\" End=\"2026-12-02\" InvTypeCode=\"16167\"", "Time=\"2\"", "ROOM,16167,BAR,SetMinLOS,2,Master,Open,2026-11-29,2026-12-02")]
        public void Push_SendsTheMergedRowsAndLogsThem(string flag, string set, string message, string control, string value, string row)
        {
            using (Pms pms = new Pms(flag))
            {
                pms.StartChannel();

                // No arguments, so Run only pushes the kind whose flag file was created and sends
                // no request.
                Run();

                string received = pms.StopChannel();
                Assert.Contains(control, received);
                Assert.Contains(value, received);
                Assert.DoesNotContain("2026-12-03", received);
                // Single, because the merged rows fit in one chunk of 50, so exactly one message
                // is sent and logged.
                Assert.EndsWith(", Success, " + message, pms.Log.Single());
                // The path uses the year and the month without a leading zero, so a run in May
                // reads Rooms_2026-5.csv and one in December Rooms_2026-12.csv.
                string[] dataLog = File.ReadAllLines(pms.Ifc + "log/" + set + "_" + DateTime.Now.Year + "/" + set + "_" + DateTime.Now.Year + "-" + DateTime.Now.Month + ".csv");
                Assert.StartsWith("Timestamp,Typ,", dataLog[0]);
                Assert.EndsWith("," + row, dataLog[1]);
                // Five non-empty lines: the header and four merged rows.
                Assert.Equal(5, dataLog.Count(l => l != ""));
            }
        }

        [Theory]
        [InlineData("room_U.dat", "Rooms", "Zimmer abgerufen", "<GuestRoom Code=\"16167\" />", "<GuestRoom Code=\"16168\" />")]
        [InlineData("price_U.dat", "RatePlans", "Ratenpläne abgerufen", "<RatePlans HotelCode=\"2582\">", "AmountAfterTax=\"135.00\"")]
        [InlineData("room_U.dat", "Inventories 2026-12-01 2026-12-31", "Verfügbarkeiten abgerufen", "InvTypeCode=\"16167\"", "Start=\"2026-12-04\" End=\"2026-12-04\" InvTypeCode=\"16168\"")]
        [InlineData("room_U.dat", "Inventories 2026-12-01 2026-12-31", "Verfügbarkeiten abgerufen", "<Inventories HotelCode=\"4711\">", "InvTypeCode=\"16167\"", "4711")]
        public void Request_PrintsTheChannelsAnswerForWhatWasPushed(string flag, string request, string message, string first, string second, string hotelCode = "2582")
        {
            using (Pms pms = new Pms(flag))
            {
                HotSpiderSettings.hotelCode = hotelCode;
                pms.StartChannel();

                // Run pushes the flagged kind first and sends the request afterwards, so the read
                // is answered from what was just pushed; with the range 2026-12-01 to 2026-12-31,
                // an entry from 2026-11-29 to 2026-12-01 still matches because its end equals the
                // range's start.
                string answer = Run(request.Split(' '));

                Assert.Contains("<Success />", answer);
                Assert.Contains(first, answer);
                Assert.Contains(second, answer);
                // Last, because the push logged its own line before the request's line.
                Assert.EndsWith(", Success, " + message, pms.Log.Last());
            }
        }

        [Fact]
        public void Reservation_HandsOverEachOnce_AndRepeatedNoNewReservationsStayOneLine()
        {
            using (Pms pms = new Pms())
            {
                pms.StartChannel();

                string first = Run("Reservation");
                Assert.Contains("HS-2582-0001", first);
                Assert.Contains("HS-2582-0002", first);
                Assert.EndsWith(", Success, Reservierungen abgerufen", pms.Log.Last());

                // Each reservation is handed over only once, so the second answer has none and Run
                // logs keine neuen Reservierungen; the line before it is the first call's, so
                // nothing is folded yet.
                Assert.DoesNotContain("HotelReservation", Run("Reservation"));
                // Third call: the line before the new one is again keine neuen Reservierungen, so
                // the two fold into one and the log stays at two lines.
                Run("Reservation");
                string[] log = pms.Log;
                Assert.Equal(2, log.Length);
                Assert.EndsWith(", Success, keine neuen Reservierungen", log[1]);
            }
        }

        [Fact]
        public void WrongPassword_LogsTheChannelsError()
        {
            using (Pms pms = new Pms())
            {
                pms.StartChannel();
                HotSpiderSettings.messagePassword = "falsch";

                Run("Rooms");

                // No flag files, so the Rooms request is the only message, and the channel's error
                // text is the only log line.
                Assert.EndsWith(", Error, Invalid RequestorID or MessagePassword", pms.Log.Single());
            }
        }

        [Fact]
        public void Window_RunsWithAnUnknownHost_SendsNothing_ClearsTheWorkingFilesAndEnds()
        {
            using (Pms pms = new Pms("room_U.dat", "price_U.dat", "restrict_U.dat", "inUse.dat"))
            {
                // A leftover working file, so the test can check that the cleanup removes it.
                File.WriteAllText(pms.Ifc + "xml/LorvaZa_Data_Room.xml", "<Rooms />");
                string bin = pms.Root + "/bin/";
                Directory.CreateDirectory(bin);
                File.Copy(typeof(Program).Assembly.Location, bin + "Spider.exe");
                // Points the shipped config's paths at this folder and the channel at a host under
                // the reserved .invalid domain, which does not resolve, so the run stops before
                // any push or request.
                File.WriteAllText(bin + "spider.config", File.ReadAllText(Path.Combine(Pms.Bin, "spider.config"))
                    .Replace("/tmp/lorvaza", pms.Root).Replace("uri=http://127.0.0.1:8080/", "uri=http://spider.invalid/"));

                // Started as a separate process because the window's Load ends with
                // CloseApplication, from which the test expects exit code 1.
                Process spider = Process.Start(new ProcessStartInfo("mono", "\"" + bin + "Spider.exe\" Rooms") { UseShellExecute = false });
                Assert.True(spider.WaitForExit(120000));

                Assert.Equal(1, spider.ExitCode);
                Assert.Contains(", Error, ", pms.Log.Single());
                // No log folder, because nothing was pushed; afterwards only spider.Log remains in
                // the interface folder: the flag files, inUse.dat and avail_S.csv are gone and xml
                // is empty.
                Assert.False(Directory.Exists(pms.Ifc + "log"));
                Assert.Equal(new[] { "spider.Log" }, Directory.GetFiles(pms.Ifc).Select(Path.GetFileName).ToArray());
                Assert.Empty(Directory.GetFiles(pms.Ifc + "xml"));
            }
        }
    }
}
