/*
 * Builds OTA 2003/05 request documents as XML strings, using plain string concatenation. Each
 * method reads the same seven values from HotSpiderSettings when it is called, and puts the result
 * of HotelInterfaceTools.TimeStamp() on the root element, so every returned string reflects the
 * settings at that moment. The three Notif methods place the text of the file named by path inside
 * a body element; the other four build fixed query bodies, one of them from a start and end value.
 * The methods share no state, send and parse nothing, and can be called in any order.
 */
namespace Spider
{
    /// <summary>
    /// Holds only static methods, so no instance is ever created; each method returns one complete
    /// request document starting at its root element, with no XML declaration.
    /// </summary>
    class SpiderRQ
    {
        /// <summary>
        /// Builds OTA_HotelInvCountNotifRQ: the POS block carries the requestor credentials and
        /// booking channel, and the file's whole text is placed unchanged between the opening
        /// Inventories tag, which carries HotelCode and HotelName, and its closing tag. The file
        /// must already hold elements that are valid at that spot, or the result is not well-formed
        /// XML.
        /// </summary>
        public static string HotelInvCountNotifRQString(string path)
        {
            // File.ReadAllText throws if path is null, empty or names no readable file, so no
            // string is built in that case; an empty file yields an Inventories element with no
            // children.
            string text = System.IO.File.ReadAllText(path);
            // Settings are copied into locals once per call, so a settings change made while this
            // method runs does not mix old and new values within one request.
            string requestorID = HotSpiderSettings.requestorID;
            string messagePassword = HotSpiderSettings.messagePassword;
            string id_context = HotSpiderSettings.id_context;
            string companyName = HotSpiderSettings.companyName;
            string hotelCode = HotSpiderSettings.hotelCode;
            string hotelName = HotSpiderSettings.hotelName;
            string bookingChannel = HotSpiderSettings.bookingChannel;
            // Values are concatenated without escaping, so each setting must be plain text with no
            // quotes or angle brackets, or it changes the document's structure.
            // Target="Production" and Version="1.000" are fixed here, as is the schemaLocation
            // naming OTA_HotelInvCountNotifRQ.xsd.
            string str = "<OTA_HotelInvCountNotifRQ PrimaryLangID=\"en\" TimeStamp=\"" + HotelInterfaceTools.TimeStamp() +
                         "\"\r\n    Target=\"Production\" Version=\"1.000\"\r\n    xmlns=\"http://www.opentravel.org/OTA/2003/05\"\r\n    xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" \r\n    xsi:schemaLocation=\"http://www.opentravel.org/OTA/2003/05 OTA_HotelInvCountNotifRQ.xsd\">\r\n    <POS>\r\n        <Source>\r\n            <RequestorID ID=\"" +
                         requestorID + "\" MessagePassword=\"" + messagePassword + "\" ID_Context=\"" + id_context +
                         "\">\r\n                <CompanyName>" + companyName + "</CompanyName>\r\n            </RequestorID>\r\n            <BookingChannel Type=\"" +
                         bookingChannel + "\" />\r\n        </Source>\r\n    </POS>\r\n    <Inventories HotelCode=\"" + hotelCode +
                         "\" HotelName=\"" + hotelName + "\">\r\n    " + text + "</Inventories>\r\n</OTA_HotelInvCountNotifRQ>";
            return str;
        }

