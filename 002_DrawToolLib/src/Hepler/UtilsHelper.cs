/*
 * Static helpers in three groups. Validators test whether a string is all ASCII digits, fits a
 * decimal digit pattern, parses as a date, or starts with one of a few letters. Text builders
 * concatenate values or placeholders from a list of string dictionaries. Relation routines scan a
 * GraphicsList and link graphics by comparing each data-source entry's "ID" text with a graphic's
 * ID. Those routines log any exception from a missing key through LogHelper and continue the scan.
 * RefreshAssociates uses GetFirstValue to push new values into linked entries and redraw them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Controls;

using Tools; 
namespace DrawToolLib.Hepler
{
    public class UtilsHelper
    {
        /// <summary>
        /// Returns true only if every character is an ASCII digit; an empty string has nothing to
        /// reject, so it returns true.
        /// </summary>
        public static bool BolNum(string temp)
        {

            for (int i = 0; i < temp.Length; i++)
            {
                int tempByte = temp[i];
                // 48 to 57 are the character codes of '0' to '9', so other Unicode digits fail.
                if (tempByte < 48 || tempByte > 57)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Builds an anchored pattern with up to precision integer digits and, if scale &gt; 0, an
        /// alternative with a dot and up to scale decimals. For precision 5 and scale 2 the pattern
        /// is (^\d{1,5}\.\d{0,2}$)|(^\d{1,5}$), so "123.4" and "123." match but "123456" does not.
        /// </summary>
        public static bool IsNumber(string s, int precision, int scale)
        {
            // A zero precision with zero scale is rejected before any pattern is built.
            if (precision == 0 && scale == 0)
                return false;
            string re = @"(^\d{1," + precision + "}";
            if (scale > 0)
            {
                re += @"\.\d{0," + scale + "}$)|" + re;
            }
            re += "$)";
            return Regex.IsMatch(s, re);
        }

        /// <summary>
        /// Strips commas, then builds the same pattern as IsNumber with limits taken from the
        /// input's own digit counts. For "1,234.5" the text is "1234.5" and the pattern is
        /// (^\d{1,4}\.\d{0,1}$)|(^\d{1,4}$), which matches, so the check reduces to digits with at
        /// most one dot.
        /// </summary>
        public static bool IsNumber1(string s)
        {
            string preText = "";//小数点前的数字
            string endText = "";//小数点后的数字
            string text = s.Replace(",", "");
                string[] parts;
                if (text.Contains("."))
                {
                    // Only the first two pieces are kept; for "1.2.3" the full text still has a
                    // second dot, so the pattern fails and the result is false.
                    parts = text.Split('.');
                    preText = parts[0];
                    endText = parts[1];
                }
                else
                {
                    preText = text;
                }
                // An empty input, or one that starts with a dot, has no integer part and is
                // rejected.
                if (0 == preText.Length)
                    return false;
                string re = @"(^\d{1," + preText.Length + "}";
                if (endText.Length>0)
                {
                    re += @"\.\d{0," + endText.Length + "}$)|" + re;
                }
                re += "$)";
                return Regex.IsMatch(text, re);
           
           
        }

        /// <summary>
        /// Accepts anything DateTime.TryParse reads under the current culture. Otherwise it accepts
        /// an eight-character string whose characters 1-4, 5-6 and 7-8, joined with hyphens,
        /// convert to a date.
        /// </summary>
        public static bool IsData(string strDate)
        {
            DateTime result;

            if (DateTime.TryParse(strDate, out result))//标准匹配
            {
                return true;
            }
            else
            {
                #region My Code
                // Any failed conversion of the rebuilt string is logged and reported as false
                // instead of being rethrown.
                if (strDate.Length == 8)
                {
                    try
                    {
                        Convert.ToDateTime(strDate.Substring(0, 4) + "-" + strDate.Substring(4, 2) + "-" + strDate.Substring(6, 2));
                        return true;
                    }
                    catch (Exception ex)
                    {
                       LogHelper.eventErrorLogUpdata("异常捕获", ex.Message);
                        return false;
                    }

                }
                else
                {
                    return false;
                }
                #endregion
            }
        }

        /// <summary>
        /// Checks only the first character: true when it is a lowercase a, b, c or d; the rest of
        /// the string is ignored.
        /// </summary>
        public static bool IsLetter(string strLetter)
        {
            Regex re = new Regex("^[a-d]");
            if (re.IsMatch(strLetter))
            {
                return true;
            }
            else
                return false;
        }

        /// <summary>
        /// 变量
        /// </summary>
        /// <param name="DataSourceList"></param>
        /// <returns></returns>
        public static String Variable(List<Dictionary<string, string>> DataSourceList)
        {
            String strTemp = "";
            // Concatenates every entry's "FirstValue" in list order; an empty list gives "", and
            // an entry without that key throws KeyNotFoundException.
            for (int i = 0; i < DataSourceList.Count; i++)
            {
                strTemp += DataSourceList[i]["FirstValue"];
            }
            return strTemp;
        }


        /// <summary>
        /// 文本
        /// </summary>
        /// <param name="DataSourceList"></param>
        /// <returns></returns>
        public static String GetText(List<Dictionary<string, string>> DataSourceList)
        {
            String strTemp = "";
            for (int i = 0; i < DataSourceList.Count; i++)
            {
                // Maps each entry's "Type" to a placeholder; for entries of Type "1" with
                // ColumnName "Name" and then Type "2", the result is "@[Name]@[Time]". Types other
                // than "0" to "3" add nothing.
                switch (DataSourceList[i]["Type"])
                {
                    case "0":
                        strTemp += "@[value]";
                        break;
                    case "1":
                        strTemp += String.Format("@[{0}]", DataSourceList[i]["ColumnName"]);
                        break;
                    case "2":
                        strTemp += "@[Time]";
                        break;
                    case "3":
                        strTemp += "@[Text]";
                        break;

                }
            }
            return strTemp;
        }

        /// <summary>
        /// 获取了所有FirstValue，切换表后用来刷新对应字段或变量的FirstValue以便保存
        /// </summary>
        /// <param name="DataSourceList"></param>
        /// <returns></returns>
        public static String GetFirstValue(List<Dictionary<string, string>> DataSourceList)
        {
            // Gives the same result as Variable for the same list.
            String strTemp = "";
            for (int i = 0; i < DataSourceList.Count; i++)
            {
                strTemp += DataSourceList[i]["FirstValue"];
            }
            return strTemp;
        }


        /// <summary>
        /// Returns true at the first data-source entry, in any graphic, whose "ID" text equals id.
        /// Entries without an "ID" key throw, are logged and skipped.
        /// </summary>
        public static bool ISRelation(GraphicsList graphicsList, int id)
        {
            for (int j = 0; j < graphicsList.Count; j++)
            {
                for (int i = 0; i < graphicsList[j].DataSourceList.Count; i++)
                {
                    try
                    {
                        string ID = graphicsList[j].DataSourceList[i]["ID"];
                        if (ID == id.ToString())
                        {
                            return true;
                        }
                    }
                    catch (Exception ex)
                    {
                       LogHelper.eventErrorLogUpdata("异常捕获", ex.Message);
                    }

                }
            }
            return false;
        }


        /// <summary>
        /// Rebuilds each graphic's DataSourceList1. For every entry with an "ID", it appends all
        /// entries of each graphic whose ID matches, which can include the graphic itself. An entry
        /// that references no graphic adds nothing. The method always returns true.
        /// </summary>
        public static bool GenerateDataSourceList1(GraphicsList graphicsList)//生成DataSourceList1
        {
            for (int j = 0; j < graphicsList.Count; j++)
            {
                List<Dictionary<string, string>> DataSourceList1 = new List<Dictionary<string, string>>();
                for (int i = 0; i < graphicsList[j].DataSourceList.Count; i++)
                {
                    try
                    {
                        string Id = graphicsList[j].DataSourceList[i]["ID"];
                        for (int k = 0; k < graphicsList.Count; k++)
                        {
                            if (graphicsList[k].ID.ToString() == Id)
                            {
                                for (int m = 0; m < graphicsList[k].DataSourceList.Count; m++)
                                {
                                    // Adds the referenced graphic's dictionary objects themselves,
                                    // so later edits to them show in this list as well.
                                    DataSourceList1.Add(graphicsList[k].DataSourceList[m]);
                                }
                            }

                        }
                    }
                    catch (Exception ex)
                    {
                       LogHelper.eventErrorLogUpdata("异常捕获", ex.Message);
                        // An entry without an "ID" key is logged and kept as-is in the rebuilt
                        // list.
                        DataSourceList1.Add(graphicsList[j].DataSourceList[i]);
                    }


                }
                // Replaces any earlier DataSourceList1, so calling this again recomputes it from
                // scratch.
                graphicsList[j].DataSourceList1 = DataSourceList1;
            }
            return true;
        }

        /// <summary>
        /// For every entry in any graphic whose "ID" equals id, overwrites its "FirstValue" with
        /// the concatenated first values of the given list, then redraws that graphic.
        /// </summary>
        public static void RefreshAssociates(GraphicsList graphicsList, int id, List<Dictionary<string, string>> DataSourceList)
        {

            for (int j = 0; j < graphicsList.Count; j++)
            {
                for (int i = 0; i < graphicsList[j].DataSourceList.Count; i++)
                {
                    try
                    {
                        string ID = graphicsList[j].DataSourceList[i]["ID"];
                        if (ID == id.ToString())
                        {
                            graphicsList[j].DataSourceList[i]["FirstValue"] = GetFirstValue(DataSourceList);
                            // Runs once per matching entry, so a graphic with several entries
                            // linked to id is redrawn several times.
                            graphicsList[j].RefreshImage();
                        }
                    }
                    catch (Exception ex)
                    {
                       LogHelper.eventErrorLogUpdata("异常捕获", ex.Message);
                    }

                }

            }
        }

    }
}
