/*
 * Holds persistent settings: browser command lines, the chosen browser, an FTP server path and
 * user, the last directory and an autosave flag. The constructor seeds defaults. Read replaces
 * them from an XML file in the common application data folder, and Write saves them back to the
 * same file. Read and Write share that path and all fields, so a Write followed by a Read
 * round-trips the settings. The exception is that Write keeps only browsers whose program file
 * exists and puts the selected browser first.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace xhtmledit
{
    public class XhtmlConfig
    {
        /// <summary>
        /// Each entry starts with a program path, either in double quotes or ended by the first
        /// space, followed by arguments; Write relies on this layout to find the program file.
        /// </summary>
        private List<string> _browsers;
        private string _configFile;
        /// <summary>
        /// Full command line of the chosen browser, not an index into _browsers, so it can differ
        /// from every list entry.
        /// </summary>
        private string _selBrowser;
        private string _lastDir;
        private string _ftpServerPath;
        private string _ftpUser;
        private bool _autosave;

        public XhtmlConfig()
        {
            // Read and Write both use this fixed path in the machine-wide data folder, so all
            // users of the machine share one settings file.
            _configFile = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + "\\axped.config";
            _browsers = new List<string>();
            _browsers.Add("\"C:\\Program Files\\Mozilla Firefox\\firefox.exe\" \"file:///%f\"");
            _browsers.Add("\"C:\\Program Files\\Internet Explorer\\iexplore.exe\" \"file:///%f\"");

            // Same text as the first default list entry, so the default choice is also present in
            // the list.
            _selBrowser = "\"C:\\Program Files\\Mozilla Firefox\\firefox.exe\" \"file:///%f\"";
            _ftpServerPath = "";
            _ftpUser = "";
            _autosave = false;
        }

        public string SelectedBrowser
        {
            get { return _selBrowser; }
            set { _selBrowser = value; }
        }

        public List<string> BrowserCmdLine
        {
            get { return _browsers; }
            set { _browsers = value; }
        }

        public string LastDir
        {
            get { return _lastDir; }
            set { _lastDir = value; }
        }

        public string FTPServerPath
        {
            get { return _ftpServerPath; }
            set { _ftpServerPath = value; }
        }

        public string FTPUser
        {
            get { return _ftpUser; }
            set { _ftpUser = value; }
        }

        public bool AutoSave
        {
            get { return _autosave; }
            set { _autosave = value; }
        }

        /// <summary>
        /// Returns false on any exception, including a missing or malformed file, and true
        /// otherwise; values parsed before an error stay set. _browsers is cleared first, so after
        /// a failed read the list is empty while the other fields keep their earlier values.
        /// </summary>
        public bool Read()
        {
            bool retVal = true;
            System.Xml.XmlTextReader reader = null;
            _browsers.Clear();
            try
            {
                reader = new System.Xml.XmlTextReader("file://" + _configFile);
                // Stops the reader from resolving external resources such as DTDs.
                reader.XmlResolver = null;

                // In state top everything is skipped until an options element appears. After that,
                // browser, ftp and startup elements are recognized at any depth and other elements
                // are ignored.
                string state = "top";
                while (reader.Read())
                {
                    switch (reader.NodeType)
                    {
                        case System.Xml.XmlNodeType.Element:
                            switch (state)
                            {
                                case "top":
                                    if (reader.Name == "options")
                                    {
                                        if (reader.MoveToFirstAttribute())
                                        {
                                            // selBrowser replaces the chosen command line;
                                            // autoSave is true only for the exact text true, so
                                            // values like True or 1 give false.
                                            do   // read attributes of options element
                                            {
                                                switch (reader.Name)
                                                {
                                                    case "selBrowser":
                                                        _selBrowser = reader.Value;
                                                        break;
                                                    case "autoSave":
                                                        _autosave = reader.Value == "true";
                                                        break;
                                                }
                                            } while (reader.MoveToNextAttribute());
                                        }
                                        // Only the first options element counts; a later one
                                        // reaches the inner switch, matches no case and is
                                        // ignored.
                                        state = "options";
                                    }
                                    break;
                                case "options":
                                    switch (reader.Name)
                                    {
                                        case "browser":
                                            for (bool more = reader.MoveToFirstAttribute(); more; more = reader.MoveToNextAttribute())
                                            {
                                                switch (reader.Name)
                                                {
                                                    case "commandLine":
                                                        // Entries are appended in file order and duplicates
                                                        // are kept, so the list comes back in the order
                                                        // Write stored it, with the selected browser first.
                                                        _browsers.Add(reader.Value);
                                                        break;
                                                }
                                            }
                                            break;
                                        case "ftp":
                                            for (bool more = reader.MoveToFirstAttribute(); more; more = reader.MoveToNextAttribute())
                                            {
                                                switch (reader.Name)
                                                {
                                                    case "serverPath":
                                                        _ftpServerPath = reader.Value;
                                                        break;
                                                    case "user":
                                                        _ftpUser = reader.Value;
                                                        break;
                                                }
                                            }
                                            break;
                                        case "startup":
                                            for (bool more = reader.MoveToFirstAttribute(); more; more = reader.MoveToNextAttribute())
                                            {
                                                switch (reader.Name)
                                                {
                                                    case "lastDir":
                                                        _lastDir = reader.Value;
                                                        break;
                                                }
                                            }
                                            break;
                                    }
                                    break;
                            }
                            break;
                    }
                }
            }
            catch (Exception)
            {
                retVal = false;
            }
            finally
            {
                reader.Close();
            }
            return retVal;
        }

        /// <summary>
        /// Overwrites the config file with an options element holding autoSave and selBrowser,
        /// followed by browser, ftp and startup children. Exceptions from creating or writing the
        /// file are not caught here, and a null encoding makes the writer emit UTF-8.
        /// </summary>
        public void Write()
        {
            System.Xml.XmlTextWriter writer = new System.Xml.XmlTextWriter(_configFile, null);
            writer.WriteStartDocument();

            writer.WriteStartElement("options");
            writer.WriteAttributeString("autoSave", _autosave ? "true" : "false");
            writer.WriteAttributeString("selBrowser", _selBrowser);

            // With an empty selected command line no browser elements are written, so the next
            // Read yields an empty browser list.
            if (_selBrowser.Length > 0)
            {
            // Finds where the program path ends: the closing quote when the line starts with a
            // quote, otherwise the first space. Example: for a line starting with a quoted
            // C:\Program Files\Mozilla Firefox\firefox.exe the closing quote is at 45, and
            // Substring(1, 44) yields that path; for notepad.exe %f the space is at 11, giving
            // notepad.exe.
            int firstSpacePos = _selBrowser[0] == '"' ? _selBrowser.IndexOf('"', 1) : _selBrowser.IndexOf(' ');
            // With no closing quote or no space the rest of the line counts as the program path;
            // for a quoted line that is everything after the opening quote.
            if (firstSpacePos < 0)
                firstSpacePos = _selBrowser.Length;
            string prgName = _selBrowser[0] == '"' ? _selBrowser.Substring(1, firstSpacePos - 1) : _selBrowser.Substring(0, firstSpacePos);
            // only add browsers, which exist
            if (File.Exists(prgName))
            {
                // store selected browser at first pos
                writer.WriteStartElement("browser");
                // Written only when the program file exists, so a selection pointing at a missing
                // program is dropped from the list.
                writer.WriteAttributeString("commandLine", _selBrowser);
                writer.WriteEndElement();
            }
            // now add the other ones
            string brPrgName;
            foreach (string br in _browsers)
            {
                firstSpacePos = br.StartsWith("\"") ? br.IndexOf('"', 1) : br.IndexOf(' ');
                if (firstSpacePos < 0)
                    firstSpacePos = br.Length;
                brPrgName = br.StartsWith("\"") ? br.Substring(1, firstSpacePos - 1) : br.Substring(0, firstSpacePos);
                // Skips any entry for the same program as the selection, even with other
                // arguments, because that program was already written first. Entries are not
                // compared with each other, so identical ones may both be kept.
                if (prgName != brPrgName && File.Exists(brPrgName))
                {
                    writer.WriteStartElement("browser");
                    writer.WriteAttributeString("commandLine", br);
                    writer.WriteEndElement();
                }
            }
            }
            writer.WriteStartElement("ftp");
            writer.WriteAttributeString("serverPath", _ftpServerPath);
            writer.WriteAttributeString("user", _ftpUser);
            writer.WriteEndElement();

            writer.WriteStartElement("startup");
            // _lastDir has no default in the constructor, so it stays null until Read or the
            // LastDir property sets it.
            writer.WriteAttributeString("lastDir", _lastDir);
            writer.WriteEndElement();

            writer.WriteEndElement();
            writer.WriteEndDocument();


            // Close flushes the buffered XML and releases the file; without it the file may be
            // left incomplete or locked.
            writer.Close();
        }
    }
}
