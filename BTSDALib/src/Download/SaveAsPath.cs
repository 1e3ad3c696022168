/*
 * Builds the base file name for saving a channel's downloaded test data. The public GetSaveAsPath
 * overloads first resolve the channel's test ID. They then apply the naming scheme chosen in
 * sysConfig.sysSet.SaveAsNdaTypee: barcode, remark or step name plus channel coordinates, or a
 * custom field list. If that yields nothing, they try the channel's BackupParam and then a
 * remark-or-device-UID default, add the strCustom prefix, and pass the name through
 * Common.BTS.ResetPath. The two GetCustomFileName methods join an ordered list of field values,
 * one driven by system settings and one by a BackupParam. For the 9S device family, data comes
 * from Common.MySqlHelper9; other device types use Common.MySql.
 */
using BTSGraph;
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;

namespace BTSDALib.Download
{
    /// <summary>
    /// Declares no fields, so every call reads what it needs from its arguments and the database,
    /// and the instance method needs no setup beyond construction.
    /// </summary>
    public class SaveAsPath
    {
        /// <summary>
        /// 设置另存文件名
        /// </summary>
        public static string GetSaveAsPath(string strSvrIP, Common.DevType.type devType, int nDevID, int nUnitID, int nChlID, uint nTestID, string strCustom, Common.SysConfigParam sysConfig)
        {
            // Packs the loose identifiers into a Channel so the overload below does all the work;
            // the casts keep DevID within 0–65535 and UnitID within 0–255.
            Common.Channel chl = new Common.Channel
            {
                SvrIP = strSvrIP,
                DevType = devType,
                DevID = (ushort)nDevID,
                UnitID = (byte)nUnitID,
                ChlID = nChlID,
                TestID = nTestID
            };
            return GetSaveAsPath(chl, strCustom, sysConfig);
        }