        /// <summary>
        /// Same steps as HotelInvCountNotifRQString, but the file text goes inside a RatePlans
        /// element carrying HotelCode and HotelName, under the root OTA_HotelRatePlanNotifRQ with
        /// its own schema file name.
        /// </summary>
        public static string HotelRatePlanNotifRQString(string path)
        {
            // The whole file is read into memory at once, and the same null, empty and
            // missing-path exceptions apply as in the inventory notification.
            string text = System.IO.File.ReadAllText(path);
            string requestorID = HotSpiderSettings.requestorID;
            string messagePassword = HotSpiderSettings.messagePassword;
            string id_context = HotSpiderSettings.id_context;
            string companyName = HotSpiderSettings.companyName;
            string hotelCode = HotSpiderSettings.hotelCode;
            string hotelName = HotSpiderSettings.hotelName;
            string bookingChannel = HotSpiderSettings.bookingChannel;
            // This template differs from the inventory one in its indentation, but that whitespace
            // sits between elements and does not change any element or attribute value.
            string str = "<OTA_HotelRatePlanNotifRQ PrimaryLangID=\"en\" TimeStamp=\"" + HotelInterfaceTools.TimeStamp() +
                         "\"\r\n           Target=\"Production\" Version=\"1.000\"\r\n           xmlns=\"http://www.opentravel.org/OTA/2003/05\"\r\n           xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" \r\n           xsi:schemaLocation=\"http://www.opentravel.org/OTA/2003/05 OTA_HotelRatePlanNotifRQ.xsd\">\r\n           <POS>\r\n               <Source>\r\n                   <RequestorID ID=\"" +
                         requestorID + "\" MessagePassword=\"" + messagePassword + "\" ID_Context=\"" + id_context +
                         "\">\r\n                       <CompanyName>" + companyName + "</CompanyName>\r\n                   </RequestorID>\r\n                   <BookingChannel Type=\"" +
                         bookingChannel + "\" />\r\n               </Source>\r\n           </POS>\r\n           <RatePlans HotelCode=\"" + hotelCode +
                         "\" HotelName=\"" + hotelName + "\">\r\n           " + text + "</RatePlans>\r\n       </OTA_HotelRatePlanNotifRQ>";
            return str;
        }

        /// <summary>
        /// Builds OTA_HotelBookingRuleNotifRQ, with the file text inside RuleMessages. The file
        /// supplies the entire body, so its content alone decides which rule messages are sent.
        /// </summary>
        public static string HotelBookingRuleNotifRQString(string path)
        {
            string text = System.IO.File.ReadAllText(path);
            string requestorID = HotSpiderSettings.requestorID;
            string messagePassword = HotSpiderSettings.messagePassword;
            string id_context = HotSpiderSettings.id_context;
            string companyName = HotSpiderSettings.companyName;
            string hotelCode = HotSpiderSettings.hotelCode;
            string hotelName = HotSpiderSettings.hotelName;
            string bookingChannel = HotSpiderSettings.bookingChannel;
            // The POS block is built exactly as in the other methods, so a change to the
            // credential layout has to be made in all seven templates to stay consistent.
            string str = "<OTA_HotelBookingRuleNotifRQ PrimaryLangID=\"en\" TimeStamp=\"" + HotelInterfaceTools.TimeStamp() +
                         "\"\r\n           Target=\"Production\" Version=\"1.000\"\r\n           xmlns=\"http://www.opentravel.org/OTA/2003/05\"\r\n           xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" \r\n           xsi:schemaLocation=\"http://www.opentravel.org/OTA/2003/05 OTA_HotelBookingRuleNotifRQ.xsd\">\r\n           <POS>\r\n               <Source>\r\n                   <RequestorID ID=\"" +
                         requestorID + "\" MessagePassword=\"" + messagePassword + "\" ID_Context=\"" + id_context +
                         "\">\r\n                       <CompanyName>" + companyName + "</CompanyName>\r\n                   </RequestorID>\r\n                   <BookingChannel Type=\"" +
                         bookingChannel + "\" />\r\n               </Source>\r\n           </POS>\r\n           <RuleMessages HotelCode=\"" +
                         hotelCode + "\" HotelName=\"" + hotelName + "\">\r\n           " + text + "</RuleMessages>\r\n       </OTA_HotelBookingRuleNotifRQ>";
            return str;
        }

