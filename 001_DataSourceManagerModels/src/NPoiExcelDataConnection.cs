/*
 * Reads .xls and .xlsx workbooks as a data source named by the path in ConnectionItem.Excel.
 * Connection loads a per-sheet header map into _sheetSchema, which GetTables, GetColumns and
 * IsConnected then read. GetData, GetDat and GetDataSQL return a whole sheet or a single column as
 * a DataTable, showing any failure and returning an empty table. The *New readers try EPPlus first
 * and hand over to an NPOI reader when EPPlus finds no sheet or throws, so both paths name blank
 * headers alike: col_ plus the 0-based cell position. Before EPPlus reads a large sheet, a
 * cell-count cap trims it.
 */
using DataSourceManager.XML;
using MultiLingual;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using NPOI.XSSF.UserModel;
using OfficeOpenXml;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Tools;

namespace DataSourceManager.Models
{
    [Serializable]
    public class NPoiExcelDataConnection : BaseDataConnection
    {

        private string excstr;
        /// <summary>
        /// Maps each sheet name to its header names joined by commas, e.g. "Name,Age,col_2";
        /// rebuilt by GetExcelSchema and GetExcelSchemaNew, read by GetTables and GetColumns, and
        /// reloaded by IsConnected when null or empty.
        /// </summary>
        public Dictionary<string, string> _sheetSchema;
        private List<DataTable> exceldata;
        /// <summary>
        /// Prefix of placeholder names for blank header cells (and, in some readers, repeated
        /// ones); the number after it is the cell's 0-based position, so a blank third header
        /// becomes col_2.
        /// </summary>
        private const string EmptyColName = "col_";

        /// <summary>
        /// 连接excel数据源 支持.xls .xlsx格式
        /// </summary>
        /// <param name="item"></param>
        public override bool Connection(DataSourceConnItem item)
        {

            // Stored first, so later reads use this path even when loading the schema fails.
            ConnectionItem = item;
            try
            {
                this.GetExcelSchemaNew(ConnectionItem.Excel);
            }
            catch (Exception ex)
            {
                LogHelper.eventErrorLogUpdata("异常捕获", ex.Message);
                // Only these two message texts get a dialog; every other failure is just logged
                // before returning false.
                if (ex.Message.Contains("Invalid header signature")||ex.Message.Contains("Wrong Local header signature"))
                {
                    MessageBox.Show(PublicLanguage._FEOFC);
                }
                return false;
            }
            return true;
        }

        public override bool Connection(string connStr)
        {
            // Unlike the item overload, this one shows every failure in a dialog; the new item
            // carries only the path.
            ConnectionItem = new DataSourceConnItem { Excel = connStr };
            try
            {
                this.GetExcelSchemaNew(ConnectionItem.Excel);
            }
            catch (Exception ex)
            {
                LogHelper.eventErrorLogUpdata("异常捕获", ex.Message);
                MessageBox.Show("连接失败," + ex.Message,"测试");
                return false;
            }
            return true;
        }

        public override string GetConnectionStr(DataSourceConnItem item)
        {
            return item.Excel;
        }




        public override DataTable GetData(string qs)
        {
            DataTable dt = new DataTable();
            try
            {
                // qs is a single column name; the sheet comes from ConnectionItem.TableName, and a
                // failure is logged, shown, and leaves the empty table built above as the result.
                dt = GetDataTablesFromNew(ConnectionItem.Excel, qs);
            }
            catch (Exception ex)
            {
                LogHelper.eventErrorLogUpdata("异常捕获", ex.Message);
                MessageBox.Show(ex.Message ?? "");
            }
            return dt;
        }

