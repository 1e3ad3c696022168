using System;
using System.IO;
using System.Text;
using System.Xml.Linq;

namespace Common
{
    /// <summary>
    /// Reads and writes Step.xml, the step plan inside an .ndax (layout: see Step). The root
    /// carries the writing program's version in a SoftVersion attribute.
    /// </summary>
    public class XmlStep
    {
        /// <summary>
        /// The plan in strPath; null when the file is missing or unreadable. byteCodePath is the
        /// folder of the BMS decoding files, which the plan's own lists make unnecessary here.
        /// </summary>
        public static Step LoadStepFile(string strPath, string byteCodePath)
        {
            return XmlHelper.LoadFile<Step>(strPath);
        }

        /// <summary>
        /// The plan from a Step.xml text; null when it cannot be read.
        /// </summary>
        public static Step FromString(string xml)
        {
            try
            {
                return XmlHelper.Deserialize<Step>(xml);
            }
            catch (Exception ex)
            {
                LogFile.LogErr(ex.ToString());
                return null;
            }
        }

        public string GetStepStr(Step step, string softVersion)
        {
            return AddSoftVersion(XmlHelper.Serialize(step), softVersion);
        }

        internal static string AddSoftVersion(string xml, string softVersion)
        {
            XDocument doc = XDocument.Parse(xml);
            doc.Root.SetAttributeValue("SoftVersion", softVersion ?? string.Empty);
            return doc.Declaration + Environment.NewLine + doc.Root;
        }
    }

    /// <summary>
    /// Reads and writes Step.xmlx, the step plan of a 9-series test (layout: see Step9).
    /// </summary>
    public class XmlStep9
    {
        /// <summary>
        /// The plan in strPath; null when the file is missing or unreadable.
        /// </summary>
        public static Step9 LoadStepFile(string strPath)
        {
            return XmlHelper.LoadFile<Step9>(strPath);
        }

        public static Step9 FromString(string xml)
        {
            try
            {
                return XmlHelper.Deserialize<Step9>(xml);
            }
            catch (Exception ex)
            {
                LogFile.LogErr(ex.ToString());
                return null;
            }
        }

        public string GetStepStr(Step9 step, string softVersion)
        {
            return XmlStep.AddSoftVersion(XmlHelper.Serialize(step), softVersion);
        }
    }
}
