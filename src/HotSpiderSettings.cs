namespace Spider
{
    /// <summary>
    /// The interface's settings, read from spider.config beside Spider.exe when the program starts:
    /// one "name=value" a line, split at the first '='. Lines without a known name are skipped.
    /// </summary>
    static class HotSpiderSettings
    {
        // Folder of CONFIG.FPW and the interface folder, both ending in a separator.
        public static string localPath, ifcPath;
        // Database driver for the OleDb path: dBaseIV or vfp set to "T".
        public static string dBaseIV, vfp, provider, extProperties, extended;
        // POS block and hotel of every OTA message.
        public static string requestorID, messagePassword, id_context, companyName, hotelCode, hotelName, bookingChannel;
        // Address of the Hotel-Spider channel.
        public static string uri;

        public static void Read(string configFile)
        {
            foreach (string line in System.IO.File.ReadAllLines(configFile))
            {
                int idx = line.IndexOf('=');
                System.Reflection.FieldInfo field = idx > 0 ? typeof(HotSpiderSettings).GetField(line.Substring(0, idx).Trim()) : null;
                if (field != null)
                {
                    field.SetValue(null, line.Substring(idx + 1).Trim());
                }
            }
        }
    }
}
