using System.Collections.Generic;
using System.Linq;

namespace Common
{
    /// <summary>
    /// One CAN message (DBC) group of a step plan: the signals decoded from it and recorded.
    /// Saved in Step.xml under &lt;ListDbc&gt;.
    /// </summary>
    public static class GroupingExtension
    {
        /// <summary>
        /// How many DBC signals the groups record (callers write it both ways).
        /// </summary>
        public static int GetAllDbcReadCount(this List<Grouping> listDbc)
        {
            return Grouping.GetAllDbcReadCount(listDbc);
        }
    }

    public class Grouping
    {
        public string Name { get; set; } = string.Empty;

        public List<DBCSignal> ListSignal { get; set; } = new List<DBCSignal>();

        /// <summary>
        /// How many DBC signals the groups record.
        /// </summary>
        public static int GetAllDbcReadCount(List<Grouping> listDbc)
        {
            return listDbc == null ? 0 : listDbc.Sum(g => g.ListSignal.Count);
        }

        /// <summary>
        /// The names of all recorded BMS values in the order of their global variable number
        /// (LogData.GetGlobalVariable): DBC signals, then SMBus registers, then custom variables.
        /// </summary>
        public static List<string> GetDecodeAllIfStr(List<Grouping> listDbc, SmbusInfo smbus, CusVarGroup cusVarGroup)
        {
            var list = new List<string>();
            if (listDbc != null)
            {
                list.AddRange(listDbc.SelectMany(g => g.ListSignal).Select(s => s.strName));
            }
            if (smbus != null)
            {
                list.AddRange(smbus.listChip.SelectMany(c => c.ListRegister).Select(r => r.Name));
            }
            if (cusVarGroup != null)
            {
                list.AddRange(cusVarGroup.ListCusGroup.Select(v => v.Name));
            }
            return list;
        }
    }

    /// <summary>
    /// The SMBus chips of a step plan and the registers recorded from them.
    /// </summary>
    public class SmbusInfo
    {
        public List<SmbusChip> listChip { get; set; } = new List<SmbusChip>();

        public int GetReadCount()
        {
            return listChip.Sum(c => c.ListRegister.Count);
        }

        /// <summary>
        /// True when a recorded register has this aux ID (SMBus logs use it as their code).
        /// </summary>
        public bool Exists(uint nAuxID)
        {
            return listChip.Any(c => c.ListRegister.Any(r => r.AuxID == nAuxID));
        }
    }

    public class SmbusChip
    {
        public string Name { get; set; } = string.Empty;

        public List<BitRegister> ListRegister { get; set; } = new List<BitRegister>();
    }

    /// <summary>
    /// The custom variables of a step plan.
    /// </summary>
    public class CusVarGroup
    {
        public List<CustomVar> ListCusGroup { get; set; } = new List<CustomVar>();
    }
}
