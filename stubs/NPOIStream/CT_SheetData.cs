// Stand-in for the members a patched fork of NPOI added so that the Excel exports can stream their
// rows: the write event of CT_SheetData (OnWriteSheet, WriteSheetEventHandle, EventWriteSheet and
// the IsSimple/SheetName/SheetIndex/Sheet fields), XSSFSheet.FlushMemory, XSSFCell.Cell and a
// public Write(StreamWriter, string) on CT_Rst, CT_CellFormula and CT_ExtensionList. NPOI 2.7.2
// (the package served) has none of these, and its own classes cannot take new members, so they
// are C# 14 extension members and nested types of this static class.
//
// Approach: the handler registered on a sheet's sheetData is raised by WriteStreamed, which
// BtsExcel.SaveExcel calls in place of IWorkbook.Write. For every sheet with a handler (in
// workbook order, the order NPOI commits its sheets), the handler writes its <row> elements into
// a StreamWriter over a memory buffer; FlushMemory moves that buffer into a temporary spool file,
// and whatever is left is moved there once the handler returns. Only then does NPOI save the
// workbook (into a temporary file), so the shared strings and charts that the handlers added while
// writing are part of the package. Finally the package is copied entry by entry into the target
// stream, and in each streamed sheet part the sheetData element NPOI wrote is replaced by the
// spooled rows. The rows therefore never exist as NPOI row objects, nor all at once in memory.
//
// A sheet whose IsSimple is false ("direct, random-access writing" in BtsExcel.CreateSheet) is
// written by NPOI from its row objects and its handler is not raised; for a streamed sheet the row
// objects are left out, since the handler writes every row itself.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using ICSharpCode.SharpZipLib.Zip;
using NPOI.OpenXmlFormats.Spreadsheet;
using NPOI.SS.UserModel;
using NPOI.XSSF.UserModel;
using NpoiSheetData = NPOI.OpenXmlFormats.Spreadsheet.CT_SheetData;

namespace NPOIStream
{
    public static class CT_SheetData
    {
        /// <summary>
        /// Raised once per streamed sheet while the workbook is saved.
        /// </summary>
        public delegate void WriteSheetEventHandle(object sender, EventWriteSheet e);

        public class EventWriteSheet : EventArgs
        {
            public EventWriteSheet(StreamWriter stream, XSSFSheet sheet, string sheetName, int sheetIndex, bool isSimple)
            {
                this.stream = stream;
                Sheet = sheet;
                SheetName = sheetName;
                SheetIndex = sheetIndex;
                IsSimple = isSimple;
            }

            /// <summary>
            /// Receives the sheet's row XML; its base stream is a memory buffer that
            /// XSSFSheet.FlushMemory empties.
            /// </summary>
            public StreamWriter stream { get; }

            public XSSFSheet Sheet { get; }

            public string SheetName { get; }

            public int SheetIndex { get; }

            public bool IsSimple { get; }
        }

        /// <summary>
        /// What the fork kept in fields of CT_SheetData.
        /// </summary>
        private class SheetDataState
        {
            public WriteSheetEventHandle Handler;
            public bool IsSimple = true;
            public string SheetName;
            public int SheetIndex;
            public XSSFSheet Sheet;

            /// <summary>
            /// The spool file of the sheet while its handler runs.
            /// </summary>
            public Stream Spool;
        }

        private static readonly ConditionalWeakTable<NpoiSheetData, SheetDataState> _states =
            new ConditionalWeakTable<NpoiSheetData, SheetDataState>();

        private static readonly Func<XSSFCell, CT_Cell> _getCTCell = Internal<Func<XSSFCell, CT_Cell>>(typeof(XSSFCell), "GetCTCell");
        private static readonly Action<CT_Rst, StreamWriter, string> _writeRst = Internal<Action<CT_Rst, StreamWriter, string>>(typeof(CT_Rst), "Write");
        private static readonly Action<CT_CellFormula, StreamWriter, string> _writeFormula = Internal<Action<CT_CellFormula, StreamWriter, string>>(typeof(CT_CellFormula), "Write");
        private static readonly Action<CT_ExtensionList, StreamWriter, string> _writeExtList = Internal<Action<CT_ExtensionList, StreamWriter, string>>(typeof(CT_ExtensionList), "Write");