        /// <summary>
        /// 设置另存文件名
        /// </summary>
        public static string GetSaveAsPath(Common.Channel chl, string strCustom, Common.SysConfigParam sysConfig)
        {
            // strRemark stays empty when the device has no configured remark, and later branches
            // test it with IsNullOrWhiteSpace to decide between the remark and the device UID.
            string strRemark = string.Empty;
            // The remark dictionary is keyed per device, not per channel, so every channel of a
            // device shares one remark; the key has the form "{SvrIP}_{DevType}_{DevID}", with
            // DevType formatted by its ToString.
            string key = string.Format("{0}_{1}_{2}", chl.SvrIP, chl.DevType, chl.DevID);
            if (sysConfig.DicDevRemark.ContainsKey(key))
            {
                strRemark = sysConfig.DicDevRemark[key];
            }
            // The test ID ends up in most naming schemes and in the backup-parameter lookup, so it
            // is resolved before any scheme is chosen.
            uint nTestID = 0;
            if (Common.DevType.Is9S(chl.DevType))
            {
                // 9S devices always ask the database, passing the channel's RtTestID along with
                // its node and real channel IDs.
                nTestID = Common.MySqlHelper9.GetCurrTestID(chl.SvrIP, chl.Zwj.Nuid, chl.RealChlID, chl.RtTestID);
            }
            else
            {
                nTestID = chl.TestID;
                // For other device types, zero means the caller gave no test ID, so the current
                // one is read from the database for this server, device, unit and channel.
                if (nTestID == 0)
                {
                    nTestID = Common.MySql.GetCurrTestID(chl.SvrIP, (byte)chl.DevType, chl.DevID, chl.UnitID, chl.ChlID);
                }
            }

            // Stays empty when no scheme matches or the chosen scheme yields only blanks; the
            // blank checks below then supply the fallbacks.
            string strSaveAsPath = string.Empty;
            if (sysConfig.sysSet.SaveAsNdaTypee == Common.SystemSet.SaveAsNdaType.platform)
            {
                // In the platform scheme, the stored barcode alone becomes the name, so an empty
                // barcode falls through to the fallbacks.
                if (Common.DevType.Is9S(chl.DevType))
                {
                    strSaveAsPath = Common.MySqlHelper9.GetBarcode(chl.SvrIP, (byte)chl.DevType, chl.Zwj.Nuid, chl.RealChlID, nTestID);
                }
                else
                {
                    strSaveAsPath = Common.MySql.GetBarcode(chl.SvrIP, (byte)chl.DevType, chl.DevID, chl.UnitID, chl.ChlID, nTestID);
                }
            }
            else if (sysConfig.sysSet.SaveAsNdaTypee == Common.SystemSet.SaveAsNdaType.iplatformchlidremark)
            {
                // Example for 9S: with device remark "LineA", UnitIDDisplay 1, ChlIDDisplay 3 and
                // test 42, the name is "LineA-{DevUid}-1-3-42"; with no remark it is
                // "{DevUid}-1-3-42".
                if (Common.DevType.Is9S(chl.DevType))
                {
                    strSaveAsPath = strRemark;
                    if (!string.IsNullOrWhiteSpace(strSaveAsPath))
                    {
                        strSaveAsPath += "-";
                    }
                    strSaveAsPath += string.Format("{0}-{1}-{2}-{3}", chl.DevUid, chl.UnitIDDisplay, chl.ChlIDDisplay, nTestID);
                }
                else
                {
                    // For other device types, the test's stored remark is read, and the server
                    // version is passed to Utf8ToUnicode for converting it.
                    Common.Version.ServerVersion sv = Common.MySql.GetSvrVersion(chl.SvrIP, false);
                    string remark;
                    Common.MySql.GetRemark(chl.SvrIP, (byte)chl.DevType, chl.DevID, chl.UnitID, chl.ChlID, nTestID, out remark);
                    // Only the text before the first '#' is kept, trimmed, so a stored remark
                    // "Cell7 # note" becomes "Cell7".
                    string[] ss = remark.Split('#');
                    if (ss.Count() > 0)
                    {
                        remark = Common.MySql.Utf8ToUnicode(ss[0].Trim(), sv);
                    }
                    else
                    {
                        remark = Common.MySql.Utf8ToUnicode(remark, sv);
                    }

                    // The dash is appended before the characters are stripped, so a remark made
                    // only of stripped characters still leaves a lone "-" prefix.
                    if (!string.IsNullOrWhiteSpace(remark))
                    {
                        remark += "-";
                    }

                    // 2023.2.7 .修复条码包含"/"导致文件夹创建失败
                    remark = remark.Replace("\\", "").Replace("/", "").Replace("：", "");

                    // The device remark is used in place of the device UID when present. Example:
                    // test remark "Cell7", device remark "LineA", unit 1, channel 3, test 42 gives
                    // "Cell7-LineA-1-3-42".
                    if (!string.IsNullOrWhiteSpace(strRemark))
                    {
                        strSaveAsPath = remark + strRemark;
                    }
                    else
                    {
                        strSaveAsPath = remark + chl.DevUid.ToString();
                    }
                    strSaveAsPath += string.Format("-{0}-{1}-{2}", chl.UnitIDDisplay, chl.ChlIDDisplay, nTestID);
                }
            }
            else if (sysConfig.sysSet.SaveAsNdaTypee == Common.SystemSet.SaveAsNdaType.iplatformchlidstepname)
            {
                if (Common.DevType.Is9S(chl.DevType))
                {
                    // For 9S the step name comes from the test's start info; the device remark
                    // follows it and the device UID is always included, unlike the non-9S path
                    // below.
                    strSaveAsPath = Common.MySqlHelper9.GetStartInfo(chl.SvrIP, chl.Zwj.Nuid, chl.RealChlID, nTestID).stepname;
                    if (!string.IsNullOrWhiteSpace(strSaveAsPath))
                    {
                        strSaveAsPath += "-";
                    }

                    if (!string.IsNullOrWhiteSpace(strRemark))
                    {
                        strSaveAsPath += strRemark;
                    }

                    // Example: step name "Cycle" with remark "LineA" gives
                    // "Cycle-LineA-{DevUid}-1-3-42"; with both empty the name is just
                    // "{DevUid}-1-3-42".
                    if (!string.IsNullOrWhiteSpace(strSaveAsPath))
                    {
                        strSaveAsPath += "-";
                    }
                    strSaveAsPath += string.Format("{0}-{1}-{2}-{3}", chl.DevUid, chl.UnitIDDisplay, chl.ChlIDDisplay, nTestID);
                }
                else
                {
                    // For other device types, the step comes from the test note record as a file
                    // name, and its extension is dropped, so "Cycle.xml" contributes "Cycle".
                    Common.TestNoteChlInfo tnci1 = Common.MySql.GetTestNoteChlInfo(chl.SvrIP, (byte)chl.DevType, chl.DevID, chl.UnitID, chl.ChlID, nTestID, -1);
                    string fName = Path.GetFileNameWithoutExtension(tnci1.StepName);
                    if (!string.IsNullOrWhiteSpace(fName))
                    {
                        fName += "-";
                    }

                    if (!string.IsNullOrWhiteSpace(strRemark))
                    {
                        // As in the remark scheme, the device remark replaces the device UID:
                        // "Cycle-LineA-1-3-42" versus "Cycle-{DevUid}-1-3-42".
                        strSaveAsPath = fName + strRemark;
                    }
                    else
                    {
                        strSaveAsPath = fName + chl.DevUid.ToString();
                    }
                    strSaveAsPath += string.Format("-{0}-{1}-{2}", chl.UnitIDDisplay, chl.ChlIDDisplay, nTestID);
                }
            }
            else if (sysConfig.sysSet.SaveAsNdaTypee == Common.SystemSet.SaveAsNdaType.Custom)
            {
                // The custom builder receives the test ID already resolved above, so its TestID
                // field matches the ID used in the other schemes.
                strSaveAsPath = GetCustomFileName(chl, nTestID, sysConfig);
            }
            // First fallback: if the chosen scheme produced nothing, per-channel backup parameters
            // for this test decide the name; a null result skips straight to the default below.
            if (string.IsNullOrWhiteSpace(strSaveAsPath))
            {
                Common.BackupParam param = Common.BackupManager.GetParam(chl.SvrIP, chl.DevType, chl.DevID, chl.UnitID, chl.ChlID, nTestID);
                if (param != null)
                {
                    // Example: CustomFileName "Batch1" gives "Batch1-{DevUid}-1-3-42"; a blank
                    // CustomFileName gives "{DevUid}-1-3-42".
                    if (param.FileNameTypee == Common.BackupParam.FileNameType.custom)
                    {
                        if (string.IsNullOrWhiteSpace(param.CustomFileName))
                        {
                            strSaveAsPath = string.Format("{0}-{1}-{2}-{3}",
                                chl.DevUid, chl.UnitIDDisplay, chl.ChlIDDisplay, nTestID);
                        }
                        else
                        {
                            strSaveAsPath = string.Format("{0}-{1}-{2}-{3}-{4}",
                                param.CustomFileName, chl.DevUid, chl.UnitIDDisplay, chl.ChlIDDisplay, nTestID);
                        }
                    }
                    else if (param.FileNameTypee == Common.BackupParam.FileNameType.barcode)
                    {
                        // The barcode variant sets a name only when the test note has a non-blank
                        // SN; otherwise the name stays empty and the default below applies.
                        Common.TestNoteChlInfo tnci = Common.MySql.GetTestNoteChlInfo(chl.SvrIP, (byte)chl.DevType, (byte)chl.DevID, chl.UnitID, (byte)chl.ChlID, nTestID, -1);
                        if (!string.IsNullOrWhiteSpace(tnci.SN))
                        {
                            strSaveAsPath = string.Format("{0}-{1}-{2}-{3}-{4}",
                                tnci.SN, chl.DevUid, chl.UnitIDDisplay, chl.ChlIDDisplay, nTestID);
                        }
                    }
                }
            }
            // Final default, so a non-blank name is always produced: the device remark or the
            // device UID, then unit, channel and test, e.g. "LineA-1-3-42".
            if (string.IsNullOrWhiteSpace(strSaveAsPath))
            {
                if (!string.IsNullOrWhiteSpace(strRemark))
                {
                    strSaveAsPath = strRemark;
                }
                else
                {
                    strSaveAsPath = chl.DevUid.ToString();
                }
                strSaveAsPath += string.Format("-{0}-{1}-{2}", chl.UnitIDDisplay, chl.ChlIDDisplay, nTestID);
            }
            // Applied after every scheme and fallback, so the caller's prefix always leads.
            // Example: strCustom "X" turns "LineA-1-3-42" into "X_LineA-1-3-42".
            if (!string.IsNullOrWhiteSpace(strCustom))
            {
                strSaveAsPath = strCustom + "_" + strSaveAsPath;
            }
            //prevent special characters
            strSaveAsPath = Common.BTS.ResetPath(strSaveAsPath);
            return Common.BTS.ResetPath(strSaveAsPath);
        }

