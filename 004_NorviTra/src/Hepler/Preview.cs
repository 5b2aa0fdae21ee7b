/*
 * Saves a label document and reloads its data file, builds per-object print data lists for a
 * preview, and reads Excel sheets into DataTables. Save empties the temp directory, saves the
 * document, and re-encrypts the matching data file under the database folder. It records the path
 * in the static _filename, which ReadData then uses to locate the data file, so ReadData depends
 * on Save having set it first. GetPrintData walks every graphics object and hands each data source
 * entry to ParseDataSourceList, which fills a value list and narrows one page count shared across
 * all objects. GetSheetDataFrom (NPOI) and GetData (OLE DB) each turn one sheet into a DataTable,
 * and ZipDirectory packs a folder into a zip archive.
 */
using DataSourceManager;
using DataSourceManager.Models;
using Microsoft.Win32.SafeHandles;
using MultiLingual;
using MySql.Data.MySqlClient;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using NPOI.XSSF.UserModel;
using Newtonsoft.Json;
using PrinterManager;
using PublicTool.HeplerClass;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.OleDb;
using System.Data.SqlClient;
using System.Drawing;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Management;
using System.Text;
using System.Windows.Forms;
using System.Xml.Serialization;
using ICSharpCode.SharpZipLib.Checksum;
using ICSharpCode.SharpZipLib.Zip;
using System.Diagnostics.Eventing.Reader;
using System.Security.AccessControl;
using System.Drawing.Imaging;
using Tools;
using System.Data.SqlTypes;

namespace NorviTra.Hepler
{
    public class Preview
    {
        /// <summary>
        /// Path recorded by Save before the document is saved. ReadData builds its lookup name from
        /// this value, and the field starts empty.
        /// </summary>
        public static string _filename = "";
        
        #region 保存

