using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Common.Nda;

namespace Common.Ndc
{
    /// <summary>
    /// The BMS values recorded with a test (DBC signals, SMBus registers, custom variables), as
    /// the step plan (Step.xml) names them. Each value is an aux channel of its own under
    /// AuxKey.GetDBCKey(AuxID) (record value dAuxValue); its column is AxisType.DbcBegin,
    /// SmbusBegin or CustomVarBegin plus the AuxID. The text of an SMBus string register comes
    /// with the log records whose code is the register's AuxID: fValue1..fValue5 hold up to 20
    /// ASCII characters (zero-padded).
    /// </summary>
    public partial class NdcFile
    {
        private readonly Dictionary<Common.Nda.Curve.AxisType, DBCSignal> _dicDbc = new Dictionary<Common.Nda.Curve.AxisType, DBCSignal>();
        private readonly Dictionary<Common.Nda.Curve.AxisType, BitRegister> _dicSmbus = new Dictionary<Common.Nda.Curve.AxisType, BitRegister>();
        private readonly Dictionary<Common.Nda.Curve.AxisType, CustomVar> _dicCusVar = new Dictionary<Common.Nda.Curve.AxisType, CustomVar>();

        public List<Grouping> ListDbc { get; set; } = new List<Grouping>();

        public SmbusInfo Smbus { get; set; } = new SmbusInfo();

        public CusVarGroup CusVarGroup { get; set; } = new CusVarGroup();

        /// <summary>Rebuilds the DBC columns from ListDbc.</summary>
        public void SetDBCSignal()
        {
            _dicDbc.Clear();
            foreach (DBCSignal s in (ListDbc ?? new List<Grouping>()).SelectMany(g => g.ListSignal))
            {
                _dicDbc[Common.Nda.Curve.AxisType.DbcBegin + s.AuxID] = s;
            }
        }

        /// <summary>Rebuilds the SMBus columns from Smbus.</summary>
        public void SetDicSmbusBit()
        {
            _dicSmbus.Clear();
            foreach (BitRegister r in (Smbus ?? new SmbusInfo()).listChip.SelectMany(c => c.ListRegister))
            {
                _dicSmbus[Common.Nda.Curve.AxisType.SmbusBegin + r.AuxID] = r;
            }
        }

        /// <summary>Rebuilds the custom-variable columns from CusVarGroup.</summary>
        public void SetDicCustomVar()
        {
            _dicCusVar.Clear();
            foreach (CustomVar v in (CusVarGroup ?? new CusVarGroup()).ListCusGroup)
            {
                _dicCusVar[Common.Nda.Curve.AxisType.CustomVarBegin + v.AuxID] = v;
            }
        }

        public List<Tuple<Common.Nda.Curve.AxisType, string[], DBCSignal>> GetAllDbc()
        {
            return _dicDbc.Select(p => Tuple.Create(p.Key, new[] { p.Value.strName, p.Value.Unit }, p.Value)).ToList();
        }

        /// <summary>The numeric SMBus registers (those with records).</summary>
        public List<Tuple<Common.Nda.Curve.AxisType, string[], BitRegister>> GetAllSmbus()
        {
            return _dicSmbus.Where(p => !IsStringRegister(p.Value))
                .Select(p => Tuple.Create(p.Key, new[] { p.Value.Name, p.Value.Unit }, p.Value)).ToList();
        }

        /// <summary>The SMBus string registers, StringData set to the text last logged at or
        /// before the record under the cursor.</summary>
        public List<BitRegister> GetAllSmbusString()
        {
            List<BitRegister> list = new List<BitRegister>();
            uint seq = Current.nSeq;
            foreach (BitRegister r in _dicSmbus.Values.Where(IsStringRegister))
            {
                NdaFile.NdaLog9? last = null;
                foreach (NdaFile.NdaLog9 log in _log)
                {
                    if (log.nLogCode == (uint)r.AuxID && log.nSeq <= seq)
                    {
                        last = log;
                    }
                }
                r.StringData = last.HasValue ? LogText(last.Value) : string.Empty;
                list.Add(r);
            }
            return list;
        }

        private bool IsStringRegister(BitRegister r)
        {
            List<NdaFile.NdaData29> list = Records(AuxKey.GetDBCKey(r.AuxID));
            return (list == null || list.Count == 0) && _log.Any(l => l.nLogCode == (uint)r.AuxID);
        }

        private static string LogText(NdaFile.NdaLog9 log)
        {
            byte[] b = new[] { log.fValue1, log.fValue2, log.fValue3, log.fValue4, log.fValue5 }
                .SelectMany(BitConverter.GetBytes).ToArray();
            return Encoding.ASCII.GetString(b).TrimEnd('\0');
        }

        /// <summary>Text of the SMBus string register logCode in the log record realID (empty
        /// when there is no such record).</summary>
        public string SmbusStingValue(uint logCode, uint realID)
        {
            foreach (NdaFile.NdaLog9 log in _log)
            {
                if (log.nLogCode == logCode && log.nRealID == realID)
                {
                    return LogText(log);
                }
            }
            return string.Empty;
        }

        public List<Tuple<Common.Nda.Curve.AxisType, string[], CustomVar>> GetAllCustomVar()
        {
            return _dicCusVar.Select(p => Tuple.Create(p.Key, new[] { p.Value.Name, p.Value.Unit }, p.Value)).ToList();
        }

        /// <summary>True when the cursor stands on a record of a BMS value.</summary>
        public bool IsDbcOK()
        {
            return IsOK() && AuxKey.IsDbc(CurrAuxKey());
        }

        /// <summary>Value of the record under the cursor (the caller seeks the value's key).</summary>
        public double DbcValue(DBCSignal signal)
        {
            return Current.dAuxValue;
        }

        public double DbcValue(Common.Nda.Curve.AxisType t)
        {
            return Current.dAuxValue;
        }

        public double SmbusValue(BitRegister register)
        {
            return Current.dAuxValue;
        }

        public double SmbusValue(Common.Nda.Curve.AxisType t)
        {
            return Current.dAuxValue;
        }

        public double CustomVarValue(CustomVar var)
        {
            return Current.dAuxValue;
        }

        public double CustomVarValue(Common.Nda.Curve.AxisType t)
        {
            return Current.dAuxValue;
        }

        /// <summary>Name of the BMS value of a column (empty when the plan has none).</summary>
        public string GetSignalName(Common.Nda.Curve.AxisType t)
        {
            DBCSignal s;
            BitRegister r;
            CustomVar v;
            if (_dicDbc.TryGetValue(t, out s))
            {
                return s.strName;
            }
            if (_dicSmbus.TryGetValue(t, out r))
            {
                return r.Name;
            }
            return _dicCusVar.TryGetValue(t, out v) ? v.Name : string.Empty;
        }

        public string GetSignalUnit(Common.Nda.Curve.AxisType t)
        {
            DBCSignal s;
            BitRegister r;
            CustomVar v;
            if (_dicDbc.TryGetValue(t, out s))
            {
                return s.Unit;
            }
            if (_dicSmbus.TryGetValue(t, out r))
            {
                return r.Unit;
            }
            return _dicCusVar.TryGetValue(t, out v) ? v.Unit : string.Empty;
        }
    }
}
