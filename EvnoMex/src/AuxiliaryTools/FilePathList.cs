namespace EvnoMex
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Windows.Forms;

    /// <summary>
    /// FilePathList class definition
    /// </summary>
    public class FilePathList
    {
        /// <summary>
        /// constant holding the filename for storing the file list
        /// </summary>
        private const string fileName = "EvnoMexPaths.txt";

        /// <summary>
        /// constant holding the maximum number of entries for storing the file list
        /// </summary>
        private const int maxCount = 15;

        /// <summary>
        /// Pixel width of the widest entry in the last list this object returned, measured as a
        /// Label's preferred width; 0 when that list is empty.
        /// </summary>
        public int maxWidth;
        /// <summary>
        /// variable holding the path to the data file
        /// </summary>
        private string path;

        /// <summary>
        /// Initializes a new instance of the <see cref="FilePathList"/> class.
        /// FilePathList class constructor
        /// </summary>
        public FilePathList()
        {
            // Obtain the ApplicationData path
            this.path = Registration.GetGartenixToolboxPath();
        }

        /// <summary>
        /// Opens the data file EvnoMexPaths.txt and, if it exists and has valid entries, reads it and loads the data to memory. <see cref="loadExistingPathList"/>
        /// </summary>
        /// <returns>String array containing the list of paths read.</returns>
        public string[] loadExistingPathList()
        {
            // Create the filepath name
            List<string> pathList = new List<string>();

            // The folder must exist before the StreamWriter below can create the file in it.
            if (!Directory.Exists(this.path))
            {
                Directory.CreateDirectory(this.path);
            }

            string filePath = System.IO.Path.Combine(this.path, FilePathList.fileName);

            // If the file list doesn't exist:
            if (!File.Exists(filePath))
            {
                // Generate an empty new file
                var writer1 = new StreamWriter(filePath, false);
                // Leaves an empty file for later reads; this call then returns an empty array.
                writer1.Close();
            }

            // Otherwise open it and load the existing paths
            else
            {
                string[] linesArray = File.ReadAllLines(filePath);

                foreach (string line in linesArray)
                {
                    pathList.Add(line);
                }

                pathList = this.pushBackNonExisting(pathList);
            }

            this.getMaxWidth(pathList);

            return pathList.ToArray();
        }

        /// <summary>
        /// Updates the file list to include a new entry. <see cref="updatePathList"/>
        /// </summary>
        /// <param name="pathNew">the new path to insert in the file list.</param>
        /// <returns> The string array containing the updated list of paths.</returns>
        public string[] updatePathList(string pathNew)
        {
            // Recover the existing path list and concatenate it, with pathNew first and max maxCount entries
            string[] pathListOld = this.loadExistingPathList();

            // An empty pathNew returns the stored list and leaves the file untouched. pathNew must
            // not be null.
            if (pathNew.Length == 0)
            {
                this.getMaxWidth(pathListOld);
                return pathListOld;
            }

            List<string> pathList = new List<string>();
            pathList.Add(pathNew);

            foreach (string path in pathListOld)
            {
                // Drops any old entry equal to pathNew ignoring case, and caps the list at
                // maxCount including pathNew: with 20 old entries, pathNew plus the first 14
                // distinct ones are kept.
                if ((!pathNew.Equals(path, StringComparison.OrdinalIgnoreCase)) && (pathList.Count < maxCount))
                {
                    pathList.Add(path);
                }
            }

            // Reordering runs after the cap, so a pathNew whose directory does not exist ends up
            // behind the existing ones rather than first.
            pathList = this.pushBackNonExisting(pathList);

            // Save the updated path list
            this.writeNewPathList(pathList);

            this.getMaxWidth(pathList);

            return pathList.ToArray();
        }

        /// <summary>
        /// Position of path0 in the list as loadExistingPathList returns it, after reordering; -1
        /// for an empty path0 or no case-insensitive match. Creates the folder and file when they
        /// are missing.
        /// </summary>
        public int GetIndex(string path0)
        {
            int k0 = -1;
            if (path0.Length>0)
            {
                string[] pathList = this.loadExistingPathList();
                for (int k = 0; k < pathList.Length; k++)
                {
                    if (path0.Equals(pathList[k], StringComparison.OrdinalIgnoreCase))
                    {
                        k0 = k;
                        // Ends the loop so the first match is kept.
                        k = pathList.Length;
                    }
                }
            }
            return k0;
        }

        /// <summary>
        /// Write the new file list. <see cref="writeNewPathList"/>
        /// </summary>
        /// <param name="pathList"> The list of paths to write.</param>
        private void writeNewPathList(List<string> pathList)
        {
            string filePath = System.IO.Path.Combine(this.path, FilePathList.fileName);
            // false overwrites the whole file instead of appending.
            var writer = new StreamWriter(filePath, false);

            foreach (string line in pathList)
            {
                writer.WriteLine(line);
            }

            writer.Close();
        }

        private void getMaxWidth(List<string> pathList)
        {
            this.getMaxWidth(pathList.ToArray());
        }

        private void getMaxWidth(string[] pathList)
        {
            this.maxWidth = 0;

            System.Windows.Forms.Label label = new Label();
            int widthName;
            foreach (string path in pathList)
            {
                label.Text = path;
                widthName = label.PreferredWidth;
                if (widthName > this.maxWidth) this.maxWidth = widthName;
            }

            label.Dispose();
        }

        /// <summary>
        /// Stable partition: existing directories first, then the rest, each group in its original
        /// order. Blank lines from the file count as not existing.
        /// </summary>
        private List<string> pushBackNonExisting(List<string> pathList)
        {
            List<string> pathList0 = new List<string>();
            List<string> pathList1 = new List<string>();
            foreach (string path in pathList)
            {
                if (Directory.Exists(path))
                {
                    pathList0.Add(path);
                }
                else
                {
                    pathList1.Add(path);
                }
            }

            foreach (string path in pathList1)
            {
                pathList0.Add(path);
            }

            return pathList0;
        }
    }
}