        private static readonly byte[] _sheetDataStart = Encoding.ASCII.GetBytes("<sheetData");
        private static readonly byte[] _sheetDataOpen = Encoding.ASCII.GetBytes("<sheetData>");
        private static readonly byte[] _sheetDataClose = Encoding.ASCII.GetBytes("</sheetData>");

        extension(NpoiSheetData sheetData)
        {
            public WriteSheetEventHandle OnWriteSheet
            {
                get { return State(sheetData).Handler; }
                set { State(sheetData).Handler = value; }
            }

            /// <summary>
            /// True (the default) when the sheet's rows are written by its handler; false when
            /// NPOI writes its row objects and the handler is not raised.
            /// </summary>
            public bool IsSimple
            {
                get { return State(sheetData).IsSimple; }
                set { State(sheetData).IsSimple = value; }
            }

            public string SheetName
            {
                get { return State(sheetData).SheetName; }
                set { State(sheetData).SheetName = value; }
            }

            public int SheetIndex
            {
                get { return State(sheetData).SheetIndex; }
                set { State(sheetData).SheetIndex = value; }
            }

            public XSSFSheet Sheet
            {
                get { return State(sheetData).Sheet; }
                set { State(sheetData).Sheet = value; }
            }
        }

        extension(XSSFCell cell)
        {
            /// <summary>
            /// The cell's underlying XML object (internal GetCTCell in NPOI).
            /// </summary>
            public CT_Cell Cell
            {
                get { return _getCTCell(cell); }
            }
        }

        public static void Write(this CT_Rst rst, StreamWriter sw, string nodeName)
        {
            _writeRst(rst, sw, nodeName);
        }

        public static void Write(this CT_CellFormula formula, StreamWriter sw, string nodeName)
        {
            _writeFormula(formula, sw, nodeName);
        }

        public static void Write(this CT_ExtensionList extList, StreamWriter sw, string nodeName)
        {
            _writeExtList(extList, sw, nodeName);
        }

        /// <summary>
        /// Moves the row XML buffered so far in the sheet's event stream to the sheet's spool file,
        /// so the buffer (sw.BaseStream.Length) starts again from zero.
        /// </summary>
        public static void FlushMemory(this XSSFSheet sheet, StreamWriter sw)
        {
            sw.Flush();
            MemoryStream buffer = (MemoryStream)sw.BaseStream;
            buffer.WriteTo(State(sheet.GetCTWorksheet().sheetData).Spool);
            buffer.SetLength(0);
        }

        /// <summary>
        /// Writes the workbook to the stream like IWorkbook.Write, raising the write handler of each
        /// streamed sheet for its rows. The stream is left open.
        /// </summary>
        public static void WriteStreamed(this IWorkbook workbook, Stream stream)
        {
            XSSFWorkbook xssfWorkbook = workbook as XSSFWorkbook;
            if (xssfWorkbook == null)
            {
                // Only .xlsx sheets have a sheetData to stream.
                workbook.Write(stream, true);
                return;
            }

            // Zip entry name of each streamed sheet part -> its spool file.
            Dictionary<string, string> spools = new Dictionary<string, string>();
            string packagePath = null;
            try
            {
                for (int i = 0; i < xssfWorkbook.NumberOfSheets; i++)
                {
                    XSSFSheet sheet = (XSSFSheet)xssfWorkbook.GetSheetAt(i);
                    NpoiSheetData sheetData = sheet.GetCTWorksheet().sheetData;
                    SheetDataState state;
                    if (!_states.TryGetValue(sheetData, out state) || state.Handler == null || !state.IsSimple)
                    {
                        continue;
                    }

                    string spoolPath = Path.GetTempFileName();
                    spools.Add(sheet.GetPackagePart().PartName.Name.TrimStart('/'), spoolPath);
                    using (FileStream spool = new FileStream(spoolPath, FileMode.Create))
                    using (StreamWriter sw = new StreamWriter(new MemoryStream(), new UTF8Encoding(false)))
                    {
                        state.Spool = spool;
                        try
                        {
                            state.Handler(sheetData, new EventWriteSheet(sw, sheet, state.SheetName, state.SheetIndex, state.IsSimple));
                            sheet.FlushMemory(sw);
                        }
                        finally
                        {
                            state.Spool = null;
                        }
                    }
                }

                packagePath = Path.GetTempFileName();
                using (FileStream package = new FileStream(packagePath, FileMode.Create))
                {
                    xssfWorkbook.Write(package, true);
                }

                using (ZipFile zipIn = new ZipFile(packagePath))
                using (ZipOutputStream zipOut = new ZipOutputStream(stream))
                {
                    zipOut.IsStreamOwner = false;
                    foreach (ZipEntry entry in zipIn)
                    {
                        ZipEntry copy = new ZipEntry(entry.Name);
                        copy.DateTime = entry.DateTime;
                        string spoolPath;
                        if (spools.TryGetValue(entry.Name, out spoolPath))
                        {
                            WriteStreamedSheet(zipIn, entry, copy, spoolPath, zipOut);
                        }
                        else
                        {
                            copy.Size = entry.Size;
                            zipOut.PutNextEntry(copy);
                            using (Stream input = zipIn.GetInputStream(entry))
                            {
                                input.CopyTo(zipOut);
                            }
                        }
                        zipOut.CloseEntry();
                    }
                    zipOut.Finish();
                }
            }
            finally
            {
                foreach (string spoolPath in spools.Values)
                {
                    File.Delete(spoolPath);
                }
                if (packagePath != null)
                {
                    File.Delete(packagePath);
                }
            }
        }