        /// <summary>
        /// Builds an OTA_HotelInvCountRQ query for one hotel. Start and end are inserted verbatim
        /// into the DateRange attributes, so they must already be in the format the receiver
        /// expects; nothing here parses, validates or orders them, and passing null leaves the
        /// attribute empty, because string concatenation turns null into an empty string.
        /// </summary>
        public static string RetrievingInventoriesString(string start, string end)
        {
            string requestorID = HotSpiderSettings.requestorID;
            string messagePassword = HotSpiderSettings.messagePassword;
            string id_context = HotSpiderSettings.id_context;
            string companyName = HotSpiderSettings.companyName;
            string hotelCode = HotSpiderSettings.hotelCode;
            string hotelName = HotSpiderSettings.hotelName;
            string bookingChannel = HotSpiderSettings.bookingChannel;
            // The room candidates are literal text in this string, not read from settings.
            string str = "<OTA_HotelInvCountRQ PrimaryLangID=\"en\" TimeStamp=\"" + HotelInterfaceTools.TimeStamp() +
                         "\"\r\n    Target=\"Production\" Version=\"1.000\"\r\n    xmlns=\"http://www.opentravel.org/OTA/2003/05\"\r\n    xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" \r\n    xsi:schemaLocation=\"http://www.opentravel.org/OTA/2003/05 OTA_HotelInvCountRQ.xsd\">\r\n    <POS>\r\n        <Source>\r\n            <RequestorID ID=\"" +
                         requestorID + "\" MessagePassword=\"" + messagePassword + "\" ID_Context=\"" + id_context +
                         "\">\r\n                <CompanyName>" + companyName + "</CompanyName>\r\n            </RequestorID>\r\n            <BookingChannel Type=\"" +
                         bookingChannel + "\" />\r\n        </Source>\r\n    </POS>\r\n    <HotelInvCountRequests>\r\n        <HotelInvCountRequest>\r\n            <DateRange Start=\"" +
                         start + "\" End=\"" + end +
                         "\" />\r\n            <RoomTypeCandidates>\r\n                <RoomTypeCandidate RoomID=\"16167\" />    \r\n                <RoomTypeCandidate RoomID=\"16168\" /> \r\n                <RoomTypeCandidate RoomID=\"16169\" />\r\n                <RoomTypeCandidate RoomID=\"16170\" />           \r\n            </RoomTypeCandidates>\r\n            <HotelRef HotelCode=\"" + hotelCode + "\" />\r\n        </HotelInvCountRequest>\r\n    </HotelInvCountRequests>\r\n</OTA_HotelInvCountRQ>";
            return str;
        }

        /// <summary>
        /// Builds an OTA_ReadRQ for the configured hotel with SelectionType Undelivered. The method
        /// takes no arguments, so the selection cannot be narrowed by date or confirmation number.
        /// </summary>
        public static string Reservation()
        {
            string requestorID = HotSpiderSettings.requestorID;
            string messagePassword = HotSpiderSettings.messagePassword;
            string id_context = HotSpiderSettings.id_context;
            string companyName = HotSpiderSettings.companyName;
            string hotelCode = HotSpiderSettings.hotelCode;
            string hotelName = HotSpiderSettings.hotelName;
            string bookingChannel = HotSpiderSettings.bookingChannel;
            // Unlike every other request in this class, this root element carries Version="2.000";
            // the receiver may reject the request if that value is made to match the others.
            string str = "<OTA_ReadRQ PrimaryLangID=\"en\" TimeStamp=\"" + HotelInterfaceTools.TimeStamp() +
                         "\"\r\n    Target=\"Production\" Version=\"2.000\"\r\n    xmlns=\"http://www.opentravel.org/OTA/2003/05\"\r\n    xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" \r\n    xsi:schemaLocation=\"http://www.opentravel.org/OTA/2003/05 OTA_ReadRQ.xsd\">\r\n    <POS>\r\n        <Source>\r\n            <RequestorID ID=\"" +
                         requestorID + "\" MessagePassword=\"" + messagePassword + "\" ID_Context=\"" + id_context +
                         "\">\r\n                <CompanyName>" + companyName + "</CompanyName>\r\n            </RequestorID>\r\n            <BookingChannel Type=\"" +
                         bookingChannel + "\" />\r\n        </Source>\r\n    </POS>\r\n    <ReadRequests>\r\n        <HotelReadRequest HotelCode=\"" +
                         hotelCode + "\" HotelName=\"" + hotelName +
                         "\">\r\n            <SelectionCriteria SelectionType=\"Undelivered\" />\r\n        </HotelReadRequest>\r\n    </ReadRequests>\r\n</OTA_ReadRQ>";
            return str;
        }

