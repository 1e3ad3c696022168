/*
 * Holds one data source for curve comparison, either a file path or a live channel. With it go the
 * cycles, steps, curve data, display colors, current and voltage ranges, battery mass and barcode
 * loaded for that source. The source kind is fixed by the constructor that is used, and it decides
 * how ToString and Text name the item. Setting ListCycle rebuilds the flattened step list.
 * SplitStepData and SplitCycleData pass these lists to CurveSplit, which fills ListStepDataSplit
 * and ListCycleDataSplit only while they are empty.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using Common;
using static Common.Nda.Curve;
using Common.Ndc;
using System.IO;

namespace BTSDALib {
    public class CurverComperItem {

        /// <summary>
        /// 文件类型
        /// </summary>
        public enum FileType {
            ndax,//nda
            chl,//通道
            nda,//nda
            ndf,//nda
        }
        /// <summary>
        /// Set only by the constructors; a file path defaults to ndax when its extension is neither
        /// .nda nor .ndf.
        /// </summary>
        private FileType _fileType = FileType.ndax;

        /// <summary>
        /// 打开状态
        /// </summary>
        public enum OpenStatus {
            UnOpen,
            Opened,
            Failed,
        }
        /// <summary>
        /// Starts as UnOpen and is changed only by callers through OpenStatuss; ToString prefixes
        /// the item's label according to it.
        /// </summary>
        private OpenStatus _openStatus = OpenStatus.UnOpen;


        public int CurveIndex { get; set; }

        public FileType FileTypee { get { return _fileType; } }
        public OpenStatus OpenStatuss {
            get {
                return _openStatus;
            }
            set {
                _openStatus = value;
            }

        }

        /// <summary>
        /// 通道,用于生产快速读数据
        /// </summary>
        private Channel _chl = null;
        /// <summary>
        /// Null for file-based items; only the channel constructor sets it.
        /// </summary>
        public Channel Chl { get { return _chl; } }


        /// <summary>
        /// nda文件路径
        /// </summary>
        private string _ndaFilePath = string.Empty;
        /// <summary>
        /// Stays empty for channel items, which are named from the channel instead.
        /// </summary>
        public string NadFilePath { get { return _ndaFilePath; } }


        /// <summary>
        /// 循环信息
        /// </summary>
        private List<CycleParam> _listCycle = new List<CycleParam>();
        public List<CycleParam> ListCycle {
            get { return _listCycle; }
            // Replacing the cycle list rebuilds ListStep at once. Changing the steps of the
            // existing cycles in place needs an explicit ResetStepList call.
            set {
                _listCycle = value;
                ResetStepList();
            }
        }

        /// <summary>
        /// 更新步次列表
        /// </summary>
        public void ResetStepList() {
            // Clears first so that repeated calls don't duplicate steps; the steps keep cycle
            // order.
            _listStep.Clear();
            foreach( CycleParam cycle in _listCycle ) {
                _listStep.AddRange( cycle.ListStep );
            }
        }
        /// <summary>
        /// 步次信息
        /// </summary>
        List<StepParam> _listStep = new List<StepParam>( );
        public List<StepParam> ListStep {
            get { return _listStep; }
        }


        /// <summary>
        /// 曲线数据
        /// </summary>
        List<CurveDatas> _listCurveData = new List<CurveDatas>();
        public List<CurveDatas> ListCurveData {
            get { return _listCurveData; }
            set { _listCurveData = value; }
        }

        /// <summary>
        /// The default palette is the first four DefaultColor entries.
        /// </summary>
        Color[] _colors = new Color[]{ DefaultColor.Colors[0],
                                        DefaultColor.Colors[1],
                                        DefaultColor.Colors[2],
                                        DefaultColor.Colors[3],
                        };
        public Color[] Colors { 
            get { return _colors;}
            set { _colors = value ;}
        }

        /// <summary>
        /// NDC版本
        /// </summary>
        NdcDefine.NdcVer _ndcVersion = NdcDefine.NdcVer.Ver_1;
        public NdcDefine.NdcVer NdcVersion {
            get { return _ndcVersion; }
            set { _ndcVersion = value; }
        }

        /// <summary>
        /// 电池质量
        /// </summary>
        double _batteryMass = SystemUnit.ToBaseValue( 1.0f, Common.Unit.UnitIndex.mg );

        /// <summary>
        /// The default is 1 mg converted to the base unit by SystemUnit.ToBaseValue.
        /// GetCurveUnitMag passes this value on as text.
        /// </summary>
        public double BatteryMass {
            get { return _batteryMass; }
            set { _batteryMass = value; }
        }

        /// <summary>
        /// 条码
        /// </summary>
        string _barcode = string.Empty;

        public string Barcode {
            get { return _barcode; }
            set { _barcode = value; }
        }

        /// <summary>
        /// 按步拆分后的数据
        /// </summary>
        List<CurveSplit> _listStepDataSplit = new List<CurveSplit>();
        /// <summary>
        /// SplitStepData fills this list only while it is empty, so assign a new or cleared list to
        /// force a rebuild.
        /// </summary>
        public List<CurveSplit> ListStepDataSplit {
            get {
                return _listStepDataSplit;
            }
            set {
                _listStepDataSplit = value;
            }
        }

        /// <summary>
        /// 按循环拆分后的数据
        /// </summary>
        List<CurveSplit> _listCycleDataSplit = new List<CurveSplit>( );
        /// <summary>
        /// SplitCycleData fills this list only while it is empty; each entry is one cycle holding
        /// its step ranges in ListSubSplit.
        /// </summary>
        public List<CurveSplit> ListCycleDataSplit {
            get {
                return _listCycleDataSplit;
            }
            set {
                _listCycleDataSplit = value;
            }
        }

        /// <summary>
        /// 电流量程
        /// </summary>
        float _currRange = 1000.0f;
        public float CurrRange {
            get {
                return _currRange;
            }
            set {
                _currRange = value;
            }
        }

        /// <summary>
        /// 电压量程
        /// </summary>
        uint _voltRange = (uint)V_Range.VRange_16V;
        public uint VoltRange {
            get {
                return _voltRange;
            }
            set {
                _voltRange = value;
            }
        }


        /// <summary>
        /// nda文件打开构造函数
        /// </summary>
        /// <param name="strPath"></param>
        public CurverComperItem( string strPath ) {
            // The extension match ignores case. A .ndax file, any other extension or no extension
            // at all falls through to ndax.
            if( Path.GetExtension( strPath ).ToLower() == ".nda" ) {
                _fileType = FileType.nda;
            } else if( System.IO.Path.GetExtension( strPath ).ToLower() == ".ndf" ) {
                _fileType = FileType.ndf;
            } else {
                _fileType = FileType.ndax;
            }

            _ndaFilePath = strPath;
        }
        /// <summary>
        /// 通道文件打开构造函数
        /// </summary>
        /// <param name="chl"></param>
        public CurverComperItem( Channel chl ) {
            _fileType = FileType.chl;
            _chl = chl;
        }

        /// <summary>
        /// 重载输出用于toolstriplist显示
        /// </summary>
        /// <returns></returns>
        public override string ToString() {
            // Example: an opened item with 3 cycles and 12 steps read from cell.nda shows
            // "(Cycles=3,Steps=12)cell".
            string strReturnValue = string.Empty;
            if( _openStatus == OpenStatus.Failed ) {
                strReturnValue = "(" + Common.Resource.Resource.loadFailed + ")";
            } else if( _openStatus == OpenStatus.UnOpen ) {
                strReturnValue = "(" + Common.Resource.Resource.unLoaded + ")";
            } else if( _openStatus == OpenStatus.Opened ) {
                strReturnValue = string.Format( "(Cycles={0},Steps={1})", _listCycle.Count, _listStep.Count );
            }

            if( _fileType == FileType.chl ) {
                // Channel items are named by the channel's own ToString text.
                strReturnValue += _chl.ToString();
            } else if( _fileType == FileType.ndax ||
                       _fileType == FileType.nda ||
                       _fileType == FileType.ndf ) {
                strReturnValue += Path.GetFileNameWithoutExtension( _ndaFilePath );
            }

            return strReturnValue;
        }

        /// <summary>
        /// 用于细化曲线名字
        /// </summary>
        /// <returns></returns>
        public string Text() {
            // Gives the same name as ToString but without the status prefix.
            string strReturn = string.Empty;
            if( _fileType == FileType.chl ) {
                strReturn += _chl.ToString();
            } else if( _fileType == FileType.ndax ||
                       _fileType == FileType.nda ||
                       _fileType == FileType.ndf ) {
                strReturn += Path.GetFileNameWithoutExtension( _ndaFilePath );
            }

            return strReturn;
        }

        public double GetCurveUnitMag( Unit.UnitIndex u, AuxDataType.type t ) {
            // BatteryMass goes to GetRateScale in its default string form, together with the unit
            // and the auxiliary type.
            return Common.Nda.Curve.GetRateScale( BatteryMass.ToString(), u ,t);
        }

        public void SplitStepData( ) {
            // Uses the flattened step list, so ListCycle must be set, or ResetStepList called,
            // before this runs.
            CurveSplit.SplitStepData( this.ListStep , this.ListCurveData , this.ListStepDataSplit );
        }

        public void SplitCycleData( ) {
            // Splits by cycle into ListCycleDataSplit, which is left unchanged if it already holds
            // entries.
            CurveSplit.SplitCycleData( this.ListCycle, this.ListCurveData , this.ListCycleDataSplit );
        }
    }
}
