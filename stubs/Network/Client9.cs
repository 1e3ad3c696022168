// Stand-in for the client of the 9-series test server (device tree). It answers from the
// server folder as ClientBase describes (9-series tests: folders z<nuid>-<unitID>-<chlID>-<testID>).
using System.Collections.Generic;
using Common;

namespace Network
{
    public class Client9 : ClientBase
    {
        public Client9(string strSvrIP, object parent)
            : base(strSvrIP, parent)
        {
        }

        protected override NetEvent.type ConnectMsg
        {
            get { return NetEvent.type.blsOnLine; }
        }

        protected override NetEvent.type CloseMsg
        {
            get { return NetEvent.type.bls_offline; }
        }

        /// <summary>
        /// The channel with its latest test in the folder, as a 9-series channel whose device uid
        /// is its middle unit's nuid; null when the folder has none.
        /// </summary>
        public Channel LookForChl(uint nuid, int unitID, int chlID)
        {
            List<uint> tests = TestIDs(string.Format("z{0}-{1}-{2}", nuid, unitID, chlID));
            if (tests.Count == 0)
            {
                return null;
            }
            return new Channel
            {
                SvrIP = SvrIP, DevType = DevType.type.bts_9_system, DevUid = nuid, UnitID = (byte)unitID, ChlID = chlID,
                RealChlID = chlID, TestID = tests[0], RtTestID = tests[0],
                Zwj = new ZwjItem { Nuid = nuid }, IsOnline = true, IsAuxOnline = true
            };
        }
    }
}
