/*
 * Reads and writes VersionInfo by hand with LINQ to XML, and turns to XmlHelper's cached
 * serializer only for the NdaUnitInfo9 object nested under UnitInfo9. LoadFile and ToString mirror
 * each other element by element. Byte arrays travel as hex text through StrChg.BufToStr16 and
 * Str16ToBuf, and Hex reads a missing attribute as empty text. The property defaults let ToString
 * run on a fresh object that was never loaded.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using System.Xml.Serialization;
using Common.Nda;

namespace Common
{
    /// <summary>
    /// VersionInfo.xml inside an .ndax: the versions and serial numbers of the server, the client
    /// and the device units when the test was saved. Byte fields are written as hexadecimal
    /// (StrChg.BufToStr16). Layout:
    /// <code>
    /// &lt;VersionInfo SoftVersion="..." Is9s="false"&gt;
    ///   &lt;ZwjVer ServerVer="hex" CurServerVer="hex" CurSClientVer="hex" ZwjVer="hex" MainXwjVer="hex"&gt;
    ///     &lt;AuxXwjVer&gt;hex&lt;/AuxXwjVer&gt; ...
    ///   &lt;/ZwjVer&gt;
    ///   &lt;ZwjSn Guid="hex" SN="hex"/&gt;
    ///   &lt;XwjSn Guid="hex" SN="hex"/&gt; ...
    ///   &lt;UnitInfo9&gt; XmlSerializer of NdaFile.NdaUnitInfo9 (9-series only) &lt;/UnitInfo9&gt;
    /// &lt;/VersionInfo&gt;
    /// </code>
    /// </summary>
    public class XmlVersionInfo
    {
        public string SoftVersion { get; set; } = string.Empty;

        public bool Is9s { get; set; }

        public NdaDefine.NdaVersionInfo ZwjVer { get; set; } = NdaDefine.NdaVersionInfo.Create();

        /// <summary>
        /// Empty arrays rather than null, so a fresh object already has byte fields for ToString to
        /// pass to BufToStr16.
        /// </summary>
        public NdaDefine.NdaZwjSn ZwjSn { get; set; } = new NdaDefine.NdaZwjSn { btGuid = new byte[0], btSN = new byte[0] };

        public List<NdaDefine.NdaXwjSn> ListXwjSN { get; set; } = new List<NdaDefine.NdaXwjSn>();

        /// <summary>Unit information of a 9-series device; null when the file has none.</summary>
        public NdaFile.NdaUnitInfo9 UnitInfo9 { get; set; }

        /// <summary>
        /// str as a zero-padded field of nLen bytes (GBK, as StrChg), cut at nLen bytes.
        /// </summary>
        public static byte[] StrToByte(string str, int nLen)
        {
            // The field length is fixed by nLen, whatever the source length.
            byte[] buf = new byte[nLen];
            byte[] src = StrChg.StrToByte(str);
            // Shorter sources are zero-padded and longer ones cut. With nLen 4, a 6-byte src keeps
            // its first 4 bytes, and a 2-byte src gives its 2 bytes plus 2 zeros.
            Array.Copy(src, buf, Math.Min(src.Length, nLen));
            return buf;
        }

        /// <summary>
        /// Reads strPath; false, leaving the empty defaults, when it is missing or unreadable.
        /// </summary>
        public bool LoadFile(string strPath)
        {
            if (string.IsNullOrWhiteSpace(strPath) || !File.Exists(strPath))
            {
                return false;
            }
            try
            {
                // A malformed file throws here and ends in the catch below. Properties assigned
                // before a later exception keep their new values.
                XElement root = XElement.Load(strPath);
                SoftVersion = (string)root.Attribute("SoftVersion") ?? string.Empty;
                // The nullable cast gives null for a missing attribute, which becomes false. Text
                // that is not a boolean throws and reaches the catch.
                Is9s = (bool?)root.Attribute("Is9s") ?? false;

                // Built fresh on each load, so a file without ZwjVer yields Create()'s values
                // instead of whatever was loaded before.
                NdaDefine.NdaVersionInfo ver = NdaDefine.NdaVersionInfo.Create();
                XElement eVer = root.Element("ZwjVer");
                if (eVer != null)
                {
                    ver.btServerVer = Hex(eVer.Attribute("ServerVer"));
                    ver.btCurServerVer = Hex(eVer.Attribute("CurServerVer"));
                    ver.btCurSClientVer = Hex(eVer.Attribute("CurSClientVer"));
                    ver.btZwjVer = Hex(eVer.Attribute("ZwjVer"));
                    ver.btMainXwjVer = Hex(eVer.Attribute("MainXwjVer"));
                    // Each AuxXwjVer child becomes one entry, in document order.
                    ver.auxXwjVer = eVer.Elements("AuxXwjVer")
                        .Select(e => new NdaDefine.NdaAuxXwjVer { btXwjVer = StrChg.Str16ToBuf(e.Value).ToArray() })
                        .ToArray();
                }
                ZwjVer = ver;

                XElement eZwjSn = root.Element("ZwjSn");
                if (eZwjSn != null)
                {
                    ZwjSn = new NdaDefine.NdaZwjSn { btGuid = Hex(eZwjSn.Attribute("Guid")), btSN = Hex(eZwjSn.Attribute("SN")) };
                }
                // The list is replaced on every load; a file with no XwjSn elements leaves it
                // empty.
                ListXwjSN = root.Elements("XwjSn")
                    .Select(e => new NdaDefine.NdaXwjSn { btGuid = Hex(e.Attribute("Guid")), btSN = Hex(e.Attribute("SN")) })
                    .ToList();

                XElement eUnit = root.Element("UnitInfo9");
                // Reset first, so reloading a file that lacks UnitInfo9 clears a value left from
                // an earlier load.
                UnitInfo9 = null;
                if (eUnit != null && eUnit.HasElements)
                {
                    // Only the first child is read. ToString writes exactly one child here: the
                    // serialized NdaUnitInfo9.
                    using (var reader = eUnit.Elements().First().CreateReader())
                    {
                        // The same serializer as in ToString, with the same "Owner.Name" type
                        // overrides, so the element names written and read match.
                        UnitInfo9 = (NdaFile.NdaUnitInfo9)XmlHelper.GetSerializer(typeof(NdaFile.NdaUnitInfo9)).Deserialize(reader);
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                LogFile.LogErr(string.Format("{0}: {1}", strPath, ex));
                return false;
            }
        }

        /// <summary>
        /// The file's text, as it is written into the .ndax.
        /// </summary>
        public override string ToString()
        {
            NdaDefine.NdaVersionInfo ver = ZwjVer;
            var eVer = new XElement("ZwjVer",
                new XAttribute("ServerVer", StrChg.BufToStr16(ver.btServerVer)),
                new XAttribute("CurServerVer", StrChg.BufToStr16(ver.btCurServerVer)),
                new XAttribute("CurSClientVer", StrChg.BufToStr16(ver.btCurSClientVer)),
                new XAttribute("ZwjVer", StrChg.BufToStr16(ver.btZwjVer)),
                new XAttribute("MainXwjVer", StrChg.BufToStr16(ver.btMainXwjVer)));
            // A null auxXwjVer writes no AuxXwjVer elements.
            if (ver.auxXwjVer != null)
            {
                foreach (NdaDefine.NdaAuxXwjVer aux in ver.auxXwjVer)
                {
                    eVer.Add(new XElement("AuxXwjVer", StrChg.BufToStr16(aux.btXwjVer)));
                }
            }

            var root = new XElement("VersionInfo",
                new XAttribute("SoftVersion", SoftVersion ?? string.Empty),
                new XAttribute("Is9s", Is9s),
                eVer,
                new XElement("ZwjSn",
                    new XAttribute("Guid", StrChg.BufToStr16(ZwjSn.btGuid)),
                    new XAttribute("SN", StrChg.BufToStr16(ZwjSn.btSN))));
            // A null list writes no XwjSn elements, and LoadFile then reads back an empty list.
            if (ListXwjSN != null)
            {
                foreach (NdaDefine.NdaXwjSn sn in ListXwjSN)
                {
                    root.Add(new XElement("XwjSn",
                        new XAttribute("Guid", StrChg.BufToStr16(sn.btGuid)),
                        new XAttribute("SN", StrChg.BufToStr16(sn.btSN))));
                }
            }
            if (UnitInfo9 != null)
            {
                var eUnit = new XElement("UnitInfo9");
                using (var writer = eUnit.CreateWriter())
                {
                    var ns = new XmlSerializerNamespaces();
                    // The empty prefix mapping keeps xsi/xsd namespace declarations out of the
                    // written element.
                    ns.Add(string.Empty, string.Empty);
                    XmlHelper.GetSerializer(typeof(NdaFile.NdaUnitInfo9)).Serialize(writer, UnitInfo9, ns);
                }
                root.Add(eUnit);
            }
            // The XDocument only supplies the declaration text; the root element is then appended
            // on the next line in indented form.
            return new XDocument(new XDeclaration("1.0", "utf-8", null), root).Declaration + Environment.NewLine + root;
        }

        private static byte[] Hex(XAttribute attr)
        {
            return StrChg.Str16ToBuf(attr == null ? string.Empty : attr.Value).ToArray();
        }
    }
}
