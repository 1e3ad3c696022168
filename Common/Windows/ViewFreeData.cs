using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Common.Nda;
using Common.Ndc;

namespace Common
{
    /// <summary>
    /// The idle ("free") data of an .ndc test: the records of its free aux channels, one row each.
    /// A double-click on a row raises OnDoubleClickData with the record's sequence id, so the
    /// owner can jump to that record. Files other than .ndc have no free data and show no rows.
    /// </summary>
    public partial class ViewFreeData : Form
    {
        /// <summary>One shown record.</summary>
        private class FreeRow
        {
            public uint SeqID;
            public int AuxID;
            public DateTime Time;
            public double Value;
        }

        private readonly SysConfigParam _sysConfig;
        private readonly List<FreeRow> _listRow = new List<FreeRow>();

        /// <summary>When false, closing the window hides it instead of disposing it.</summary>
        public bool EnableClose { get; set; }

        public event EventHandler<EventLogDoubleClick> OnDoubleClickData;

        public ViewFreeData(IBTSFile file, SysConfigParam sysConfig)
        {
            InitializeComponent();
            this.Icon = ProgramImage.Icon;
            _sysConfig = sysConfig;
            RefreshLanguage();
            RefreshData(file);
        }

        public void RefreshLanguage()
        {
            this.Text = Resource.Resource.freeData;
            this.colIndex.HeaderText = Resource.Resource.index;
            this.colSeqID.HeaderText = Resource.Resource.seqID;
            this.colAuxID.HeaderText = Resource.Resource.auxChl;
            this.colTime.HeaderText = Resource.Resource.time;
            this.colValue.HeaderText = "Value";
            this.dataGridView1.Invalidate();
        }

        /// <summary>Reads the free channels of the file again (a running test has grown).</summary>
        public void RefreshData(IBTSFile file)
        {
            _listRow.Clear();
            NdcFile ndc = file as NdcFile;
            if (ndc != null)
            {
                foreach (long key in ndc.DicPathFree.Keys.OrderBy(k => k))
                {
                    // Records of a key are in ascending sequence ids, not always consecutive.
                    uint nCount = ndc.DataCount(key, 0);
                    // Sequence id 0 places the cursor on the first record of the key.
                    ndc.Seek(key, 0);
                    if (!ndc.IsOK())
                    {
                        continue;
                    }
                    long seq = ndc.SeqID();
                    while (nCount > 0)
                    {
                        ndc.Seek(key, seq);
                        if (ndc.IsOK())
                        {
                            _listRow.Add(new FreeRow { SeqID = ndc.SeqID(), AuxID = AuxKey.GetAuxID(key), Time = ndc.ATime(), Value = ndc.AuxValue() });
                            nCount--;
                        }
                        seq++;
                    }
                }
            }
            this.dataGridView1.RowCount = 0;
            this.dataGridView1.RowCount = _listRow.Count;
            this.dataGridView1.Invalidate();
        }

        private void dataGridView1_CellValueNeeded(object sender, DataGridViewCellValueEventArgs e)
        {
            if (e.RowIndex >= _listRow.Count)
            {
                return;
            }
            FreeRow row = _listRow[e.RowIndex];
            if (e.ColumnIndex == colIndex.Index)
            {
                e.Value = e.RowIndex + 1;
            }
            else if (e.ColumnIndex == colSeqID.Index)
            {
                e.Value = row.SeqID;
            }
            else if (e.ColumnIndex == colAuxID.Index)
            {
                e.Value = row.AuxID;
            }
            else if (e.ColumnIndex == colTime.Index)
            {
                e.Value = _sysConfig != null ? _sysConfig.SysUnit.ToAbsTimeStr(row.Time) : row.Time.ToString("yyyy-MM-dd HH:mm:ss");
            }
            else if (e.ColumnIndex == colValue.Index)
            {
                e.Value = row.Value;
            }
        }

        private void dataGridView1_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
        {
            if (e.RowIndex >= 0 && e.RowIndex < _listRow.Count && OnDoubleClickData != null)
            {
                OnDoubleClickData(this, new EventLogDoubleClick(_listRow[e.RowIndex].SeqID));
            }
        }

        private void ViewFreeData_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (!EnableClose && e.CloseReason == CloseReason.UserClosing)
            {
                this.Owner = null;
                this.Hide();
                e.Cancel = true;
            }
        }
    }
}
