/*
 * Shows a dialog whose tree lists each curve axis, auxiliary channel and data-flag signal as a
 * node with a check box, and reads the user's choices back. The constructor copies the axis lists,
 * while the Set methods store the caller's hidden and available lists by reference. All of them
 * must be supplied before the form loads, because the Load handler builds every node from these
 * fields. Axis nodes start checked when they are listed for display, and every other node starts
 * checked unless it appears in its hidden list. After the dialog closes, GetDisplay returns the
 * checked axes and each Get...Hide method returns the unchecked entries of one kind.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using DevComponents.AdvTree;
using DevComponents.DotNetBar;
using System.Linq;

namespace BTSDALib {
    public partial class ParamSet : Form {
        /// <summary>
        /// The axes currently shown; used only to preset the check marks when the tree is built.
        /// </summary>
        List<Common.Nda.Curve.AxisType> _listDisplay = new List<Common.Nda.Curve.AxisType>();
        /// <summary>
        /// Every selectable axis, which gets one node each.
        /// </summary>
        List<Common.Nda.Curve.AxisType> _listAllParam = new List<Common.Nda.Curve.AxisType>();

        /// <summary>
        /// Hidden entries are matched against the full lists with Common.SystemDA.Contains when the
        /// tree is built.
        /// </summary>
        List<Common.AuxDataTypeItem> _listHideAuxData = new List<Common.AuxDataTypeItem>();
        List<Common.AuxDataTypeItem> _listAllAuxData = new List<Common.AuxDataTypeItem>();

        /// <summary>
        /// DBC, SMBus, custom-variable and 9-parameter signals are identified by name arrays, which
        /// the Get...Hide methods return from the unchecked nodes.
        /// </summary>
        List<string[]> _listHideDbcData = new List<string[]>();
        List<Tuple<Common.Nda.Curve.AxisType, string[], Common.DBCSignal>> _listAllDbcData = new List<Tuple<Common.Nda.Curve.AxisType, string[], Common.DBCSignal>>();

        List<string[]> _listHideSmbusData = new List<string[]>();
        List<Tuple<Common.Nda.Curve.AxisType, string[], Common.BitRegister>> _listAllSmbusData = new List<Tuple<Common.Nda.Curve.AxisType, string[], Common.BitRegister>>();

        List<string[]> _listHideCustomVarData = new List<string[]>();
        List<Tuple<Common.Nda.Curve.AxisType, string[], Common.CustomVar>> _listAllCustomVarData= new List<Tuple<Common.Nda.Curve.AxisType, string[], Common.CustomVar>>();

        List<string[]> _listHideDfParam9 = new List<string[]>();
        List<Tuple<Common.Nda.Curve.AxisType, string[], Common.DfParam>> _listDfParam9 = new List<Tuple<Common.Nda.Curve.AxisType, string[], Common.DfParam>>();

        public ParamSet( List<Common.Nda.Curve.AxisType> listDisplay ,
                                        List<Common.Nda.Curve.AxisType> listAllParam  ) {
            InitializeComponent();

            // Copies the contents, so later changes to the caller's lists don't reach the dialog.
            _listDisplay.AddRange( listDisplay );
            _listAllParam.AddRange( listAllParam );

            RefreshLanguage();
        }

        public void RefreshLanguage() {
            // Replaces the title set in InitializeComponent with the localized resource string.
            this.Text = Common.Resource.Resource.cycleParaSet;
        }

        /// <summary>
        /// Tree node that records which axis, auxiliary channel or data-flag signal it stands for.
        /// It recomputes its label whenever T, the auxiliary item or the names change.
        /// </summary>
        class NodeAxis : Node {

            Common.Nda.Curve.AxisType _t;
            public Common.Nda.Curve.AxisType T {
                get {
                    return _t;
                }
                set {
                    _t = value;
                    SetText();
                }
            }

            /// <summary>
            /// 辅助数据类型
            /// </summary>
            Common.AuxDataType.type _auxDataType = Common.AuxDataType.type.THERMAL;
            public Common.AuxDataType.type AuxDataType {
                get {
                    return _auxDataType;
                }
            }

            long _auxKey = 0;
            public long AuxKey {
                get {
                    return _auxKey;
                }
            }

            /// <summary>
            /// AuxID, Type and TypeID are decoded from the stored key by the Common.Ndc.AuxKey
            /// helpers. The key stays 0 until SetAuxDataType is called.
            /// </summary>
            public int AuxID {
                get {
                    return Common.Ndc.AuxKey.GetAuxID( _auxKey );
                }
            }

            public int Type {
                get {
                    return Common.Ndc.AuxKey.GetAuxType( _auxKey );
                }
            }

            public int TypeID {
                get {
                    return Common.Ndc.AuxKey.GetAuxTypeID( _auxKey );
                }
            }

            int _auxMap = 0;
            public int AuxMap {
                get {
                    return _auxMap;
                }
            }

            /// <summary>
            /// dbc
            /// </summary>
            Common.DataFlag.type _dfType = Common.DataFlag.type.INVALID;
            public Common.DataFlag.type dfType {
                get {
                    return _dfType;
                }
                set {
                    _dfType = value;
                }
            }

            List<string> _listDataName = new List<string>();
            public List<string> ListDataName {
                get {
                    return _listDataName;
                }
            }
            string _displayName = string.Empty;

            public void SetAuxDataType( Common.AuxDataTypeItem item ) {
                // Copies the type, key and mapped ID from the item, then relabels the node.
                _auxDataType = item.AuxDataTypee;
                _auxKey = item.AuxKey;
                _auxMap = item.MapAuxID;

                SetText();
            }

            /// <summary>
            /// The list is kept by reference, not copied. For data-flag nodes, a display name that
            /// isn't blank takes precedence over the names in the list.
            /// </summary>
            public void SetDataName( List<string> listName , string strDisplayName = "") {
                _listDataName = listName;
                _displayName = strDisplayName;

                SetText();
            }

            /// <summary>
            /// THERMAL nodes are labelled from the auxiliary type, key and map. Data-flag nodes use
            /// the display name, else the last entry of the name list, else an empty label. Every
            /// other axis uses Common.Nda.Curve.Text.
            /// </summary>
            void SetText() {
                if( _t == Common.Nda.Curve.AxisType.THERMAL ) {
                    this.Text = Common.AuxDataType.TextAux( _auxDataType, AuxKey, _auxMap, true );
                } else if( _t == Common.Nda.Curve.AxisType.DATA_FLAG_USER ||
                    _t == Common.Nda.Curve.AxisType.DATA_FLAG_SMBUS ||
                    _t == Common.Nda.Curve.AxisType.DATA_FLAG_CUSTOM ||
                    _t == Common.Nda.Curve.AxisType.DATA_FLAG_9PARAM ) {

                    if( !string.IsNullOrWhiteSpace(_displayName) ) {
                        this.Text = _displayName;
                        return;
                    }

                    if( _listDataName.Count == 0 ) {
                        this.Text = string.Empty;
                        return;
                    }
                    this.Text = _listDataName.Last();
                } else {
                    this.Text = Common.Nda.Curve.Text( _t );
                }
            }
        }

        private void CycleParamSet_Load( object sender, EventArgs e ) {
            // Clearing removes the node added by InitializeComponent. After this every node in the
            // tree is a NodeAxis, which the Get methods rely on when they cast.
            advTree.Nodes.Clear();
            foreach( Common.Nda.Curve.AxisType t in _listAllParam ) {
                NodeAxis node = new NodeAxis();
                // The T setter computes a first label. SetAuxDataType or SetDataName, where they
                // are called later, recompute it.
                node.T = t;
                node.CheckBoxStyle = DevComponents.DotNetBar.eCheckBoxStyle.CheckBox;
                node.CheckBoxVisible = true;

                if( this._listDisplay.Contains( t ) ) {
                    node.Checked = true;
                }

                advTree.Nodes.Add( node );
            }

            // All auxiliary nodes use the THERMAL axis and are told apart only by their auxiliary
            // data item.
            foreach( Common.AuxDataTypeItem item in _listAllAuxData ) {
                NodeAxis node = new NodeAxis();
                node.T = Common.Nda.Curve.AxisType.THERMAL;
                node.CheckBoxStyle = DevComponents.DotNetBar.eCheckBoxStyle.CheckBox;
                node.CheckBoxVisible = true;
                node.SetAuxDataType( item );

                if( Common.SystemDA.Contains( _listHideAuxData,item) ) {
                    node.Checked = false;
                }else {
                    node.Checked = true;
                }

                advTree.Nodes.Add( node );
            }

            // The data-flag type carries over between the groups below. DBC nodes set USER, SMBus
            // nodes set SMBUS only when no DBC node came first, and 9-parameter nodes set _9PARAM.
            var dataFalg = Common.DataFlag.type.INVALID;
            foreach( var item in _listAllDbcData ) {
                dataFalg = Common.DataFlag.type.USER;
                NodeAxis node = new NodeAxis();
                node.T = Common.Nda.Curve.AxisType.DATA_FLAG_USER;
                node.dfType = dataFalg;
                node.CheckBoxStyle = DevComponents.DotNetBar.eCheckBoxStyle.CheckBox;
                node.CheckBoxVisible = true;
                node.SetDataName( item.Item2.ToList() );

                if( Common.SystemDA.Contains( _listHideDbcData, item.Item2 ) ) {
                    node.Checked = false;
                } else {
                    node.Checked = true;
                }

                advTree.Nodes.Add( node );
            }
            foreach( var item in _listAllSmbusData ) {
                if( dataFalg == Common.DataFlag.type.INVALID ) {
                    dataFalg = Common.DataFlag.type.SMBUS;
                }
                
                NodeAxis node = new NodeAxis();
                node.T = Common.Nda.Curve.AxisType.DATA_FLAG_SMBUS;
                node.dfType = dataFalg;
                node.CheckBoxStyle = DevComponents.DotNetBar.eCheckBoxStyle.CheckBox;
                node.CheckBoxVisible = true;
                node.SetDataName( item.Item2.ToList() );

                if( Common.SystemDA.Contains( _listHideSmbusData, item.Item2 ) ) {
                    node.Checked = false;
                } else {
                    node.Checked = true;
                }

                advTree.Nodes.Add( node );
            }
            foreach( var item in _listAllCustomVarData ) {
                // Custom-variable nodes are added only when a DBC or SMBus node was added before,
                // and they take that group's flag. With neither present, the custom list adds
                // nothing.
                if( dataFalg != Common.DataFlag.type.INVALID ) {
                    NodeAxis node = new NodeAxis();
                    node.T = Common.Nda.Curve.AxisType.DATA_FLAG_CUSTOM;
                    node.dfType = dataFalg;
                    node.CheckBoxStyle = DevComponents.DotNetBar.eCheckBoxStyle.CheckBox;
                    node.CheckBoxVisible = true;
                    node.SetDataName( item.Item2.ToList() );

                    if( Common.SystemDA.Contains( _listHideCustomVarData, item.Item2 ) ) {
                        node.Checked = false;
                    } else {
                        node.Checked = true;
                    }

                    advTree.Nodes.Add( node );
                }
                
            }

            foreach( var item in _listDfParam9 ) {
                dataFalg = Common.DataFlag.type._9PARAM;

                NodeAxis node = new NodeAxis();
                node.T = Common.Nda.Curve.AxisType.DATA_FLAG_9PARAM;
                node.dfType = dataFalg;
                node.CheckBoxStyle = DevComponents.DotNetBar.eCheckBoxStyle.CheckBox;
                node.CheckBoxVisible = true;
                // The 9-parameter item's type name becomes the node label in place of the last
                // name.
                node.SetDataName( item.Item2.ToList() , item.Item3.TypeName );

                if( Common.SystemDA.Contains( _listHideDfParam9, item.Item2 ) ) {
                    node.Checked = false;
                } else {
                    node.Checked = true;
                }

                advTree.Nodes.Add( node );
            }


        }

        /// <summary>
        /// The lists are stored by reference. Like the other Set methods, this has effect only when
        /// called before the form's Load event.
        /// </summary>
        public void SetAuxDataType( List<Common.AuxDataTypeItem> listHideAuxData , List<Common.AuxDataTypeItem> listAllAuxData ) {
            _listHideAuxData = listHideAuxData;
            _listAllAuxData = listAllAuxData;
        }
        public void SetDbcInfo( List<string[]> listHideDbcData , List<Tuple<Common.Nda.Curve.AxisType, string[], Common.DBCSignal>> listAllDbcData ) {
            _listHideDbcData = listHideDbcData;
            _listAllDbcData = listAllDbcData;
        }

        public void SetSmbusInfo( List<string[]> listHideSmbusData , List<Tuple<Common.Nda.Curve.AxisType, string[], Common.BitRegister>> listAllSmbusData ) {
            _listHideSmbusData = listHideSmbusData;
            _listAllSmbusData = listAllSmbusData;
        }

        public void SetCustomVarInfo( List<string[]> listHideCustomVarData , List<Tuple<Common.Nda.Curve.AxisType, string[], Common.CustomVar>> listAllDbcGroupData ) {
            _listHideCustomVarData = listHideCustomVarData;
            _listAllCustomVarData = listAllDbcGroupData;
        }

        public void SetDfParamInfo( List<string[]> listHideDfParam9, List<Tuple<Common.Nda.Curve.AxisType, string[], Common.DfParam>> listAllDfParam9 ) {
            _listHideDfParam9 = listHideDfParam9;
            _listDfParam9 = listAllDfParam9;
        }


        public List<Common.Nda.Curve.AxisType> GetDisplay() {
            List<Common.Nda.Curve.AxisType> listData = new List<Common.Nda.Curve.AxisType>();
            // Each node is cast to NodeAxis, so this must run after Load has rebuilt the tree.
            foreach( NodeAxis node in advTree.Nodes ) {
                // THERMAL and DATA_FLAG_USER nodes are skipped; every other checked node adds its
                // axis type to the result.
                if( node.T == Common.Nda.Curve.AxisType.THERMAL ||
                    node.T == Common.Nda.Curve.AxisType.DATA_FLAG_USER ) {
                    continue;
                }
                if( node.Checked ) {
                    listData.Add( node.T );
                }
            }
            return listData;
        }

        public List<Common.AuxDataTypeItem> GetAuxHide() {
            List<Common.AuxDataTypeItem> listData = new List<Common.AuxDataTypeItem>();
            foreach( NodeAxis node in advTree.Nodes ) {
                if( node.T != Common.Nda.Curve.AxisType.THERMAL) {
                    continue;
                }

                if( !node.Checked) {
                    // Builds a new item for each unchecked THERMAL node from the node's type, key
                    // and map.
                    listData.Add( new Common.AuxDataTypeItem( node.AuxDataType, node.AuxKey , node.AuxMap ) );
                }
            }
            return listData;
        }

        public List<string[]> GetDbcHide() {
            List<string[]> listData = new List<string[]>();
            foreach( NodeAxis node in advTree.Nodes ) {
                if( node.T != Common.Nda.Curve.AxisType.DATA_FLAG_USER ) {
                    continue;
                }

                if( !node.Checked ) {
                    // ToArray copies the node's names, so callers get arrays that are separate
                    // from the tree; an empty result means every DBC node is checked.
                    listData.Add( node.ListDataName.ToArray() );
                }
            }
            return listData;
        }


        public List<string[]> GetSmbusHide() {
            List<string[]> listData = new List<string[]>();
            foreach( NodeAxis node in advTree.Nodes ) {
                // Only SMBus nodes are read; each unchecked one contributes a copy of its names.
                if( node.T != Common.Nda.Curve.AxisType.DATA_FLAG_SMBUS ) {
                    continue;
                }

                if( !node.Checked ) {
                    listData.Add( node.ListDataName.ToArray() );
                }
            }
            return listData;
        }

        public List<string[]> GetCustomVarHide() {
            List<string[]> listData = new List<string[]>();
            foreach( NodeAxis node in advTree.Nodes ) {
                // Only custom-variable nodes are read; when none were added at load, the result is
                // empty.
                if( node.T != Common.Nda.Curve.AxisType.DATA_FLAG_CUSTOM ) {
                    continue;
                }

                if( !node.Checked) {
                    listData.Add( node.ListDataName.ToArray() );
                }
            }
            return listData;
        }

        public List<string[]> GetDfParamHide() {
            List<string[]> listData = new List<string[]>();
            foreach( NodeAxis node in advTree.Nodes ) {
                // Only 9-parameter nodes are read; the returned names are the name array, not the
                // type name shown as the label.
                if( node.T != Common.Nda.Curve.AxisType.DATA_FLAG_9PARAM ) {
                    continue;
                }

                if( !node.Checked ) {
                    listData.Add( node.ListDataName.ToArray() );
                }
            }
            return listData;
        }
    }
}
