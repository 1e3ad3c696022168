// Stand-in for the test server's description of the BMS values a test records (DBC signals,
// SMBus registers, custom variables), which the server keeps for the test's step plan. This
// stand-in asks no server: the lists the caller gives (the step plan's own) stay as they are, and
// it answers whether they name any value.
using System.Collections.Generic;
using Common;

namespace DBC.Net
{
    /// <summary>
    /// The BMS values (DBC signals, SMBus registers, custom variables) a test records, as the
    /// server keeps them for the test's step plan.
    /// </summary>
    public static class DBCDecode
    {
        /// <summary>
        /// Fills listDbc, smbus and cusVarGroup with the BMS values of the test on the channel
        /// (modifyIndex -1: the plan as started); here they keep what the caller gave. True when
        /// they name any value.
        /// </summary>
        public static bool GetChlDBCdata(string svrIP, byte devType, ushort devID, byte unitID, int chlID,
            List<Grouping> listDbc, SmbusInfo smbus, CusVarGroup cusVarGroup, uint testID, int modifyIndex = -1)
        {
            return Grouping.GetAllDbcReadCount(listDbc) > 0 || (smbus != null && smbus.GetReadCount() > 0)
                || (cusVarGroup != null && cusVarGroup.ListCusGroup.Count > 0);
        }
    }
}
