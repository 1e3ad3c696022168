/*
 * Shows the server's and the device units' versions and serial numbers in a read-only text box
 * filled by the constructor. Each handler stores its own part in a field and calls UpdateText,
 * which rebuilds the whole text from every field, so the handlers can be called in any order and
 * more than once. The version handlers chain from the network event through the NdaVersionInfo
 * overload to the string overload. UpdateText moves work onto the control's thread when a handler
 * runs elsewhere.
 */
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using Common.Nda;
using Network;

namespace Common
{
    /// <summary>
    /// The head panel of the channel-info window: versions of the server and the device units and
    /// the units' serial numbers, one "name: value" line each. The server's replies may arrive
    /// on another thread.
    /// </summary>
    public class StepHead : UserControl
    {
        private readonly TextBox _txtInfo;
        private string _svrVer = string.Empty;
        private string _zwjVer = string.Empty;
        private string _xwjVer = string.Empty;
        private string _auxXwjVer = string.Empty;
        private string _zwjSn = string.Empty;
        private readonly List<string> _listXwjSn = new List<string>();
        private SysConfigParam _sysConfig;

        public StepHead()
        {
            _txtInfo = new TextBox { Multiline = true, ReadOnly = true, Dock = DockStyle.Fill, ScrollBars = ScrollBars.Vertical };
            Controls.Add(_txtInfo);
        }

        /// <summary>The text shown.</summary>
        public string InfoText
        {
            get { return _txtInfo.Text; }
        }

        public void SysConfig(SysConfigParam sysConfig)
        {
            _sysConfig = sysConfig;
        }

        /// <summary>
        /// The server's reply to a version request (Msg1: NdaDefine.NdaVersionInfo).
        /// </summary>
        public void OnGetVersionInfo(NetEvent e)
        {
            if (e.Msg1 is NdaDefine.NdaVersionInfo)
            {
                // Empty overrides mean every version comes from the reply itself, since Pick only
                // replaces a field with a non-empty argument.
                OnGetVersionInfo((NdaDefine.NdaVersionInfo)e.Msg1, string.Empty, string.Empty, string.Empty, string.Empty);
            }
        }

        /// <summary>
        /// The versions of ver; a non-empty string argument is shown instead of the field.
        /// </summary>
        public void OnGetVersionInfo(NdaDefine.NdaVersionInfo ver, string strSvrVer, string strZwjVer, string strXwjVer, string strAuxXwjVer)
        {
            // Only the first aux unit's version is shown; a null or empty array gives an empty aux
            // version.
            string aux = ver.auxXwjVer != null && ver.auxXwjVer.Length > 0 ? StrChg.ByteToStr(ver.auxXwjVer[0].btXwjVer) : string.Empty;
            // Example: strSvrVer "" shows the reply's server version, while strSvrVer "2.1" shows
            // "2.1" whatever the reply holds.
            OnGetVersionInfo(Pick(strSvrVer, StrChg.ByteToStr(ver.btServerVer)), Pick(strZwjVer, StrChg.ByteToStr(ver.btZwjVer)),
                Pick(strXwjVer, StrChg.ByteToStr(ver.btMainXwjVer)), Pick(strAuxXwjVer, aux));
        }

        public void OnGetVersionInfo(string strSvrVer, string strZwjVer, string strXwjVer, string strAuxXwjVer)
        {
            // Null arguments are stored as empty, so a later call can clear a version.
            _svrVer = strSvrVer ?? string.Empty;
            _zwjVer = strZwjVer ?? string.Empty;
            _xwjVer = strXwjVer ?? string.Empty;
            _auxXwjVer = strAuxXwjVer ?? string.Empty;
            UpdateText();
        }

        public void OnGetZwjSn(NdaDefine.NdaZwjSn sn)
        {
            _zwjSn = SnText(sn.btGuid, sn.btSN);
            UpdateText();
        }

        public void OnGetXwjSn(List<NdaDefine.NdaXwjSn> listSn)
        {
            // The list is replaced, not extended, so the lower-unit SNs of a former reply
            // disappear; a null list leaves none shown.
            _listXwjSn.Clear();
            if (listSn != null)
            {
                foreach (NdaDefine.NdaXwjSn sn in listSn)
                {
                    _listXwjSn.Add(SnText(sn.btGuid, sn.btSN));
                }
            }
            UpdateText();
        }

        private static string Pick(string strGiven, string strField)
        {
            return string.IsNullOrEmpty(strGiven) ? strField : strGiven;
        }

        private static string SnText(byte[] btGuid, byte[] btSN)
        {
            // Each serial number appears as its SN text followed by the guid in brackets.
            return string.Format("{0} ({1})", StrChg.ByteToStr(btSN), StrChg.BufToStr16(btGuid));
        }

        private void UpdateText()
        {
            // From another thread the call is posted with BeginInvoke and returns at once; the
            // posted call runs this method again on the control's thread and reads the fields as
            // they are then.
            if (InvokeRequired)
            {
                BeginInvoke(new System.Action(() => UpdateText()));
                return;
            }
            var sb = new StringBuilder();
            sb.AppendLine("Server: " + _svrVer);
            sb.AppendLine("Middle unit: " + _zwjVer);
            sb.AppendLine("Lower unit: " + _xwjVer);
            sb.AppendLine("Aux lower unit: " + _auxXwjVer);
            sb.AppendLine("Middle unit SN: " + _zwjSn);
            // One line per lower unit, in the order the reply listed them.
            foreach (string sn in _listXwjSn)
            {
                sb.AppendLine("Lower unit SN: " + sn);
            }
            _txtInfo.Text = sb.ToString();
        }
    }
}