        /// <summary>
        /// Builds OTA_HotelDescriptiveInfoRQ for the configured hotel. The only facility flag set
        /// is SendGuestRooms="true", and no other descriptive section is requested.
        /// </summary>
        public static string Rooms()
        {
            string requestorID = HotSpiderSettings.requestorID;
            string messagePassword = HotSpiderSettings.messagePassword;
            string id_context = HotSpiderSettings.id_context;
            string companyName = HotSpiderSettings.companyName;
            string hotelCode = HotSpiderSettings.hotelCode;
            string hotelName = HotSpiderSettings.hotelName;
            string bookingChannel = HotSpiderSettings.bookingChannel;
            // HotelCode and HotelName both come from settings, so requesting another hotel means
            // changing HotSpiderSettings before the call.
            string str = "<OTA_HotelDescriptiveInfoRQ PrimaryLangID=\"en\" TimeStamp=\"" + HotelInterfaceTools.TimeStamp() +
                         "\"\r\n    Target=\"Production\" Version=\"1.000\"\r\n    xmlns=\"http://www.opentravel.org/OTA/2003/05\"\r\n    xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" \r\n    xsi:schemaLocation=\"http://www.opentravel.org/OTA/2003/05 OTA_HotelDescriptiveInfoRQ.xsd\">\r\n    <POS>\r\n        <Source>\r\n            <RequestorID ID=\"" +
                         requestorID + "\" MessagePassword=\"" + messagePassword + "\" ID_Context=\"" + id_context +
                         "\">\r\n                <CompanyName>" + companyName + "</CompanyName>\r\n            </RequestorID>\r\n            <BookingChannel Type=\"" +
                         bookingChannel + "\" />\r\n        </Source>\r\n    </POS>\r\n    <HotelDescriptiveInfos>\r\n        <HotelDescriptiveInfo HotelCode=\"" + hotelCode + "\" HotelName=\"" +
                         hotelName +
                         "\">\r\n            <FacilityInfo SendGuestRooms=\"true\" />\r\n        </HotelDescriptiveInfo>\r\n    </HotelDescriptiveInfos>\r\n</OTA_HotelDescriptiveInfoRQ>";
            return str;
        }

        /// <summary>
        /// Builds OTA_HotelRatePlanRQ with one RatePlan whose HotelRef names the configured hotel.
        /// No date range or rate plan code is given, so the hotel reference is the only criterion
        /// sent.
        /// </summary>
        public static string RatePlans()
        {
            string requestorID = HotSpiderSettings.requestorID;
            string messagePassword = HotSpiderSettings.messagePassword;
            string id_context = HotSpiderSettings.id_context;
            string companyName = HotSpiderSettings.companyName;
            string hotelCode = HotSpiderSettings.hotelCode;
            string hotelName = HotSpiderSettings.hotelName;
            string bookingChannel = HotSpiderSettings.bookingChannel;
            // The HotelRef here is self-closing inside RatePlan, whereas the inventory query
            // places HotelRef after RoomTypeCandidates inside HotelInvCountRequest.
            string str = "<OTA_HotelRatePlanRQ PrimaryLangID=\"en\" TimeStamp=\"" + HotelInterfaceTools.TimeStamp() +
                         "\"\r\n    Target=\"Production\" Version=\"1.000\"\r\n    xmlns=\"http://www.opentravel.org/OTA/2003/05\"\r\n    xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" \r\n    xsi:schemaLocation=\"http://www.opentravel.org/OTA/2003/05 OTA_HotelRatePlanRQ.xsd\">\r\n    <POS>\r\n        <Source>\r\n            <RequestorID ID=\"" +
                         requestorID + "\" MessagePassword=\"" + messagePassword + "\" ID_Context=\"" + id_context +
                         "\">\r\n                <CompanyName>" + companyName + "</CompanyName>\r\n            </RequestorID>\r\n            <BookingChannel Type=\"" +
                         bookingChannel + "\" />\r\n        </Source>\r\n    </POS>\r\n    <RatePlans>\r\n        <RatePlan>\r\n            <HotelRef HotelCode=\"" +
                         hotelCode + "\" HotelName=\"" + hotelName +
                         "\" />\r\n        </RatePlan>\r\n    </RatePlans>\r\n</OTA_HotelRatePlanRQ>";
            return str;
        }
    }
}
