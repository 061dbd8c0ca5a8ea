using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using System.Windows.Forms;
using MySql.Data.MySqlClient;

namespace EvnoMex
{
    /// <summary>
    /// Class to handle EvnoMex usage tracking
    /// </summary>
    public class UsageTracking
    {
        /// <summary>
        /// Csv filename
        /// </summary>
        private const string csvFileName = "usagetmp";

        /// <summary>
        /// Value to switch on/off the debuging messages
        /// </summary>
        private bool okDebug;

        /// <summary>
        /// Message error if an error happens
        /// </summary>
        public string errorMessage;

        /// <summary>
        /// Server connection
        /// </summary>
        private MySqlConnection conn;

        /// <summary>
        /// Record MacAddress
        /// </summary>
        private string macAddress;

        /// <summary>
        /// Id for this MacAddress in the MySQL database
        /// </summary>
        private int macAddressID;

        /// <summary>
        /// String with the name of the Tool
        /// </summary>
        private string toolName;

        /// <summary>
        /// Id for this Tool in the MySQL database
        /// </summary>
        private byte toolID;

        /// <summary>
        /// Number of Tool executions (if 0 => just open the program!!)
        /// </summary>
        public int nExecutions;

        /// <summary>
        /// Directory where to store the csv file if there is any problem with the connection
        /// with the MySQL database
        /// </summary>
        private string csvFileDir;

        /// <summary>
        /// Number of days between 1st Jan 2015 and the creation of this instance of the class
        /// </summary>
        private int daysSince2015;

        /// <summary>
        /// Date of the tool version read from the database
        /// </summary>
        private DateTime version;

        /// <summary>
        /// Value to record if the local build number matches the one on the server
        /// </summary>
        private bool UpToDate;

        /// <summary>
        /// Constructor of the class;
        /// It creates the connexion object with mySQL database
        /// creates a new entry to the server if First tool
        /// looks for toolID and macAddressID
        /// </summary>
        public UsageTracking(string macAddress0, string toolName0, string csvFileDir0)
        {
            this.okDebug = false;
            this.errorMessage = "";
            this.macAddress = macAddress0;
            this.toolName = toolName0;
            this.csvFileDir = csvFileDir0;
            // The application config must contain a connection string named UsageTracking.
            String connectionString = System.Configuration.ConfigurationManager.ConnectionStrings["UsageTracking"].ConnectionString;
            conn = new MySqlConnection();
            this.conn.ConnectionString = connectionString;
            // The connection is only probed here and closed at once, because every helper opens
            // and closes it itself. The csv upload runs before the ID lookups because it leaves
            // macAddressID and toolID at the values of the last uploaded line; the lookups then
            // set them for this machine and tool.
            if (this.OpenConnection() == true)
            {
                //First close the connection
                this.CloseConnection();
                //First upload to the server the records in the csv file if any (beacuse there was problems with the conection with the database)
                this.CopyCsvToServer();
                //Get the MacID and if new record with the new MacAddress
                this.GetAddMacAddressID();
                //Get the ToolID and if new record with the new Tool
                this.GetAddToolID();

                //Keeping up to date the tool
                //First Get the build number from the database
                string buildNumber = "";
                // Any failure leaves buildNumber empty, which counts as up to date.
                try
                {
                    this.OpenConnection();
                    string query = "SELECT Number FROM Build WHERE id=1;";
                    MySqlCommand cmd = new MySqlCommand(query, this.conn);
                    MySqlDataReader dataReader = cmd.ExecuteReader();
                    while (dataReader.Read())
                    {
                        buildNumber = dataReader.GetString("Number");
                    }
                }
                catch (Exception e)
                {
                    buildNumber = "";
                }
                this.CloseConnection();
                //Second look for a swidtag file in the current dir and read the build number embeded in it
                string buildNumberLocal = "";
                // A missing file, a missing tag or a read error leaves buildNumberLocal empty,
                // which counts as up to date.
                try
                {
                    // Only the first swidtag file in the current working directory is read. The
                    // version is the text between the first '>' and the next '<' on the tag line,
                    // so <swid:name id="version_name">1.2</swid:name> gives 1.2.
                    string[] fileNames = Directory.GetFiles(Directory.GetCurrentDirectory(), "*.swidtag");
                    if(fileNames.Length > 0)
                    {
                        string[] fileLines = File.ReadAllLines(fileNames[0]);
                        for (int i = 0; i < fileLines.Length; i++)
                        {
                            if (fileLines[i].Contains("<swid:name id=\"version_name\">"))
                            {
                                string dummy = fileLines[i].Substring(fileLines[i].IndexOf(">") + 1);
                                buildNumberLocal = dummy.Substring(0, dummy.IndexOf("<"));
                                fileLines = null;
                                break;
                            }
                        }
                    }
                }
                catch(Exception e)
                {
                    buildNumberLocal = "";
                }
                //Third compare them, if the build numbers are the same there is not necessary to check the
                //database for tool updates
                if (buildNumber.Equals("")) this.UpToDate = true;
                else if (buildNumberLocal.Equals("")) this.UpToDate = true;
                else if (buildNumber.Substring(buildNumber.IndexOf(":") + 1).Equals(buildNumberLocal.Substring(buildNumberLocal.IndexOf(":") + 1)))
                    this.UpToDate = true;
                else this.UpToDate = false;
            }
            else
            {
                // Without a connection these invalid IDs make Record skip the database and write
                // to the csv file, and no build check is made.
                this.macAddressID = -1;
                this.toolID = 0;
                this.UpToDate = true;
            }

            // Set after the csv upload above, because that upload overwrites daysSince2015 and
            // nExecutions with the values of each uploaded line.
            this.nExecutions = 0;
            DateTime date1 = new DateTime(2015, 1, 1);
            // Whole days from the reference date to now, truncated; this value is stored with each
            // usage record.
            this.daysSince2015 = (int)(DateTime.Now.Subtract(date1).TotalDays);

        }