        /// <summary>
        /// 保存
        /// 原始文件路径
        /// 目标文件路径
        /// 静态文件目录
        /// 配置文件路径
        /// </summary>
        /// <param name="filename"></param>
        /// <returns></returns>
        public static bool Save(DocManager docManager, string filename, string opentfilepath, DockForms.LabelDoc labelDoc)
        {
            // TmpDir is created if needed before it is emptied, because
            // DirectoryInfo.GetFileSystemInfos throws DirectoryNotFoundException on a missing
            // folder.
            string Tmppath = AppDomain.CurrentDomain.BaseDirectory + ConstDefine.TmpDir;
            Directory.CreateDirectory(System.AppDomain.CurrentDomain.BaseDirectory + ConstDefine.TmpDir);
            // 清空TmpDir
            DelectDir(Tmppath);
            // Paths under the running temp folder are moved into TmpDir. The replacement adds no
            // separator, so the result is base + TmpDir followed directly by the file name, and
            // ConstDefine.TmpDir must end with a separator to keep the path well formed.
            if (filename.Contains(System.AppDomain.CurrentDomain.BaseDirectory + ConstDefine.RunningTmpDir + @"\"))
            {
                filename = filename.Replace(System.AppDomain.CurrentDomain.BaseDirectory + ConstDefine.RunningTmpDir + @"\", System.AppDomain.CurrentDomain.BaseDirectory + ConstDefine.TmpDir);
            }
            // SaveDocument takes filename by ref and may change it. The encrypted data file name
            // and ReadData use this earlier value, while UpdateFileName gets the value returned by
            // the save.
            _filename = filename;
            if (docManager.SaveDocument(SaveType.SaveNew, ref filename, opentfilepath, ""))
            {
                try
                {
                    string destFileName = "";
                    // Data file name is base + database folder + "\" + name without extension +
                    // Suffix; for example, "C:\x\Label1.lab" gives "<base><database>\Label1" +
                    // Suffix. Source and destination are the same path, so the file is processed
                    // in place.
                    destFileName = AppDomain.CurrentDomain.BaseDirectory + DataHelper.database + @"\" + Path.GetFileNameWithoutExtension(_filename) + MultiLingual.Default.Suffix;
                    // A false result logs a message and returns false, which leaves the document
                    // name unchanged and skips ReadData.
                    if (!EncryptionAssistant.GetEncryptFile(destFileName, destFileName, false))
                    {
                        SimpleLog.Log(MultiLingual.PublicLanguage._NotificationOfCompletion, MultiLingual.PublicLanguage._ProcessingStandardData);
                        return false;
                    }
                }
                catch (Exception)
                {
                    // Reached only when the Suffix attempt throws, not when it returns false. It
                    // retries the same name with OldSuffix.
                    string destFileName = AppDomain.CurrentDomain.BaseDirectory + DataHelper.database + @"\" + Path.GetFileNameWithoutExtension(_filename) + MultiLingual.Default.OldSuffix;
                    if (!EncryptionAssistant.GetEncryptFile(destFileName, destFileName, false))
                    {
                        SimpleLog.Log(MultiLingual.PublicLanguage._NotificationOfCompletion, MultiLingual.PublicLanguage._ProcessingStandardData);
                        return false;
                    }
                }
                // The label document is given the path as it came back from SaveDocument.
                labelDoc.UpdateFileName(filename);
            }
            else
            { 
                return false;
            }
            // ReadData's result is not checked, so Save returns true once the save and encryption
            // succeed.
            ReadData();
            return true;
        }

        /// <summary>
        /// 读取暂存的数据文件
        /// </summary>
        /// <returns></returns>
        public static bool ReadData()
        {
            // If _filename is an existing file, only its extension-less name is kept; otherwise
            // the whole value is treated as a bare name. For example, "Label1" gives
            // "<base>Running\Label1.shl", and every ".shl" in that path is then replaced by
            // Suffix.
            string curDir = System.AppDomain.CurrentDomain.BaseDirectory, sourceFileName = "";

            if (File.Exists(_filename))
            {
                sourceFileName = curDir + @"Running\" + Path.GetFileNameWithoutExtension(_filename) + ".shl";
            }
            else
            {
                sourceFileName = curDir + @"Running\" + _filename + ".shl";
            }
            string destFileName = sourceFileName.Replace(".shl", MultiLingual.Default.Suffix);

            // The Suffix name is tried first, then that same name with ".apbx" appended. When
            // neither exists nothing is read, and the method still returns true.
            if (File.Exists(destFileName))
            {
                DBdata.ReadPrt(destFileName);
            }
            else
            {
                destFileName = destFileName + ".apbx";
                if (File.Exists(destFileName))
                {
                    DBdata.ReadPrt(destFileName);
                }
            }
            return true;
        }

        /// <summary>
        /// 将整个文件夹压缩成zip压缩包
        /// 文件夹路径
        /// 生成压缩包的名字（压缩包的绝对路径）
        /// 密码
        /// </summary>
        /// <param name="strFile"></param>
        /// <param name="strZip"></param>
        /// <param name="password"></param>
        /// <returns>是否压缩成功</returns>
        private static bool ZipDirectory(string strFile, string strZip, string password)
        {
            // A missing source folder returns false before any zip file is created.
            bool result = false;

            if (!Directory.Exists(strFile)) return false;
            // The trailing separator makes strFile the root from which zip cuts entry names.
            if (strFile[strFile.Length - 1] != Path.DirectorySeparatorChar) strFile += Path.DirectorySeparatorChar;

            //创建文件
            ZipOutputStream s = new ZipOutputStream(File.Create(strZip));
            // SharpZipLib levels run from 0 to 9. The password is applied only when it is
            // non-empty, so null or "" produces an unencrypted archive.
            s.SetLevel(6);

            if (!string.IsNullOrEmpty(password)) s.Password = password;

            try
            {
                //压缩文件
                result = zip(strFile, s, strFile);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                // Runs even when zip throws. Finish writes the archive's closing records, and
                // Close releases the output file.
                s.Finish();
                s.Close();
            }
            return result;
        }

        /// <summary>
        /// 压缩文件到流中
        /// </summary>
        /// <param name="strFile">文件夹路径</param>
        /// <param name="s">流</param>
        /// <param name="staticFile"></param>
        /// <returns>是否压缩成功</returns>
        private static bool zip(string strFile, ZipOutputStream s, string staticFile)
        {
            // Recurses depth first through the folder while staticFile stays the root, so entry
            // names are relative to it. For example, with staticFile "C:\a\", the last separator
            // is at index 4, so "C:\a\b\c.txt" becomes the entry "b\c.txt".
            bool result = true;
            if (strFile[strFile.Length - 1] != Path.DirectorySeparatorChar) strFile += Path.DirectorySeparatorChar;
            Crc32 crc = new Crc32();
            try
            {
                //遍历文件夹中的所有文件和文件夹
                string[] filesOrDirectorys = Directory.GetFileSystemEntries(strFile);
                foreach (string file in filesOrDirectorys)
                {
                    //遍历到文件夹，则继续递归
                    if (Directory.Exists(file))
                    {
                        // A sub-folder adds its entries to the same stream, and its failures reach
                        // the caller only as exceptions.
                        zip(file, s, staticFile);
                        continue;
                    }

                    //读取文件流
                    using FileStream fs = File.OpenRead(file);
                    // The whole file is read into one buffer sized from fs.Length, so memory use
                    // grows with the largest file.
                    byte[] data = new byte[fs.Length];
                    fs.Read(data, 0, data.Length);

                    // The cut point comes from the root path, not from the current folder, so
                    // nested files keep their sub-folder prefix.
                    string tempfile = file.Substring(staticFile.LastIndexOf(Path.DirectorySeparatorChar) + 1);
                    ZipEntry entry = new ZipEntry(tempfile);

                    //创建压缩实体
                    entry.DateTime = DateTime.Now;
                    // Size and Crc are set before PutNextEntry so the entry header carries them.
                    entry.Size = fs.Length;
                    //关闭文件流
                    fs.Close();

                    //执行压缩
                    crc.Reset();
                    crc.Update(data);
                    entry.Crc = crc.Value;
                    s.PutNextEntry(entry);
                    s.Write(data, 0, data.Length);

                }
            }
            catch (Exception ex)
            {
                result = false;
                throw ex;
            }
            return result;
        }

        /// <summary>
        /// 删除文件下内所有文件
        /// </summary>
        /// <param name="srcPath"></param>
        public static void DelectDir(string srcPath)
        {
            // Deletes everything inside srcPath but keeps the folder itself, and sub-folders are
            // removed with all their contents. A missing folder throws, and the catch rethrows it
            // unchanged.
            try
            {
                DirectoryInfo dir = new DirectoryInfo(srcPath);
                FileSystemInfo[] fileinfo = dir.GetFileSystemInfos();  //返回目录中所有文件和子目录
                foreach (FileSystemInfo file in fileinfo)
                {
                    if (file is DirectoryInfo)            //判断是否文件夹
                    {
                        DirectoryInfo subdir = new DirectoryInfo(file.FullName);
                        subdir.Delete(true);          //删除子目录和文件
                    }
                    else
                    {
                        File.Delete(file.FullName);      //删除指定文件
                    }
                }
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// 遍历所有数据
        /// </summary>
        /// <param name="graphicsList"></param>
        /// <returns></returns>
        public static List<DrawToolLib.Hepler.AllData> GetPrintData(DrawToolLib.GraphicsList graphicsList, ref int printPagination)
        {
            // The page count starts at 1. The first dataset or free-data source sets it to its own
            // count, and later ones keep the smaller value. For example, 50 rows then 20 generated
            // values give 50, then 20. If the first count is 1, the next source overwrites it,
            // because only a value above 1 counts as already set.
            List<DrawToolLib.Hepler.AllData> printData = new List<DrawToolLib.Hepler.AllData>();

            try
            {
                printPagination = 1;
                for (int i = 0; i < graphicsList.Count; i++)
                {
                    DrawToolLib.Hepler.AllData objectData = new DrawToolLib.Hepler.AllData();
                    List<List<string>> datalist = new List<List<string>>();
                    List<string> columnNames = new List<string>();
                    // A table cell contributes only its first data source, and cells are visited
                    // in dictionary enumeration order.
                    if (graphicsList[i].KeyName == "Table")
                    {
                        Dictionary<List<Point>, DrawToolLib.Hepler.TableInfo> tableCells = ((DrawToolLib.DrawTable)graphicsList[i]).dicTabInfo;
                        foreach (KeyValuePair<List<Point>, DrawToolLib.Hepler.TableInfo> cell in tableCells)
                        {
                            List<Dictionary<string, string>> cellSources = cell.Value.DataSourceList;
                            if (cellSources.Count == 0)
                            {
                                continue;
                            }
                            List<string> row = new List<string>();
                            string ColumnName;
                            ParseDataSourceList(cellSources[0], ref row, out ColumnName, ref printPagination, graphicsList);
                            // Sources that yield no values are dropped here, which keeps datalist
                            // and columnNames aligned index by index.
                            if (row.Count == 0)
                            {
                                continue;
                            }
                            datalist.Add(row);
                            columnNames.Add(ColumnName);
                        }
                    }
                    else
                    {
                        // Non-table objects read DataSourceList1, while a link resolved in
                        // ParseDataSourceList reads the target's DataSourceList.
                        List<Dictionary<string, string>> data = graphicsList[i].DataSourceList1;
                        for (int j = 0; j < data.Count; j++)
                        {
                            List<string> row = new List<string>();
                            string ColumnName;
                            ParseDataSourceList(data[j], ref row, out ColumnName, ref printPagination, graphicsList);
                            if (row.Count == 0)
                            { continue; }
                            datalist.Add(row);
                            columnNames.Add(ColumnName);
                        }
                    }
                    // Objects with no usable rows are left out of the result entirely.
                    if (columnNames.Count == 0)
                    {
                        continue;
                    }
                    objectData.Id = graphicsList[i].ID;
                    objectData.ColumnNamelist = columnNames;
                    objectData.Datalist = datalist;

                    printData.Add(objectData);

                }
            }
            catch (Exception ex)
            {
                // Any exception is logged and null is returned instead of a partial list. By then
                // printPagination may already hold a partly narrowed value.
                LogHelper.eventErrorLogUpdata("Preview", ex.Message);
                return null;
            }
            return printData;
        }
        //0 单条数据 2 数据集  3 自由数据  13 数据源关联
        private static void ParseDataSourceList(Dictionary<string, string> DataSource, ref List<string> singleQuantity, out string columnName,ref int printPagination, DrawToolLib.GraphicsList graphicsList = null)
        {
            // Only cases "2" and "3" assign a name ("13" does so through recursion), so a literal
            // source keeps an empty column name.
            columnName = string.Empty;
            // A missing key "0" throws KeyNotFoundException, which GetPrintData catches.
            switch (DataSource["0"])
            {
                case "0":
                    string value = DataSource["2"];
                    singleQuantity.Add(value);
                    break;
                case "2"://数据集
                    {
                        // The connection string picks the branch: text containing "excel" or "xls"
                        // means a spreadsheet, otherwise "Port=" means MySQL, and anything else is
                        // treated as SQL Server.
                        string ConnectionString = DataSource["1"];
                        string ColumnName = DataSource["10"];
                        string TableName = DataSource["11"];
                        //数据库类型
                        if (ConnectionString.ToLower().Contains("excel") || ConnectionString.ToLower().Contains("xls"))//Excel数据库
                        {
                            // A spreadsheet source tries a local file first, then a URL in the
                            // connection string, then a URL in the attached sheet at key "12".
                            // Each success assigns a new list to the ref parameter instead of
                            // appending to it.
                            string AttachedDataSheet = DataSource["12"];
                            if (File.Exists(ConnectionString))
                            {
                                DataTable dataTable = new DataTable();
                                dataTable = new NPoiExcelDataConnection().GetSheetDataFromNew(ConnectionString, TableName);

                                singleQuantity = dataTable.AsEnumerable().Select(c => c.Field<string>(ColumnName)).ToList();
                            }
                            else if (ConnectionString.Contains("http")|| ConnectionString.Contains("wwww"))
                            {
                                // Downloads go to base + "TmpFile\" + the URL's file name. A
                                // failed download leaves the list unchanged, so the caller skips
                                // this source.
                                string wwwPath= AppDomain.CurrentDomain.BaseDirectory + @"TmpFile\"  + Path.GetFileName(ConnectionString);
                                bool result =HttpDown.HttpDownload(ConnectionString, wwwPath);
                                if (result)
                                {
                                    DataTable dataTable1 = new DataTable();
                                    dataTable1 = new NPoiExcelDataConnection().GetSheetDataFromNew(wwwPath, TableName);
                                    singleQuantity = dataTable1.AsEnumerable().Select(c => c.Field<string>(ColumnName)).ToList();
                                }
                            }
                            else if (AttachedDataSheet.Contains("http") || AttachedDataSheet.Contains("wwww"))
                            {
                                string wwwPath = AppDomain.CurrentDomain.BaseDirectory + @"TmpFile\" + Path.GetFileName(AttachedDataSheet);
                                bool result = HttpDown.HttpDownload(AttachedDataSheet, wwwPath);
                                if (result)
                                {
                                    DataTable dataTable2 = new DataTable();
                                    dataTable2 = new NPoiExcelDataConnection().GetSheetDataFromNew(wwwPath, TableName);
                                    singleQuantity = dataTable2.AsEnumerable().Select(c => c.Field<string>(ColumnName)).ToList();
                                }
                            }
                            else
                            {
                                // When no source applies, a message is shown and break leaves the
                                // switch. Column name and page count are then left untouched.
                                MessageBox.Show(MultiLingual.PublicLanguage._FileDoesNotExist + ConnectionString);
                                break;
                            }
                        }
                        else if (ConnectionString.IndexOf("Port=", StringComparison.OrdinalIgnoreCase) >= 0)//MySql数据库（Port 是 MySQL 的键，SqlClient 没有）
                        {
                            // Backticks inside names are doubled to stay within MySQL identifier
                            // quoting; for example, column a`b becomes `a``b`.
                            string sql = "SELECT `" + ColumnName.Replace("`", "``") + "` FROM `" + TableName.Replace("`", "``") + "`;";
                            using (MySqlConnection connection = new MySqlConnection(ConnectionString))
                            {
                                MySqlCommand cmd1 = new MySqlCommand(sql, connection);
                                connection.Open();
                                using (MySqlDataReader dr1 = cmd1.ExecuteReader())
                                {
                                    while (dr1.Read())
                                    {
                                        // Each value is read by column name, one list item per
                                        // result row.
                                        singleQuantity.Add(dr1.GetString(ColumnName));
                                    }
                                }
                            }
                        }

                        else//sqlserver数据库
                        {
                            // SQL Server uses the full query stored at key "3" rather than
                            // building one. Only the first column of each row is read, and a
                            // DBNull value becomes an empty string through ToString.
                            string sql = DataSource["3"];
                            using SqlConnection conn = new SqlConnection(ConnectionString);
                            conn.Open();
                            using SqlCommand cmd = new SqlCommand(sql, conn);
                            using SqlDataReader dr = cmd.ExecuteReader();
                            while (dr.Read())
                            {
                                singleQuantity.Add(dr.GetValue(0).ToString());
                            }
                            conn.Close();
                        }
                        // A count above 1 means an earlier source already set it, so the smaller
                        // of the two is kept.
                        if (printPagination > 1)
                            printPagination = printPagination > singleQuantity.Count ? singleQuantity.Count : printPagination;
                        else 
                            printPagination=singleQuantity.Count;
                        // The dataset's column name labels this list in the caller's columnNames.
                        columnName = ColumnName;
                    }
                    break;
                case "3"://自由数据
                    {
                        // Generates a series from start (key "2"), step ("6") and total ("7"),
                        // zero-padded to the width of the start text. For example, "007", step 5,
                        // total 3 gives "007", "012", "017", while "9", step 1 gives "9", "10",
                        // "11" because padding never truncates. Non-numeric text throws
                        // FormatException, and a total of 0 or less yields no values.
                        string startText = DataSource["2"];
                        long start = long.Parse(startText);
                        long step = long.Parse(DataSource["6"]);
                        long totle = long.Parse(DataSource["7"]);
                        for (int j = 0; j < totle; j++)
                        {
                            singleQuantity.Add((j * step + start).ToString().PadLeft(startText.Length, '0'));
                        }
                        if (printPagination > 1)
                            printPagination = printPagination > singleQuantity.Count ? singleQuantity.Count : printPagination;
                        else
                            printPagination = singleQuantity.Count;
                        // Generated series are labelled with the shared free-data caption instead
                        // of a column name.
                        columnName = PublicLanguage.FreeData;
                    }
                    break;
                case "13"://数据源关联
                    {
                        // Key "14" holds the target object's ID, compared as a string. Every
                        // source of each matching object is parsed into the same list, so the
                        // column name and page count end as the last parse left them.
                        string id = DataSource["14"];
                        for (int i = 0; i < graphicsList.Count; i++)
                        {
                            if (graphicsList[i].ID.ToString() == id)
                            {
                                for (int j = 0; j < graphicsList[i].DataSourceList.Count; j++)
                                {
                                    ParseDataSourceList(graphicsList[i].DataSourceList[j], ref singleQuantity, out columnName, ref printPagination, graphicsList);
                                }
                            }
                        }
                    }
                    break;
                default:
                    break;
            }
        }



        /// <summary>
        /// 判断是文件还是文件夹
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        private static bool IsFile(string path)
        {
            // The decision rests only on the extension: "folder.v2" counts as a file and "README"
            // as a folder.
            return !string.IsNullOrEmpty(Path.GetExtension(path));
        }
        //NOPI使用
        public static DataTable GetSheetDataFrom(string xlsxFile, string sheetname)
        {
            // The file is copied into memory before parsing. XSSF is used when ".xlsx" appears
            // after position 0, and HSSF otherwise.
            if (!File.Exists(xlsxFile))
                throw new FileNotFoundException(MultiLingual.PublicLanguage._FileDoesNotExist);
            Stream stream = new MemoryStream(File.ReadAllBytes(xlsxFile));

            IWorkbook Workbook = null;
            if (xlsxFile.ToLower().IndexOf(".xlsx") > 0)
                Workbook = new XSSFWorkbook(stream);
            else
                Workbook = new HSSFWorkbook(stream);
            DataTable dt = new DataTable();
            ISheet sheet = null;
            // An empty sheet name selects the first sheet, while a name that is not found makes
            // the method return null.
            if (sheetname.Length == 0)
                sheet = Workbook.GetSheetAt(0);
            else
            {
                sheet = Workbook.GetSheet(sheetname);
            }
            if (sheet == null)
                return null;
            // Row 0 supplies the column names. An empty or missing header cell, or a duplicate
            // name that makes Columns.Add throw DuplicateNameException, falls back to "column" +
            // j. For example, headers "A", "", "A" give "A", "column1", "column2".
            IRow headerRow = sheet.GetRow(0);
            // LastCellNum is one past the last cell index, so j < cellCount covers every header
            // cell.
            int cellCount = headerRow.LastCellNum;
            for (int j = 0; j < cellCount; j++)
            {
                try
                {
                    string cell = headerRow.GetCell(j).ToString();
                    cell = cell == "" ? "column" + j : cell;
                    dt.Columns.Add(new DataColumn(cell));
                }
                catch
                {
                    dt.Columns.Add(new DataColumn("column" + j));
                }

            }
            int lastRowNum = sheet.LastRowNum;
            // Data rows start after FirstRowNum, and absent rows are skipped rather than added as
            // empty rows.
            for (int i = (sheet.FirstRowNum + 1); i <= lastRowNum; i++)
            {
                IRow row = sheet.GetRow(i);
                if (row == null)
                {
                    continue;
                }
                DataRow dataRow = dt.NewRow();

                // FirstCellNum is -1 for a row with no cells, so the j < 0 guard skips that index.
                for (int j = row.FirstCellNum; j < cellCount; j++)
                {
                    if (j < 0)
                        continue;
                    try
                    {
                        if (row.GetCell(j) != null)
                        {
                            switch (row.GetCell(j).CellType)
                            {
                                // Date-formatted numbers become text in the fixed pattern; other
                                // numbers are stored as double.
                                case CellType.Numeric:
                                    if (DateUtil.IsCellDateFormatted(row.GetCell(j)))
                                    {
                                        dataRow[j] = row.GetCell(j).DateCellValue.ToString("yyyy/MM/dd HH:mm:ss ");
                                    }
                                    else
                                    {
                                        dataRow[j] = row.GetCell(j).NumericCellValue;
                                    }
                                    break;
                                case CellType.Blank:
                                    dataRow[j] = string.Empty;
                                    break;
                                // Formulas are evaluated with the evaluator matching the workbook
                                // format. A numeric result is stored as a number, any other result
                                // through StringValue, and an evaluation failure leaves an empty
                                // string.
                                case CellType.Formula:
                                    try
                                    {
                                        if (Path.GetExtension(xlsxFile).ToLower().Trim() == ".xlsx")
                                        {
                                            XSSFFormulaEvaluator e = new XSSFFormulaEvaluator(Workbook);
                                            if (e.Evaluate(row.GetCell(j)).CellType == CellType.Numeric)
                                            {
                                                dataRow[j] = e.Evaluate(row.GetCell(j)).NumberValue;
                                                break;
                                            }

                                            dataRow[j] = e.Evaluate(row.GetCell(j)).StringValue;
                                            break;
                                        }
                                        else
                                        {
                                            HSSFFormulaEvaluator e = new HSSFFormulaEvaluator(Workbook);
                                            if (e.Evaluate(row.GetCell(j)).CellType == CellType.Numeric)
                                            {
                                                dataRow[j] = e.Evaluate(row.GetCell(j)).NumberValue;
                                                break;
                                            }

                                            dataRow[j] = e.Evaluate(row.GetCell(j)).StringValue;
                                            break;
                                        }
                                    }
                                    catch (Exception)
                                    {
                                        dataRow[j] = "";
                                    }
                                    break;
                                default:
                                    dataRow[j] = row.GetCell(j).StringCellValue;
                                    break;
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // A failure reading one cell is logged and that cell stays unset, but the
                        // row is still added.
                        LogHelper.eventErrorLogUpdata("Preview", ex.Message);
                    }
                }

                dt.Rows.Add(dataRow);
            }

            // The workbook was built from this memory stream, so it is closed only after all rows
            // are copied.
            stream.Close();
            return dt;
        }
        /// <summary>
        /// 从EXCEL中读取数据到DataTable
        /// </summary>
        /// <param name="fileName">EXCEL文件的路径</param>
        /// <param name="sheetname">Excel的SheetName</param>
        /// <returns>DataTable</returns>
        public static DataTable GetData(string fileName, string sheetname)
        {
            // The Jet 4.0 provider with "Excel 8.0" targets .xls workbooks. HDR=False treats the
            // first row as data with default column names, and IMEX=1 reads mixed-type columns as
            // text.
            string connectionString = " Provider = Microsoft.Jet.OLEDB.4.0 ; Data Source = " + fileName + ";" + "Extended Properties = 'Excel 8.0;HDR=False;IMEX=1';";
            DataTable data = new DataTable();
            using (OleDbConnection conn = new OleDbConnection(connectionString))
            {
                // The sheet name goes inside brackets as given; Jet expects a trailing "$" for a
                // whole sheet, as in "Sheet1$". Fill opens and closes the connection itself.
                string sql = " SELECT * FROM [" + sheetname + "]";
                OleDbDataAdapter da = new OleDbDataAdapter(sql, conn);
                da.Fill(data);
            }
            return data;
        }

    }
    #endregion

}
