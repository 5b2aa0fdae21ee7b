/*
 * Shows rows from several AllData sources in one grid so the user can tick which rows to keep and
 * how many times each is copied, then builds filtered lists when OK is pressed. The constructor
 * takes the sources, the row count, earlier ticks and earlier copy counts. Load builds the grid
 * through RefreshUI, restores the ticks and fills the column picker from the last saved
 * data-source connection. Picking a column reads per-row copy counts from an Excel sheet or SQL
 * table into the 重复拷贝 column. BtnConfirm_Click reads ticks and counts by row position and writes
 * the public fields the caller reads back.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using LineCurve = System.Collections.Generic.List<DrawToolLib.Hepler.DXFLine>;
using AreaCurve = System.Collections.Generic.List<DrawToolLib.Hepler.DXFLine>;
using System.Data.SqlClient;
using System.IO;
using DataSourceManager.Models;
using System.Security.Cryptography;
using NorviTra.Hepler;

namespace NorviTra.AidForm
{
    public partial class SelectData : FormBase.FormBase
    {
        /// <summary>
        /// Set in SelectData_Load only when a last connection exists; CboColName is filled only in
        /// that case, so the column-reading branch of the combo handler runs only with this set.
        /// </summary>
        BaseDataConnection conn;
        List<DrawToolLib.Hepler.AllData> AllDatas;
        /// <summary>
        /// On entry the number of rows; after a confirmed OK it holds the number of ticked rows.
        /// </summary>
        public int DataVolume;

        /// <summary>
        /// One entry per grid data column, in column order: the AllData index and the index inside
        /// its ColumnNamelist/Datalist that the column's values come from.
        /// </summary>
        List<int []> columnSources = new List<int[]>();
        public bool[] CheckList;
        public List<DrawToolLib.Hepler.AllData> tmpAllDatas;
        /// <summary>
        /// Filled on OK with the copy count of each ticked row only, in row order.
        /// </summary>
        public List<int> RepeatCopies;
        /// <summary>
        /// On entry the copy counts used to seed the 重复拷贝 column; on OK it is replaced by one count
        /// per grid row, ticked or not.
        /// </summary>
        public List<int> tmpRepeatCopies;


        public SelectData(List<DrawToolLib.Hepler.AllData> allDatas, int dataVolume, bool[] checkList, List<int> repeatCopies)
        {
            InitializeComponent();
            AllDatas = allDatas;
            DataVolume = dataVolume;
            tmpRepeatCopies = repeatCopies;
            if (checkList != null && checkList.Length > 0)
            {
                CheckList = checkList;
            }
            else
            {
                // Without earlier ticks every row starts ticked.
                CheckList = new bool[DataVolume];
                for (int r = 0; r < DataVolume; r++)
                    CheckList[r] = true;
            }
            // Runs after InitializeComponent so the toolbar and form controls it relabels already
            // exist.
            ChangeLang();
        }


        private void SelectData_Load(object sender, EventArgs e)
        {
            this.Title = MultiLingual.PublicLanguage._DataSource;
            // Added before RefreshUI binds the DataTable, so the unbound check-box column stays
            // first and the bound columns follow it.
            DataGridViewCheckBoxColumn headerColumn = new DataGridViewCheckBoxColumn();
            headerColumn.HeaderText = "";
            headerColumn.Name = "CheckBox";
            headerColumn.Width = 35;
            this.DgvTableContain.Columns.Add(headerColumn);

            RefreshUI();
            // Sorting is blocked because grid row i must stay source row i: CheckList,
            // Datalist[j][i] and dt.Rows[i] are all read by position.
            foreach (DataGridViewColumn col in DgvTableContain.Columns)
                col.SortMode = DataGridViewColumnSortMode.NotSortable;
            for (int i = 0; i < DgvTableContain.Rows.Count; i++)
            {
                DgvTableContain.Rows[i].Cells["CheckBox"].Value = CheckList[i];
            }

            var DSConnItem = DataSourceManager.XML.ConnectionHistory.GetInstance().GetLastConn();
            if (DSConnItem != null)
            {
                conn = DataSourceManager.XML.ConnectionHistory.GetInstance().GetConnection(DSConnItem);
                conn.Connection(DSConnItem);
                var columns = conn.GetColumns(DSConnItem.TableName);
                if (columns != null)
                {
                    // Index 0 is this placeholder; CboColName_SelectedIndexChanged treats choosing
                    // it as resetting every copy count to 1.
                    CboColName.Items.Add("请选择重复拷贝列名称");
                    foreach (var item in columns)
                    {
                        CboColName.Items.Add(item.Name);
                    }
                }
            }
        }
        private void RefreshUI()
        {
            DataTable dataSourceTable = new DataTable();
            // A column name seen in more than one AllData is taken from the first one only; empty
            // names are skipped. Example: sources with names [A,B] and [B,C] give columns A, B, C
            // mapped to (0,0), (0,1), (1,1).
            for (int i = 0; i < this.AllDatas.Count; i++)
            {
                for (int j = 0; j < this.AllDatas[i].ColumnNamelist.Count; j++)
                {
                    if (this.AllDatas[i].ColumnNamelist[j] != "")
                    {
                        string colname = this.AllDatas[i].ColumnNamelist[j];
                        if (!dataSourceTable.Columns.Contains(colname))
                        {
                            dataSourceTable.Columns.Add(this.AllDatas[i].ColumnNamelist[j], typeof(string));
                            columnSources.Add(new int[] { i, j });
                        }
                    }
                }
            }

            // One table row per CheckList entry, each cell taken from value i of the mapped list.
            for (int i = 0; i < CheckList.Length; i++)
            {
                object[] data = new object[columnSources.Count];
                for (int j = 0; j < columnSources.Count; j++)
                {
                    data[j] = this.AllDatas[columnSources[j][0]].Datalist[columnSources[j][1]][i];
                }
                dataSourceTable.Rows.Add(data);
            }

            // The copy column is added only when there is more than one row. Each row gets the
            // count of its block: interval = ceil(DataVolume / count of tmpRepeatCopies). Example:
            // 6 rows and 3 counts give interval 2, so rows 0–1, 2–3 and 4–5 take counts 0, 1 and
            // 2.
            if (!dataSourceTable.Columns.Contains("重复拷贝") && CheckList.Length > 1)
            {
                dataSourceTable.Columns.Add(new DataColumn("重复拷贝", typeof(string)));
                dataSourceTable.Columns["重复拷贝"].SetOrdinal(0);
                decimal dataInterval = Math.Ceiling((decimal)DataVolume / tmpRepeatCopies.Count);
                for (int i = 0; i < dataSourceTable.Rows.Count; i++)
                    dataSourceTable.Rows[i]["重复拷贝"] = tmpRepeatCopies[(int)Math.Floor(i / dataInterval)];

            }
            this.DgvTableContain.DataSource = dataSourceTable;
        }
        private void Button_Click(object sender, EventArgs e)
        {
            // Tags "0", "1" and "2" are set on the three toolbar buttons in the designer.
            switch (Convert.ToInt16((sender as ToolStripButton).Tag)) //全选 
            {
                case 0: CheckCtrl(true); break;
                case 1: CheckCtrl(false); break;
                case 2: CheckCtrl(); break; //反选 
            }
        }
        /// <summary>
        /// With a value every row gets it; with null each row is inverted, and an unset cell counts
        /// as false so it becomes ticked.
        /// </summary>
        private void CheckCtrl(bool? check = null)
        {
            if (DgvTableContain.DataSource != null && DgvTableContain.Rows.Count > 0)
            {
                for (int i = 0; i < DgvTableContain.Rows.Count; i++)
                {
                    if (check != null)
                        DgvTableContain.Rows[i].Cells["CheckBox"].Value = check;
                    else
                        DgvTableContain.Rows[i].Cells["CheckBox"].Value = !Convert.ToBoolean(DgvTableContain.Rows[i].Cells["CheckBox"].Value);
                }
            }
        }

        private void BtnConfirm_Click(object sender, EventArgs e)
        {
            this.DataVolume = 0;
            // Output copies keep each source's Id and ColumnNamelist, with one empty value list
            // per source list, filled below.
            tmpAllDatas = new List<DrawToolLib.Hepler.AllData>();
            tmpRepeatCopies = new List<int>();
            RepeatCopies = new List<int>();
            DataTable dt = (DataTable)this.DgvTableContain.DataSource;
            for (int i = 0; i < AllDatas.Count; i++)
            {
                DrawToolLib.Hepler.AllData data = new DrawToolLib.Hepler.AllData();
                data.Id = AllDatas[i].Id;
                data.ColumnNamelist = AllDatas[i].ColumnNamelist;
                List<List<string>> datalist = new List<List<string>>();
                for (int j = 0; j < AllDatas[i].Datalist.Count; j++)
                {
                    List<string> values = new List<string>();
                    datalist.Add(values);
                }
                data.Datalist = datalist;
                tmpAllDatas.Add(data);
            }
            for (int i = 0; i < DgvTableContain.Rows.Count; i++)
            {
                // The grid state is written back into CheckList so a reopened dialog shows the
                // same ticks.
                this.CheckList[i] = Convert.ToBoolean(DgvTableContain.Rows[i].Cells["CheckBox"].Value);
                if (this.CheckList[i])
                {
                    for (int k = 0; k < this.AllDatas.Count; k++)
                    {
                        for (int j = 0; j < this.AllDatas[k].Datalist.Count; j++)
                        {
                            // Without the copy column every ticked row counts once.
                            int copy = dt.Columns.Contains("重复拷贝") ? int.Parse(dt.Rows[i]["重复拷贝"].ToString()) : 1;
                            // A list with several values contributes value i repeated copy times;
                            // a one-value list is added only once, while DataVolume is still 0,
                            // which is the first ticked row. Example: rows 0 and 2 ticked with
                            // copies 2 and 1 give [v0, v0, v2].
                            if (this.AllDatas[k].Datalist[j].Count > 1)
                            {
                                for (int m = 0; m < copy; m++)
                                    this.tmpAllDatas[k].Datalist[j].Add(this.AllDatas[k].Datalist[j][i]);
                                
                            }
                            else
                            {
                                if (DataVolume == 0)
                                    this.tmpAllDatas[k].Datalist[j].Add(this.AllDatas[k].Datalist[j][0]);                            
                            }
                        }
                    }
                    // Reading the row fails when the copy column was never added, and the count
                    // falls back to 1.
                    try
                    {
                        RepeatCopies.Add(int.Parse(dt.Rows[i]["重复拷贝"].ToString()));
                    }
                    catch
                    {
                        RepeatCopies.Add(1);
                    }

                    this.DataVolume += 1;
                }
                // Recorded for every row, ticked or not, so the counts stay aligned with row
                // positions for the next opening.
                try
                {
                    tmpRepeatCopies.Add(int.Parse(dt.Rows[i]["重复拷贝"].ToString()));
                }
                catch
                {
                    tmpRepeatCopies.Add(1);
                }
            }
            // With nothing ticked DialogResult is left unset and the dialog stays open.
            if (this.DataVolume < 1)
                return;
            DialogResult = DialogResult.OK;
        }

        private void BtnCancel_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.No;
        }
        /// <summary>
        /// 数据源查询按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Btn_Inquire_Click(object sender, EventArgs e)
        {
        }

        private void ChangeLang()
        {
            MultiLingual.Localization.RefreshToolbarLanguage(this.toolStrip1);
            MultiLingual.Localization.RefreshFormLanguage(this);
        }

        private void CboColName_SelectedIndexChanged(object sender, EventArgs e)
        {
            // With a single row no 重复拷贝 column exists, so there is nothing to fill.
            if (CheckList.Length <= 1)
                return;
            DataTable dt = (DataTable)DgvTableContain.DataSource;
            if (CboColName.SelectedIndex == 0)
            {
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    dt.Rows[i]["重复拷贝"] = 1;
                }
            }
            else
            {
                string columnName = CboColName.Text;
                List<string> result = new List<string>();
                // The connection's Excel string is used as a file path when it names an .xls/.xlsx
                // file, otherwise as a SQL Server connection string.
                string connStr = conn.ConnectionItem.Excel;
                string tableName = conn.ConnectionItem.TableName;
                if (connStr.ToLower().Contains(".xls") || connStr.ToLower().Contains(".xlsx"))
                {
                    if (File.Exists(connStr))
                    {
                        DataTable tempdt = new DataTable();
                        tempdt = Preview.GetSheetDataFrom(connStr, tableName);
                        // The chosen column's values are taken as strings in sheet row order.
                        result = tempdt.AsEnumerable().Select(c => c.Field<string>(columnName)).ToList();
                    }
                    else
                    {
                        MessageBox.Show(MultiLingual.PublicLanguage._FileDoesNotExist + connStr);
                        return;
                    }
                }
                else
                {
                    // The query comes from the connection object, and only the first field of each
                    // returned row is read.
                    string Query = conn.GetQuerySql(columnName);
                    using SqlConnection Conn = new SqlConnection(connStr);
                    Conn.Open();
                    using SqlCommand cmd = new SqlCommand(Query, Conn);
                    using SqlDataReader dr = cmd.ExecuteReader();
                    while (dr.Read())
                    {
                        result.Add(dr.GetValue(0).ToString());
                    }
                    Conn.Close();
                }          
                // Values are written to grid rows by position, so result row i sets the count of
                // grid row i; the bound DataTable refreshes the grid.
                for (int i = 0; i < result.Count; i++)
                {
                    int copies = 1;
                    try{
                        // A failed parse leaves 0, and anything below 1 becomes 1: "3" gives 3,
                        // while "abc" and "-2" both give 1.
                        int.TryParse(result[i], out copies);
                        copies = copies >= 1 ? copies : 1;
                        dt.Rows[i]["重复拷贝"] = copies;
                    }
                    catch{ }

                }

            }
            

        }
    }
}