        /// <summary>
        /// Open connection to database
        /// </summary>
        /// <returns></returns>
        private bool OpenConnection()
        {
            try
            {
                // Only MySqlException is caught here, so other exception types from Open reach the
                // caller.
                this.conn.Open();
                // A successful open clears errorMessage, so a message from an earlier step is
                // lost; read it right after the call of interest.
                this.errorMessage = "";
                return true;
            }
            catch (MySqlException ex)
            {
                this.errorMessage = "Error: " + ex.Message;
                if (this.okDebug) MessageBox.Show(this.errorMessage, "Error Message", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
        }

        /// <summary>
        /// Close connection
        /// </summary>
        /// <returns></returns>
        private bool CloseConnection()
        {
            try
            {
                this.conn.Close();
                return true;
            }
            catch (MySqlException ex)
            {
                this.errorMessage = "Error: " + ex.Message;
                if (this.okDebug) MessageBox.Show(this.errorMessage, "Error Message", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
        }

        /// <summary>
        /// Execute Query in SQL database
        /// </summary>
        /// <param name="query"></param>
        /// <returns></returns>
        private bool ExecuteQuery(string query)
        {
            // Returns true only if the statement ran; errors go to errorMessage instead of being
            // thrown.
            bool flag = false;
            //open connection
            if (this.OpenConnection() == true)
            {
                //create command and assign the query and connection to it
                MySqlCommand cmd = new MySqlCommand(query, this.conn);
                //Execute command
                try
                {
                    cmd.ExecuteNonQuery();
                    flag = true;
                    if (this.okDebug) MessageBox.Show("query= " + query +
                        Environment.NewLine + "Executed succesfully!", "Debug Message",
                    MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
                catch (Exception ex)
                {
                    this.errorMessage = "Error: " + ex.Message + Environment.NewLine + "query= " + query;
                    if (this.okDebug) MessageBox.Show(this.errorMessage, "Error Message", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                //close connection
                this.CloseConnection();
            }
            return flag;
        }

        /// <summary>
        /// Get and Add if it does not exist the Mac Address field in SQL
        /// </summary>
        /// <returns></returns>
        private bool GetAddMacAddressID()
        {
            //First Get the mac address id
            bool flag = this.GetMacAddressID();
            //If not found Add the field
            if (!flag)
            {
                // The insert is followed by a fresh lookup so that the ID is the one the database
                // assigned.
                if (this.AddMacAddressID()) flag = this.GetMacAddressID();
            }
            return flag;
        }

        /// <summary>
        /// Get the macid for this tool mac address
        /// </summary>
        /// <returns></returns>
        private bool GetMacAddressID()
        {
            this.macAddressID = -1;
            // Starts true, so an empty MAC, a failed connection or a failed query returns true
            // with macAddressID -1, and GetAddMacAddressID does not insert. Only a query that ran
            // and matched no row returns false.
            bool flag = true;
            if (this.macAddress.Length > 0)
            {
                if (this.OpenConnection() == true)
                {
                    // LIKE treats % and _ in the value as wildcards; a plain hex MAC string
                    // contains neither.
                    string query = "SELECT * FROM macaddress WHERE name LIKE @name";
                    try
                    {
                        MySqlCommand cmd = new MySqlCommand(query, this.conn);
                        cmd.Parameters.AddWithValue("@name", this.macAddress);
                        MySqlDataReader dataReader = cmd.ExecuteReader();
                        this.errorMessage = "";
                        while (dataReader.Read())
                        {
                            // The first matching row gives the ID; any further rows are listed in
                            // errorMessage.
                            if (this.macAddressID == -1)
                            {
                                this.macAddressID = dataReader.GetInt32("id");
                                if (this.okDebug) MessageBox.Show("MacAddressID= " + this.macAddressID.ToString(),
                                                             "Debug Message",
                                                             MessageBoxButtons.OK,
                                                             MessageBoxIcon.Information);
                            }
                            else
                            {
                                if (this.errorMessage.Length > 0) this.errorMessage += Environment.NewLine;
                                this.errorMessage += "Error: Duplicated MacAddressID " +
                                         dataReader.GetInt32("id").ToString();
                            }

                        }
                        flag = (this.macAddressID != -1) ? true : false;
                        if (this.okDebug && !flag) MessageBox.Show("MacAddress= " + this.macAddress + " not found in Table => need to be added!",
                                                "Debug Message",
                                                 MessageBoxButtons.OK,
                                                 MessageBoxIcon.Information);
                        if (this.okDebug && this.errorMessage.Length > 0) MessageBox.Show(this.errorMessage, "Error Message",
                                                  MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                    catch (Exception ex)
                    {
                        this.errorMessage = "Error: " + ex.Message + Environment.NewLine + "query= " + query;
                        if (this.okDebug) MessageBox.Show(this.errorMessage, "Error Message", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }

                    //close connection
                    this.CloseConnection();
                }
            }
            return flag;
        }

        /// <summary>
        /// Add new entry to the Mac address table with field "name"
        /// </summary>
        /// <returns></returns>
        private bool AddMacAddressID()
        {
            string query = "INSERT INTO macaddress (name) VALUES (@name)";
            bool flag = false;
            if (this.OpenConnection() == true)
            {
                MySqlCommand cmd = new MySqlCommand(query, this.conn);
                //Assign the query using parameters
                cmd.Parameters.AddWithValue("@name", this.macAddress);
                //Execute command
                try
                {
                    cmd.ExecuteNonQuery();
                    flag = true;
                    if (this.okDebug) MessageBox.Show("query= " + query +
                        Environment.NewLine + "Executed succesfully!", "Debug Message",
                    MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
                catch (Exception ex)
                {
                    this.errorMessage = "Error: " + ex.Message + Environment.NewLine + "query= " + query;
                    if (this.okDebug) MessageBox.Show(this.errorMessage, "Error Message", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                //close connection
                this.CloseConnection();
            }
            return flag;
        }

        /// <summary>
        /// Get and Add if it does not exist the Tool field in SQL
        /// </summary>
        /// <returns></returns>
        private bool GetAddToolID()
        {
            //First Get the tool id
            bool flag = this.GetToolID();
            //If not found Add the field
            if (!flag)
            {
                if (this.AddToolID()) flag = this.GetToolID();
            }
            return flag;
        }

        /// <summary>
        /// Get the toolid for this tool
        /// </summary>
        /// <returns></returns>
        private bool GetToolID()
        {
            // 0 means not found, so tool IDs in the database must start at 1; toolID is a byte,
            // which holds at most 255.
            this.toolID = 0;
            // Starts true, so an empty name, a failed connection or a failed query returns true
            // with toolID 0, and no insert is tried. Only a query that ran and matched no row
            // returns false.
            bool flag = true;
            if (this.toolName.Length > 0)
            {
                if (this.OpenConnection() == true)
                {
                    string query = "SELECT * FROM tools WHERE name = @name";
                    try
                    {
                        MySqlCommand cmd = new MySqlCommand(query, this.conn);
                        cmd.Parameters.AddWithValue("@name", this.toolName);
                        MySqlDataReader dataReader = cmd.ExecuteReader();
                        this.errorMessage = "";
                        while (dataReader.Read())
                        {
                            if (this.toolID == 0)
                            {
                                this.toolID = dataReader.GetByte("id");
                                // version comes from the date column of the first matching row.
                                this.version = dataReader.GetDateTime("date");
                                if (this.okDebug) MessageBox.Show("Tool Name= " + this.toolName + ", ID= " +
                                     this.toolID.ToString() + ", Date= " + this.version.ToString(),
                                     "Debug Message",
                                     MessageBoxButtons.OK,
                                     MessageBoxIcon.Information);
                            }
                            else
                            {
                                if (this.errorMessage.Length > 0) this.errorMessage += Environment.NewLine;
                                this.errorMessage += "Error: Duplicated ToolID " +
                                                     dataReader.GetInt32("id").ToString();
                            }
                        }
                        flag = (this.toolID > 0) ? true : false;
                        if (this.okDebug && !flag) MessageBox.Show("toolName= " + this.toolName + " not found in Table => need to be added!",
                                                "Debug Message",
                                                 MessageBoxButtons.OK,
                                                 MessageBoxIcon.Information);
                        if (this.okDebug && this.errorMessage.Length > 0) MessageBox.Show(this.errorMessage, "Error Message",
                                                  MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                    catch (Exception ex)
                    {
                        this.errorMessage = "Error: " + ex.Message + Environment.NewLine + "query= " + query;
                        if (this.okDebug) MessageBox.Show(this.errorMessage, "Error Message", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }

                    //close connection
                    this.CloseConnection();
                }
            }
            return flag;
        }

        /// <summary>
        /// Add new entry to the tool table with field "name"
        /// </summary>
        /// <returns></returns>
        private bool AddToolID()
        {
            string query = "INSERT INTO tools (name) VALUES (@name)";
            bool flag = false;
            if (this.OpenConnection() == true)
            {
                MySqlCommand cmd = new MySqlCommand(query, this.conn);
                //Assign the query using parameters
                cmd.Parameters.AddWithValue("@name", this.toolName);
                cmd.Parameters.AddWithValue("@date", "1900-01-01 00:00:00");
                //Execute command
                try
                {
                    cmd.ExecuteNonQuery();
                    flag = true;
                    if (this.okDebug) MessageBox.Show("query= " + query +
                        Environment.NewLine + "Executed succesfully!", "Debug Message",
                    MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
                catch (Exception ex)
                {
                    this.errorMessage = "Error: " + ex.Message + Environment.NewLine + "query= " + query;
                    if (this.okDebug) MessageBox.Show(this.errorMessage, "Error Message", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                //close connection
                this.CloseConnection();
            }
            return flag;
        }

        /// <summary>
        /// Update Date/Time for a tool in MySQL Database
        /// </summary>
        /// <param name="newDate"> DateTime</param>
        /// <returns></returns>
        public bool UpdateToolDateTime(DateTime newDate, String ToolName)
        {
            // Produces yyyy-MM-dd HH:mm:ss with two-digit fields, so hour 9, minute 5 and second 7
            // give 09:05:07; the year is not padded.
            String dateString = newDate.Year + "-" +
                               newDate.Month.ToString("00") + "-" +
                               newDate.Day.ToString("00") + " " +
                               newDate.Hour.ToString("00") + ":" +
                               newDate.Minute.ToString("00") + ":" +
                               newDate.Second.ToString("00");
            // Matches by the ToolName argument, not this instance's tool, and updates every row
            // with that name.
            string query = "UPDATE tools SET date = @date WHERE name = @name";
            bool flag = false;
            if (this.OpenConnection() == true)
            {
                MySqlCommand cmd = new MySqlCommand(query, this.conn);
                cmd.Parameters.AddWithValue("@date", dateString);
                cmd.Parameters.AddWithValue("@name", ToolName);
                //Execute command
                try
                {
                    cmd.ExecuteNonQuery();
                    flag = true;
                    if (this.okDebug) MessageBox.Show("query= " + query +
                        Environment.NewLine + "Executed succesfully!", "Debug Message",
                    MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
                catch (Exception ex)
                {
                    this.errorMessage = "Error: " + ex.Message + Environment.NewLine + "query= " + query;
                    if (this.okDebug) MessageBox.Show(this.errorMessage, "Error Message", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                //close connection
                this.CloseConnection();
            }
            return flag;
        }

        /// <summary>
        /// Record Tool usage in the MySQL database
        /// If it can not connect to the database it records the info in the local csvFile
        /// for later upload
        /// </summary>
        /// <returns></returns>
        public bool Record()
        {
            //flag to check where the record has been done (false for connection with database problems => record to csv file)
            bool flag = false;
            //Check if the MacID and ToolID records are Ok
            if (this.macAddressID > -1 && this.toolID > 0)
            {
                // Runs only when both IDs are valid. Otherwise, and on any connection or insert
                // failure, the session goes to the csv file, and false is returned even if that
                // write works.
                string query = "INSERT INTO toolsusage (macid,toolid,days2015,executed) VALUES (@macid,@toolid,@days2015,@executed)";
                //open connection
                if (this.OpenConnection() == true)
                {
                    //create command and assign the query and connection to it
                    MySqlCommand cmd = new MySqlCommand(query, this.conn);
                    //Assign the query using parameters
                    cmd.Parameters.AddWithValue("@macid", this.macAddressID);
                    cmd.Parameters.AddWithValue("@toolid", this.toolID);
                    cmd.Parameters.AddWithValue("@days2015", this.daysSince2015);
                    cmd.Parameters.AddWithValue("@executed", this.nExecutions);
                    //Execute command
                    try
                    {
                        cmd.ExecuteNonQuery();
                        flag = true;
                        if (this.okDebug) MessageBox.Show("query= " + query +
                            Environment.NewLine + "Executed succesfully!", "Debug Message",
                        MessageBoxButtons.OK, MessageBoxIcon.Information);
                    }
                    catch (Exception ex)
                    {
                        this.errorMessage = "Error: " + ex.Message + Environment.NewLine + "query= " + query;
                        if (this.okDebug) MessageBox.Show(this.errorMessage, "Error Message", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                    //close connection
                    this.CloseConnection();
                }
            }
            //If the record did not happen in the MySQL database record it in a csv file
            //for future upload
            if (!flag) this.RecordCsv();

            return flag;
        }

        /// <summary>
        /// Record Tool usage in local csv file to be latter uploaded to the MySQL database
        /// </summary>
        private void RecordCsv()
        {
            try
            {
                //Create directory
                if (!Directory.Exists(this.csvFileDir))
                    Directory.CreateDirectory(this.csvFileDir);

                // Each line has the form mac,tool,days,executions. A comma inside the MAC or the
                // tool name gives more than four fields, and CopyCsvToServer then drops that line.
                string DataFile = Path.Combine(this.csvFileDir, csvFileName);
                bool append1 = File.Exists(DataFile);
                StreamWriter Writer = new StreamWriter(DataFile, append1);
                // Write all the values to the log file
                string line = this.macAddress + "," + this.toolName + "," + this.daysSince2015.ToString() + "," +
                    this.nExecutions.ToString();
                try { Writer.WriteLine(line); }
                finally { Writer.Close(); }
                if (this.okDebug) MessageBox.Show("Line= " + line + Environment.NewLine + "Recorded succesfully!", "Debug Message",
                MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            catch (Exception ex)
            {
                this.errorMessage = "Error: " + ex.Message;
                if (this.okDebug) MessageBox.Show(this.errorMessage, "Error Message", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Copy csv file to MySQL database
        /// It reads the csv file
        /// it splits MacAddress,ToolName,Days2015,Executed
        /// it adds mac address and tool if missing
        /// it adds the Record
        /// </summary>
        private void CopyCsvToServer()
        {
            // errorMessage is cleared here and then collects the rejected lines below.
            this.errorMessage = "";
            string DataFile = Path.Combine(this.csvFileDir, csvFileName);
            //Check if the csv file exist
            if (File.Exists(DataFile))
            {
                //Read the csv file and save all the lines in a list
                List<string> listLines = new List<string>();
                try
                {
                    // The reader is closed before any write, so the same file can be rewritten
                    // below.
                    using (StreamReader reader = new StreamReader(DataFile))
                    while (!reader.EndOfStream)
                    {
                        string line = reader.ReadLine();
                        //Check if the line has a reasonable number of comma separated values
                        if (!string.IsNullOrEmpty(line))
                        {
                            string[] values = line.Split(',');
                            // Lines without exactly four fields are not kept, so the rewrite or
                            // deletion below removes them from the file.
                            if (values.Length == 4)
                            {
                                listLines.Add(line);
                            }
                            else
                            {
                                this.errorMessage +=  "Line: '" + line + "' has not 4 comma separated values." +
                                             Environment.NewLine;
                            }
                        }
                    }
                    if (this.okDebug) MessageBox.Show(this.errorMessage + listLines.Count.ToString() + " lines read succesfully from usagetmp", "Debug Info",
                        MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                catch (Exception ex)
                {
                    this.errorMessage = "Error: " + ex.Message;
                    if (this.okDebug) MessageBox.Show(this.errorMessage, "Error Message",
                        MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return; //the csv file is kept for a later upload
                }

                //If there are lines in the csv file go on
                if (listLines.Count > 0)
                {
                    //Keep the current mac address and tool name to restore them after the upload
                    string macAddressOrig = this.macAddress;
                    // Each csv line temporarily replaces macAddress, toolName, daysSince2015 and
                    // nExecutions. Only the first two are restored, and macAddressID and toolID
                    // keep the values of the last line.
                    string toolNameOrig = this.toolName;
                    //Now copy to database each line and delete from the csv list if success
                    //Create boolean array for success of each line copy
                    bool[] flagLines = new bool[listLines.Count];
                    int counter = 0;
                    for (int i = 0; i < listLines.Count; i++)
                    {
                        string[] values = listLines[i].Split(',');
                        //Here it is better to use a try .. catch
                        // so if there is an overflow or format exception in the conversion
                        //from string to int or if the are not 4 comma separated values
                        // it goes to the catch; so impossible to be unnecesary deleted
                        try
                        {
                            this.macAddress = values[0];
                            this.toolName = values[1];
                            // A number that does not parse or overflows Int32 throws here, and the
                            // line stays in the file for the next upload.
                            this.daysSince2015 = Int32.Parse(values[2]);
                            this.nExecutions = Int32.Parse(values[3]);
                            // Short-circuits, so a failed lookup skips the insert. When Record
                            // fails it also appends the line to this csv file, but the rewrite
                            // below replaces the whole file, so the line is not kept twice.
                            flagLines[i] = (this.GetAddMacAddressID() && this.GetAddToolID() && this.Record()) ? true : false;
                        }
                        catch
                        {
                            flagLines[i] = false;
                        }
                        if (flagLines[i]) { counter = counter + 1; }
                    }
                    this.macAddress = macAddressOrig;
                    this.toolName = toolNameOrig;
                    //If all records were succesful delete the csv file
                    if (counter == listLines.Count)
                    {
                        this.deleteCsvFile();
                    }
                    else //overwrite the csv file with the records not sent
                    {
                        try
                        {
                            // Rewritten with only the lines that failed, in their original order.
                            using (StreamWriter writer = new StreamWriter(DataFile, false))
                            for (int i = 0; i < listLines.Count; i++)
                            {
                                if (!flagLines[i])
                                    writer.WriteLine(listLines[i]);
                            }
                            if (this.okDebug) MessageBox.Show((listLines.Count - counter).ToString() + 
                                " lines left in csv file", "Debug Message",
                                MessageBoxButtons.OK, MessageBoxIcon.Information);
                        }
                        catch (Exception ex)
                        {
                            this.errorMessage = "Error: " + ex.Message;
                            if (this.okDebug) MessageBox.Show(this.errorMessage, "Error Message",
                                MessageBoxButtons.OK, MessageBoxIcon.Error);
                        }
                    }
                }
                else //Delete the csvFile because there are no lines in it
                {
                    this.deleteCsvFile();
                }
            }
        }

        /// <summary>
        /// Delete csv file
        /// </summary>
        /// <returns></returns>
        private bool deleteCsvFile()
        {
            try
            {
                System.IO.File.Delete(Path.Combine(this.csvFileDir, csvFileName));
                return true;
            }
            catch (Exception ex)
            {
                this.errorMessage = "Error: " + ex.Message;
                if (this.okDebug) MessageBox.Show(this.errorMessage, "Error Message",
                                MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
        }

        /// <summary>
        /// Obtain MacAddress Table from MySQL server
        /// </summary>
        /// <param name="mAid"></param>
        /// <param name="mAname"></param>
        /// <param name="mAuser"></param>
        /// <returns></returns>
        private bool GetMacAddressTable(out int[] mAid, out string[] mAname, out string[] mAuser)
        {
            // All outputs stay empty unless the whole read succeeds.
            mAid = new int[0];
            mAname = new string[0];
            mAuser = new string[0];
            bool flag = false;
            if (this.OpenConnection() == true)
            {
                int counter = 0;
                string query = "SELECT * FROM macaddress";
                try
                {
                    MySqlCommand cmd = new MySqlCommand(query, this.conn);
                    MySqlDataReader dataReader = cmd.ExecuteReader();

                    //Create empty lists of values
                    List<int> mAid0 = new List<int>();
                    List<string> mAname0 = new List<string>();
                    List<string> mAuser0 = new List<string>();
                    this.errorMessage = "";
                    while (dataReader.Read())
                    {
                        mAid0.Add(dataReader.GetInt32("id"));
                        mAname0.Add(dataReader.GetString("name"));
                        // Column 2 is taken to be user; a NULL user becomes empty text.
                        mAuser0.Add(dataReader.IsDBNull(2) ? "" : dataReader.GetString("user"));
                        if (this.okDebug) MessageBox.Show("macaddress_id= " + mAid0[counter].ToString() +
                                                      " macaddress_name=" + mAname0[counter] +
                                                      " macaddress_user=" + mAuser0[counter],
                                                      "Debug Message",
                                                      MessageBoxButtons.OK,
                                                      MessageBoxIcon.Information);
                        counter++;
                    }
                    mAid = mAid0.ToArray();
                    mAname = mAname0.ToArray();
                    mAuser = mAuser0.ToArray();
                    flag = true;
                }
                catch (Exception ex)
                {
                    this.errorMessage = "Error: " + ex.Message + Environment.NewLine + "query= " + query;
                    if (this.okDebug) MessageBox.Show(this.errorMessage, "Error Message",
                                                      MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                //close connection
                this.CloseConnection();
            }
            return flag;
        }

        /// <summary>
        /// Read Tool Table contents
        /// </summary>
        /// <param name="tid"></param>
        /// <param name="tname"></param>
        /// <returns></returns>
        private bool GetToolsTable(out int[] tid, out string[] tname)
        {
            tid = new int[0];
            tname = new string[0];
            bool flag = false;
            if (this.OpenConnection() == true)
            {
                int counter = 0;
                string query = "SELECT * FROM tools";
                try
                {
                    MySqlCommand cmd = new MySqlCommand(query, this.conn);
                    MySqlDataReader dataReader = cmd.ExecuteReader();

                    //Create empty lists of values
                    List<int> tid0 = new List<int>();
                    List<string> tname0 = new List<string>();
                    this.errorMessage = "";
                    while (dataReader.Read())
                    {
                        tid0.Add(dataReader.GetInt32("id"));
                        tname0.Add(dataReader.GetString("name"));
                        if (this.okDebug) MessageBox.Show("tool_id= " + tid0[counter].ToString() +
                                                          " tool_name=" + tname0[counter],
                                                          "Debug Message",
                                                         MessageBoxButtons.OK,
                                                         MessageBoxIcon.Information);
                        counter++;
                    }
                    tid = tid0.ToArray();
                    tname = tname0.ToArray();
                    flag = true;
                }
                catch (Exception ex)
                {
                    this.errorMessage = "Error: " + ex.Message + Environment.NewLine + "query= " + query;
                    if (this.okDebug) MessageBox.Show(this.errorMessage, "Error Message",
                                                      MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                //close connection
                this.CloseConnection();
            }
            return flag;
        }

        /// <summary>
        /// Get ToolUsageTable
        /// </summary>
        /// <param name="tUmid"></param>
        /// <param name="tUtid"></param>
        /// <param name="tUd2015"></param>
        /// <param name="tUexe"></param>
        /// <param name="tUid"></param>
        /// <returns></returns>
        private bool GetToolUsageTable(out int[] tUmid, out int[] tUtid, out int[] tUd2015, out int[] tUexe, out int[] tUid)
        {
            tUmid = new int[0];
            tUtid = new int[0];
            tUd2015 = new int[0];
            tUexe = new int[0];
            tUid = new int[0];
            bool flag = false;
            if (this.OpenConnection() == true)
            {
                int counter = 0;
                string query = "SELECT * FROM toolsusage";
                try
                {
                    MySqlCommand cmd = new MySqlCommand(query, this.conn);
                    MySqlDataReader dataReader = cmd.ExecuteReader();

                    //Create empty lists of values
                    List<int> tUmid0 = new List<int>();
                    List<int> tUtid0 = new List<int>();
                    List<int> tUd20150 = new List<int>();
                    List<int> tUexe0 = new List<int>();
                    List<int> tUid0 = new List<int>();
                    this.errorMessage = "";
                    while (dataReader.Read())
                    {
                        tUmid0.Add(dataReader.GetInt32("macid"));
                        tUtid0.Add(dataReader.GetInt32("toolid"));
                        tUd20150.Add(dataReader.GetInt32("days2015"));
                        tUexe0.Add(dataReader.GetInt32("executed"));
                        tUid0.Add(dataReader.GetInt32("id"));
                        if (this.okDebug) MessageBox.Show("tU_mid= " + tUmid0[counter].ToString() +
                                                          " tU_tid=" + tUtid0[counter].ToString() +
                                                          "tU_d2015= " + tUd20150[counter].ToString() +
                                                          " tU_exe=" + tUexe0[counter].ToString() +
                                                          " tU_id=" + tUid0[counter].ToString(),
                                                          "Debug Message",
                                                         MessageBoxButtons.OK,
                                                         MessageBoxIcon.Information);
                        counter++;
                    }
                    tUmid = tUmid0.ToArray();
                    tUtid = tUtid0.ToArray();
                    tUd2015 = tUd20150.ToArray();
                    tUexe = tUexe0.ToArray();
                    tUid = tUid0.ToArray();
                    flag = true;
                }
                catch (Exception ex)
                {
                    this.errorMessage = "Error: " + ex.Message + Environment.NewLine + "query= " + query;
                    if (this.okDebug) MessageBox.Show(this.errorMessage, "Error Message",
                                                      MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                //close connection
                this.CloseConnection();
            }
            return flag;
        }

        /// <summary>
        /// Get the EvnoMex usage stats
        /// </summary>
        /// <param name="opMacAddress"></param>
        /// <param name="tUd2015min"></param>
        /// <param name="tUd2015max"></param>
        /// <param name="tname0"></param>
        /// <param name="nSessions"></param>
        /// <param name="nExec"></param>
        /// <param name="nPCs"></param>
        /// <returns></returns>
        public bool GetUsageStats(int opMacAddress, 
            int tUd2015min, int tUd2015max,
            out string[] tname0, out int[] nSessions, out int[] nExec, out int[] nPCs, out int nPCsTotal)
        {
            tname0 = new string[0];
            nSessions = new int[0];
            nExec = new int[0];
            nPCs = new int[0];
            nPCsTotal = 0;
            int[] mAid, tid, tUmid, tUtid, tUd2015, tUexe, tUid;
            string[] mAname, mAuser, tname;
            bool flag = this.GetMacAddressTable(out mAid, out mAname, out mAuser);
            if (flag)
            {
                // opMacAddress 0 keeps only this machine's MAC, 1 only MACs whose user starts with
                // the marker text in any case, and 2 the rest; any other value applies no MAC
                // filter.
                bool[] GARTENIXUser_flag = new bool[mAid.Length];
                if (opMacAddress == 1 || opMacAddress == 2)
                {
                    for (int i = 0; i < mAid.Length; i++)
                        GARTENIXUser_flag[i] = (mAuser[i].IndexOf("GARTENIX", StringComparison.OrdinalIgnoreCase) == 0) ? true : false;
                }
                flag = this.GetToolsTable(out tid, out tname);
                if (flag) //tid.Length and tname.Length should have the same size!
                {       //no need to check!
                    flag = this.GetToolUsageTable(out tUmid, out tUtid, out tUd2015, out tUexe, out tUid);
                    if (flag)
                    {
                        // The result arrays follow the order of the tools table as it was read.
                        tname0 = tname;
                        nSessions = new int[tname.Length];
                        nExec = new int[tname.Length];
                        nPCs = new int[tname.Length];
                        //use a temporary matrix to make sure the PCs do not repeat with different tool names
                        bool[,] Pcs = new bool[mAid.Length, tname.Length];
                        //First loop to check that the days between 1st January 2015 and now is between the min and max values
                        //and calculate the number of sessions and executions for each tool
                        for (int i = 0; i < tUexe.Length; i++)
                        {
                            // The day range is inclusive: min 10 and max 20 keep days 10 through
                            // 20.
                            bool flag1 = (tUd2015min <= tUd2015[i] && tUd2015[i] <= tUd2015max) ? true : false;
                            if (flag1)
                            {
                                // Usage rows whose MAC or tool ID is missing from the tables read
                                // above are skipped.
                                int aIndex = this.GetArrayIndexFromDatabaseIndex(tUmid[i], mAid);
                                flag1 = (aIndex >= 0) ? true : false;
                                if (flag1)
                                {
                                    string aName = mAname[aIndex];
                                    bool isGARTENIX = GARTENIXUser_flag[aIndex];
                                    if (opMacAddress == 0) flag1 = this.macAddress.Equals(aName, StringComparison.OrdinalIgnoreCase);
                                    else if (opMacAddress == 1) flag1 = isGARTENIX;
                                    else if (opMacAddress == 2) flag1 = !isGARTENIX;
                                    if (flag1)
                                    {
                                        int nTool = this.GetArrayIndexFromDatabaseIndex(tUtid[i], tid);
                                        flag1 = (nTool >= 0) ? true : false;
                                        if (flag1)
                                        {
                                            //add the sessions and executions for the nTool
                                            nSessions[nTool]++;
                                            // Each usage row is one session and its executed count
                                            // adds to nExec; a row with 0 executions still counts
                                            // as a session.
                                            nExec[nTool] += tUexe[i];
                                            //add to the PCs only if the PC executed this tool!
                                            Pcs[aIndex, nTool] = true;
                                        }
                                    }
                                }
                            }
                        }
                        //And now add the number of PCs and total of PCs using the tool
                        for (int iPc = 0; iPc < mAid.Length; iPc++)
                        {
                            // Each PC is counted once per tool and once in the total: PC A with
                            // tools 1 and 2 and PC B with tool 1 give nPCs 2 and 1, and nPCsTotal
                            // 2.
                            bool flagPCused = false;
                            for (int iTool = 0; iTool < tname.Length; iTool++)
                            {
                                if (Pcs[iPc, iTool])
                                {
                                    nPCs[iTool]++;
                                    flagPCused = true;
                                }
                            }
                            if (flagPCused) nPCsTotal++;
                        }
                    }
                }
            }
            return flag;
        }

        /// <summary>
        /// Returns the Array Index from the Database Index
        /// DBIndex = Database denoted Index
        /// </summary>
        /// <param name="DBIndex"></param>
        /// <param name="DBIndexArray"></param>
        /// <returns></returns>
        private int GetArrayIndexFromDatabaseIndex(int DBIndex, int[] DBIndexArray)
        {
            //finds the index "i" such that DBIndexArray[i] == DBIndex, -1 if not found
            int i = DBIndex - 1;
            // DBIndexArray must be ascending without duplicates. The search starts at DBIndex - 1,
            // which is a direct hit when IDs run 1, 2, 3… without gaps, then walks up and down
            // from there. With [1, 2, 4, 7], 4 gives 2, 3 gives -1 and 10 gives -1.
            if (i < 0) i = 0;
            else if (i >= DBIndexArray.Length) i = DBIndexArray.Length - 1;
            while (i < DBIndexArray.Length && DBIndexArray[i] < DBIndex) i++;
            if (i >= DBIndexArray.Length) i = -1;
            else
                while (i >= 0 && DBIndexArray[i] > DBIndex) i--;
            if (i < 0 || DBIndexArray[i] != DBIndex) i = -1;
            return i;
        }

        /// <summary>
        /// Updates the Build number in MySQL database (it must be done from the setup).
        /// </summary>
        /// <returns></returns>
        public bool UpdateBuildNumber()
        {
            // Stores the whole version text; the constructor compares only the part after the
            // first ':'. If the tag is not found, an empty number is stored, which the constructor
            // treats as up to date.
            string[] fileNames = Directory.GetFiles(@"L:\VS2010\GartenixToolBox\Setup_GartenixToolBoxIS\Setup_GartenixToolBoxIS\Express\Interm", "*.swidtag");
            string[] fileLines = File.ReadAllLines(fileNames[0]);
            int i = 0;
            string buildNumberLocal = "";
            while (i < fileLines.Length)
            {
                if (fileLines[i].Contains("<swid:name id=\"version_name\">"))
                {
                    string dummy = fileLines[i].Substring(fileLines[i].IndexOf(">") + 1);
                    buildNumberLocal = dummy.Substring(0, dummy.IndexOf("<"));
                    break;
                }
                i++;
            }
            string query = "UPDATE Build SET Number = @number WHERE id = \"1\";";
            bool flag = false;
            //open connection
            if (this.OpenConnection() == true)
            {
                //create command and assign the query and connection to it
                MySqlCommand cmd = new MySqlCommand(query, this.conn);
                cmd.Parameters.AddWithValue("@number", buildNumberLocal);
                //Execute command
                try
                {
                    cmd.ExecuteNonQuery();
                    flag = true;
                }
                catch (Exception ex)
                {
                    this.errorMessage = "Error: " + ex.Message + Environment.NewLine + "query= " + query;
                    // Unlike the other methods, this error is always shown, whatever okDebug is.
                    MessageBox.Show(this.errorMessage, "Error Message", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                //close connection
                this.CloseConnection();
            }
            return flag;
        }
    }
}
