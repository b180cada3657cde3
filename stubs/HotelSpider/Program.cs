// Stand-in for the Hotel-Spider channel manager's server, which can't be had here. It takes the OTA
// messages that Spider posts, on 127.0.0.1 only, checks the credentials and the hotel code, keeps
// what the notifications send and answers the reads from that and from a reservations file.
// Start: mono HotelSpider.exe <port> <requestorID> <messagePassword> <hotelCode> <reservations.xml>
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Xml.Linq;

namespace HotelSpider
{
    class Program
    {
        static readonly XNamespace Ota = "http://www.opentravel.org/OTA/2003/05";
        // The elements the notifications sent: Inventory, RatePlan and RuleMessage.
        static readonly List<XElement> kept = new List<XElement>();
        // Reservations already handed over.
        static readonly HashSet<string> delivered = new HashSet<string>();

        static void Main(string[] args)
        {
            HttpListener listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + args[0] + "/");
            listener.Start();
            Console.WriteLine("Hotel-Spider stand-in on http://127.0.0.1:" + args[0] + "/");
            while (true)
            {
                HttpListenerContext context = listener.GetContext();
                string body = new StreamReader(context.Request.InputStream).ReadToEnd();
                XElement rs = Answer(body, args);
                Console.WriteLine(body);
                Console.WriteLine(rs);
                byte[] bytes = Encoding.UTF8.GetBytes(rs.ToString());
                context.Response.ContentType = "text/xml; charset=utf-8";
                context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                context.Response.Close();
            }
        }

        static XElement Answer(string body, string[] args)
        {
            XDocument rq;
            try
            {
                rq = XDocument.Parse(body);
            }
            catch (System.Xml.XmlException e)
            {
                return Error("OTA_ErrorRS", "Request is not XML: " + e.Message);
            }
            string name = rq.Root.Name.LocalName;
            string rsName = name.EndsWith("RQ") ? name.Substring(0, name.Length - 2) + "RS" : name + "RS";
            XElement requestor = rq.Descendants(Ota + "RequestorID").FirstOrDefault();
            if (requestor == null || (string)requestor.Attribute("ID") != args[1] || (string)requestor.Attribute("MessagePassword") != args[2])
                return Error(rsName, "Invalid RequestorID or MessagePassword");
            string hotelCode = rq.Descendants().Attributes("HotelCode").Select(a => a.Value).FirstOrDefault();
            if (hotelCode != args[3])
                return Error(rsName, "Unknown HotelCode " + hotelCode);

            XElement rs = new XElement(Ota + rsName, new XElement(Ota + "Success"));
            switch (name)
            {
                case "OTA_HotelInvCountNotifRQ":
                case "OTA_HotelRatePlanNotifRQ":
                case "OTA_HotelBookingRuleNotifRQ":
                    kept.AddRange(rq.Root.Elements().Last().Elements());
                    break;
                case "OTA_HotelInvCountRQ":
                    XElement range = rq.Descendants(Ota + "DateRange").First();
                    List<string> rooms = rq.Descendants(Ota + "RoomTypeCandidate").Select(c => (string)c.Attribute("RoomID")).ToList();
                    rs.Add(new XElement(Ota + "Inventories", new XAttribute("HotelCode", hotelCode),
                        Kept("Inventory").Where(i => rooms.Contains(Control(i, "InvTypeCode"))
                            && string.CompareOrdinal(Control(i, "Start"), (string)range.Attribute("End")) <= 0
                            && string.CompareOrdinal(Control(i, "End"), (string)range.Attribute("Start")) >= 0)));
                    break;
                case "OTA_ReadRQ":
                    rs.Add(new XElement(Ota + "ReservationsList",
                        XDocument.Load(args[4]).Descendants(Ota + "HotelReservation").Where(r => delivered.Add(r.ToString())).ToList()));
                    break;
                case "OTA_HotelDescriptiveInfoRQ":
                    rs.Add(new XElement(Ota + "HotelDescriptiveContents",
                        new XElement(Ota + "HotelDescriptiveContent", new XAttribute("HotelCode", hotelCode),
                            new XElement(Ota + "FacilityInfo", new XElement(Ota + "GuestRooms",
                                Kept("Inventory").Select(i => Control(i, "InvTypeCode")).Distinct()
                                    .Select(code => new XElement(Ota + "GuestRoom", new XAttribute("Code", code))))))));
                    break;
                case "OTA_HotelRatePlanRQ":
                    rs.Add(new XElement(Ota + "RatePlans", new XAttribute("HotelCode", hotelCode), Kept("RatePlan")));
                    break;
                default:
                    return Error(rsName, "Unknown message " + name);
            }
            return rs;
        }

        static IEnumerable<XElement> Kept(string kind)
        {
            return kept.Where(e => e.Name == Ota + kind);
        }

        static string Control(XElement inventory, string attribute)
        {
            return (string)inventory.Element(Ota + "StatusApplicationControl").Attribute(attribute);
        }

        static XElement Error(string rsName, string reason)
        {
            return new XElement(Ota + rsName, new XElement(Ota + "Errors", new XElement(Ota + "Error", reason)));
        }
    }
}
