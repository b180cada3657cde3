/*
 * Static helpers for a hotel availability interface. Availability rows are read from an OLE DB
 * table or from a filtered CSV export. The CSV rows can be reshaped by an XSLT file, and
 * consecutive daily rows are merged into von/bis ranges before the result is written out as an XML
 * string. Larger XML files are split into numbered chunks, and outgoing XSLT is applied to each
 * chunk. SOAP requests are posted, and replies are checked for Success or Error elements. Logging
 * goes to spider.Log and to monthly CSV data logs. Directories come from getPath, which reads
 * CONFIG.FPW, and from HotSpiderSettings. Most failures show a German message box and call
 * CloseApplication, which deletes work files and exits. On the CSV path, selectWhere must run
 * before ReadCsvAsXML, because ReadCsvAsXML reads the avail_S_checked.csv file that selectWhere
 * writes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using System.Xml;
using System.Data;
using System.Xml.XPath;
using System.Xml.Xsl;
using System.Data.OleDb;
using System.Net;
using System.Windows.Forms;
using System.Net.Mail;


namespace Spider
{
  /// <summary>
  /// The class declares no fields. All shared state lives in files on disk and in
  /// HotSpiderSettings.
  /// </summary>
  class HotelInterfaceTools
  {
    /// <summary>
    /// Format "s" yields the sortable local time pattern yyyy-MM-ddTHH:mm:ss with no offset.
    /// XmlToCSV uses it as the Timestamp column of data-log rows.
    /// </summary>
    public static string TimeStamp()
    {
      DateTime dt = DateTime.Now;
      return String.Format("{0:s}", dt);
    }

    /// <summary>
    /// Returns true when the host name resolves. Any exception from the lookup, whatever its cause,
    /// yields false.
    /// </summary>
    public static bool DnsTestSuc(string checkSite)
    {
      try
      {
        System.Net.Dns.GetHostEntry(checkSite);
        return true;
      }
      catch
      {
        return false;
      }
    }

    /// <summary>
    /// If the last line of logFile carries the given status in field 1 and message in field 2, the
    /// last minusLastLines lines are cut from logFile. A fresh entry is then written to spider.Log
    /// through WriteLog. A missing file, or a last line that does not match, leaves everything
    /// unchanged.
    /// </summary>
    public static void RSuccessNoResDelLastLog(string status, string message, string logFile, byte minusLastLines)
    {
      if (File.Exists(logFile))
      {
        string lastLine = File.ReadLines(logFile).Last();
        string[] splitlastLine = new string[1000];
        splitlastLine = lastLine.Split(',');
        // The last line must have at least three comma-separated fields. The single & evaluates
        // both comparisons before combining them.
        if (splitlastLine[1].Trim().Equals(status) & splitlastLine[2].Trim().Equals(message))
        { 
          var lines = File.ReadAllLines(logFile);
          // With 10 lines and minusLastLines 2, the first 8 lines are kept and rewritten.
          File.WriteAllLines(logFile, lines.Take(lines.Length - minusLastLines).ToArray());
          HotelInterfaceTools.WriteLog(status + ", " + message);
        }
      }   
    }

    /// <summary>
    /// Compares the second-to-last line of logFile, not the last one, against status and message in
    /// the given columns. A missing file, or a line without commas or with fewer than three fields,
    /// returns false.
    /// </summary>
    public static bool isLogStatus(string status, byte statusColumn, string message, byte messageColumn, string logFile)
    {
      if (File.Exists(logFile))
      {
        string[] logFileLines = System.IO.File.ReadAllLines(logFile);
        // Reverse, Skip(1) and First pick the second line from the end. For lines A, B, C this is
        // B. The file needs at least two lines, or First throws.
        string lastLine = logFileLines.Reverse().Skip(1).Take(1).First();
        if (lastLine.Contains(","))
        {
          string[] lastLineSeparated = new string[1000];
          lastLineSeparated = lastLine.Split(',');
          // This check guarantees only indices 0 to 2. The column arguments must point inside the
          // split line.
          if (lastLineSeparated.Length > 2)
          {
            if (lastLineSeparated[statusColumn].Trim().Equals(status) & lastLineSeparated[messageColumn].Trim().Equals(message))
              return true;
            else 
              return false;
          }
          else 
            return false;
        }
        else
          return false;
      }
      else
        return false;
    }


    /// <summary>
    /// Posts the SOAP text to uri and returns the reply XML as text. A write failure or a malformed
    /// reply shows a message and calls CloseApplication.
    /// </summary>
    public static string SendRQandGetRS(string soap, string uri)
    {
      HttpWebRequest wsRequest = (HttpWebRequest)WebRequest.Create(uri);
      wsRequest.ContentType = "application/soap+xml;";
      wsRequest.Method = "POST";
      using (Stream stm = wsRequest.GetRequestStream())
      {
        using (StreamWriter stmw = new StreamWriter(stm))
        {
          try
          {
            stmw.Write(soap);
          }
          catch (System.Net.WebException e)
          {
            System.Windows.Forms.MessageBox.Show("Eine Verbindung mit dem Internet konnte nicht aufgebaut werden. Fehler: "+e, "Hotel-Spider - Fehlermeldung!");
            CloseApplication();
          }
        }
      }
      WebResponse wsResponse = wsRequest.GetResponse();
      Stream wsResStream = wsResponse.GetResponseStream();
      XmlTextReader reader = new XmlTextReader(wsResStream);
      // With no resolver, the reader fetches no external DTDs or entities named in the reply.
      reader.XmlResolver = null;
      StringBuilder sb = new StringBuilder();     
      try
      {
        while (reader.Read())
        {
          // ReadOuterXml returns the markup of the current element with its children and moves
          // past it. Top-level nodes are therefore appended one per line, not read again node by
          // node.
          sb.AppendLine(reader.ReadOuterXml());
        }
      }
      catch (XmlException e)
      {
        HotelInterfaceTools.WriteLog("RuntimeError: "+e);
        System.Windows.Forms.MessageBox.Show("Ein Problem beim Empfangen einer Nachricht ist aufgetreten. Bitte versuchen sie es zu einem späteren Zeitpunkt wieder. Wenden sie sich bitte an den Support, wenn der Fehler weiterhin auftritt.", "Hotel-Spider - Fehlermeldung!");
        HotelInterfaceTools.CloseApplication();
      }
      finally
      {
        // The response is closed on every path, including when CloseApplication returns under a
        // running message loop.
        wsResponse.Close();
      }
      return sb.ToString();
    }

    /// <summary>
    /// Appends csvString to a monthly CSV under the LOG path, in
    /// log\&lt;fileName&gt;_&lt;year&gt;\&lt;fileName&gt;_&lt;year&gt;-&lt;month&gt;.csv. The
    /// folders are created when missing.
    /// </summary>
    public static void WriteDataLog(string csvString, string fileName)
    {
      string path = HotelInterfaceTools.getPath(HotSpiderSettings.localPath, "LOG");
      path = path + "log\\";
      DateTime newDt = System.DateTime.Now;
      if (!System.IO.Directory.Exists(path)) System.IO.Directory.CreateDirectory(path); // Ordner "log"

      string folderName = path + fileName + "_" + newDt.Year.ToString() + "\\";

      if (!System.IO.Directory.Exists(folderName)) System.IO.Directory.CreateDirectory(folderName);
      // The month is not zero-padded, so month 3 gives the suffix "-3".
      string logName = fileName + "_" + newDt.Year.ToString() + "-" + newDt.Month.ToString();

      // A header row is prepended only when the file is new and fileName is Rooms, Rates or
      // Restrictions. Any other name gets no header.
      if (!System.IO.File.Exists(folderName + logName + ".csv"))
      {
        switch (fileName)
        {
          case "Rooms": csvString = "Timestamp,Typ,Typcode,Anzahl,Zähltyp,Verteilungstyp,von,bis" + Environment.NewLine + csvString; break;
          case "Rates": csvString = "Timestamp,Typ,Invcode,Typcode,Preiscode,Preisschicht,Status,Gaeste,Alterscode,Preis,Dezimalstellen,Waehrung,von,bis" + Environment.NewLine + csvString; break;
          case "Restrictions": csvString = "Timestamp,Typ,Typcode,Preiscode,LengthOfStay,Days,Restriction,Status,von,bis" + Environment.NewLine + csvString; break;
        }
      }
      try
      {
        using (StreamWriter sw = File.AppendText(folderName + logName + ".csv"))
        {
          sw.WriteLine(csvString);
        }
      }
      catch (System.IO.IOException e)
      {
        HotelInterfaceTools.WriteLog("RuntimeError: " + e);
        System.Windows.Forms.MessageBox.Show("Ein Problem beim Schreiben in eine Daten-Log-Datei ist aufgetreten. Bitte wenden sie sich an den Support.", "Hotel-Spider - Fehlermeldung!");
        CloseApplication();
      }
    }

    /// <summary>
    /// Appends one line, made of the local time, a comma and msg, to spider.Log in the LOG
    /// directory. An IOException shows a message and closes the application.
    /// </summary>
    public static void WriteLog(string msg)
    {
      string path = HotelInterfaceTools.getPath(HotSpiderSettings.localPath, "LOG");

      try
      {
        using (StreamWriter sw = File.AppendText(path + "spider.Log"))
        {
            sw.WriteLine(DateTime.Now + ", " + msg);
        }
      }
      catch (System.IO.IOException e)
      {
        System.Windows.Forms.MessageBox.Show("Fehler beim Schreiben in die spider.Log. Bitte wenden sie sich an den Support. RuntimeError: "+e, "LorvaZa Hotel-Spider - Reservierungen");
        CloseApplication();
      }
    }

    /// <summary>
    /// Writes reply outcomes to spider.Log. A Success element writes one line with msg and ends the
    /// scan. An Error element starts a line that the following text node completes, for example
    /// "time, Error, text". A null xmlString writes nothing.
    /// </summary>
    public static void WriteLog(string xmlString, string msg)
    {
      string path = HotelInterfaceTools.getPath(HotSpiderSettings.localPath, "LOG");
      bool flag = true;
      if (xmlString != null)
      {
        using (XmlReader reader = XmlReader.Create(new StringReader(xmlString)))
        {
          using (StreamWriter sw = File.AppendText(path + "spider.Log"))
          {
            try
            {
              // Read runs before flag is tested, so one more node is read after Success before the
              // loop stops.
              while (reader.Read() && flag)
              {
                if (reader.NodeType == XmlNodeType.Element && reader.Name.Equals("Success"))
                {
                  sw.WriteLine(System.DateTime.Now + ", " + reader.Name + ", " + msg);
                  flag = false;
                }
                else if (reader.NodeType == XmlNodeType.Element && reader.Name.Equals("Error"))
                {
                  // No newline is written here. The error text line that follows ends this entry.
                  sw.Write(DateTime.Now + ", " + reader.Name);
                }
                if (reader.NodeType == XmlNodeType.Text)
                {
                  // Every text node seen before Success is written this way, whether or not it
                  // follows an Error element.
                  sw.WriteLine(", " + reader.Value);
                }
              }
            }
            catch (XmlException e)
            {
              sw.WriteLine(DateTime.Now + ", Ein Problem beim Schreiben in die Log-Datei ist aufgetreten. RuntimeError: "+e);
              System.Windows.Forms.MessageBox.Show("Ein Problem beim Schreiben in die Log-Datei ist aufgetreten. Bitte wenden sie sich an den Support.", "Hotel-Spider - Fehlermeldung!");
              HotelInterfaceTools.CloseApplication();
            }
          }
        }
      }
    }

    /// <summary>
    /// Returns "Success" if a Success element is found, which stops the scan. Otherwise the result
    /// is the last text value read, or "Error" if no text follows that element. A null input, or
    /// one with neither element, returns the empty result.
    /// </summary>
    public static string RSSuccess(string xmlString)
    {
      bool flag = true;
      string message = "";
      if (xmlString != null)
      {
        using (XmlReader reader = XmlReader.Create(new StringReader(xmlString)))
        {
          try
          {
              while (reader.Read() && flag)
              {
                  if (reader.NodeType == XmlNodeType.Element && reader.Name.Equals("Success"))
                  {
                      message = reader.Name;
                      flag = false;
                  }
                  else if (reader.NodeType == XmlNodeType.Element && reader.Name.Equals("Error"))
                  {
                      message = reader.Name;
                  }
                  if (reader.NodeType == XmlNodeType.Text)
                  {
                      // A text node has an empty Name, so message becomes just the text value and
                      // replaces an earlier "Error".
                      message = reader.Name + reader.Value;
                  }
              }
          }
          catch (XmlException e)
          {
            HotelInterfaceTools.WriteLog("RuntimeError: "+e);
            System.Windows.Forms.MessageBox.Show("Ein Problem beim Empfangen einer Nachricht ist aufgetreten. Wenden sie sich bitte an den Support.", "Hotel-Spider - Fehlermeldung!");
            HotelInterfaceTools.CloseApplication();
          }
        }
      }
      return message;
    }

    /// <summary>
    /// 'Path' is the absolut path of the direktory, where the *.dbf or *.csv- 
    /// File is located. 
    /// 'Qstr' is the SQL-String for the querry.
    /// </summary>
    private static DataSet ReadOleDbTable(string path, string qStrSQL)
    {
      string connectionString = "";

      DataSet ds = new DataSet();
      // The setting dBaseIV set to "T" selects the configured provider and extended properties.
      // Otherwise vfp set to "T" selects VFPOLEDB. If neither is set, the application is closed.
      if (HotSpiderSettings.dBaseIV.Equals("T"))
      {
        connectionString = "Provider=" + HotSpiderSettings.provider +";Data Source=" + path +";Extended Properties=" + HotSpiderSettings.extProperties;
      }
      else if (HotSpiderSettings.vfp.Equals("T"))
      {
        connectionString = "Provider=VFPOLEDB;Data Source=" + path + HotSpiderSettings.extended;
      }
      else
      {
          HotelInterfaceTools.WriteLog("Wählen sie in der Datei spider.config einen Datenbanktreiber aus (=T).");
          System.Windows.Forms.MessageBox.Show("Bitte wenden sie sich an den Support.", "Hotel-Spider - Fehlermeldung!");
          CloseApplication();
      }
      using (OleDbConnection olecon = new OleDbConnection(connectionString))
      {
        using (OleDbCommand oleCmd = olecon.CreateCommand())
        {
          using (OleDbDataAdapter adapter = new OleDbDataAdapter(oleCmd))
          {
            try
            {
              olecon.Open();
              oleCmd.CommandText = qStrSQL;
              // The adapter was built on oleCmd, so Fill runs the same command text again as its
              // select command to load the rows.
              oleCmd.ExecuteNonQuery();

              adapter.Fill(ds);
            }
            catch (OleDbException runtimeError)
            {
              // After an OleDbException, the DataSet returned holds no tables. ReadOleDbAsXML
              // checks for that case.
              System.Windows.Forms.MessageBox.Show("Fehler beim Lesen der Datei avail_S.dbf : "+runtimeError, "Hotel-Spider");
            }
            finally
            {
              adapter.Dispose();
              oleCmd.Dispose();
              olecon.Close();
            }
          }
        }
      }
      return ds;
    }

    /// <summary>
    /// CheckEofMonth: check whether the 'bis' date is the last day of its month
    /// </summary>
    private static string checkEofMonth(string[] vonStr, string[] bisStr)
    {
      bool lengthM = false;
      string bisDd = bisStr[2];

      if (bisStr[2] == "31")
      {
        lengthM = true;
      }
      else
      {
        if (bisStr[2] == "30" & (bisStr[1] == "04" || bisStr[1] == "06" || bisStr[1] == "09" || bisStr[1] == "11"))
          lengthM = true;
        if (bisStr[2] == "29" & bisStr[1] == "02")
          lengthM = true;
        // Day 28 closes February only in non-leap years, tested on the bis year.
        if (bisStr[2] == "28" & bisStr[1] == "02" & !DateTime.IsLeapYear(Convert.ToInt16(bisStr[0])))
          lengthM = true;
      }

      if (lengthM)
        if (Convert.ToInt16(vonStr[1]) == Convert.ToInt16(bisStr[1]) % 12 + 1)
          bisDd = "00";

      return bisDd;
    }

    /// <summary>
    /// Converts the daily column "datum" into a yyyy-MM-dd string column "von" and adds a "bis"
    /// column. It then folds runs of consecutive days whose chooseA, chooseB and chooseC values
    /// match into single von-to-bis rows. The table passed in is changed in place and returned.
    /// </summary>
    public static DataTable UpdateAvailabData(DataTable dt, string chooseA, string chooseB, string chooseC)
    {
      byte counter = 1;
      string[] vonStr = null;
      string[] bisStr = null;
      dt.Columns.Add("von", typeof(System.String));
      foreach(DataColumn column in dt.Columns)
      {
        // Columns are made writable so the trimming and the von/bis edits below succeed. They are
        // set back to read-only before returning.
        column.ReadOnly = false;
      }

      // CHANGE Column 'datum' to string type and rename it in 'von'
      foreach (DataRow dr in dt.Rows)
      {
        foreach (DataColumn column in dt.Columns)
        {
          if (column.DataType == System.Type.GetType("System.String"))
          {
            dr[column] = dr[column].ToString().Trim();
          } 
        }
        // DateTime.Parse uses the current culture to read the datum value.
        DateTime dtm = DateTime.Parse(dr["datum"].ToString());
        dr["von"] = dtm.ToString("yyyy-MM-dd");
      }

      dt.Columns.Remove("datum");
      dt.Columns.Add("bis", typeof(System.String));
      DataTable mergedDt = new DataTable();
      // This is the same instance as dt, not a copy, so the new DataTable above is discarded.
      mergedDt = dt;

      // The table must hold at least one row. Both callers check for an empty table before
      // calling.
      mergedDt.Rows[0]["bis"] = mergedDt.Rows[0]["von"];

      // Merge dataTable rows, if the three chosen columns are equal and the dates follow each other
      for (int i = 1; i < dt.Rows.Count; i++)
      {
        vonStr = mergedDt.Rows[i]["von"].ToString().Split('-');
        bisStr = mergedDt.Rows[i - 1]["bis"].ToString().Split('-');

        // Only a von on day 01 needs the month-end check, because that is the one case where the
        // day number does not follow the previous bis day.
        if (vonStr[2] == "01")
          bisStr[2] = checkEofMonth(vonStr, bisStr);

        // Only the day numbers are compared, apart from the month-end case above. Because counter
        // starts at 1 and only merges while it is at most 5, the first run can take 5 merges (6
        // days). Later runs start from 0 and can take 6 merges (7 days).
        if (mergedDt.Rows[i][chooseA].Equals(mergedDt.Rows[i - 1][chooseA]) && mergedDt.Rows[i][chooseB].Equals(mergedDt.Rows[i - 1][chooseB]) && mergedDt.Rows[i][chooseC].Equals(mergedDt.Rows[i - 1][chooseC]) && counter <= 5 && Convert.ToInt16(vonStr[2]) == Convert.ToInt16(bisStr[2])+1)
        {
          mergedDt.Rows[i - 1]["bis"] = mergedDt.Rows[i]["von"];
          mergedDt.Rows[i].Delete();
          // AcceptChanges removes the deleted row for good, so later rows shift down. The i-- then
          // tests the new row i against the extended row i-1.
          mergedDt.AcceptChanges();
          i--;
          counter++;
        }
        else
        {
          mergedDt.Rows[i]["bis"] = mergedDt.Rows[i]["von"];
          // A break in the run starts a new range whose bis equals its own von.
          counter = 0;
        }
        vonStr = null;
        bisStr = null;
      }
      foreach (DataColumn column in mergedDt.Columns)
      {
        column.ReadOnly = true;
      }
      return mergedDt;
    }

    /// <summary>
    /// Reads CONFIG.FPW in configPath and uses the value of the "Default" line as the base. DBF
    /// appends \dbf\ and LOG appends \ifc\internet\spider\, each accepted in three spellings.
    /// </summary>
    public static string getPath(string configPath, string kindOfPath)
    {
      string path = null;
      string[] stringArray = new string[1000];
      string line;
      System.IO.StreamReader file = new System.IO.StreamReader(configPath + "CONFIG.FPW");

      while ((line = file.ReadLine()) != null)
      {
        stringArray = line.Split('=');

        // Later Default lines override earlier ones. The result is null if there is no such line
        // or kindOfPath matches neither kind.
        if (stringArray[0] == "Default")
        {
          if (kindOfPath.Equals("DBF") || kindOfPath.Equals("dbf") || kindOfPath.Equals("Dbf"))
          {
            path = stringArray[1] + "\\dbf\\";
          }
          else if (kindOfPath.Equals("LOG") || kindOfPath.Equals("log") || kindOfPath.Equals("Log"))
          {
            path = stringArray[1] + "\\ifc\\internet\\spider\\";
          }
        }
      }
      file.Close();
      return path;
    }

    /// <summary>
    /// Reverses the dot-separated parts of the date, so a.b.c becomes c-b-a. The input must contain
    /// at least two dots.
    /// </summary>
    public static string changeDateFormat(string date)
    {
      string newDate = "";
      string[] humanDate = date.Split('.');

      newDate = humanDate[2] + "-" + humanDate[1] + "-" + humanDate[0];
      return newDate;
    }

    /// <summary>
    /// The first line supplies the column names. Each later line fills one row from as many fields
    /// as there are headers, so a shorter line throws.
    /// </summary>
    public static DataTable ConvertCSVtoDataTable(string strFilePath)
    {
      DataTable dt = new DataTable();
      using (StreamReader sr = new StreamReader(strFilePath))
      {
        string csvStrColum = sr.ReadLine();
        string[] csvColumns = csvStrColum.Split(',');
        foreach (string column in csvColumns)
        {
          dt.Columns.Add(column);
        }

        while (!sr.EndOfStream)
        {
          string[] csvRow = sr.ReadLine().Split(',');
          DataRow dr = dt.NewRow();
          for (int i = 0; i < csvColumns.Length; i++)
          {
            if (i == 1)
            {
              // The field at index 1 is taken to be a dot-separated date and is rewritten by
              // changeDateFormat.
              csvRow[i] = changeDateFormat(csvRow[i]);
            }
            dr[i] = csvRow[i];
          }
          dt.Rows.Add(dr);
        }
      }
      return dt;
    }

    /// <summary>
    /// Copies from ifcPath\avail_S.csv the lines whose flag field is true. Restriction reads the
    /// last field, Rate the second-to-last and Room the third-to-last. The result goes to
    /// xml\avail_S_checked.csv.
    /// </summary>
    public static void selectWhere(string selection)
    {
      string path = HotSpiderSettings.ifcPath;

      int rowCounter = 0;
      string sLineChecked = "";
      string[] sRow = new string[1000];
      string sLine = null;
      int idxTypSelect = 0;

      switch (selection)
      {
        case "Restriction":
          idxTypSelect = 1;
          break;

        case "Rate":
          idxTypSelect = 2;
          break;

        case "Room":
          idxTypSelect = 3;
          break;
      }
      StreamReader availFileCsv = new StreamReader(path + "avail_S.csv");

      while ((sLine = availFileCsv.ReadLine()) != null)
      {
        if (rowCounter == 0)
          sLineChecked = sLine;

        sRow = sLine.Split(',');
        // Accepted true spellings are T, t, True, true, TRUE, .T. and WAHR. Any other value drops
        // the line.
        if (sRow[sRow.Length - idxTypSelect].Equals("T") || sRow[sRow.Length - idxTypSelect].Equals("True") || sRow[sRow.Length - idxTypSelect].Equals(".T.") || sRow[sRow.Length - idxTypSelect].Equals("TRUE") || sRow[sRow.Length - idxTypSelect].Equals("true") || sRow[sRow.Length - idxTypSelect].Equals("t") || sRow[sRow.Length - idxTypSelect].Equals("WAHR"))
          sLineChecked = sLineChecked + Environment.NewLine + sLine;

        rowCounter++;
      }
      // Only the header, with no data lines after it, is written when nothing matches.
      // ReadCsvAsXML then reports that no data was received.
      System.IO.File.WriteAllText(path + "xml\\avail_S_checked.csv", sLineChecked);
      availFileCsv.Close();
    }

    /// <summary>
    /// Convert Text to CSV-Format
    /// </summary>
    public static string txtToCsvFormat(string str)
    {
      str = str.Replace("\"", "");
      str = str.Replace(";", ",");
      str = str.Trim();
      return str;
    }

    /// <summary>
    /// Turns avail_S_checked.csv into XML named after elementName. For Room, Rate and Restriction
    /// it applies CsvInv, CsvRate or CsvRest.xslt respectively, then merges date runs through
    /// UpdateAvailabData. The empty result is returned after an empty file or any failure.
    /// </summary>
    public static string ReadCsvAsXML(string elementName, string chooseA, string chooseB, string chooseC)
    {
      string XML = "";
      string xmlTypPath = HotSpiderSettings.ifcPath+"xml\\avail_S.xml";

      DataSet ds = new DataSet();
      ds.Tables.Add(ConvertCSVtoDataTable(HotSpiderSettings.ifcPath + "xml\\avail_S_checked.csv")); //DataTable from filename String
      if (ds.Tables[0].Rows.Count == 0)
      {
        System.Windows.Forms.MessageBox.Show("Die Hotel-Spider Schnittstelle hat keine Daten erhalten. Bitte bestätigen oder wiederholen sie ihre Eingabe.", "Hotel-Spider");
        // Under a message loop CloseApplication returns, so the method continues and returns the
        // empty XML.
        HotelInterfaceTools.CloseApplication();
      }
      else
      {
        ds.DataSetName = elementName + "s";
        ds.Tables[0].TableName = elementName;
        // The table is first written to xml\avail_S.xml. The transform then reads that file.
        ds.Tables[0].WriteXml(xmlTypPath); // Write Data in Xml-file  ElementName=XXX 
        
        XslCompiledTransform xsl = new XslCompiledTransform();
        try
        {
          if (elementName.Equals("Room"))
          {

          if (File.Exists(HotSpiderSettings.ifcPath + "xslt\\CsvInv.xslt"))
          {
            xsl.Load(HotSpiderSettings.ifcPath + "xslt\\CsvInv.xslt");
          }
          else
          {
            HotelInterfaceTools.WriteLog("Folgende Datei fehlt: " + HotSpiderSettings.ifcPath + "xslt\\CsvInv.xslt");
            System.Windows.Forms.MessageBox.Show("Fehler beim Bearbeiten der Zimmer-Daten. Bitte wenden sie sich an den Support.", "Hotel-Spider - Fehlermeldung!");
            HotelInterfaceTools.CloseApplication();
            return XML;
          }
          }
          else if (elementName.Equals("Rate"))
          {
            if (File.Exists(HotSpiderSettings.ifcPath + "xslt\\CsvRate.xslt"))
            {
              xsl.Load(HotSpiderSettings.ifcPath + "xslt\\CsvRate.xslt");
            }
            else
            {
              HotelInterfaceTools.WriteLog("Folgende Datei fehlt: " + HotSpiderSettings.ifcPath + "xslt\\CsvRate.xslt");
              System.Windows.Forms.MessageBox.Show("Fehler beim Bearbeiten der Preis-Daten. Bitte wenden sie sich an den Support.", "Hotel-Spider - Fehlermeldung!");
              HotelInterfaceTools.CloseApplication();
              return XML;
            }
          }
          else if (elementName.Equals("Restriction"))
          {
            if (File.Exists(HotSpiderSettings.ifcPath + "xslt\\CsvRest.xslt"))
            {
              xsl.Load(HotSpiderSettings.ifcPath + "xslt\\CsvRest.xslt");
            }
            else
            {
              HotelInterfaceTools.WriteLog("Folgende Datei fehlt: " + HotSpiderSettings.ifcPath + "xslt\\CsvRest.xslt");
              System.Windows.Forms.MessageBox.Show("Fehler beim Bearbeiten der Einschränkungs-Daten. Bitte wenden sie sich an den Support.", "Hotel-Spider - Fehlermeldung!");
              HotelInterfaceTools.CloseApplication();
              return XML;
            }
          }
          // The transformed result is written beside the input as avail_S.xml_TEMP.xml and is read
          // back below.
          xsl.Transform(xmlTypPath, xmlTypPath + "_TEMP.xml");
        }
        catch (XsltException exc)
        {
          HotelInterfaceTools.WriteLog("Fehler beim Transformieren der XML-Dateien: "+exc);
          System.Windows.Forms.MessageBox.Show("Fehler beim Bearbeiten der Zimmer-Daten. Bitte wenden sie sich an den Support.", "Hotel-Spider - Fehlermeldung!");
          HotelInterfaceTools.CloseApplication();
          return XML;
        }

        DataSet xmlDs = new DataSet();
        xmlDs.ReadXml(xmlTypPath + "_TEMP.xml");

        StringWriter tw = new StringWriter();
        // Only the first table of the transformed data is merged and serialized.
        HotelInterfaceTools.UpdateAvailabData(xmlDs.Tables[0], chooseA, chooseB, chooseC).WriteXml(tw);

        XML = tw.ToString();
      }
      return XML;
    }

    /// <summary>
    /// Runs qStrAvail against the LOG directory as the OLE DB data source. It then names and merges
    /// the result like ReadCsvAsXML, but without any XSLT step.
    /// </summary>
    public static string ReadOleDbAsXML(string qStrAvail, string elementName, string chooseA, string chooseB, string chooseC)
    {
      string XML = "";
      DataSet ds = new DataSet();
      ds = ReadOleDbTable(HotelInterfaceTools.getPath(HotSpiderSettings.localPath, "LOG"), qStrAvail);
      // The table count is checked first, because ReadOleDbTable returns a DataSet without tables
      // after a query error.
      if (ds.Tables.Count == 0 || ds.Tables[0].Rows.Count == 0)
      {
        System.Windows.Forms.MessageBox.Show("Die Hotel-Spider Schnittstelle hat keine Daten erhalten. Bitte bestätigen oder wiederholen sie ihre Eingabe.", "Hotel-Spider");
        HotelInterfaceTools.CloseApplication();
      }
      else
      {
        ds.DataSetName = elementName + "s";
        ds.Tables[0].TableName = elementName;
        StringWriter tw = new StringWriter();
        HotelInterfaceTools.UpdateAvailabData(ds.Tables[0], chooseA, chooseB, chooseC).WriteXml(tw);

        XML = tw.ToString();
      }
      return XML;
    }

    /// <summary>
    /// Rewrites the file in place without its first line.
    /// </summary>
    public static void prepaireXMLforString(string path)
    {
      var lines = File.ReadAllLines(path);
      File.WriteAllLines(path, lines.Skip(1).ToArray());
    }

    /// <summary>
    /// Transforms LorvaZa_Data_&lt;type&gt;.xml_1.xml, _2 and so on into
    /// Spider_&lt;type&gt;.xml_&lt;n&gt;.xml, stopping at the first missing number.
    /// </summary>
    public static void TranformInv(string path, string type)
    {
      int j = 1;
      XslCompiledTransform xslR = new XslCompiledTransform();
      try
      {
        if (File.Exists(path + "xslt\\IsendTo" + type + ".xslt"))
        {
          xslR.Load(path + "xslt\\IsendTo" + type + ".xslt");
          // Numbering starts at 1, matching the file_<n>.xml names that SplittXml saves.
          while (File.Exists(path + "xml\\LorvaZa_Data_" + type + ".xml_" + j + ".xml"))
          {
            xslR.Transform(path + "xml\\LorvaZa_Data_" + type + ".xml_" + j + ".xml", path + "xml\\Spider_" + type + ".xml_" + j + ".xml");
            j++;
          }
        }
        else
        {
          HotelInterfaceTools.WriteLog("Folgende Datei fehlt: "+path+"xslt\\IsendTo"+type+".xslt");
          System.Windows.Forms.MessageBox.Show("Fehler beim Bearbeiten der Daten. Bitte wenden sie sich an den Support.", "Hotel-Spider - Fehlermeldung!");
          HotelInterfaceTools.CloseApplication();
        }
      }
      catch (XsltException exc)
      {
        HotelInterfaceTools.WriteLog("Fehler beim Transformieren der XML-Dateien: " + exc);
        System.Windows.Forms.MessageBox.Show("Fehler beim Bearbeiten der Zimmer-Daten. Bitte wenden sie sich an den Support.", "Hotel-Spider - Fehlermeldung!");
        HotelInterfaceTools.CloseApplication();
        return;
      }

      // After the loop j is one past the last transformed number. So files 1 to j-1 lose their
      // first line, and none do if the XSLT was missing.
      for (int i = 1; i <= j - 1; i++)
      {  
        HotelInterfaceTools.prepaireXMLforString(path + "xml\\Spider_" + type + ".xml_" + i + ".xml");
      }
    }


    /// <summary>
    /// Builds CSV rows from an XML string. Each typ element starts a new row with TimeStamp, and
    /// each text node appends ",value". For example, an element holding typ X and code Y gives
    /// "&lt;timestamp&gt;,X,Y", which matches the data-log headers.
    /// </summary>
    public static string XmlToCSV(string xmlString)
    {
      string str = "";

      using (XmlReader reader = XmlReader.Create(new StringReader(xmlString)))
      {
          while (reader.Read())
          {
              // Reading stops at the first closing Rooms, Rates or Restrictions tag, so later
              // content is ignored.
              if (reader.NodeType == XmlNodeType.EndElement && (reader.Name.Equals("Rooms") || reader.Name.Equals("Rates") || reader.Name.Equals("Restrictions")))
              {
                  return str;
              }
              else if (reader.NodeType == XmlNodeType.Element && reader.Name.Equals("typ"))
              {
                  if (str.Equals(""))
                  {
                      str = TimeStamp();
                  }
                  else
                  {
                      str = str + Environment.NewLine + TimeStamp();
                  }
              }
              else if (reader.NodeType == XmlNodeType.Text)
              {
                  str = str + "," + reader.Value;
              }
          }
          return str;
      }
      
    }

    /// <summary>
    /// Deletes the .dat work files and avail_S.csv from the LOG directory, then every file in
    /// ifcPath\xml\. After that it exits the application.
    /// </summary>
    public static void CloseApplication()
    {
      string path = HotelInterfaceTools.getPath(HotSpiderSettings.localPath, "LOG");

      if (File.Exists(path + "room_U.dat")) File.Delete(path + "room_U.dat");
      if (File.Exists(path + "price_U.dat")) File.Delete(path + "price_U.dat");
      if (File.Exists(path + "restrict_U.dat")) File.Delete(path + "restrict_U.dat");
      if (File.Exists(path + "avail_S.csv")) File.Delete(path + "avail_S.csv");
      if (File.Exists(path + "inUse.dat")) File.Delete(path + "inUse.dat");
      // This also removes the intermediate and split XML files written by the other helpers.
      Array.ForEach(Directory.GetFiles(HotSpiderSettings.ifcPath + "xml\\"), File.Delete);
      // Application.Exit returns to the caller after closing the forms, while Environment.Exit
      // ends the process with code 1. Callers in a WinForms app therefore keep running until they
      // return.
      if (Application.MessageLoop)
      {
        // WinForms app
        Application.Exit();
      }
      else
      {
        // Console app
        System.Environment.Exit(1);
      }
     }

    /// <summary>
    /// Splits the child elements of the root of file into chunks of count elements under a new root
    /// called name. Each chunk is saved as file_1.xml, file_2.xml and so on.
    /// </summary>
    public static void SplittXml(string file, byte count, string name)
    {
      int sCount = 0;
      int sFileCount = 0;
      int totElements = 0;
        try
        {
          System.Xml.Linq.XDocument doc = System.Xml.Linq.XDocument.Load(file);
          System.Xml.Linq.XElement x = new System.Xml.Linq.XElement(name);
          foreach (System.Xml.Linq.XElement element in doc.Root.Elements())
          {
            totElements = totElements + 1;
            // With count 3 and 7 children, saves happen at children 3 and 6 because sCount reaches
            // 2. The 7th child is also saved because it is the last one, which gives files of 3, 3
            // and 1 elements.
            if (sCount < (count - 1) & totElements <= ((doc.Root.Elements().Count()) - 1))
            {
              sCount = sCount + 1;
              x.Add(element);
            }
            else
            {
              sCount = 0;
              x.Add(element);
              x.Save(file + "_" + ++sFileCount + ".xml");
              // RemoveAll empties the chunk root so the next chunk starts with no elements.
              x.RemoveAll();
            }
          }
        }
        catch (XmlException e)
        {
          HotelInterfaceTools.WriteLog("Fehler beim Splitten von XML: " + e);
          System.Windows.Forms.MessageBox.Show("Fehler beim Splitten von XML-Datei. Bitte wenden sie sich an den Support.", "Hotel-Spider - Fehlermeldung!");
          CloseApplication();
        }  

    }
  }
}
