/*
 * Holds one level entry as five strings: link, version, level, file name and version key. The
 * constructor removes double quotes from link, version and level, and also backslashes from link.
 * For example, a link of "a\/b" with its quotes becomes a/b. FileName and versionkey are kept as
 * given. The properties plainly get and set the public fields, so values assigned through them are
 * not cleaned.
 */
using System;

namespace Hexapipe
{
    public class ServerLevel
    {
        public string link;
        public string version;
        public string level;
        public string fileName;
        public string versionkey;

        /// <summary>
        /// Calling Replace on a null link, version or level throws.
        /// </summary>
        public ServerLevel(string link, string version, string level, string fileName, string versionkey)
        {
            this.link = link.Replace("\"", string.Empty);
            this.link = this.link.Replace("\\", string.Empty);
            this.version = version.Replace("\"", string.Empty);
            this.level = level.Replace("\"", string.Empty);
            this.fileName = fileName;
            this.versionkey = versionkey;
        }

        public string FileName
        {
            get
            {
                return fileName;
            }
            set
            {
                fileName = value;
            }
        }

        public string Link
        {
            get
            {
                return link;
            }
            set
            {
                link = value;
            }
        }

        public string Version
        {
            get
            {
                return version;
            }
            set
            {
                version = value;
            }
        }

        public string Level
        {
            get
            {
                return level;
            }
            set
            {
                level = value;
            }
        }
    }
}
