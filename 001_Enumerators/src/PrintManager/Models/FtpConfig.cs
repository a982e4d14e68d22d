/*
 * Plain settings for an FTP connection: host, user name, password and remote path.
 */
using System;

namespace symeNex.Models
{
    public class FtpConfig
    {
        public String host { get; set; }
        public String user { get; set; }
        public String password { get; set; }
        public String path { get; set; }
    }
}
