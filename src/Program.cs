using System;
using System.IO;
using System.Windows.Forms;

namespace Spider
{
    /// <summary>
    /// Opens the main window. On its Load the settings are read from spider.config beside
    /// Spider.exe, one run is done and CloseApplication clears the working files and ends.
    /// </summary>
    static class Program
    {
        // Elements per message: SplittXml cuts the merged data into chunks of this size.
        const byte ChunkSize = 50;

        [STAThread]
        static void Main(string[] args)
        {
            Form1 form = new Form1();
            form.Load += (sender, e) =>
            {
                HotSpiderSettings.Read(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "spider.config"));
                Run(args);
                HotelInterfaceTools.CloseApplication();
            };
            Application.Run(form);
        }

        /// <summary>
        /// Pushes each kind whose flag file the PMS left in ifcPath, then sends the request that
        /// args[0] names. Nothing is sent when the channel's host does not resolve.
        /// </summary>
        public static void Run(string[] args)
        {
            string ifcPath = HotSpiderSettings.ifcPath;
            string host = new Uri(HotSpiderSettings.uri).Host;
            if (!HotelInterfaceTools.DnsTestSuc(host))
            {
                HotelInterfaceTools.WriteLog("Error, Keine Verbindung zum Hotel-Spider Server " + host);
                return;
            }
            // The PMS may write "A";"B".
            if (File.Exists(ifcPath + "avail_S.csv"))
                File.WriteAllText(ifcPath + "avail_S.csv", HotelInterfaceTools.txtToCsvFormat(File.ReadAllText(ifcPath + "avail_S.csv")));

            if (File.Exists(ifcPath + "room_U.dat"))
                Push("Room", "Rooms", "typcode", "anzahl", "zaehltyp", "room_u", "typ, typcode, anzahl, zaehltyp, verteilungstyp",
                     SpiderRQ.HotelInvCountNotifRQString, "Zimmer-Daten übertragen");
            if (File.Exists(ifcPath + "price_U.dat"))
                Push("Rate", "Rates", "typcode", "preiscode", "preis", "price_u", "typ, invcode, typcode, preiscode, preisschicht, status, gaeste, alterscode, preis, dezimalstellen, waehrung",
                     SpiderRQ.HotelRatePlanNotifRQString, "Preis-Daten übertragen");
            if (File.Exists(ifcPath + "restrict_U.dat"))
                Push("Restriction", "Restrictions", "typcode", "restriction", "status", "restrict_u", "typ, typcode, preiscode, lengthofstay, days, restriction, status",
                     SpiderRQ.HotelBookingRuleNotifRQString, "Einschränkungs-Daten übertragen");

            if (args.Length > 0)
                Request(args);
        }

        /// <summary>
        /// Reads the flagged rows from avail_S.csv, or from the table through OleDb when there is no
        /// CSV, logs them, and sends them in chunks with the element's message builder.
        /// </summary>
        static void Push(string element, string set, string chooseA, string chooseB, string chooseC, string flagColumn, string columns, Func<string, string> builder, string msg)
        {
            string ifcPath = HotSpiderSettings.ifcPath;
            string xml;
            if (File.Exists(ifcPath + "avail_S.csv"))
            {
                HotelInterfaceTools.selectWhere(element);
                xml = HotelInterfaceTools.ReadCsvAsXML(element, chooseA, chooseB, chooseC);
            }
            else
            {
                xml = HotelInterfaceTools.ReadOleDbAsXML("SELECT datum, " + columns + " FROM avail_S WHERE " + flagColumn, element, chooseA, chooseB, chooseC);
            }
            // Empty after a failed read or transform: CloseApplication has already run.
            if (xml == "")
                return;
            HotelInterfaceTools.WriteDataLog(HotelInterfaceTools.XmlToCSV(xml), set);
            string file = ifcPath + "xml\\LorvaZa_Data_" + element + ".xml";
            File.WriteAllText(file, xml);
            HotelInterfaceTools.SplittXml(file, ChunkSize, set);
            HotelInterfaceTools.TranformInv(ifcPath, element);
            for (int i = 1; File.Exists(ifcPath + "xml\\Spider_" + element + ".xml_" + i + ".xml"); i++)
            {
                HotelInterfaceTools.WriteLog(HotelInterfaceTools.SendRQandGetRS(builder(ifcPath + "xml\\Spider_" + element + ".xml_" + i + ".xml"), HotSpiderSettings.uri), msg);
            }
        }

        /// <summary>
        /// Sends the request args[0] names, prints the channel's answer and logs its status. A
        /// repeated "keine neuen Reservierungen" stays one line with the fresh time.
        /// </summary>
        static void Request(string[] args)
        {
            string rq;
            string msg;
            switch (args[0])
            {
                case "Reservation": rq = SpiderRQ.Reservation(); msg = "Reservierungen abgerufen"; break;
                case "Rooms": rq = SpiderRQ.Rooms(); msg = "Zimmer abgerufen"; break;
                case "RatePlans": rq = SpiderRQ.RatePlans(); msg = "Ratenpläne abgerufen"; break;
                case "Inventories": rq = SpiderRQ.RetrievingInventoriesString(args[1], args[2]); msg = "Verfügbarkeiten abgerufen"; break;
                default:
                    HotelInterfaceTools.WriteLog("Error, Unbekannte Anfrage " + args[0]);
                    return;
            }
            string rs = HotelInterfaceTools.SendRQandGetRS(rq, HotSpiderSettings.uri);
            Console.WriteLine(rs);
            if (args[0] == "Reservation" && HotelInterfaceTools.RSSuccess(rs) == "Success" && !rs.Contains("HotelReservation"))
            {
                string logFile = HotelInterfaceTools.getPath(HotSpiderSettings.localPath, "LOG") + "spider.Log";
                msg = "keine neuen Reservierungen";
                HotelInterfaceTools.WriteLog(rs, msg);
                if (File.ReadAllLines(logFile).Length >= 2 && HotelInterfaceTools.isLogStatus("Success", 1, msg, 2, logFile))
                    HotelInterfaceTools.RSuccessNoResDelLastLog("Success", msg, logFile, 2);
            }
            else
            {
                HotelInterfaceTools.WriteLog(rs, msg);
            }
        }
    }
}
