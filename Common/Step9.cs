using System.Collections.Generic;
using System.ComponentModel;
using System.Xml.Serialization;

namespace Common
{
    /// <summary>
    /// The step plan of a 9-series device. Saved as Step.xmlx inside an .ndax by XmlStep9
    /// (XmlSerializer of this class):
    /// <code>
    /// &lt;Step9 SoftVersion="..."&gt;
    ///   &lt;TestName/&gt; &lt;Creator/&gt; &lt;StartStepID/&gt;
    ///   &lt;ListStep&gt; &lt;Item&gt; &lt;StepID/&gt; &lt;StepTypee/&gt; &lt;Prt&gt; protections, record conditions &lt;/Prt&gt; &lt;/Item&gt; ... &lt;/ListStep&gt;
    ///   &lt;GlobalPrt&gt; protections of the whole test &lt;/GlobalPrt&gt;
    ///   &lt;Df&gt;&lt;ListAllDfParam&gt; data-flag parameters recorded with the test &lt;/ListAllDfParam&gt;&lt;/Df&gt;
    ///   &lt;XmlInfo&gt; &lt;StepXmlInfo/&gt; &lt;AdvancedPrtXmlInfo/&gt; &lt;/XmlInfo&gt;
    /// &lt;/Step9&gt;
    /// </code>
    /// </summary>
    public class Step9
    {
        /// <summary>
        /// Protections and record conditions (base-unit texts, empty when not set).
        /// </summary>
        public class PrtInfo
        {
            public string PrtVoltH { get; set; } = string.Empty;

            public string PrtVoltL { get; set; } = string.Empty;

            public string PrtCurrH { get; set; } = string.Empty;

            public string PrtCurrL { get; set; } = string.Empty;

            public string RecordTime { get; set; } = string.Empty;

            public string RecordVolt { get; set; } = string.Empty;

            public string RecordCurr { get; set; } = string.Empty;
        }

        public class Item
        {
            public int StepID { get; set; }

            [XmlIgnore]
            public StepType.type StepTypee { get; set; }

            /// <summary>StepTypee as its number in the XML (it may hold a value the enum does not name).</summary>
            [XmlElement("StepTypee")]
            [EditorBrowsable(EditorBrowsableState.Never)]
            public int StepTypeeValue
            {
                get { return (int)StepTypee; }
                set { StepTypee = (StepType.type)value; }
            }

            public PrtInfo Prt { get; set; } = new PrtInfo();
        }

        /// <summary>
        /// The data-flag (DF) parameters of the plan.
        /// </summary>
        public class DfInfo
        {
            public List<DfParam> ListAllDfParam { get; set; } = new List<DfParam>();
        }

        /// <summary>The plan's name.</summary>
        public string TestName { get; set; } = string.Empty;

        public string Creator { get; set; } = string.Empty;

        public int StartStepID { get; set; } = 1;

        public List<Item> ListStep { get; set; } = new List<Item>();

        public PrtInfo GlobalPrt { get; set; } = new PrtInfo();

        public DfInfo Df { get; set; } = new DfInfo();

        public Step.XmlText XmlInfo { get; set; }
    }
}
