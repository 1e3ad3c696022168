/*
 * Handles the child frame's menu commands for viewing a loaded test. The channel-info command
 * branches on how the data was opened (database, ndax, nda or ndf) and gathers test, step and
 * version details from that source into a modal ViewChlInfo dialog. The log, free-data, DCIR,
 * DCIR-P and GITT commands each keep one modeless window in a field, creating it on first use and
 * re-showing or activating it later. Double-clicks in the log and free-data windows go to one
 * handler, which expands the grid's cycle, step and data rows and selects the matching record.
 * DCIR windows report parameter changes through a shared handler, which makes the sender the
 * current DCIR window that the marking command sends rows to.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Common;
using Common.Resource;
using CommonCtrl;
using Network;
using Common.Nda;
using static Common.Nda.Curve;
using static Common.Nda.NdaFile;
using Common.Nda.NdaStep;
using Common.Ndf;
using BTSDALib.DCIR;
using BTSDALib.GITT;
using static Common.Nda.NdaDefine;
using BTS9;

namespace BTSDALib
{
    public partial class ChildFrame : CurveForm
    {
        /// <summary>
        /// Shows channel and test details for the open data in a modal dialog, with one branch per
        /// open-file type. An unmatched type, or the database type with no channel, shows nothing.
        /// The nda and ndax branches return early when no file is loaded. The nda branch also
        /// returns, after a message box, when its step data can't be read.
        /// </summary>
        private void OnMenuItemChlInfo_Click(object sender, EventArgs e)
        {
            Channel chl = _btsData.Chl;
            //mysql
            if (_btsData.OpenFileTypee == BTSData.OpenFileType.mysql && chl != null)
            {
                // A stored test ID of zero means the channel has none yet, so the current one is
                // looked up from the database.
                uint testId = chl.TestID;
                if (testId == 0)
                {
                    testId = MySql.GetCurrTestID(chl);
                }

                // Ranges, step ranges and parallel channels are loaded before the loop below so
                // that it can copy them.
                MySql.GetChlRange(chl.SvrIP, chl);
                chl.ListStepRange = MySql.GetCurStepRange(chl.SvrIP, chl);
                chl.ParallChls = MySql.GetParalChls(chl.SvrIP, chl);

                // Each parallel channel takes the main channel's charge and discharge current
                // ranges. The main channel's step ranges are appended to whatever that channel's
                // own list already holds.
                foreach (var item in chl.ParallChls)
                {
                    item.ChgCurrRange = chl.ChgCurrRange;
                    item.DchgCurrRange = chl.DchgCurrRange;
                    item.ListStepRange.AddRange(chl.ListStepRange);
                }
                MySql.GetStepInfo(chl);
                Step chlStep = _btsData.GetStep();


                // Only in the insert_ndax start mode does a remark stored outside the step replace
                // the step's own remark. A blank or whitespace remark leaves it unchanged.
                if (_sysConfig.sysSet.StartModee == SystemSet.StartMode.insert_ndax)
                {
                    string remark = MySql.GetOutRemark(chl);
                    if (!string.IsNullOrWhiteSpace(remark))
                    {
                        chlStep.Remark = remark;
                    }
                }
                // The serial, formation name and step name shown in the dialog come from the
                // database test note, not from the step.
                TestNoteChlInfo info = MySql.GetTestNoteChlInfo(chl);

                ViewChlInfo wnd = new ViewChlInfo();
                // The saved window state is read as an int and cast, with 0 as the default, which
                // is FormWindowState.Normal.
                wnd.WindowState = (FormWindowState)BTSAuto.ReadInt("ChlInfoWndState", "0");
                Size size = BTSAuto.ReadSize("ChlInfoWndSize", "");
                // An empty saved size keeps the dialog's default size.
                if (!size.IsEmpty)
                {
                    wnd.Size = size;
                }

                wnd.Version = string.Format("BTSDA {0}({1})(R3)", ProductVersion.ToString(), SystemDA.GetVersionDate());

                wnd.ClientVersion = string.Format("BTS Client {0}({1})", ProductVersion, SystemDA.GetVersionDate());
                wnd.DeviceType = chl.DevType;
                wnd.FormTypee = ViewChlInfo.FormType.HisTest;
                wnd.TestID = testId;
                wnd.SysConfig = _sysConfig;
                wnd.Chl = chl;
                wnd.SN = info.SN;
                wnd.FormationName = info.FormationName;
                wnd.StepName = info.StepName;
                // The start time is fetched with the resolved testId, which differs from
                // chl.TestID when that was zero.
                wnd.StartTime = MySql.GetStartTime(chl, testId);
                wnd.Barcode = MySql.GetBarcode(chl);
                wnd.SetStep(chlStep, _btsData);

                _btsData.GetVersionFromSvr(wnd.StepHeadPanel);

                // The NDC version line is added only when an NDC object is loaded; otherwise
                // NdaVersion is not set.
                if (_btsData.Ndc != null)
                {
                    string ndaVersion = "NDC VERSION " + _btsData.Ndc.RealNdcVersion;
                    wnd.NdaVersion = ndaVersion;
                }

                wnd.ShowDialog();

            }
            else if (_btsData.OpenFileTypee == BTSData.OpenFileType.ndax)
            {
                if (_btsData.File == null)
                    return;

                // The step and test info come from the ndax file itself, while the remark below is
                // still looked up through the database channel.
                Step ndaxStep = _btsData.GetStep();
                XmlTestInfo info = _btsData.GetXmlTestInfo();

                if (_sysConfig.sysSet.StartModee == SystemSet.StartMode.insert_ndax)
                {
                    string remark = MySql.GetOutRemark(chl);
                    if (!string.IsNullOrWhiteSpace(remark))
                    {
                        ndaxStep.Remark = remark;
                    }
                }

                ViewChlInfo wnd = new ViewChlInfo();
                wnd.WindowState = (FormWindowState)BTSAuto.ReadInt("ChlInfoWndState", "0");
                Size size = BTSAuto.ReadSize("ChlInfoWndSize", "");
                if (!size.IsEmpty)
                {
                    wnd.Size = size;
                }

                wnd.Version = string.Format("BTSDA {0}({1})(R3)", ProductVersion.ToString(), SystemDA.GetVersionDate());
                wnd.FormTypee = ViewChlInfo.FormType.NdaxFile;
                // The dialog's NDC directory is the folder of the main NDC file, and
                // VersionInfo.xml is read from that same folder below.
                wnd.NdcFileDir = System.IO.Path.GetDirectoryName(_btsData.Ndc.FullFilePathMain);

                // The count shown is one more than the stored modify count, so a stored 2 displays
                // as 3.
                wnd.ModifyCount = info.ModifyCount + 1;
                wnd.TestID = info.TestID;
                wnd.SysConfig = _sysConfig;
                wnd.Chl = info.Chl;
                wnd.DeviceType = wnd.Chl.DevType;
                wnd.SN = info.SN;
                wnd.FormationName = info.Formation;
                wnd.StepName = info.StepName;
                wnd.StartTime = info.StartTime;
                wnd.Barcode = info.Barcode;
                wnd.BatteryModel = info.BatteryModel;

                string verPath = System.IO.Path.GetDirectoryName(_btsData.Ndc.FullFilePathMain) + "\\VersionInfo.xml";
                var xmlTestInfo = new XmlVersionInfo();
                xmlTestInfo.LoadFile(verPath);

                // 9-series files use Step9 and take the calibration time and the unit hardware and
                // firmware versions from the unit info. Other files fill the header panel's
                // version and SN fields instead.
                if (_btsData.File.Is9s())
                {
                    Step9 step9 = _btsData.GetStep9();
                    wnd.SetStep(step9);

                    wnd.StepName = info.StepName;

                    if (xmlTestInfo != null)
                    {
                        // The calibration time and unit versions stay unset when the file carries
                        // no unit info.
                        if (xmlTestInfo.UnitInfo9 != null)
                        {
                            wnd.CaliTime = xmlTestInfo.UnitInfo9.m_CaliTime.ToDateTimeStr();
                            wnd.HardwareVer = xmlTestInfo.UnitInfo9.m_wUnitHardWareVer;
                            wnd.FirewareVer = xmlTestInfo.UnitInfo9.m_wUnitFirmWareVer;
                        }



                        wnd.StepHeadPanel.OnGetVersionInfo(xmlTestInfo.ZwjVer, "", "", "", "");
                        wnd.SvrVer = StrChg.ByteToStr(xmlTestInfo.ZwjVer.btServerVer);
                        wnd.ClientVersion = StrChg.ByteToStr(xmlTestInfo.ZwjVer.btCurSClientVer);
                    }
                }
                else
                {
                    wnd.SetStep(ndaxStep, _btsData);

                    // The panel is given the system config before the version and SN calls that
                    // follow.
                    wnd.StepHeadPanel.SysConfig(_sysConfig);
                    wnd.StepHeadPanel.OnGetVersionInfo(xmlTestInfo.ZwjVer, "", "", "", "");
                    wnd.StepHeadPanel.OnGetZwjSn(xmlTestInfo.ZwjSn);
                    wnd.StepHeadPanel.OnGetXwjSn(xmlTestInfo.ListXwjSN);

                    wnd.SvrVer = StrChg.ByteToStr(xmlTestInfo.ZwjVer.btServerVer);
                    wnd.ZwjVer = StrChg.ByteToStr(xmlTestInfo.ZwjVer.btZwjVer);
                    wnd.MainXwjVer = StrChg.ByteToStr(xmlTestInfo.ZwjVer.btMainXwjVer);

                    wnd.ClientVersion = StrChg.ByteToStr(xmlTestInfo.ZwjVer.btCurSClientVer);
                    // Only the first auxXwjVer entry is shown, and only when the list is
                    // non-empty.
                    if (xmlTestInfo.ZwjVer.auxXwjVer.Count() > 0)
                    {
                        wnd.AuxXwjVer = StrChg.ByteToStr(xmlTestInfo.ZwjVer.auxXwjVer[0].btXwjVer);
                    }
                }

                string ndaVersion = "NDC VERSION " + _btsData.Ndc.RealNdcVersion;
                wnd.NdaVersion = ndaVersion;

                wnd.ShowDialog();
            }
            else if (_btsData.OpenFileTypee == BTSData.OpenFileType.nda)
            {
                if (_btsData.File == null)
                    return;

                ViewChlInfo wnd = new ViewChlInfo();
                wnd.SysConfig = _sysConfig;
                // Unlike the database and ndax branches, the nda dialog always opens in the normal
                // state, and no saved size is applied.
                wnd.WindowState = FormWindowState.Normal;
                wnd.Version = string.Format("BTSDA {0}({1})(R3)", ProductVersion.ToString(), SystemDA.GetVersionDate());
                // The channel is rebuilt from the nda file and replaces the _btsData.Chl value for
                // the rest of this branch.
                chl = _btsData.GetChl();
                wnd.Chl = chl;

                // 9-series nda files show the Step9 data, the test start time and the calibration
                // time. Every other nda version goes through the step-dictionary path in the else
                // block.
                if (_btsData.File.Is9sNda())
                {
                    Step9 step9 = _btsData.GetStep9();
                    wnd.SetStep(step9);
                    wnd.TestID = chl.TestID;
                    PackTestInfo testInfo = _btsData.Nda.ReadTestInfo9();
                    // The start time is read as microseconds since 1970-01-01. Dividing by 1000
                    // gives milliseconds, so a value of 1,500,000 adds 1500 ms, or 1.5 s, to the
                    // locally converted epoch origin.
                    DateTime begTime = TimeZone.CurrentTimeZone.ToLocalTime(new DateTime(1970, 1, 1));
                    DateTime startTime = begTime.AddMilliseconds(testInfo.StartTime / 1000);
                    wnd.StartTime = startTime.ToString("yyyy-MM-dd HH:mm:ss");

                    NdaDevInfo9 devInfo9 = _btsData.Nda.ReadNdaDevInfo9();
                    // The calibration time is shown only when both the device info and its unit
                    // range were read.
                    if (devInfo9 != null && devInfo9.UnitRng != null)
                    {
                        wnd.CaliTime = devInfo9.UnitRng.m_CaliTime.ToDateTimeStr();
                    }
                }
                else
                {
                    // Device and version info are nullable reads and are checked before use below;
                    // the test-info list may be empty.
                    NdaDevInfo? devInfo = _btsData.Nda.ReadDevInfo();
                    List<NdaTestInfo29> listNdaTestInfo29 = _btsData.GetNdaTestInfo();
                    NdaVersionInfo? verInfo = _btsData.Nda.ReadVerInfo();

                    Dictionary<int, Step> dicStep = new Dictionary<int, Step>();
                    NdaDevType.type devType = NdaDevType.type.DEV_UNKNOWN;
                    NdaStep ndaStep = new NdaStep();
                    // With no device info, the device type stays DEV_UNKNOWN and the max range
                    // stays 0 for the step conversion.
                    int maxRange = 0;
                    if (devInfo.HasValue)
                    {
                        devType = NdaDevType.DevTypeFromByte(devInfo.Value.btDevType);
                        ndaStep.DevType = (DevType.type)devType;
                        // The current range from the device info is passed to every step
                        // conversion below.
                        maxRange = (int)devInfo.Value.stRange.nCur;
                    }

                    // Script-type NDC files hold a global script header and per-step script info
                    // instead of regular step records. The dialog therefore gets SetStep(null)
                    // plus the script data, and dicStep stays empty.
                    if (_btsData.Nda.NdaVer == FileVer.ver_29_scriptndc)
                    {
                        int nScriptStepNum = 0;
                        ulong ulScriptFileSize = 0;
                        Dictionary<int, ScriptStepInfo16?> mapScriptSetpInfo16 = new Dictionary<int, ScriptStepInfo16?>();

                        ScriptGlbInfo16 glbInfo16;
                        _btsData.Nda.ReadScriptInfo(out glbInfo16);
                        // A failed read shows the read-error text with the file's error code and
                        // returns before the dialog is shown.
                        if (!_btsData.Nda.ReadScriptStepInfo(out nScriptStepNum, out ulScriptFileSize, out mapScriptSetpInfo16))
                        {
                            MessageBox.Show(string.Format("{0}：{1}", Resource.readStepFileErr, _btsData.Nda.ErrCode));
                            return;
                        }

                        wnd.SetStep(null);
                        wnd.SetScriptStep(glbInfo16, mapScriptSetpInfo16);
                    }
                    else
                    {
                        Dictionary<int, Common.Nda.NdaDefine.NdaModifyStepHead> listStepHead;
                        Dictionary<int, List<NdaStep.nda_step_N29_9>> mapNda_Step_N29_9;
                        if (!_btsData.Nda.ReadStepInfo(out listStepHead, out mapNda_Step_N29_9))
                        {
                            MessageBox.Show(string.Format("{0}：{1}", Resource.readStepFileErr, _btsData.Nda.ErrCode));
                            return;
                        }

                        // Each map key becomes a dicStep key. Its raw records are converted with
                        // the device's max range and type, and then ReadSimFile and ReadGuidFile
                        // are applied to the resulting Step.
                        foreach (var it in mapNda_Step_N29_9)
                        {
                            dicStep[it.Key] = ndaStep.ChangeFromNdaStep(it.Value, maxRange, ndaStep.DevType);
                            _btsData.Nda.ReadSimFile(dicStep[it.Key]);
                            _btsData.Nda.ReadGuidFile(dicStep[it.Key], chl);
                        }
                    }

                    // Test-info entry i belongs to step key i + 1, so entry 0 sets StartStepID on
                    // dicStep[1]. Entries with no matching key are skipped.
                    for (int i = 0; i < listNdaTestInfo29.Count; i++)
                    {
                        if (dicStep.ContainsKey(i + 1))
                        {
                            dicStep[i + 1].StartStepID = (int)listNdaTestInfo29[i].sStepID;
                        }
                    }

                    if (verInfo.HasValue)
                    {
                        // The version byte arrays are decoded as UTF-8 here, while the test
                        // strings below use the system default encoding.
                        wnd.ClientVersion = Encoding.UTF8.GetString(verInfo.Value.btCurSClientVer);
                        wnd.SvrVer = Encoding.UTF8.GetString(verInfo.Value.btServerVer);
                        wnd.ZwjVer = Encoding.UTF8.GetString(verInfo.Value.btZwjVer);
                        wnd.MainXwjVer = Encoding.UTF8.GetString(verInfo.Value.btMainXwjVer);
                        wnd.AuxXwjVer = Encoding.UTF8.GetString(verInfo.Value.auxXwjVer[0].btXwjVer);
                        wnd.StepHeadPanel.OnGetVersionInfo(verInfo.Value, "", "", "", "");
                    }



                    // The zwj SN and the device type are set only when the file holds them.
                    var zwjSnInfo = _btsData.Nda.ReadZwjSnInfo();
                    if (zwjSnInfo.HasValue)
                        wnd.StepHeadPanel.OnGetZwjSn(zwjSnInfo.Value);
                    wnd.StepHeadPanel.OnGetXwjSn(_btsData.Nda.ReadXwjSnInfo());
                    if (devInfo.HasValue)
                        wnd.DeviceType = (DevType.type)devInfo.Value.btDevType;

                    wnd.FormTypee = ViewChlInfo.FormType.NdaFile;
                    // When there are several test-info entries, the last one supplies the ID,
                    // batch, names, start time and barcode that are shown.
                    if (listNdaTestInfo29.Count > 0)
                    {
                        int slaveCnt = listNdaTestInfo29.Count;
                        wnd.TestID = (uint)listNdaTestInfo29[slaveCnt - 1].nTestID;
                        wnd.SN = System.Text.Encoding.Default.GetString(listNdaTestInfo29[slaveCnt - 1].chBatchs);
                        wnd.FormationName = System.Text.Encoding.Default.GetString(listNdaTestInfo29[slaveCnt - 1].chTestName);
                        wnd.StepName = System.Text.Encoding.Default.GetString(listNdaTestInfo29[slaveCnt - 1].chStepName);
                        wnd.StartTime = System.Text.Encoding.Default.GetString(listNdaTestInfo29[slaveCnt - 1].chStartTimes);
                        // Only the barcode has trailing NUL padding removed; the other fields are
                        // shown exactly as decoded.
                        wnd.Barcode = System.Text.Encoding.Default.GetString(listNdaTestInfo29[slaveCnt - 1].chBarcode).TrimEnd('\0');
                    }

                    // The dialog opens on step key 1. If that key is absent, no step is set from
                    // dicStep.
                    if (dicStep.ContainsKey(1))
                    {
                        Step step = dicStep[1];
                        wnd.SetStep(step, _btsData);
                    }

                    // The modify count shown equals the number of step sets read; for example,
                    // three entries in dicStep show 3.
                    wnd.ModifyCount = dicStep.Count;
                    wnd.DicStep = dicStep;
                    wnd.ListNdaTestInfo = listNdaTestInfo29;
                }
                // The version string is built for every nda file, including 9-series ones. The
                // step version is appended only for ver_29 files.
                string ndaVersion = "NDA VERSION " + _btsData.Nda.NdaVer;
                if (_btsData.Nda.NdaVer == FileVer.ver_29)
                {
                    ushort stepVer = _btsData.Nda.ReadStepVersion();
                    ndaVersion += " STEP VERSION " + stepVer;
                }

                wnd.NdaVersion = ndaVersion;
                wnd.ShowDialog();
            }
            else if (_btsData.OpenFileTypee == BTSData.OpenFileType.ndf)
            {
                ViewChlInfo wnd = new ViewChlInfo();
                wnd.SysConfig = _sysConfig;
                wnd.WindowState = FormWindowState.Normal;
                wnd.Version = string.Format("BTSDA {0}({1})(R3)", ProductVersion.ToString(), SystemDA.GetVersionDate());
                wnd.FormTypee = ViewChlInfo.FormType.ndfFile;
                // The ndf path has no existing channel object, so a fresh Channel is filled from
                // the ndf device info.
                chl = new Channel();
                NdfDevInfo devInfo = _btsData.Ndf.GetDevInfo();
                if (devInfo != null)
                {
                    chl.DevUid = devInfo.dev_uid;
                    chl.UnitID = devInfo.unit_id;
                    chl.ChlID = (int)devInfo.chl_id;
                    chl.TestID = devInfo.test_id;
                    chl.VoltRange = (uint)devInfo.RangVol;
                    // The first range entry becomes the charge current range. Every entry, the
                    // first included, is also appended to the step ranges.
                    if (devInfo.RangInfo.Count > 0)
                    {
                        chl.ChgCurrRange = (float)devInfo.RangInfo[0];
                    }
                    foreach (double it in devInfo.RangInfo)
                    {
                        chl.ListStepRange.Add((float)it);
                    }
                    wnd.DeviceType = chl.DevType;




                    wnd.ZwjVer = devInfo.zwj_ver;
                    wnd.MainXwjVer = devInfo.xwj_ver;
                    if (devInfo.AuxInfo != null && devInfo.AuxInfo.Count > 0)
                    {
                        wnd.AuxXwjVer = devInfo.AuxInfo[0].aux_ver;
                    }

                    // The first argument is passed empty. When AuxInfo is missing or empty,
                    // wnd.AuxXwjVer keeps its prior value.
                    wnd.StepHeadPanel.OnGetVersionInfo("", devInfo.zwj_ver, devInfo.xwj_ver, wnd.AuxXwjVer);

                    // The zwj SN is passed only when the GUID text is non-blank. The GUID text is
                    // turned into bytes with Str16ToBuf.
                    if (!string.IsNullOrWhiteSpace(devInfo.zwj_guid))
                    {
                        NdaZwjSn zwjSn;
                        zwjSn.btGuid = StrChg.Str16ToBuf(devInfo.zwj_guid).ToArray();
                        zwjSn.btSN = Encoding.Default.GetBytes(devInfo.zwj_sn).ToArray(13);
                        wnd.StepHeadPanel.OnGetZwjSn(zwjSn);
                    }

                    // The xwj SN list always gets exactly one entry built from the device info.
                    List<NdaXwjSn> listXwjSN = new List<NdaXwjSn>();
                    NdaXwjSn xwjSn;
                    xwjSn.btGuid = StrChg.Str16ToBuf(devInfo.xwj_guid).ToArray();
                    xwjSn.btSN = Encoding.Default.GetBytes(devInfo.xwj_sn).ToArray(13);
                    listXwjSN.Add(xwjSn);
                    wnd.StepHeadPanel.OnGetXwjSn(listXwjSN);
                }

                // The step is read before the test info so that the test's creator, remark and
                // mass can be written into it.
                Step step = _btsData.Ndf.GetStepInfo();

                NdfTestInfo meatInfo = _btsData.Ndf.GetTestInfo();
                // The test fields, and the channel itself, reach the dialog only when the ndf has
                // test info.
                if (meatInfo != null)
                {
                    wnd.TestID = meatInfo.test_id;
                    wnd.Chl = chl;
                    wnd.SN = meatInfo.batch_no;
                    wnd.FormationName = meatInfo.test_name;
                    wnd.StepName = meatInfo.step_name;
                    wnd.StartTime = meatInfo.start_time;
                    wnd.Barcode = meatInfo.barcode;
                    if (step != null)
                    {
                        step.Creator = meatInfo.creator;
                        step.Remark = meatInfo.info;
                        // A zero battery mass leaves the step's own value. A non-zero one is
                        // converted to a base-unit string for the Mass unit.
                        if (meatInfo.battery_mass != 0)
                        {
                            step.BatteryMass = SystemUnit.ToBaseValueStr(meatInfo.battery_mass.ToString(), Unit.UnitIndex.Mass);
                        }
                    }
                }

                // SetStep is called even when GetStepInfo returned null.
                wnd.SetStep(step, _btsData);
                wnd.NdaVersion = "NDF";
                wnd.ShowDialog();
            }
        }

        /// <summary>
        /// Opens the log window and keeps one instance in _logWnd. The first call builds it with
        /// the file, device type and config, and hooks its double-click to Wnd_OnDoubleClickLog;
        /// later calls reuse it.
        /// </summary>
        private void OnMenuItemLog_Click(object sender, EventArgs e)
        {
            if (_logWnd == null)
            {
                // With no data or no channel, the device type byte passed to the window is 0.
                DevType.type devType = 0;
                if (_btsData != null && _btsData.Chl != null)
                {
                    devType = _btsData.Chl.DevType;
                }
                _logWnd = new ViewLog(_btsData.File, (byte)devType, _sysConfig);
                _logWnd.OnDoubleClickLog += Wnd_OnDoubleClickLog;
                _logWnd.Show(this);
            }
            else
            {
                if (_logWnd.Visible)
                {
                    // On reuse, the log is reloaded only when the channel's TestID is 0; otherwise
                    // the window shows its existing contents.
                    if (_btsData.Chl != null && _btsData.Chl.TestID == 0)
                        _logWnd.RefreshLog();
                    _logWnd.Activate();
                }
                else
                {
                    if (_btsData.Chl != null && _btsData.Chl.TestID == 0)
                        _logWnd.RefreshLog();
                    _logWnd.Show(this);
                }
            }
        }

        /// <summary>
        /// Moves the main grid to the record double-clicked in the log or free-data window. It
        /// finds the step whose sequence range holds e.SeqID, expands the cycle, step and data rows
        /// as needed, resets the row count and selects the matching data row. Any exception is
        /// logged, not raised.
        /// </summary>
        private void Wnd_OnDoubleClickLog(object sender, EventLogDoubleClick e)
        {
            try
            {
                StepParam param = null;

                // The first step with StartSeqID <= SeqID <= EndSeqID wins; for example, a step
                // spanning 100–200 matches SeqID 150.
                foreach (StepParam step in _btsData.StepList)
                {
                    if (step.StartSeqID <= e.SeqID && step.EndSeqID >= e.SeqID)
                    {
                        param = step;
                        break;
                    }
                }

                // A sequence number outside every step range shows a message and changes nothing.
                if (param == null)
                {
                    MessageBox.Show(Resource.dataOutCycleRange);
                    return;
                }

                // rowStep ends as the index of the matching step row, or -1 if there is none. The
                // loop below re-reads TreeGridRows.Count on each pass, so if an expansion adds
                // rows below i, the loop still reaches them.
                int rowStep = -1;
                //跳转道循环和工步
                for (int i = 0; i < _btsData.TreeGridRows.Count; i++)
                {
                    if (_btsData.TreeGridRows[i].Type == DataType.CycleType)
                    {
                        // A collapsed cycle row for the step's cycle is expanded and flagged, so
                        // it is not expanded twice.
                        if (_btsData.CycleList[_btsData.TreeGridRows[i].Index].CycleID == param.CycleID
                            && _btsData.TreeGridRows[i].IsExpand == false)
                        {
                            OnExpandCycleNode(i);
                            _btsData.TreeGridRows[i].IsExpand = true;
                        }
                    }
                    else if (_btsData.TreeGridRows[i].Type == DataType.StepType)
                    {
                        // The scan stops at the first step row with the target StepIndex, after
                        // expanding that row if it was collapsed.
                        if (_btsData.StepList[_btsData.TreeGridRows[i].Index].StepIndex == param.StepIndex)
                        {
                            if (_btsData.TreeGridRows[i].IsExpand == false)
                            {
                                OnExpandStepNode(i);
                                _btsData.TreeGridRows[i].IsExpand = true;
                            }
                            rowStep = i;
                            break;
                        }
                    }
                }
                //工步展开数据
                if (rowStep >= 0 && _btsData.TreeGridRows.Count > rowStep + 1)
                {
                    // The data row under the step is expanded only when SeqID is neither the
                    // step's first nor its last sequence. For a step spanning 100–200, SeqID 150
                    // expands it, while 100 or 200 do not.
                    if (e.SeqID != _btsData.StepList[_btsData.TreeGridRows[rowStep].Index].StartSeqID
                    && e.SeqID != _btsData.StepList[_btsData.TreeGridRows[rowStep].Index].EndSeqID)
                    {
                        // The row must be a data row that allows expansion and is still collapsed.
                        if (_btsData.TreeGridRows[rowStep + 1].Type == DataType.DataType
                             && _btsData.TreeGridRows[rowStep + 1].IsEnableExpand
                             && _btsData.TreeGridRows[rowStep + 1].IsExpand == false)
                        {
                            OnExpandDataNode(rowStep + 1);
                            _btsData.TreeGridRows[rowStep + 1].IsExpand = true;
                        }
                    }
                }

                // The grid's row count is reset to the TreeGridRows count after the expansions,
                // before the search below selects a row by index.
                ResetRowCount(_btsData.TreeGridRows.Count);
                //定位到日志数据
                if (rowStep >= 0)
                {
                    // The search starts at the step row. It stops at the data row whose Index
                    // equals SeqID, or at the first data row past it, which relies on data rows
                    // following in ascending sequence order. If nothing matches, no row is
                    // selected.
                    for (int i = rowStep; i < _btsData.TreeGridRows.Count; i++)
                    {
                        if (_btsData.TreeGridRows[i].Type == DataType.DataType)
                        {
                            if (_btsData.TreeGridRows[i].Index == e.SeqID)
                            {
                                SetCurrRow(i);
                                // The matched row is kept in _currDoubleClickRow and its index is
                                // passed to the grid's double-click marker.
                                _currDoubleClickRow = _btsData.TreeGridRows[i];
                                dataGridView1.SetCurrDoubleClickRow(i);
                                break;
                            }
                            else if (_btsData.TreeGridRows[i].Index >= e.SeqID)
                            {
                                break;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                LogFile.LogErr(string.Format("Wnd_OnDoubleClickLog {0}", ex.ToString()));
            }
        }

        /// <summary>
        /// Opens the free-data window, kept as one instance in _freeDataWnd. Its double-click also
        /// goes to Wnd_OnDoubleClickLog, so both windows move the grid the same way.
        /// </summary>
        private void OnMenuItemFreeDataClick(object sender, EventArgs e)
        {
            if (_freeDataWnd == null)
            {
                _freeDataWnd = new ViewFreeData(_btsData.File, _sysConfig);
                _freeDataWnd.OnDoubleClickData += Wnd_OnDoubleClickLog;
                _freeDataWnd.Show(this);
            }
            else
            {
                if (_freeDataWnd.Visible)
                {
                    // As with the log, the data is re-read on reuse only when TestID is 0.
                    if (_btsData.Chl != null && _btsData.Chl.TestID == 0)
                        _freeDataWnd.RefreshData(_btsData.File);
                    _freeDataWnd.Activate();
                }
                else
                {
                    if (_btsData.Chl != null && _btsData.Chl.TestID == 0)
                        _freeDataWnd.RefreshData(_btsData.File);
                    _freeDataWnd.Show(this);
                }
            }
        }

        /// <summary>
        /// Sends the selected grid data rows to the current DCIR window. If there is no current
        /// window yet, one is created into _dcirWnd and made current, but it is not shown.
        /// </summary>
        private void OnMenuItemMarkingDCIR_Click(object sender, EventArgs e)
        {
            if (_currDcirWnd == null)
            {
                _dcirWnd = new DcirWnd(_sysConfig, DcirConfig.GetInstance(), _btsData.File, _btsData);
                if (panelCycleRange.ListRange.Count > 0)
                {
                    // Each range adds cycle IDs from X up to but not including Y; for example, X=3
                    // and Y=5 add 3 and 4.
                    foreach (var item in panelCycleRange.ListRange)
                    {
                        for (int i = item.X; i < item.Y; i++)
                        {
                            _dcirWnd.ListCycleID.Add(i);
                        }
                    }
                }
                else
                {
                    // With no ranges listed, every cycle from Min through Max inclusive is added.
                    for (uint i = panelCycleRange.Min; i <= panelCycleRange.Max; i++)
                    {
                        _dcirWnd.ListCycleID.Add((int)i);
                    }
                }

                _dcirWnd.DcirParamChanged += _dcirPWnd_DcirParamChanged;

                _currDcirWnd = _dcirWnd;
            }
            // Each tuple holds the data row's sequence index, its step's StepIndex and that step's
            // LastStepTotalTime.
            List<Tuple<uint, int, double>> listDcir = new List<Tuple<uint, int, double>>();

            foreach (int index in dataGridView1.SelectRows)
            {
                // Out-of-range indexes, non-data rows and rows for which LookForUpStep returns
                // null are skipped.
                if (index >= 0 && index < _btsData.TreeGridRows.Count)
                {
                    if (_btsData.TreeGridRows[index].Type == DataType.DataType)
                    {
                        StepParam step1 = _btsData.LookForUpStep(index);
                        if (step1 != null)
                        {
                            listDcir.Add(new Tuple<uint, int, double>((uint)_btsData.TreeGridRows[index].Index, step1.StepIndex, step1.LastStepTotalTime));
                        }

                    }
                }
            }
            // An empty selection still calls AddDcir, with an empty list.
            _currDcirWnd.AddDcir(listDcir);
        }

        /// <summary>
        /// Opens the DCIR window. The cycle-ID list is filled on creation and refilled whenever a
        /// hidden window is shown again; a visible window is only activated and keeps its list.
        /// Either way, the window becomes the current DCIR target.
        /// </summary>
        public void OnMenuItemDCIR_Click(object sender, EventArgs e)
        {
            if (_dcirWnd == null)
            {
                _dcirWnd = new DcirWnd(_sysConfig, DcirConfig.GetInstance(), _btsData.File, _btsData);
                if (panelCycleRange.ListRange.Count > 0)
                {
                    foreach (var item in panelCycleRange.ListRange)
                    {
                        // Here the ranges are inclusive: X=3 and Y=5 add 3, 4 and 5.
                        for (int i = item.X; i <= item.Y; i++)
                        {
                            _dcirWnd.ListCycleID.Add(i);
                        }
                    }
                }
                else
                {
                    for (uint i = panelCycleRange.Min; i <= panelCycleRange.Max; i++)
                    {
                        _dcirWnd.ListCycleID.Add((int)i);
                    }
                }

                _dcirWnd.DcirParamChanged += _dcirPWnd_DcirParamChanged;

                _dcirWnd.Show(this);
            }
            else
            {
                if (_dcirWnd.Visible)
                {
                    _dcirWnd.Activate();
                }
                else
                {
                    // The list is cleared first, so refilling does not duplicate IDs from the
                    // earlier opening.
                    _dcirWnd.ListCycleID.Clear();
                    if (panelCycleRange.ListRange.Count > 0)
                    {
                        foreach (var item in panelCycleRange.ListRange)
                        {
                            for (int i = item.X; i <= item.Y; i++)
                            {
                                _dcirWnd.ListCycleID.Add(i);
                            }
                        }
                    }
                    else
                    {
                        for (uint i = panelCycleRange.Min; i <= panelCycleRange.Max; i++)
                        {
                            _dcirWnd.ListCycleID.Add((int)i);
                        }
                    }
                    _dcirWnd.Show(this);
                }
            }
            // This is set after either path, so the marking command targets the DCIR window most
            // recently opened through this menu.
            _currDcirWnd = _dcirWnd;
        }


        /// <summary>
        /// Follows the same flow as the DCIR command, but on its own window field and with IsDcirP
        /// set on creation. This window likewise becomes the current DCIR target.
        /// </summary>
        private void OnMenuItemDCIRP_Click(object sender, EventArgs e)
        {
            if (_dcirPWnd == null)
            {
                _dcirPWnd = new DcirWnd(_sysConfig, DcirConfig.GetInstance(), _btsData.File, _btsData);
                if (panelCycleRange.ListRange.Count > 0)
                {
                    foreach (var item in panelCycleRange.ListRange)
                    {
                        for (int i = item.X; i <= item.Y; i++)
                        {
                            _dcirPWnd.ListCycleID.Add(i);
                        }
                    }
                }
                else
                {
                    for (uint i = panelCycleRange.Min; i <= panelCycleRange.Max; i++)
                    {
                        _dcirPWnd.ListCycleID.Add((int)i);
                    }
                }


                _dcirPWnd.IsDcirP = true;
                // Both DCIR windows share this handler, which tells them apart by the sender.
                _dcirPWnd.DcirParamChanged += _dcirPWnd_DcirParamChanged;
                _dcirPWnd.Show(this);
            }
            else
            {
                if (_dcirPWnd.Visible)
                {
                    _dcirPWnd.Activate();
                }
                else
                {
                    _dcirPWnd.ListCycleID.Clear();
                    if (panelCycleRange.ListRange.Count > 0)
                    {
                        foreach (var item in panelCycleRange.ListRange)
                        {
                            for (int i = item.X; i <= item.Y; i++)
                            {
                                _dcirPWnd.ListCycleID.Add(i);
                            }
                        }
                    }
                    else
                    {
                        for (uint i = panelCycleRange.Min; i <= panelCycleRange.Max; i++)
                        {
                            _dcirPWnd.ListCycleID.Add((int)i);
                        }
                    }
                    _dcirPWnd.Show(this);
                }
            }
            _currDcirWnd = _dcirPWnd;
        }

        /// <summary>
        /// Opens the GITT window once and reuses it. Unlike the DCIR windows, it gets no cycle list
        /// and no change handler here.
        /// </summary>
        public void OnMenuItemGITT_Click(object sender, EventArgs e)
        {
            if (_gittWnd == null)
            {
                _gittWnd = new GITTWnd(_btsData.File, _btsData, _sysConfig, GittConfig.GetInstance());
                _gittWnd.Show(this);
            }
            else
            {
                if (_gittWnd.Visible)
                {
                    _gittWnd.Activate();
                }
                else
                {
                    _gittWnd.Show(this);
                }
            }
        }

        /// <summary>
        /// Runs when either DCIR window changes its parameters. The sender becomes the current DCIR
        /// window, and its parameter list replaces _listDcirParam before the DCIR and log-light
        /// refreshes. A sender that is not a DcirWnd is ignored, and exceptions are logged.
        /// </summary>
        void _dcirPWnd_DcirParamChanged(object sender, EventArgs e)
        {
            try
            {
                DcirWnd wnd = sender as DcirWnd;
                if (wnd == null)
                    return;
                _currDcirWnd = wnd;
                _listDcirParam = wnd.ListDcirParam;
                RefreshDcir();
                RefreshLogLight();
            }
            catch (Exception ex)
            {
                LogFile.LogErr(string.Format("_dcirPWnd_DcirParamChanged {0}", ex.ToString()));
            }
        }

        /// <summary>
        /// Opens the export dialog modally with the cycle count and the total step count over all
        /// cycles; two cycles of 3 and 4 steps give 7. Does nothing when no file is loaded.
        /// </summary>
        public void OnMenuItemExport_Click(object sender, EventArgs e)
        {
            if (_btsData.File == null)
                return;
            ExportWnd wnd = new ExportWnd(_btsData.File, _btsData);
            wnd.SysConfig = _sysConfig;
            wnd.CycleCount = _btsData.AllCycleList.Count;
            int stepCount = 0;
            foreach (var item in _btsData.AllCycleList)
            {
                stepCount += item.ListStep.Count;
            }
            wnd.StepCount = stepCount;
            wnd.ShowDialog();
        }

        private void OnMenuItemPrint_Click(object sender, EventArgs e)
        {
        }

        private void OnMenuItemPrintPreview_Click(object sender, EventArgs e)
        {
        }
    }
}