        /// <summary>
        /// 自定义文件名
        /// </summary>
        static string GetCustomFileName(Common.Channel chl, uint nTestID, Common.SysConfigParam sysConfig)
        {
            // Joins one value for each entry of SelectCustomFileNameType in list order; the result
            // is not passed through ResetPath here, because GetSaveAsPath does that after
            // returning.
            string fName = string.Empty;
            BTS9.SqlStartInfo9 startInfo = null;
            // For 9S, the start info is read at most once and only if Creator, SN, StartTime or
            // iStepName is selected, because only those four cases read it; the query uses the
            // channel's own TestID.
            if (Common.DevType.Is9S(chl.DevType))
            {
                if (sysConfig.sysSet.SelectCustomFileNameType.Contains(Common.SystemSet.CustomFileNameType.Creator) ||
                    sysConfig.sysSet.SelectCustomFileNameType.Contains(Common.SystemSet.CustomFileNameType.SN) ||
                    sysConfig.sysSet.SelectCustomFileNameType.Contains(Common.SystemSet.CustomFileNameType.StartTime) ||
                    sysConfig.sysSet.SelectCustomFileNameType.Contains(Common.SystemSet.CustomFileNameType.iStepName))
                {
                    startInfo = Common.MySqlHelper9.GetStartInfo(chl.SvrIP, chl.Zwj.Nuid,
                        chl.RealChlID, chl.TestID);
                }
            }

            // A field type listed twice is looked up and appended twice; an unlisted type in the
            // default case adds nothing.
            foreach (var type in sysConfig.sysSet.SelectCustomFileNameType)
            {
                string val = string.Empty;
                switch (type)
                {
                    // These five fields are taken directly from the Channel without any database
                    // access; UID and CID use the display numbering.
                    case Common.SystemSet.CustomFileNameType.Svr:
                        val = chl.SvrIP;
                        break;
                    case Common.SystemSet.CustomFileNameType.DevType:
                        val = chl.DevType.ToString();
                        break;
                    case Common.SystemSet.CustomFileNameType.DevID:
                        val = chl.DevID.ToString();
                        break;
                    case Common.SystemSet.CustomFileNameType.UID:
                        val = chl.UnitIDDisplay.ToString();
                        break;
                    case Common.SystemSet.CustomFileNameType.CID:
                        val = chl.ChlIDDisplay.ToString();
                        break;
                    case Common.SystemSet.CustomFileNameType.TestID:
                        // Uses the test ID resolved by the caller rather than the channel's stored
                        // value.
                        val = nTestID.ToString();
                        break;
                    case Common.SystemSet.CustomFileNameType.Remark:
                        // 9S devices have no test remark source here, so this field is empty for
                        // them and is skipped when joining.
                        if (Common.DevType.Is9S(chl.DevType))
                        {
                            val = string.Empty;
                        }
                        else
                        {
                            Common.Version.ServerVersion sv = Common.MySql.GetSvrVersion(chl.SvrIP, false);
                            // Same remark handling as the iplatformchlidremark scheme: keep the
                            // trimmed text before the first '#' and convert it with the server
                            // version.
                            Common.MySql.GetRemark(chl.SvrIP, (byte)chl.DevType, chl.DevID, chl.UnitID, chl.ChlID, nTestID, out val);
                            string[] ss = val.Split('#');
                            if (ss.Count() > 0)
                            {
                                val = Common.MySql.Utf8ToUnicode(ss[0].Trim(), sv);
                            }
                            else
                            {
                                val = Common.MySql.Utf8ToUnicode(val, sv);
                            }
                        }
                        break;
                    case Common.SystemSet.CustomFileNameType.Creator:
                        // For 9S, if the start info was not found, val stays empty and the field
                        // is skipped.
                        if (Common.DevType.Is9S(chl.DevType))
                        {
                            if (startInfo != null)
                            {
                                val = startInfo.creator;
                            }
                        }
                        else
                        {
                            val = Common.MySql.GetCreator(chl);
                        }
                        break;
                    case Common.SystemSet.CustomFileNameType.Barcode:
                        // The barcode lookups take the whole Channel, so they use whatever
                        // identifiers the Channel carries rather than nTestID.
                        if (Common.DevType.Is9S(chl.DevType))
                        {
                            val = Common.MySqlHelper9.GetBarcode(chl);
                        }
                        else
                        {
                            val = Common.MySql.GetBarcode(chl);
                        }
                        break;
                    case Common.SystemSet.CustomFileNameType.SN:
                        // For 9S, the SN field is filled from the start info's batch value.
                        if (Common.DevType.Is9S(chl.DevType))
                        {
                            if (startInfo != null)
                            {
                                val = startInfo.batch;
                            }
                        }
                        else
                        {
                            val = Common.MySql.GetSn(chl, nTestID);
                        }
                        break;
                    case Common.SystemSet.CustomFileNameType.StartTime:
                        // Both device families format the start time as 14 digits: year, month,
                        // day, hour, minute, second.
                        if (Common.DevType.Is9S(chl.DevType))
                        {
                            if (startInfo != null)
                            {
                                val = startInfo.BgnTime.ToString("yyyyMMddHHmmss");
                            }
                        }
                        else
                        {
                            val = Common.MySql.GetStartTime(chl, nTestID);
                            DateTime tmp;
                            // Start time text that does not parse is kept as returned; its slashes
                            // are stripped below before joining.
                            if (DateTime.TryParse(val, out tmp))
                            {
                                val = tmp.ToString("yyyyMMddHHmmss");
                            }
                        }
                        break;
                    case Common.SystemSet.CustomFileNameType.TestTime:
                        // Uses the local clock at call time, so two calls for the same channel can
                        // give different names.
                        val = DateTime.Now.ToString("yyyyMMddHHmmss");
                        break;
                    case Common.SystemSet.CustomFileNameType.iStepName:
                        if (Common.DevType.Is9S(chl.DevType))
                        {
                            if (startInfo != null)
                            {
                                val = startInfo.stepname;
                            }
                        }
                        else
                        {
                            val = Common.MySql.GetStepFileName(chl, nTestID);
                            // Only the step file's base name is used, because the extension is
                            // dropped.
                            if (!string.IsNullOrWhiteSpace(val))
                            {
                                val = Path.GetFileNameWithoutExtension(val);
                            }
                        }
                        break;
                    default:
                        break;
                }
                //2023.2.7 .修复条码包含"/"导致文件夹创建失败
                if (!string.IsNullOrWhiteSpace(val))
                {
                    // Strips backslash, slash and full-width colon from each value before joining,
                    // so no single field can introduce a path separator.
                    val = val.Replace("\\", "").Replace("/", "").Replace("：", "");
                }
                // Blank values add no separator. Example: fields DevID 5, Remark blank, TestID 42
                // give "5-42" when SaveFileNameMiddleLine is true and "5_42" when it is false.
                if (!string.IsNullOrWhiteSpace(val))
                {
                    if (!string.IsNullOrWhiteSpace(fName))
                    {
                        if (sysConfig.sysSet.SaveFileNameMiddleLine)
                        {
                            fName += "-";
                        }
                        else
                        {
                            fName += "_";
                        }
                    }
                    fName += val;
                }
            }
            return fName;
        }

