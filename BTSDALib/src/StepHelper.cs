/*
 * Builds step objects for a channel from its stored step configuration. Non-9S devices go through
 * GetStep, which uses the XML step record when one is found and otherwise builds the step from
 * database step rows, channel info and DBC data. 9S devices go through GetStep9, which combines
 * the database step with parts of the XML step. Each method catches every exception, logs it and
 * returns null.
 */
using System.Windows.Forms;

namespace BTSDALib
{
    public class StepHelper
    {
        /// <summary>
        /// Returns null for 9S devices, which GetStep9 handles.
        /// </summary>
        public static Common.Step GetStep(Common.Channel chl, string strIP, bool bHideCtrl,
                                     Common.IStepDownloadStepGuidFile parent = null, uint nTestID = 0,
                                     int nModifyIndex = -1, int nXmlModifyID = 0, bool bMerge = false,
                                     bool bRefreshParentStep = true)
        {
            try
            {
                if (Common.DevType.Is9S(chl.DevType))
                {
                    return null;
                }
                Common.Step tStep = null;
                // With bMerge set, the XML record is skipped and the step is always rebuilt from
                // the database rows below.
                if (!bMerge)
                {
                    tStep = GetXmlStep(strIP, (byte)chl.DevType, chl.DevID,
                                    chl.UnitID, chl.ChlID, nTestID, nModifyIndex, nXmlModifyID);
                }
                if (tStep == null)
                {
                    System.Collections.Generic.List<Common.SqlStep> alStep;
                    // A value of -1 means the current step rows are read; any other value selects
                    // the modified rows at that index.
                    if (nModifyIndex == -1)
                    {
                        alStep = Common.MySql.GetStepInfo(strIP, (byte) chl.DevType, chl.DevID,
                                       chl.UnitID, chl.ChlID, nTestID);
                    }
                    else
                    {
                        alStep = Common.MySql.GetModifyStepInfo(strIP, (byte) chl.DevType, chl.DevID,
                                               chl.UnitID, chl.ChlID, nTestID, nModifyIndex);
                    }

                    // This step object is the one returned, and the next call fills its ListDbc,
                    // Smbus and CusVarGroup collections in place.
                    tStep = Common.MySql.GetStepChlInfo(strIP, (byte) chl.DevType, chl.DevID, chl.UnitID,
                                              chl.ChlID, nTestID, nModifyIndex);
                    DBC.Net.DBCDecode.GetChlDBCdata(strIP, (byte) chl.DevType, chl.DevID,
                                  chl.UnitID, chl.ChlID,
                                  tStep.ListDbc, tStep.Smbus, tStep.CusVarGroup, nTestID, nModifyIndex);

                    // The range is loaded into a copy so the caller's channel object is not
                    // changed, and its ChgParalRange is used to convert the step rows into tStep.
                    Common.Channel newChl = new Common.Channel(chl);
                    Common.MySql.GetChlRange(newChl.SvrIP, newChl);  
                    Proto.ProtoStep.StepFromProto(alStep, newChl.ChgParalRange,chl.DevType, tStep, bHideCtrl);
                    // The manager object is not kept here; it gets the finished step, the original
                    // channel and the refresh flag.
                    new Network.DownloadStepGuidFileManager(tStep, chl, parent, nTestID, bRefreshParentStep);
                }

                return tStep;
            }
            catch (System.Exception ex)
            {
                Common.LogFile.LogErr(ex.ToString());
                return null;
            }
        }

        /// <summary>
        /// Returns null when no XML record exists or it yields no step; on success the record's
        /// StepName becomes the StepFileName.
        /// </summary>
        public static Common.Step GetXmlStep(string strSvrIP, byte btDevType, ushort sDevID,
                                       byte btUnitID, int nChlID, uint nTestID = 0, int nModifyIndex = -1, int nXmlModifyID = 0)
        {
            try
            {
                Common.StepStartXmlInfo xmlInfo = Common.MySql.GetXmlInfoFromSql(strSvrIP, btDevType, sDevID,
                                                                        btUnitID, nChlID, nTestID,nXmlModifyID);
                Common.Step tStep = null;
                if (xmlInfo != null)
                {
                    tStep = xmlInfo.GetStep();
                    if (tStep != null)
                    {
                        tStep.StepFileName = xmlInfo.StepName;
                    }
                }
                return tStep;
            }
            catch (System.Exception ex)
            {
                Common.LogFile.LogErr(ex.ToString());
                return null;
            }
        }


        /// <summary>
        /// Returns null for any device that is not 9S.
        /// </summary>
        public static Common.Step9 GetStep9(Common.Channel chl, string strIP, uint nTestID = 0, int nModifyIndex = -1,
                                      int nXmlModifyID = 0, bool bMerge = false, bool bRefreshParentStep = true)
        {
            try
            {
                if (!Common.DevType.Is9S(chl.DevType))
                {
                    return null;
                }

                // The database step comes from the channel's own SvrIP, Nuid and RealChlID, while
                // the XML step uses strIP and ChlID.
                Common.Step9 tStep = Common.MySqlHelper9.GetStepInfo(chl.SvrIP, chl.Zwj.Nuid, chl.RealChlID, nTestID);
                Common.Step9 tXmlStep = GetXmlStep9(strIP, (byte)chl.DevType, chl.Zwj.Nuid,
                                chl.UnitID, chl.ChlID, nTestID, nModifyIndex, nXmlModifyID);

                // Only the step list, GlobalPrt and XmlInfo come from the XML step. Without an XML
                // step the database step is returned as it is, and without a database step the
                // result is null even if XML exists.
                if (tStep != null && tXmlStep != null)
                {
                    tStep.ListStep = tXmlStep.ListStep;
                    tStep.GlobalPrt = tXmlStep.GlobalPrt;
                    tStep.XmlInfo = tXmlStep.XmlInfo;
                }

                return tStep;
            }
            catch (System.Exception ex)
            {
                Common.LogFile.LogErr(ex.ToString());
                return null;
            }
        }

        public static Common.Step9 GetXmlStep9(string strSvrIP, byte btDevType, uint nNuid,
                                       byte btUnitID, int nChlID, uint nTestID = 0, int nModifyIndex = -1, int nXmlModifyID = 0)
        {
            try
            {
                // The arguments here go unit, channel and then Nuid, which differs from the
                // parameter order of this method.
                Common.StepStartXmlInfo xmlInfo = Common.MySqlHelper9.GetXmlInfoFromSql(strSvrIP, btDevType,
                                                                        btUnitID, nChlID, nNuid, nTestID, nXmlModifyID);
                Common.Step9 tStep = null;
                if (xmlInfo != null)
                {
                    tStep = xmlInfo.GetStep9();
                    if (tStep != null)
                    {
                        // For 9S steps the XML StepName is stored as TestName.
                        tStep.TestName = xmlInfo.StepName;
                    }
                }
                return tStep;
            }
            catch (System.Exception ex)
            {
                Common.LogFile.LogErr(ex.ToString());
                return null;
            }
        }
    }
}
