/*
 * Gathers what one export needs before it runs: ExportDataItem pairs an ExportDataTestInfo with a
 * list of cycle parameters. The test info holds the channel, the step, an optional NDAX config,
 * identifying strings, custom and aux data lists, and the current and voltage ranges. Battery mass
 * and rate type both use one fallback order, NdaxConfig first and then the step, so callers get a
 * value whether or not an NDAX config was loaded.
 */
using System.Collections.Generic;
using Common;
using static Common.Nda.Curve;
using Common.Ndc;
using static Common.DataFlag;

namespace BTSDALib
{
    /// <summary>
    /// 导出数据前的项目，可以用于批量导出
    /// </summary>
    public class ExportDataItem
    {
        /// <summary>
        /// Each field starts as a new empty object, but the setters accept any value including
        /// null, so code reading TestInfo or ListCycle after an assignment cannot count on them
        /// being non-null.
        /// </summary>
        ExportDataTestInfo _testInfo = new ExportDataTestInfo();
        public ExportDataTestInfo TestInfo
        {
            get { return _testInfo; }
            set { _testInfo = value; }
        }
        List<CycleParam> _listCycle = new List<CycleParam>();
        public List<CycleParam> ListCycle { get { return _listCycle; } set { _listCycle = value; } }
    }
    public class ExportDataTestInfo
    {
        Channel _chl = new Channel();
        public Channel Chl
        {   // 导出回调函数不能修改导出文件名字中的通道ID
            get { return _chl; }
            set { _chl = value; }
        }
        Step _step = new Step();
        public Step Step
        {
            get { return _step; }
            set { _step = value; }
        }
        /// <summary>
        /// Stays null when no NDAX config exists; the Get methods below then read from Step
        /// instead.
        /// </summary>
        XmlNdaxConfig _ndaxConfig = null;
        public XmlNdaxConfig NdaxConfig
        {
            get { return _ndaxConfig; }
            set { _ndaxConfig = value; }
        }
        string _barcode = string.Empty;
        public string Barcode
        {
            get { return _barcode; }
            set { _barcode = value; }
        }
        string _sn = string.Empty;
        public string SN
        {
            get { return _sn; }
            set { _sn = value; }
        }
        string _remark = string.Empty;
        public string Remark
        {
            get { return _remark; }
            set { _remark = value; }
        }
        string _stepFileName = string.Empty;
        public string StepFileName
        {
            get { return _stepFileName; }
            set { _stepFileName = value; }
        }
        List<CustomItem> _listCustomItem = new List<CustomItem>();
        public List<CustomItem> ListCustomItem { get { return _listCustomItem; } set { _listCustomItem = value; } }
        List<CustomDItem> _listCustomDItem = new List<CustomDItem>();
        public List<CustomDItem> ListCustomDItem { get { return _listCustomDItem; } set { _listCustomDItem = value; } }
        List<AuxDataTypeWithFlag> _listAuxData = new List<AuxDataTypeWithFlag>();
        public List<AuxDataTypeWithFlag> ListAuxData { get { return _listAuxData; } set { _listAuxData = value; } }
        AuxDataParam9 _auxParam9 = new AuxDataParam9();
        public AuxDataParam9 AuxParam9 { get { return _auxParam9; } set { _auxParam9 = value; } }
        //迁移后必须存储，否则量程不可能从设备获取的量程
        float _currRange = 1000;
        /// <summary>
        /// Until a caller sets them, CurrRange is 1000 and VoltRange is 5.
        /// </summary>
        float _voltRange = 5;
        public float CurrRange
        {
            get { return _currRange; }
            set { _currRange = value; }
        }

        public float VoltRange
        {
            get { return _voltRange; }
            set { _voltRange = value; }
        }

        /// <summary>
        /// Prefers NdaxConfig, then the step, and otherwise returns an empty string.
        /// </summary>
        public string GetBatteryMass()
        {
            // A set NdaxConfig wins even when its BatteryMass is empty; the step is not consulted
            // in that case.
            if (_ndaxConfig == null)
            {
                // Step can be null only if a caller assigned null, because the field starts as a
                // new Step.
                if (_step != null)
                {
                    return _step.BatteryMass;
                }
                return string.Empty;
            }
            return _ndaxConfig.BatteryMass;
        }
        /// <summary>
        /// Same fallback order as GetBatteryMass; ignore is returned when neither source exists.
        /// </summary>
        public Step.RateType GetRateType()
        {
            if (_ndaxConfig == null)
            {
                if (_step != null)
                {
                    return _step.RateTypee;
                }
                return Step.RateType.ignore;
            }
            // Same precedence as GetBatteryMass: the step's RateTypee is never read while
            // NdaxConfig is set.
            return _ndaxConfig.RateType;
        }
    }
}
