using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml.Serialization;

namespace Common
{
    /// <summary>
    /// TestInfo.xml (TestInfoN.xml for modification N) inside an .ndax: which channel ran which
    /// test, and the test's names and times. Layout (XmlSerializer of this class):
    /// <code>
    /// &lt;TestInfo&gt;
    ///   &lt;SoftVersion/&gt; &lt;TestID/&gt; &lt;TestGuid/&gt; &lt;SN/&gt; &lt;Barcode/&gt; &lt;BatteryModel/&gt;
    ///   &lt;Formation/&gt; &lt;StepName/&gt; &lt;StartTime/&gt; &lt;EndTime/&gt; (times as "yyyy-MM-dd HH:mm:ss.fff")
    ///   &lt;ModifyCount/&gt; &lt;ModifyIndex/&gt; (-1: the test as started)
    ///   &lt;Chl&gt; the Channel's properties &lt;/Chl&gt;
    ///   &lt;ListMoveMaxSeqID&gt;&lt;unsignedInt/&gt;...&lt;/ListMoveMaxSeqID&gt;   one entry per moved ndc file,
    ///   &lt;ListMoveChl&gt;&lt;Channel/&gt;...&lt;/ListMoveChl&gt;                  the three lists in the same order
    ///   &lt;ListMoveTestGuid&gt;&lt;string/&gt;...&lt;/ListMoveTestGuid&gt;
    /// &lt;/TestInfo&gt;
    /// </code>
    /// </summary>
    [XmlRoot("TestInfo")]
    public class XmlTestInfo
    {
        public string SoftVersion { get; set; } = string.Empty;

        public uint TestID { get; set; }

        public string TestGuid { get; set; } = string.Empty;

        public string SN { get; set; } = string.Empty;

        public string Barcode { get; set; } = string.Empty;

        public string BatteryModel { get; set; } = string.Empty;

        /// <summary>Name of the formation (process) the test belongs to.</summary>
        public string Formation { get; set; } = string.Empty;

        public string StepName { get; set; } = string.Empty;

        public string StartTime { get; set; } = string.Empty;

        public string EndTime { get; set; } = string.Empty;

        /// <summary>How many times the step plan was modified while running.</summary>
        public int ModifyCount { get; set; }

        /// <summary>Which modification this file describes; -1 for the test as started.</summary>
        public int ModifyIndex { get; set; } = -1;

        public Channel Chl { get; set; } = new Channel();

        /// <summary>Last sequence ID of each ndc file moved out of the channel's folder.</summary>
        public List<uint> ListMoveMaxSeqID { get; set; } = new List<uint>();

        /// <summary>Channel that ran each moved ndc file.</summary>
        public List<Channel> ListMoveChl { get; set; } = new List<Channel>();

        /// <summary>Test GUID of each moved ndc file.</summary>
        public List<string> ListMoveTestGuid { get; set; } = new List<string>();

        /// <summary>
        /// Reads strPath into this object; false, leaving it unchanged, when the file is missing
        /// or not a TestInfo file.
        /// </summary>
        public bool LoadFile(string strPath)
        {
            XmlTestInfo info = XmlHelper.LoadFile<XmlTestInfo>(strPath);
            if (info == null)
            {
                return false;
            }
            SoftVersion = info.SoftVersion;
            TestID = info.TestID;
            TestGuid = info.TestGuid;
            SN = info.SN;
            Barcode = info.Barcode;
            BatteryModel = info.BatteryModel;
            Formation = info.Formation;
            StepName = info.StepName;
            StartTime = info.StartTime;
            EndTime = info.EndTime;
            ModifyCount = info.ModifyCount;
            ModifyIndex = info.ModifyIndex;
            Chl = info.Chl ?? new Channel();
            ListMoveMaxSeqID = info.ListMoveMaxSeqID;
            ListMoveChl = info.ListMoveChl;
            ListMoveTestGuid = info.ListMoveTestGuid;
            return true;
        }

        public void Save(string strPath)
        {
            File.WriteAllText(strPath, ToString(), new UTF8Encoding(false));
        }

        /// <summary>
        /// The file's text, as it is written into the .ndax.
        /// </summary>
        public override string ToString()
        {
            return XmlHelper.Serialize(this);
        }
    }
}
