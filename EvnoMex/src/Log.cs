/*
 * Writes a plain-text log through a single StreamWriter, which is null whenever no file is open.
 * Open overwrites root.log in the given folder with auto-flush on. Write calls are ignored while
 * the log is closed, and Close can first show the file in Notepad.
 */
using System.Diagnostics;
using System.IO;

namespace EvnoMex
{
    public class Log
    {
        private StreamWriter _logwriter;
        private string sFileName;

        public Log()
        {
            _logwriter = null;
            sFileName = "";
        }

        /// <summary>
        /// Closes any earlier file without displaying it. On failure it returns false and leaves
        /// the writer null, so later writes do nothing.
        /// </summary>
        public bool Open(string path, string root, string header)
        {
            Close(false);
            this.sFileName = Path.Combine(path, root + ".log");
            try
            {
                _logwriter = new StreamWriter(this.sFileName, false);
                _logwriter.AutoFlush = true;
                _logwriter.WriteLine(header);
            }
            catch
            {
                _logwriter = null;
                return false;
            }
            return true;
        }

        public void WriteLine(string line)
        {
            if (_logwriter != null)
                _logwriter.WriteLine(line);
        }

        public void Write(string s)
        {
            if (_logwriter != null)
                _logwriter.Write(s);
        }

        public void Flush()
        {
            if (_logwriter != null)
                _logwriter.Flush();
        }

        /// <summary>
        /// Display runs before the writer is closed, because Display does nothing once the writer
        /// is null.
        /// </summary>
        public void Close(bool okDisplay)
        {
            if (_logwriter != null)
            {
                if (okDisplay)
                    Display();
                _logwriter.Close();
                _logwriter = null;
            }
        }

        public void Display()
        {
            if (_logwriter != null)
            {
                _logwriter.Flush();
                // Quoting the path makes Notepad receive it as one argument even when it contains
                // spaces.
                string quote = '"'.ToString();
                Process.Start("notepad", quote + this.sFileName + quote);
            }
        }

        public bool IsOpen()
        {
            return _logwriter != null;
        }
    }
}