        public override DataTable GetData()
        {
            DataTable dt = new DataTable();
            try
            {
                // An empty sheet name selects the first worksheet; unlike GetData(string),
                // failures here are shown but not logged.
                dt = GetSheetDataFromNew(ConnectionItem.Excel, "");
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message ?? "");
            }
            return dt;
        }
        public override DataTable GetDat(string sheet)
        {
            DataTable dt = new DataTable();
            try
            {
                // Reads every column of the named sheet; on failure the empty table above is
                // returned.
                dt = GetSheetDataFromNew(ConnectionItem.Excel, sheet);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message ?? "");
            }
            return dt;
        }

        public override DataTable GetDataSQL(string sql)
        {
            // Pairs with GetQuerySql: "D:\a,b\book.xlsx,Name" is cut at its last comma into path
            // "D:\a,b\book.xlsx" and column "Name". With no comma, cut is -1, Substring throws
            // inside the try, and an empty table comes back.
            int cut = sql.LastIndexOf(',');//路径里可有逗号,列名里没有

            DataTable dt = new DataTable();
            try
            {
                // Only the path comes from the string; the sheet is still taken from
                // ConnectionItem.TableName inside GetDataTablesFromNew.
                dt = GetDataTablesFromNew(sql.Substring(0, cut), sql.Substring(cut + 1));
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message ?? "");
            }
            return dt;
        }

        public override DataTable GetTables()
        {
            // IsConnected also fills _sheetSchema when it is empty, so the loop below has the
            // sheet names.
            if (!IsConnected())
                return null;

            DataTable tnames = new DataTable();
            DataColumn dc = new DataColumn("sheetname");
            tnames.Columns.Add(dc);

            // One row per sheet that had a header row; sheets skipped while reading the schema are
            // not listed.
            foreach (KeyValuePair<string, string> sheet in _sheetSchema)
            {
                DataRow dr = tnames.NewRow();
                dr[0] = sheet.Key;
                tnames.Rows.Add(dr);
            }
            return tnames;
        }

        public override List<TableColumn> GetColumns(string tablename)
        {
            if (!IsConnected())
                return null;
            List<TableColumn> lcs = new List<TableColumn>();
            // An unknown sheet name gives null, not an empty list.
            if (!_sheetSchema.ContainsKey(tablename))
                return null;
            // Splits the stored header string back into names; every column is typed "string"
            // because cell types are not inspected here.
            string[] columns = _sheetSchema[tablename].Split(new char[] { ',' });
            foreach (string column in columns)
            {
                TableColumn tc = new TableColumn();
                tc.Name = column;
                tc.Type = "string";
                lcs.Add(tc);
            }
            return lcs;
        }

        public override bool IsConnected()
        {
            try
            {
                // Only file existence is tested. When the file exists, an empty or never-built
                // _sheetSchema is loaded now, and any exception from that load, or from a null
                // ConnectionItem, yields false.
                if (File.Exists(ConnectionItem.Excel))
                {
                    if (_sheetSchema == null || _sheetSchema.Count == 0)
                        GetExcelSchemaNew(ConnectionItem.Excel);
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception)
            {
                return false;
            }
        }


        public override string GetQuerySql(string colname)
        {
            // The comma-joined form that GetDataSQL splits at its last comma.
            return ConnectionItem.Excel + "," + colname;

        }

        /// <summary>
        /// col_8 这样的格式
        /// </summary>
        /// <param name="colname"></param>
        /// <returns></returns>
        public int HasEmptyColName(string colname)
        {
            // Example: "col_8" gives 8, "col_x" gives -1 because TryParse fails, and "Name" gives
            // -1. The digits are taken after the last underscore, so "col_a_3" gives 3.
            if (colname.StartsWith(EmptyColName))
            {
                string suffix = colname.Substring(colname.LastIndexOf('_') + 1);
                int index;
                return int.TryParse(suffix, out index) ? index : -1;
            }
            return -1;
        }

        /// <summary>
        /// 获取全部表的列头表名
        /// </summary>
        /// <param name="xlsxFile"></param>
        /// <returns>key=表名,value=列名,以逗号分割</returns>
        public Dictionary<string, string> GetExcelSchema(string xlsxFile)
        {
            // A missing file only shows a dialog; ReadAllBytes below then throws
            // FileNotFoundException to the caller.
            if (!File.Exists(xlsxFile))
                MessageBox.Show(PublicLanguage._FileDoesNotExist);
            // Replaced before reading, so an exception part-way leaves the field holding only the
            // sheets read so far.
            _sheetSchema = new Dictionary<string, string>();
            Stream fs = new MemoryStream(File.ReadAllBytes(xlsxFile));
            // Any path containing ".xlsx" after its first character, e.g. book.xlsx, is read with
            // XSSF from the file; book.xls and other names go to HSSF through the in-memory copy.
            if (xlsxFile.ToLower().IndexOf(".xlsx") > 0) // 2007版本
            {
                using (FileStream file = new FileStream(xlsxFile, FileMode.Open, FileAccess.Read))
                {
                    XSSFWorkbook xssfworkbook = new XSSFWorkbook(file);

                    for (int s = 0; s < xssfworkbook.NumberOfSheets; s++)
                    {
                        ISheet sheet = xssfworkbook.GetSheetAt(s);
                        // Row 0 is the header row; a sheet without it is left out of the map
                        // entirely.
                        IRow firstrow = sheet.GetRow(0);
                        if (firstrow == null)
                            continue;

                        // LastCellNum is one past the last cell index, so j covers every header
                        // position, blank cells included.
                        int cellcount = firstrow.LastCellNum;

                        string colnames = "";
                        for (int j = 0; j < cellcount; j++)
                        {
                            try
                            {
                                // Blank or missing cells become col_j, and a name already in the
                                // list is also replaced, so headers Name, (blank), Name give
                                // "Name,col_1,col_2". A cell whose read throws is left out of the
                                // list.
                                string colname = firstrow.GetCell(j) == null ? "" : firstrow.GetCell(j).ToString();
                                colname = colname.Length > 0 ? colname : EmptyColName + j;
                                colname = colnames.Split(new char[] { ',' }).ToArray().Contains(colname)
                                            ? EmptyColName + j
                                            : colname;
                                colnames = colnames.Length > 0 ? colnames + "," + colname : colname;
                            }
                            catch (Exception)
                            {
                            }

                        }
                        _sheetSchema.Add(sheet.SheetName, colnames);
                    }
                    file.Close();
                }
            }
            else
            {
                HSSFWorkbook hssfworkbook = new HSSFWorkbook(fs);

                for (int s = 0; s < hssfworkbook.NumberOfSheets; s++)
                {
                    ISheet sheet = hssfworkbook.GetSheetAt(s);
                    IRow firstrow = sheet.GetRow(0);
                    if (firstrow == null)
                        continue;
                    int cellcount = firstrow.LastCellNum;

                    string colnames = "";
                    for (int j = 0; j < cellcount; j++)
                    {
                        try
                        {
                            // Unlike the .xlsx branch, repeated names are kept as they are, so
                            // Name, (blank), Name gives "Name,col_1,Name".
                            string colname = firstrow.GetCell(j) == null ? "" : firstrow.GetCell(j).ToString();
                            colname = colname.Length > 0 ? colname : EmptyColName + j;
                            colnames = colnames.Length > 0 ? colnames + "," + colname : colname;
                        }
                        catch (Exception)
                        {
                        }
                    }
                    _sheetSchema.Add(sheet.SheetName, colnames);
                }
                fs.Close();
            }
            return _sheetSchema;
        }


        /// <summary>
        /// Reads exactly as GetExcelSchema does, but into a local dictionary, so _sheetSchema is
        /// left untouched; GetExcelSchemaNewI uses it when EPPlus collects nothing.
        /// </summary>
        public Dictionary<string, string> GetExcelSchemaTemp(string xlsxFile)
        {
            if (!File.Exists(xlsxFile))
                MessageBox.Show(PublicLanguage._FileDoesNotExist);
            Dictionary<string, string> sheetSchema = new Dictionary<string, string>();
            Stream fs = new MemoryStream(File.ReadAllBytes(xlsxFile));
            if (xlsxFile.ToLower().IndexOf(".xlsx") > 0) // 2007版本
            {
                using (FileStream file = new FileStream(xlsxFile, FileMode.Open, FileAccess.Read))
                {
                    XSSFWorkbook xssfworkbook = new XSSFWorkbook(file);

                    for (int s = 0; s < xssfworkbook.NumberOfSheets; s++)
                    {
                        ISheet sheet = xssfworkbook.GetSheetAt(s);
                        IRow firstrow = sheet.GetRow(0);
                        if (firstrow == null)
                            continue;

                        int cellcount = firstrow.LastCellNum;

                        string colnames = "";
                        for (int j = 0; j < cellcount; j++)
                        {
                            try
                            {
                                string colname = firstrow.GetCell(j) == null ? "" : firstrow.GetCell(j).ToString();
                                colname = colname.Length > 0 ? colname : EmptyColName + j;
                                colname = colnames.Split(new char[] { ',' }).ToArray().Contains(colname)
                                            ? EmptyColName + j
                                            : colname;
                                colnames = colnames.Length > 0 ? colnames + "," + colname : colname;
                            }
                            catch (Exception)
                            {
                            }

                        }
                        sheetSchema.Add(sheet.SheetName, colnames);
                    }
                    file.Close();
                }
            }
            else
            {
                HSSFWorkbook hssfworkbook = new HSSFWorkbook(fs);

                for (int s = 0; s < hssfworkbook.NumberOfSheets; s++)
                {
                    ISheet sheet = hssfworkbook.GetSheetAt(s);
                    IRow firstrow = sheet.GetRow(0);
                    if (firstrow == null)
                        continue;
                    int cellcount = firstrow.LastCellNum;

                    string colnames = "";
                    for (int j = 0; j < cellcount; j++)
                    {
                        try
                        {
                            string colname = firstrow.GetCell(j) == null ? "" : firstrow.GetCell(j).ToString();
                            colname = colname.Length > 0 ? colname : EmptyColName + j;
                            colnames = colnames.Length > 0 ? colnames + "," + colname : colname;
                        }
                        catch (Exception)
                        {
                        }
                    }
                    sheetSchema.Add(sheet.SheetName, colnames);
                }
                fs.Close();
            }
            return sheetSchema;
        }

        /// <summary>
        /// Reads the header map with EPPlus and, when nothing was collected, calls GetExcelSchema
        /// (NPOI), which also replaces _sheetSchema. Unlike GetExcelSchema, a missing file throws
        /// here instead of showing a dialog.
        /// </summary>
        public Dictionary<string, string> GetExcelSchemaNew(string xlsxFile)
        {
            if (!File.Exists(xlsxFile))
                throw new System.IO.FileNotFoundException(PublicLanguage._FileDoesNotExist);

            _sheetSchema = new Dictionary<string, string>();
            try
            {
                //打开excel readonly模式
                using (ExcelPackage excelpackage = new ExcelPackage(new FileInfo(xlsxFile)))
                {
                    ExcelWorksheet worksheet = null;
                    try
                    {
                        // Worksheets are addressed from 1 here, hence s + 1.
                        for (int s = 0; s < excelpackage.Workbook.Worksheets.Count; s++)
                        {
                            worksheet = excelpackage.Workbook.Worksheets[s + 1];
                            // A sheet with no used range has no Dimension and is omitted.
                            if (worksheet.Dimension == null)
                                continue; //sheet为空情况

                            int rowCount = worksheet.Dimension.Rows;
                            int colCount = worksheet.Dimension.End.Column;
                            // Caps large sheets at 26 header names: 5,000 rows × 40 columns =
                            // 200,000 cells exceeds the limit, so only the first 26 are listed,
                            // while 5,000 × 10 = 50,000 keeps all 10.
                            if (rowCount * colCount > 65534)
                            {
                                colCount = colCount >= 26 ? 26 : colCount;//最大列不大于26列
                            }
                            string cols = "";//存储列名,先不区分空白
                            //抓取名字
                            for (int j = 1; j <= colCount; j++)
                            {
                                // A blank header becomes col_ plus its 0-based position (column 3
                                // gives col_2), matching the NPOI readers; repeated names are not
                                // renamed here.
                                string colname = worksheet.Cells[1, j].Value == null ? (EmptyColName + (j - 1).ToString()) : worksheet.Cells[1, j].Value.ToString();
                                cols = cols.Length > 0 ? cols + "," + colname : colname;
                            }
                            _sheetSchema.Add(worksheet.Name, cols);

                        }
                    }
                    catch (Exception ex)
                    {
                        // An error stops the loop at that sheet but keeps the sheets already
                        // added; the outer catch covers failures to open the package.
                        LogHelper.eventErrorLogUpdata("异常捕获", ex.Message);
                    }
                }
            }
            catch (Exception ex)
            {
                LogHelper.eventErrorLogUpdata("异常捕获", ex.Message);
            }

            // No sheet was collected, e.g. EPPlus could not open the file or every sheet was
            // empty, so the NPOI reader is tried.
            if (_sheetSchema.Count == 0)
            {
                return GetExcelSchema(xlsxFile);
            }

            return _sheetSchema;

        }
        /// <summary>
        /// 获取全部表的列头表名
        /// </summary>
        /// <param name="xlsxFile"></param>
        /// <returns>key=表名,value=列名,以逗号分割</returns>
        public Dictionary<string, string> GetExcelSchemaNewI(string xlsxFile)
        {
            // Works like GetExcelSchemaNew but fills a local dictionary and uses
            // GetExcelSchemaTemp when empty, so neither step touches _sheetSchema.
            if (!File.Exists(xlsxFile))
                throw new System.IO.FileNotFoundException(PublicLanguage._FileDoesNotExist);
            Dictionary<string, string> sheetSchema = new Dictionary<string, string>();
            try
            {
                //打开excel readonly模式
                using (ExcelPackage excelpackage = new ExcelPackage(new FileInfo(xlsxFile)))
                {
                    ExcelWorksheet worksheet = null;
                    try
                    {
                        for (int s = 0; s < excelpackage.Workbook.Worksheets.Count; s++)
                        {
                            worksheet = excelpackage.Workbook.Worksheets[s + 1];
                            if (worksheet.Dimension == null)
                                continue; //sheet为空情况

                            int rowCount = worksheet.Dimension.Rows;
                            int colCount = worksheet.Dimension.End.Column;
                            if (rowCount * colCount > 65534)
                            {
                                colCount = colCount >= 26 ? 26 : colCount;//最大列不大于26列
                            }
                            string cols = "";//存储列名,先不区分空白
                            //抓取名字
                            for (int j = 1; j <= colCount; j++)
                            {
                                string colname = worksheet.Cells[1, j].Value == null ? (EmptyColName + (j - 1).ToString()) : worksheet.Cells[1, j].Value.ToString();
                                cols = cols.Length > 0 ? cols + "," + colname : colname;
                            }
                            sheetSchema.Add(worksheet.Name, cols);

                        }
                    }
                    catch (Exception ex)
                    {
                        LogHelper.eventErrorLogUpdata("异常捕获", ex.Message);
                    }
                }
            }
            catch (Exception ex)
            {
                LogHelper.eventErrorLogUpdata("异常捕获", ex.Message);
            }

            if (sheetSchema.Count == 0)
            {
                return GetExcelSchemaTemp(xlsxFile);
            }

            return sheetSchema;


        }
        /// <summary>
        /// 获取具体一个表的表名列
        /// </summary>
        /// <param name="xlsxFile"></param>
        /// <param name="colName"></param>
        /// <returns></returns>
        public DataTable GetDataTablesFrom(string xlsxFile, string colName)
        {
            // NPOI reader used by GetDataTablesFromNew. It returns one column of the sheet named
            // by ConnectionItem.TableName, or of the first sheet when that name is empty, with one
            // row per existing data row.
            if (!File.Exists(xlsxFile))
                throw new System.IO.FileNotFoundException(@"文件不存在");
            Stream fs = new MemoryStream(File.ReadAllBytes(xlsxFile));
            IWorkbook workbook = null;
            if (xlsxFile.ToLower().IndexOf(".xlsx") > 0) // 2007版本
                workbook = new XSSFWorkbook(fs);
            else
                workbook = new HSSFWorkbook(fs);

            DataTable dt = new DataTable();
            DataColumn dc = new DataColumn(colName);
            dt.Columns.Add(dc);

            ISheet sheet = null;
            if (ConnectionItem.TableName.Length == 0)
                sheet = workbook.GetSheetAt(0);
            else
            {
                sheet = workbook.GetSheet(ConnectionItem.TableName);
            }
            // An unknown sheet name gives null rather than an empty table.
            if (sheet == null)
                return null;

            //取得列的值
            IRow firstrow = sheet.GetRow(0);
            int cellcount = firstrow.LastCellNum;

            // A placeholder such as col_3 points straight at cell 3, and any other name is
            // searched for among the header cells; a real header literally named col_3 is treated
            // as a placeholder too.
            int index = this.HasEmptyColName(colName);
            if (index == -1)
            {
                for (int j = 0; j < cellcount; j++)
                {
                    try
                    {
                        // A missing header cell throws on ToString and is skipped by the empty
                        // catch.
                        string header = firstrow.GetCell(j).ToString();
                        if (header == colName)
                        {
                            index = j;
                            break;
                        }
                    }
                    catch (Exception)
                    {

                    }
                }
            }

            int rowcount = sheet.LastRowNum;

            // LastRowNum is the last row's 0-based index, so this covers every row below the
            // header. A row absent from the sheet adds nothing, while a row lacking the cell adds
            // an empty string.
            for (int i = sheet.FirstRowNum + 1; i <= rowcount; i++)
            {
                IRow row = sheet.GetRow(i);
                if (row == null)
                    continue;
                DataRow dr = dt.NewRow();

                if (row.GetCell(index) == null)
                {
                    dr[0] = string.Empty;
                    dt.Rows.Add(dr);
                    continue;
                }
                switch (row.GetCell(index).CellType)//选择读取excel单元格中的数据类型
                {
                    // Date-formatted numbers become yyyy-MM-dd text; other numbers keep their
                    // double value.
                    case CellType.Numeric: //当这个单元格格式为日期时
                        if (NPOI.SS.UserModel.DateUtil.IsCellDateFormatted(row.GetCell(index)))
                        {
                            dr[0] = row.GetCell(index).DateCellValue.ToString("yyyy-MM-dd");
                        }
                        else
                        {
                            dr[0] = row.GetCell(index).NumericCellValue;
                        }
                        break;
                    case CellType.Blank:
                        dr[0] = string.Empty;
                        break;
                    case CellType.Formula:
                        try
                        {
                            // The formula is evaluated with the evaluator matching the file type.
                            // A numeric result keeps its number, anything else its string, and an
                            // evaluation failure stores an empty string.
                            if (Path.GetExtension(xlsxFile).ToLower().Trim() == ".xlsx") //2007版本
                            {
                                XSSFFormulaEvaluator evaluator = new XSSFFormulaEvaluator(workbook);
                                if (evaluator.Evaluate(row.GetCell(index)).CellType == CellType.Numeric)
                                {
                                    dr[0] = evaluator.Evaluate(row.GetCell(index)).NumberValue;
                                }
                                else
                                {
                                    dr[0] = evaluator.Evaluate(row.GetCell(index)).StringValue;
                                }
                            }
                            else
                            {
                                HSSFFormulaEvaluator evaluator = new HSSFFormulaEvaluator(workbook);
                                if (evaluator.Evaluate(row.GetCell(index)).CellType == CellType.Numeric)
                                {
                                    dr[0] = evaluator.Evaluate(row.GetCell(index)).NumberValue;
                                }
                                else
                                {
                                    dr[0] = evaluator.Evaluate(row.GetCell(index)).StringValue;
                                }
                            }
                        }
                        catch (Exception)
                        {
                            dr[0] = "";
                        }
                        break;
                    default:
                        try
                        {
                            // String cells give their text; a cell type that cannot be read as
                            // text throws here and is stored as an empty string.
                            dr[0] = row.GetCell(index).StringCellValue;
                        }
                        catch (Exception)
                        {
                            dr[0] = "";
                        }
                        break;
                }
                dt.Rows.Add(dr);

            }
            fs.Close();
            return dt;

        }
        //根据新库读取
        /// <summary>
        /// 根据列名获取具体一个表的表名
        /// </summary>
        /// <param name="xlsxFile"></param>
        /// <param name="colName"></param>
        /// <returns></returns>
        public DataTable GetDataTablesFromNew(string xlsxFile, string colName)
        {
            // EPPlus version of the single-column read. Any exception, including an empty sheet or
            // a name that matches no header and is not a placeholder, is logged, and
            // GetDataTablesFrom reads the column instead.
            if (!File.Exists(xlsxFile))
                throw new System.IO.FileNotFoundException(PublicLanguage._FileDoesNotExist);

            DataTable dt = new DataTable();
            try
            {
                //打开excel readonly模式
                using (ExcelPackage excelpackage = new ExcelPackage(new FileInfo(xlsxFile)))
                {
                    ExcelWorksheet worksheet = null;
                    // The sheet comes from ConnectionItem.TableName; an empty name means the first
                    // worksheet, addressed as 1.
                    if (ConnectionItem.TableName.Length == 0)
                        worksheet = excelpackage.Workbook.Worksheets[1];
                    else
                        worksheet = excelpackage.Workbook.Worksheets[ConnectionItem.TableName];

                    // A sheet EPPlus cannot find is handed to the NPOI reader.
                    if (worksheet == null)
                    {
                        return GetDataTablesFrom(xlsxFile, colName);
                    }


                    // An empty sheet has no Dimension, which throws here and leads to the NPOI
                    // reader.
                    int rowCount = worksheet.Dimension.Rows;//需要去除行头
                    int colCount = worksheet.Dimension.End.Column;

                    // Above 65,534 cells, at most 26 columns are searched and at most 65,534 rows
                    // read: 100,000 rows × 5 columns keeps all 5 columns but stops at row 65,534.
                    if (rowCount * colCount > 65534)
                    {
                        colCount = colCount >= 26 ? 26 : colCount;//最大列不大于26列
                        rowCount = (65534 < rowCount ? 65534 : rowCount);//只读一列
                    }
                    int index = -1;
                    //取索引
                    for (int i = 1; i <= colCount; i++)//从第一行即头行开始循环
                    {
                        // Header names are built as in GetExcelSchemaNew, so names from GetColumns
                        // match here.
                        string header = worksheet.Cells[1, i].Value == null ? EmptyColName + (i - 1).ToString() : worksheet.Cells[1, i].Value.ToString();

                        if (header == colName)
                        {
                            index = i;
                            break;
                        }

                    }
                    if (index == -1)
                    {
                        // When no header matches, the name is read as a placeholder: col_3 gives 3
                        // + 1 = column 4, since columns count from 1 here. A name that is not a
                        // number once col_ is removed throws, and GetDataTablesFrom takes over.
                        index = Convert.ToInt16(colName.Replace(EmptyColName, "")) + 1;
                    }

                    DataColumn dc = new DataColumn(colName);
                    dt.Columns.Add(dc);

                    // Row 1 is the header; every value is stored as text, with empty cells as an
                    // empty string.
                    for (int i = 2; i <= rowCount; i++)//数据从第二行开始
                    {
                        DataRow dr = dt.NewRow();
                        object value = worksheet.Cells[i, index].Value;
                        dr[0] = value == null ? "" : value.ToString();
                        dt.Rows.Add(dr);
                    }

                }
            }
            catch (Exception ex)
            {
                LogHelper.eventErrorLogUpdata("异常捕获", ex.Message);
                return GetDataTablesFrom(xlsxFile, colName);
            }
            return dt;

        }

        /// <summary>
        /// 根据sheetname获取数据,如果sheetname为空，则找worksheet[0]
        /// </summary>
        /// <param name="xlsxFile"></param>
        /// <param name="sheetname"></param>
        /// <returns></returns>
        public DataTable GetSheetDataFrom(string xlsxFile, string sheetname)
        {
            // NPOI read of a whole sheet as text. sheetname picks the sheet, an empty name means
            // the first sheet, and an unknown name gives null.
            if (!File.Exists(xlsxFile))
                throw new System.IO.FileNotFoundException(@"文件不存在");
            Stream fs = new MemoryStream(File.ReadAllBytes(xlsxFile));
            IWorkbook workbook = null;
            if (xlsxFile.ToLower().IndexOf(".xlsx") > 0) // 2007版本
                workbook = new XSSFWorkbook(fs);
            else
                workbook = new HSSFWorkbook(fs);

            DataTable dt = new DataTable();
            ISheet sheet = null;
            if (sheetname.Length == 0)
                sheet = workbook.GetSheetAt(0);
            else
            {
                sheet = workbook.GetSheet(sheetname);
            }
            if (sheet == null)
                return null;

            //取得列的值
            IRow firstrow = sheet.GetRow(0);
            int cellcount = firstrow.LastCellNum;
            for (int j = 0; j < cellcount; j++)
            {
                try
                {
                    // A missing header cell throws on ToString and a repeated header makes Add
                    // throw, so both become col_j; headers Name, Name give columns Name and col_1.
                    DataColumn dc = new DataColumn(firstrow.GetCell(j).ToString());
                    dt.Columns.Add(dc);
                }
                catch (Exception)
                {
                    dt.Columns.Add(new DataColumn(EmptyColName + j.ToString()));
                }

            }

            int rowcount = sheet.LastRowNum;

            // Runs one past LastRowNum; GetRow returns null there, so that row is skipped.
            for (int i = sheet.FirstRowNum + 1; i <= rowcount + 1; i++)
            {
                IRow row = sheet.GetRow(i);
                if (row == null)
                    continue;
                DataRow dr = dt.NewRow();

                //避免空列或缺失所造成的一列
                for (int j = row.FirstCellNum; j < cellcount; j++)
                {
                    // FirstCellNum is -1 for a row with no cells, hence this skip; cells past the
                    // header width are never read.
                    if (j < 0)
                        continue;

                    try
                    {
                        if (row.GetCell(j) == null)
                            continue;
                        // Missing cells are skipped and stay DBNull in the row; present cells
                        // store their ToString text.
                        dr[j] = row.GetCell(j).ToString();
                    }
                    catch (Exception)
                    { }
                }
                dt.Rows.Add(dr);

            }
            fs.Close();
            return dt;

        }

        /// <summary>
        /// Typed variant of GetSheetDataFrom, and the reader GetSheetDataFromNew turns to. Headers
        /// are named as in GetSheetDataFrom, except that an empty header also becomes col_j, and
        /// each cell is read by type as in GetDataTablesFrom.
        /// </summary>
        public DataTable GetSheetDataFrom1(string xlsxFile, string sheetname)
        {
            if (!File.Exists(xlsxFile))
                throw new System.IO.FileNotFoundException(@"文件不存在");
            Stream fs = new MemoryStream(File.ReadAllBytes(xlsxFile));
            IWorkbook workbook = null;
            if (xlsxFile.ToLower().IndexOf(".xlsx") > 0) // 2007版本
                workbook = new XSSFWorkbook(fs);
            else
                workbook = new HSSFWorkbook(fs);

            DataTable dt = new DataTable();
            ISheet sheet = null;
            if (sheetname.Length == 0)
                sheet = workbook.GetSheetAt(0);
            else
            {
                sheet = workbook.GetSheet(sheetname);
            }
            if (sheet == null)
                return null;

            //取得列的值
            IRow firstrow = sheet.GetRow(0);
            int cellcount = firstrow.LastCellNum;
            for (int j = 0; j < cellcount; j++)
            {
                try
                {
                    string header = firstrow.GetCell(j).ToString();
                    if (header == "")
                        dt.Columns.Add(new DataColumn(EmptyColName + j.ToString()));
                    else
                        dt.Columns.Add(new DataColumn(header));
                }
                catch (Exception)
                {
                    dt.Columns.Add(new DataColumn(EmptyColName + j.ToString()));
                }
            }

            int rowcount = sheet.LastRowNum;

            for (int i = sheet.FirstRowNum + 1; i <= rowcount + 1; i++)
            {
                IRow row = sheet.GetRow(i);
                if (row == null)
                    continue;
                bool isnull = true;//标记空行
                try
                {
                    // Values are collected into an array as wide as the header row and added in
                    // one call; any exception on a row drops that row silently.
                    object[] values = new object[cellcount];
                    //避免空列或缺失所造成的一列
                    for (int j = row.FirstCellNum; j < cellcount; j++)
                    {
                        if (j < 0)
                            continue;

                        if (row.GetCell(j) != null)
                        {
                            switch (row.GetCell(j).CellType)//选择读取excel单元格中的数据类型
                            {
                                case CellType.Numeric: //当这个单元格格式为日期时
                                    if (NPOI.SS.UserModel.DateUtil.IsCellDateFormatted(row.GetCell(j)))
                                    {
                                        values[j] = row.GetCell(j).DateCellValue.ToString("yyyy-MM-dd");
                                    }
                                    else
                                    {
                                        values[j] = row.GetCell(j).NumericCellValue;
                                    }
                                    break;
                                case CellType.Blank:
                                    values[j] = string.Empty;
                                    break;
                                case CellType.Formula:
                                    try
                                    {
                                        if (Path.GetExtension(xlsxFile).ToLower().Trim() == ".xlsx") //2007版本
                                        {
                                            XSSFFormulaEvaluator evaluator = new XSSFFormulaEvaluator(workbook);
                                            if (evaluator.Evaluate(row.GetCell(j)).CellType == CellType.Numeric)
                                            {
                                                values[j] = evaluator.Evaluate(row.GetCell(j)).NumberValue;
                                            }
                                            else
                                            {
                                                values[j] = evaluator.Evaluate(row.GetCell(j)).StringValue;
                                            }
                                        }
                                        else
                                        {
                                            HSSFFormulaEvaluator evaluator = new HSSFFormulaEvaluator(workbook);
                                            if (evaluator.Evaluate(row.GetCell(j)).CellType == CellType.Numeric)
                                            {
                                                values[j] = evaluator.Evaluate(row.GetCell(j)).NumberValue;
                                            }
                                            else
                                            {
                                                values[j] = evaluator.Evaluate(row.GetCell(j)).StringValue;
                                            }
                                        }
                                    }
                                    catch (Exception)
                                    {
                                        values[j] = "";
                                    }
                                    break;
                                default:
                                    try
                                    {
                                        values[j] = row.GetCell(j).StringCellValue;
                                    }
                                    catch (Exception)
                                    {
                                        values[j] = "";
                                    }
                                    break;
                            }
                            //判断是不是空行
                            if (values[j] != null && !string.IsNullOrEmpty(values[j].ToString().Trim()))
                            {
                                isnull = false;
                            }
                        }
                    }
                    dt.Rows.Add(values);
                }
                catch (Exception)
                { }

            }
            fs.Close();
            return dt;

        }
        /// <summary>
        /// 根据sheetname获取数据,如果sheetname为空，则找worksheet[0]创建新库获取表
        /// </summary>
        /// <param name="xlsxFile"></param>
        /// <param name="sheetname"></param>
        /// <returns></returns>
        public DataTable GetSheetDataFromNew(string xlsxFile, string sheetname)
        {

            // A missing file only shows a dialog. The read below still runs, and its failure leads
            // to GetSheetDataFrom1, which throws FileNotFoundException.
            if (!File.Exists(xlsxFile))
                MessageBox.Show(xlsxFile + PublicLanguage._FileDoesNotExist);

            DataTable dt = new DataTable();
            try
            {

                //打开excel readonly模式
                using (ExcelPackage excelpackage = new ExcelPackage(new FileInfo(xlsxFile)))
                {
                    ExcelWorksheet worksheet = null;
                    // An empty sheetname picks the first worksheet; a name EPPlus does not find
                    // goes to GetSheetDataFrom1.
                    if (sheetname.Length == 0)
                        worksheet = excelpackage.Workbook.Worksheets[1];
                    else
                        worksheet = excelpackage.Workbook.Worksheets[sheetname];

                    if (worksheet == null)
                    {
                        return GetSheetDataFrom1(xlsxFile, sheetname);
                    }

                    int rowCount = worksheet.Dimension.Rows;//需要去除行头
                    // Sheets under 65,534 rows and 10 columns are read whole, e.g. 60,000 rows × 5
                    // columns.
                    int colCount = worksheet.Dimension.End.Column;
                    //过小文件不进行内容的替换
                    if (rowCount < 65534 && colCount < 10)
                    { }
                    else if (rowCount * colCount > 65534)
                    {
                        // Above 65,534 cells, columns are capped at 26 and rows at 65,534 /
                        // colCount: 10,000 rows × 30 columns gives 26 columns and 65,534 / 26 =
                        // 2,520 rows, so data rows 2 to 2,520.
                        colCount = colCount >= 26 ? 26 : colCount;
                        rowCount = ((65534 / colCount) < rowCount ? (65534 / colCount) : rowCount);
                    }

                    for (int i = 1; i <= colCount; i++)//从第一行即头行开始循环
                    {
                        DataColumn dc = new DataColumn();
                        dc.DataType = worksheet.Cells[1, i].GetType();
                        // A blank header becomes col_ plus its 0-based position; a repeated header
                        // makes Columns.Add throw, which sends the whole read to
                        // GetSheetDataFrom1.
                        dc.ColumnName = worksheet.Cells[1, i].Value == null ? EmptyColName + (i - 1).ToString() : worksheet.Cells[1, i].Value.ToString();
                        dt.Columns.Add(dc);
                    }

                    for (int i = 2; i <= rowCount; i++)//数据从第二行开始
                    {
                        DataRow dr = dt.NewRow();
                        for (int j = 1; j <= colCount; j++)
                        {
                            object value = worksheet.Cells[i, j].Value;
                            // Every value is stored as text and empty cells as an empty string;
                            // sheet column j lands at table index j - 1.
                            dr[j - 1] = value == null ? "" : value.ToString();
                        }
                        dt.Rows.Add(dr);
                    }

                }
            }
            catch (Exception)
            {
                // Any failure, such as an empty sheet whose Dimension is null, is retried with the
                // NPOI reader.
                return GetSheetDataFrom1(xlsxFile, sheetname);
            }
            return dt;

        }

    }
}
