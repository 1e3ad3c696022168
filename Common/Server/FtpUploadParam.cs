using System;
using System.Collections.Generic;

namespace Common
{
    /// <summary>
    /// Where finished backups are uploaded by FTP (FtpHelper), and the production-line names the
    /// upload folders are made of.
    /// </summary>
    public class FtpUploadParam
    {
        /// <summary>The server as "ftp://host[:port]".</summary>
        public string FTPserverIP { get; set; } = string.Empty;

        public string FTPUserName { get; set; } = string.Empty;

        public string FTPPwd { get; set; } = string.Empty;

        public string Lineid_Shorting { get; set; } = string.Empty;

        public string Procedure_Shorting { get; set; } = string.Empty;

        public string Lineid_SBD_Shorting { get; set; } = string.Empty;

        public string Procedure_SBD_Shorting { get; set; } = string.Empty;

        /// <summary>
        /// Fixture (device) id, process folder name, process type: the folder a fixture's files go
        /// to for the process type set for it.
        /// </summary>
        public List<Tuple<int, string, string>> FixDevProcessMap { get; set; } = new List<Tuple<int, string, string>>();
    }
}