        /// <summary>
        /// 自定义文件名
        /// </summary>
        public string GetCustomFileName(Common.Channel chl, Common.BackupParam param)
        {
            // Mirrors the static builder, but reads the field list and separator choice from a
            // BackupParam and resolves test IDs per field; any exception is logged and the partial
            // name is returned.
            string strPath = string.Empty;
            try
            {
                // A null field list returns an empty string immediately, without going through
                // ResetPath.
                if (param.SelectCustomFileNameType == null)
                {
                    return strPath;
                }
                // Computed once because nearly every case branches on the device family.
                bool is9 = Common.DevType.Is9S(chl.DevType);
                BTS9.SqlStartInfo9 startInfo = null;
                if (is9)
                {
                    if (param.SelectCustomFileNameType.Contains(Common.SystemSet.CustomFileNameType.Creator) ||
                        param.SelectCustomFileNameType.Contains(Common.SystemSet.CustomFileNameType.SN) ||
                        param.SelectCustomFileNameType.Contains(Common.SystemSet.CustomFileNameType.StartTime) ||
                        param.SelectCustomFileNameType.Contains(Common.SystemSet.CustomFileNameType.iStepName))
                    {
                        // As in the static builder, the start info is fetched only when one of the
                        // four fields that read it is selected.
                        startInfo = Common.MySqlHelper9.GetStartInfo(chl.SvrIP, chl.Zwj.Nuid,
                            chl.RealChlID, chl.TestID);
                    }
                }

                foreach (var type in param.SelectCustomFileNameType)
                {
                    string val = string.Empty;
                    switch (type)
                    {
                        case Common.SystemSet.CustomFileNameType.Svr:
                            val = chl.SvrIP;
                            break;
                        case Common.SystemSet.CustomFileNameType.DevType:
                            val = chl.DevType.ToString();
                            break;
                        case Common.SystemSet.CustomFileNameType.DevID:
                            val = chl.DevID.ToString();
                            break;
                        case Common.SystemSet.CustomFileNameType.UID:
                            val = chl.UnitIDDisplay.ToString();
                            break;
                        case Common.SystemSet.CustomFileNameType.CID:
                            val = chl.ChlIDDisplay.ToString();
                            break;
                        case Common.SystemSet.CustomFileNameType.TestID:
                            // A non-zero stored TestID is used as-is. Otherwise 9S queries the
                            // current test with 0 as its last argument, and other device types
                            // query through the Channel.
                            if (chl.TestID != 0)
                            {
                                val = chl.TestID.ToString();
                            }
                            else if (is9)
                            {
                                val = Common.MySqlHelper9.GetCurrTestID(chl.SvrIP, chl.Zwj.Nuid, chl.RealChlID, 0).ToString();
                            }
                            else
                            {
                                val = Common.MySql.GetCurrTestID(chl).ToString();
                            }
                            break;
                        case Common.SystemSet.CustomFileNameType.Remark:
                            if (is9)
                            {
                                val = string.Empty;
                            }
                            else
                            {
                                Common.Version.ServerVersion sv = Common.MySql.GetSvrVersion(chl.SvrIP, false);
                                // The remark lookup resolves a zero TestID to the current test
                                // before reading the remark, like the TestID case above.
                                uint nTestID = chl.TestID;
                                if (nTestID == 0)
                                {
                                    nTestID = Common.MySql.GetCurrTestID(chl);
                                }
                                Common.MySql.GetRemark(chl.SvrIP, (byte)chl.DevType, chl.DevID, chl.UnitID, chl.ChlID, nTestID, out val);
                                string[] ss = val.Split('#');
                                if (ss.Count() > 0)
                                {
                                    val = Common.MySql.Utf8ToUnicode(ss[0].Trim(), sv);
                                }
                                else
                                {
                                    val = Common.MySql.Utf8ToUnicode(val, sv);
                                }
                            }
                            break;
                        case Common.SystemSet.CustomFileNameType.Creator:
                            if (is9)
                            {
                                if (startInfo != null)
                                {
                                    val = startInfo.creator;
                                }
                            }
                            else
                            {
                                val = Common.MySql.GetCreator(chl);
                            }
                            break;
                        case Common.SystemSet.CustomFileNameType.Barcode:
                            if (is9)
                            {
                                val = Common.MySqlHelper9.GetBarcode(chl);
                            }
                            else
                            {
                                val = Common.MySql.GetBarcode(chl);
                            }
                            break;
                        case Common.SystemSet.CustomFileNameType.SN:
                            if (is9)
                            {
                                if (startInfo != null)
                                {
                                    val = startInfo.batch;
                                }
                            }
                            else
                            {
                                val = Common.MySql.GetSn(chl, chl.TestID);
                            }
                            break;
                        case Common.SystemSet.CustomFileNameType.StartTime:
                            if (is9)
                            {
                                if (startInfo != null)
                                {
                                    val = startInfo.BgnTime.ToString("yyyyMMddHHmmss");
                                }
                            }
                            else
                            {
                                val = Common.MySql.GetStartTime(chl, chl.TestID);
                                DateTime tmp;
                                if (DateTime.TryParse(val, out tmp))
                                {
                                    val = tmp.ToString("yyyyMMddHHmmss");
                                }
                            }
                            break;
                        case Common.SystemSet.CustomFileNameType.TestTime:
                            val = DateTime.Now.ToString("yyyyMMddHHmmss");
                            break;
                        case Common.SystemSet.CustomFileNameType.iStepName:
                            if (is9)
                            {
                                if (startInfo != null)
                                {
                                    val = startInfo.stepname;
                                }
                            }
                            else
                            {
                                val = Common.MySql.GetStepFileName(chl, chl.TestID);
                                if (!string.IsNullOrWhiteSpace(val))
                                {
                                    val = Path.GetFileNameWithoutExtension(val);
                                }
                            }
                            break;
                        default:
                            break;
                    }
                    //2023.2.7 .修复条码包含"/"导致文件夹创建失败
                    if (!string.IsNullOrWhiteSpace(val))
                    {
                        val = val.Replace("\\", "").Replace("/", "").Replace("：", "");
                    }
                    if (!string.IsNullOrWhiteSpace(val))
                    {
                        if (!string.IsNullOrWhiteSpace(strPath))
                        {
                            // The separator choice comes from the BackupParam here, not from the
                            // system settings used by the static builder.
                            if (param.SaveFileNameMiddleLine)
                            {
                                strPath += "-";
                            }
                            else
                            {
                                strPath += "_";
                            }
                        }
                        strPath += val;
                    }
                }
            }
            catch (Exception ex)
            {
                // The log entry carries the method name and the full exception text; fields
                // appended before the failing one remain in strPath. For example, if the third
                // field throws, the first two are still returned.
                Common.LogFile.LogErr(string.Format("GetCustomFileName {0}", ex.ToString()));
            }
            // Unlike the static builder, this method applies ResetPath itself, on both the normal
            // path and after a caught exception.
            return Common.BTS.ResetPath(strPath);
        }
    }
}