        /// <summary>
        /// Writes the sheet part NPOI saved with its sheetData element (empty, or holding the row
        /// objects) replaced by the spooled rows.
        /// </summary>
        private static void WriteStreamedSheet(ZipFile zipIn, ZipEntry entry, ZipEntry copy, string spoolPath, ZipOutputStream zipOut)
        {
            byte[] xml;
            using (Stream input = zipIn.GetInputStream(entry))
            using (MemoryStream ms = new MemoryStream())
            {
                input.CopyTo(ms);
                xml = ms.ToArray();
            }

            // The element is either <sheetData/> or <sheetData>...</sheetData>.
            int start = IndexOf(xml, _sheetDataStart, 0);
            int end = Array.IndexOf(xml, (byte)'>', start) + 1;
            if (xml[end - 2] != (byte)'/')
            {
                end = IndexOf(xml, _sheetDataClose, end) + _sheetDataClose.Length;
            }

            using (FileStream spool = new FileStream(spoolPath, FileMode.Open, FileAccess.Read))
            {
                copy.Size = start + _sheetDataOpen.Length + spool.Length + _sheetDataClose.Length + (xml.Length - end);
                zipOut.PutNextEntry(copy);
                zipOut.Write(xml, 0, start);
                zipOut.Write(_sheetDataOpen, 0, _sheetDataOpen.Length);
                spool.CopyTo(zipOut);
                zipOut.Write(_sheetDataClose, 0, _sheetDataClose.Length);
                zipOut.Write(xml, end, xml.Length - end);
            }
        }

        private static int IndexOf(byte[] data, byte[] value, int from)
        {
            for (int i = from; i <= data.Length - value.Length; i++)
            {
                int j = 0;
                while (j < value.Length && data[i + j] == value[j])
                {
                    j++;
                }
                if (j == value.Length)
                {
                    return i;
                }
            }
            throw new InvalidDataException("The sheet part has no sheetData element.");
        }

        private static SheetDataState State(NpoiSheetData sheetData)
        {
            return _states.GetValue(sheetData, key => new SheetDataState());
        }

        /// <summary>
        /// An open-instance delegate to an internal NPOI method.
        /// </summary>
        private static T Internal<T>(Type type, string name) where T : class
        {
            Type[] parameters = Array.ConvertAll(typeof(T).GetMethod("Invoke").GetParameters(), p => p.ParameterType);
            Type[] methodParameters = new Type[parameters.Length - 1];
            Array.Copy(parameters, 1, methodParameters, 0, methodParameters.Length);
            MethodInfo method = type.GetMethod(name, BindingFlags.Instance | BindingFlags.NonPublic, null, methodParameters, null);
            return (T)(object)Delegate.CreateDelegate(typeof(T), method);
        }
    }
}
