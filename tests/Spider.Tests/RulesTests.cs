/*
 * Checks, one rule per test, the HotelInterfaceTools helpers that Program's pushes and requests
 * rely on: merging dates into runs, turning rows into data-log lines, selecting CSV rows per kind,
 * splitting a file into chunks, folding repeated log lines and reading folders from CONFIG.FPW.
 * Each test that works with files writes its own input into a fresh Pms folder, so the outcome
 * does not depend on the example data.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Xunit;

namespace Spider.Tests
{
    /// <summary>The rules of HotelInterfaceTools that the pushes and requests rest on.</summary>
    public class RulesTests
    {
        [Fact]
        public void UpdateAvailabData_MergesRunsOfDates_BreaksOnGapOrChangedValue_AndCrossesMonthAndYearEnds()
        {
            DataTable dt = new DataTable("Room");
            foreach (string column in new[] { "datum", "typ", "typcode", "anzahl", "zaehltyp" })
                dt.Columns.Add(column);
            // Four days with equal values across the April-May boundary form one run; 05-02 starts
            // a new run because anzahl changes from 5 to 4.
            dt.Rows.Add("2026-04-28", "ROOM", "16167", "5", "2");
            dt.Rows.Add("2026-04-29", "ROOM", "16167", "5", "2");
            dt.Rows.Add("2026-04-30", "ROOM", "16167", "5", "2");
            dt.Rows.Add("2026-05-01", "ROOM", "16167", "5", "2");
            dt.Rows.Add("2026-05-02", "ROOM", "16167", "4", "2");
            // 05-03 is missing, so 05-04 stands alone even though its values are equal.
            dt.Rows.Add("2026-05-04", "ROOM", "16167", "4", "2");
            // 31 December and 1 January are consecutive days, so they merge across the year end.
            dt.Rows.Add("2026-12-31", "ROOM", "16167", "4", "2");
            dt.Rows.Add("2027-01-01", "ROOM", "16167", "4", "2");
            // 2027 is not a leap year, so 28 February and 1 March are consecutive and merge; in
            // 2028 the 29th lies between them, so the last two rows stay separate.
            dt.Rows.Add("2027-02-28", "ROOM", "16167", "4", "2");
            dt.Rows.Add("2027-03-01", "ROOM", "16167", "4", "2");
            dt.Rows.Add("2028-02-28", "ROOM", "16167", "4", "2");
            dt.Rows.Add("2028-03-01", "ROOM", "16167", "4", "2");

            DataTable merged = HotelInterfaceTools.UpdateAvailabData(dt, "typcode", "anzahl", "zaehltyp");

            Assert.Equal(new[] { "2026-04-28..2026-05-01", "2026-05-02..2026-05-02", "2026-05-04..2026-05-04",
                                 "2026-12-31..2027-01-01", "2027-02-28..2027-03-01", "2028-02-28..2028-02-28", "2028-03-01..2028-03-01" },
                         merged.Rows.Cast<DataRow>().Select(r => r["von"] + ".." + r["bis"]).ToArray());
            // The day column is replaced by von and bis.
            Assert.False(merged.Columns.Contains("datum"));
        }

        [Fact]
        public void XmlToCSV_WritesOneLinePerRowStartingWithTheTime()
        {
            string xml = "<Rooms><Room><typ>ROOM</typ><typcode>16167</typcode><von>2026-12-01</von><bis>2026-12-02</bis></Room>"
                       + "<Room><typ>ROOM</typ><typcode>16168</typcode><von>2026-12-04</von><bis>2026-12-04</bis></Room></Rooms>";

            // Splitting on the platform newline yields exactly two lines with no empty third one,
            // so the lines are joined without a trailing newline.
            string[] lines = HotelInterfaceTools.XmlToCSV(xml).Split(new[] { Environment.NewLine }, StringSplitOptions.None);

            Assert.Equal(2, lines.Length);
            Assert.EndsWith(",ROOM,16167,2026-12-01,2026-12-02", lines[0]);
            Assert.EndsWith(",ROOM,16168,2026-12-04,2026-12-04", lines[1]);
            // The first field is a timestamp, placed ahead of the element's values in document
            // order.
            Assert.True(DateTime.TryParse(lines[0].Split(',')[0], out DateTime time));
        }

        [Fact]
        public void SelectWhere_KeepsHeaderAndRowsWhoseFlagCountedFromTheEndIsTrue()
        {
            using (Pms pms = new Pms())
            {
                // A header and one row for each kind, followed by a row with every flag false; T,
                // .T. and WAHR each count as set, so every kind keeps only its own row.
                File.WriteAllText(pms.Ifc + "avail_S.csv", "typ,room_u,price_u,restrict_u\nroom,T,F,F\nrate,F,.T.,F\nrest,F,F,WAHR\nnone,F,F,F");

                foreach (var selection in new[] { new[] { "Room", "room" }, new[] { "Rate", "rate" }, new[] { "Restriction", "rest" } })
                {
                    HotelInterfaceTools.selectWhere(selection[0]);
                    string[] kept = File.ReadAllLines(pms.Ifc + "xml/avail_S_checked.csv");
                    // Exactly the header and one row, so each call rewrites avail_S_checked.csv
                    // rather than appending to it.
                    Assert.Equal(new[] { "typ,room_u,price_u,restrict_u", kept[1] }, kept);
                    Assert.StartsWith(selection[1] + ",", kept[1]);
                }
            }
        }

        [Fact]
        public void SplittXml_SevenElementsInChunksOfThree_GivesThreeThreeAndOne()
        {
            using (Pms pms = new Pms())
            {
                string file = pms.Ifc + "xml/LorvaZa_Data_Room.xml";
                new XElement("Rooms", Enumerable.Range(1, 7).Select(i => new XElement("Room", i))).Save(file);

                // Seven elements in chunks of three give _1 and _2 with three each and _3 with the
                // last one; no _4 is written, so a numbered loop that stops at the first missing
                // file finds three, and each chunk keeps the set name as its root.
                HotelInterfaceTools.SplittXml(file, 3, "Rooms");

                Assert.Equal(new[] { "1 2 3", "4 5 6", "7" },
                             Enumerable.Range(1, 3).Select(n => string.Join(" ", XElement.Load(file + "_" + n + ".xml").Elements("Room").Select(e => e.Value))).ToArray());
                Assert.Equal("Rooms", XElement.Load(file + "_3.xml").Name.LocalName);
                Assert.False(File.Exists(file + "_4.xml"));
            }
        }

        [Fact]
        public void IsLogStatus_ReadsTheLineBeforeTheLast_AndRSuccessNoResDelLastLogFoldsTwoEqualLines()
        {
            using (Pms pms = new Pms())
            {
                string log = pms.Ifc + "spider.Log";
                File.WriteAllLines(log, new[] { "01.12.2026 08:00:00, Success, Zimmer abgerufen", "01.12.2026 09:00:00, Success, keine neuen Reservierungen" });
                // Two lines: the last one matches, but the line before it (08:00, Zimmer
                // abgerufen) does not, so the result is false.
                Assert.False(HotelInterfaceTools.isLogStatus("Success", 1, "keine neuen Reservierungen", 2, log));

                File.AppendAllText(log, "01.12.2026 10:00:00, Success, keine neuen Reservierungen" + Environment.NewLine);
                // Now the line before the last is the 09:00 one, so the result is true.
                Assert.True(HotelInterfaceTools.isLogStatus("Success", 1, "keine neuen Reservierungen", 2, log));

                // Folds the two equal lines into one, leaving the first line untouched; the 10:00
                // stamp is gone.
                HotelInterfaceTools.RSuccessNoResDelLastLog("Success", "keine neuen Reservierungen", log, 2);
                string[] lines = pms.Log;
                Assert.Equal(2, lines.Length);
                Assert.Equal("01.12.2026 08:00:00, Success, Zimmer abgerufen", lines[0]);
                Assert.EndsWith(", Success, keine neuen Reservierungen", lines[1]);
                Assert.DoesNotContain("10:00:00", lines[1]);
            }
        }

        [Fact]
        public void GetPath_TakesTheLastDefaultLine()
        {
            using (Pms pms = new Pms())
            {
                // Two Default lines, of which the last one, D:\LorvaZa, wins: LOG gives its
                // ifc\internet\spider\ folder, dbf gives its dbf\ folder, and an unknown key such
                // as XML gives null; the separators are backslashes.
                File.WriteAllText(pms.Root + "/CONFIG.FPW", "Default=C:\\Alt\r\nRESOURCE=OFF\r\nDefault=D:\\LorvaZa\r\n");

                Assert.Equal("D:\\LorvaZa\\ifc\\internet\\spider\\", HotelInterfaceTools.getPath(pms.Root + "/", "LOG"));
                Assert.Equal("D:\\LorvaZa\\dbf\\", HotelInterfaceTools.getPath(pms.Root + "/", "dbf"));
                Assert.Null(HotelInterfaceTools.getPath(pms.Root + "/", "XML"));
            }
        }
    }
}
