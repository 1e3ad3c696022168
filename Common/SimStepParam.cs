using System;
using System.Collections.Generic;

namespace Common
{
    /// <summary>
    /// Settings of a simulation step: the rows StartRow..EndRow (1-based) of a simulation file,
    /// either a file on the server (SimPath) or rows kept in the plan (ListSimData). Saved inside
    /// the step's Limit in Step.xml as &lt;simStep&gt;.
    /// </summary>
    public class SimStepParam
    {
        public enum ResourceType
        {
            Local_File,
            Server_File
        }

        public ResourceType ResourceTypee { get; set; }

        /// <summary>Identifies the simulation file saved beside the test.</summary>
        public Guid GUID { get; set; }

        public string SimPath { get; set; } = string.Empty;

        public int StartRow { get; set; } = 1;

        public int EndRow { get; set; }

        /// <summary>The rows of the simulation file, one text line a row.</summary>
        public List<string> ListSimData { get; set; } = new List<string>();
    }
}
