/*
 * Loads report templates (.repx) and dataset schemas from a PrintSchema folder beside the
 * executable, and expands size directives written in a report's Tag into nested tables. NewReport
 * obtains a report via GetReport, optionally runs ParseReport against the DataSet, then sets it as
 * the data source; NewDesignReport feeds it a DataSet with no rows built from the schema.
 * ParseReport dispatches each directive to ParseSizeHeader, ParseSizeClass or ParseSizeData. These
 * locate named template cells and fill them with generated XRTable children. Shared static state
 * is the selected template folder, the report dictionary keyed by module plus schema, and a
 * counter that names generated controls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DevExpress.XtraReports.UI;
using System.Windows.Forms;
using System.Data;
using System.IO;
using System.Xml.Schema;
using System.Collections;
namespace PelmeMex
{
    public class ReportUtil
    {
        #region 定义属性变量等
        private const string Table_SizeClass = "SizeClass";
        private const string SizeHeader = "SizeHeader";
        private const string SizeData = "SizeData";
        private const string SizeClass = "SizeClass";
        private const string SizeClassOne = "SizeClassOne";
        /// <summary>
        /// Running counter appended to INNERNAME for every generated table, row and cell. It is
        /// static and never reset, so names stay unique across all reports built in the process,
        /// e.g. __INNERNAME__0, __INNERNAME__1.
        /// </summary>
        private static int innerVar = 0;
        private const string INNERNAME = "__INNERNAME__";
        /// <summary>
        /// Subfolder of PrintSchema that holds the .repx templates; an empty value selects
        /// ReportSchema. It is global, so setting it changes the path for every later report.
        /// </summary>
        private static string _PrintTemplate = "";
        /// <summary>
        /// Reports keyed by module concatenated with schema; GetReport reuses an entry when one is
        /// present.
        /// </summary>
        private static Dictionary<string, XtraReport> _DictReport = new Dictionary<string, XtraReport>();

        public static string PrintTemplate
        {
            set { _PrintTemplate = value; }
        }
        public static Dictionary<string, XtraReport> DictReport
        {
            get
            {
                return _DictReport;
            }
        }
        #endregion
        #region 获取报表

        /// <summary>
        /// 创建临时报表
        /// </summary>
        /// <param name="module"></param>
        /// <param name="schema"></param>
        /// <returns></returns>
        public static XtraReport NewDesignReport(string module, string schema)
        {
            // The DataSet gets tables and columns from the schema but no rows, so the report can
            // be opened without real data. Because parse is false, directives stay unexpanded.
            DataSet ds = new DataSet();
            ds.ReadXmlSchema(GetReportDsSchemaFile(module, schema));
            return NewReport(module, schema, ds, false);

        }


        /// <summary>
        /// 获取报表，有则返回，无则创建
        /// </summary>
        /// <param name="module"></param>
        /// <param name="schema"></param>
        /// <returns></returns>
        public static XtraReport GetReport(string module, string schema)
        {
            XtraReport rpt = null;
            // The key is plain concatenation, e.g. module Orders and schema A give OrdersA, the
            // same text used in the file names.
            string key = module + schema;
            if (DictReport.ContainsKey(key))
            {
                rpt = DictReport[key];
            }
            else
            {
                rpt = new XtraReport();
            }
            // The layout is loaded from the template on every call, whether the instance came from
            // the dictionary or is new.
            rpt.LoadLayout(GetReportFile(module, schema));
            return rpt;
        }

        /// <summary>
        /// 创建新报表
        /// </summary>
        /// <param name="module"></param>
        /// <param name="schema"></param>
        /// <param name="dataSource"></param>
        /// <returns></returns>
        public static XtraReport NewReport(string module, string schema, object dataSource, bool parse)
        {
            XtraReport rpt = GetReport(module, schema);
            // Parsing runs before DataSource is assigned. When parse is true, dataSource must be a
            // DataSet or the cast throws.
            if (parse)
                ParseReport(rpt, (DataSet)dataSource);
            rpt.DataSource = dataSource;

            return rpt;
        }
        #endregion

        #region 模板文件和数据产出架构文件全路径
        /// <summary>
        /// 模板文件全路径
        /// </summary>
        /// <param name="module"></param>
        /// <param name="schema"></param>
        /// <returns></returns>
        public static string GetReportFile(string module, string schema)
        {
            // Example: with no PrintTemplate set, module Orders and schema A give <exe
            // folder>\PrintSchema\ReportSchema\OrdersA.repx.
            string path = Path.GetDirectoryName(Application.ExecutablePath);
            path += "\\PrintSchema\\";
            path += (_PrintTemplate == "" ? "ReportSchema" : _PrintTemplate) + "\\";
            path += module + schema + ".repx";
            return path;

        }
        /// <summary>
        /// 数据产出架构文件全路径
        /// </summary>
        /// <param name="module"></param>
        /// <param name="schema"></param>
        /// <returns></returns>
        public static string GetReportDsSchemaFile(string module, string schema)
        {
            string path = Path.GetDirectoryName(Application.ExecutablePath);
            // Schema files always come from DataSourceSchema and ignore PrintTemplate, so every
            // template folder shares one set of .dataset files.
            return path + "\\PrintSchema\\DataSourceSchema\\" + module + schema + ".dataset";

        }

        #endregion

        #region 解析尺码输出
        /// <summary>
        /// 解析报表
        /// </summary>
        /// <param name="rpt"></param>
        /// <param name="dataSource"></param>
        private static void ParseReport(XtraReport rpt, DataSet dataSource)
        {

            // The report's Tag holds directives separated by '$', each a keyword followed by
            // space-separated cell names. For example, 'SizeHeader hdr$SizeData qty' yields
            // [SizeHeader, hdr] and [SizeData, qty].
            string tag = rpt.Tag.ToString();
            string[] directiveTexts = tag.Split('$');
            // If the text before the first '$' is blank, for example in an empty Tag or one that
            // starts with '$', no directive is processed at all.
            if (directiveTexts.Length < 1 || directiveTexts[0].Trim().Equals(""))
            { }
            else
            {
                ArrayList directives = new ArrayList();
                foreach (string temp in directiveTexts)
                {
                    // A segment with a leading space has an empty first token and is dropped.
                    // Repeated spaces yield empty names, which the Parse methods skip.
                    string[] arr = temp.Split(' ');
                    if (arr.Length <= 0 || arr[0].Trim().Equals(""))
                    { continue; }
                    directives.Add(arr);
                }
                // Every directive is tried against every top-level control of every band.
                // FindControl searches only beneath that control, so a named cell is handled from
                // whichever control contains it.
                foreach (Band temp in rpt.Bands)
                {
                    foreach (XRControl ctrl in temp.Controls)
                    {
                        foreach (string[] strList in directives)
                        {


                            // Keywords must match the constants exactly, including case; unknown
                            // keywords are ignored. SizeData binds S columns and SizeClassOne
                            // binds SS columns through the same method.
                            switch (strList[0])
                            {

                                case SizeHeader:
                                    ArrayList cellNames = new ArrayList();
                                    for (int i = 1; i < strList.Length; i++)
                                    {
                                        cellNames.Add(strList[i]);
                                    }
                                    ParseSizeHeader(ctrl, cellNames, dataSource);
                                    break;
                                case SizeData:
                                    cellNames = new ArrayList();
                                    for (int i = 1; i < strList.Length; i++)
                                    {
                                        cellNames.Add(strList[i]);
                                    }
                                    ParseSizeData(ctrl, cellNames, dataSource, false);
                                    break;
                                case SizeClass:
                                    cellNames = new ArrayList();
                                    for (int i = 1; i < strList.Length; i++)
                                    {
                                        cellNames.Add(strList[i]);
                                    }
                                    ParseSizeClass(ctrl, cellNames, dataSource);
                                    break;
                                case SizeClassOne:
                                    cellNames = new ArrayList();
                                    for (int i = 1; i < strList.Length; i++)
                                    {
                                        cellNames.Add(strList[i]);
                                    }
                                    ParseSizeData(ctrl, cellNames, dataSource, true);
                                    break;
                                default:
                                    break;
                            }
                        }
                    }
                }

            }
        }
        #region 辅助方法
        /// <summary>
        /// 更具XRControl对象查找下级中名称等于指定名称的对象
        /// </summary>
        /// <param name="control"></param>
        /// <param name="name"></param>
        /// <returns></returns>
        private static XRControl FindControl(XRControl control, string name)
        {

            // Tries the library's own lookup on this control first, then recurses depth-first into
            // each child, returning the first match or null when none is found.
            XRControl result = control.FindControl(name, false);
            if (result != null)
                return result;


            foreach (XRControl ctrl in control.Controls)
            {
                result = FindControl(ctrl, name);
                if (result != null)
                    return result;
            }
            return result;
        }
        #endregion

        #region 尺码头
        /// <summary>
        /// 尺码头赋值,定义尺码的SizeClassName取值,不必关心SizeValues
        /// </summary>
        /// <param name="ctrl"></param>
        /// <param name="vars"></param>
        /// <param name="dataSource"></param>
        private static void ParseSizeHeader(XRControl ctrl, ArrayList vars, DataSet dataSource)
        {
            ///赋尺码

            if (!dataSource.Tables.Contains(Table_SizeClass)) return;
            // Needs the SizeClass table with at least one row and one column; otherwise the
            // template cells are left untouched. Each row of that table becomes one header line of
            // sizes.
            DataTable dtSizeClass = dataSource.Tables[Table_SizeClass];
            if (dtSizeClass.Rows.Count <= 0) return;
            if (dtSizeClass.Columns.Count <= 0) return;

            Hashtable ht = new Hashtable();
            foreach (string temp in vars)
            {


                if (temp.Trim().Equals("")) { continue; }
                XRControl varcell = FindControl(ctrl, temp);
                if (varcell == null) continue;
                if (!(varcell is XRTableCell)) continue;
                XRTableCell xr = (XRTableCell)varcell;
                // The base line height is resolved once per table row: a nonzero integer in the
                // row's Tag wins, otherwise the row's Height is used. Writing it back to Tag means
                // a later parse of the same row reads that number again instead of the row's
                // current Height.
                if (!ht.ContainsKey(xr.Row.Name))
                {
                    int rowheight = 0;

                    if (!int.TryParse(xr.Row.Tag.ToString(), out rowheight))
                        rowheight = xr.Row.Height;
                    if (rowheight == 0)
                        rowheight = xr.Row.Height;
                    xr.Row.Tag = rowheight;
                    ht.Add(xr.Row.Name, rowheight);
                }

                int height = (int)ht[xr.Row.Name];

                // The generated table copies the template cell's borders, font, colours, width and
                // Tag, so it looks like the cell it fills.
                XRTable m_t = new XRTable();

                m_t.Name = INNERNAME + innerVar.ToString();
                innerVar++;
                m_t.Borders = xr.Borders;
                m_t.BorderColor = xr.BorderColor;
                m_t.Width = xr.Width;
                m_t.Font = xr.Font;
                m_t.Tag = xr.Tag;
                m_t.BackColor = xr.BackColor;
                m_t.Height = height;
                foreach (DataRow dr in dtSizeClass.Rows)
                {

                    XRTableRow m_r = new XRTableRow();

                    m_r.Name = INNERNAME + innerVar.ToString();
                    innerVar++;
                    m_r.Height = height;
                    m_r.Width = xr.Width;


                    for (int i = 0; i < dtSizeClass.Columns.Count; i++)
                    {
                        // The SizeClass column is skipped, so columns SizeClass, S1, S2 and S3
                        // give three size cells per line. ParseSizeData's cells line up with these
                        // when SizeClass is the first column.
                        if (dtSizeClass.Columns[i].ColumnName.Equals(SizeClass))
                        {
                            continue;
                        }
                        XRTableCell m_c = new XRTableCell();

                        m_c.Name = INNERNAME + innerVar.ToString();
                        innerVar++;

                        m_c.Text = dr[i].ToString();
                        m_c.TextAlignment = xr.TextAlignment;
                        m_r.Controls.Add(m_c);

                    }
                    m_t.Controls.Add(m_r);


                }

                xr.Controls.Add(m_t);
                // Height is set after the rows are added, e.g. a base height of 20 with 3
                // size-class rows gives 60.
                m_t.Height = height * dtSizeClass.Rows.Count;
            }
        }

        #endregion
        #region 赋尺码
        /// <summary>
        /// 赋尺码数据
        /// </summary>
        /// <param name="owner"></param>
        /// <param name="vars"></param>
        /// <param name="dataSource"></param>
        /// <param name="isSize">为true时绑定SS列,否则绑定S列</param>
        private static void ParseSizeData(XRControl owner, ArrayList vars, DataSet dataSource, bool isSize)
        {
            ///赋尺码

            if (!dataSource.Tables.Contains(Table_SizeClass)) return;
            // Unlike the header methods, this accepts an empty SizeClass table, because only its
            // column count is used.
            DataTable dtSizeClass = dataSource.Tables[Table_SizeClass];

            if (dtSizeClass.Columns.Count <= 0) return;

            foreach (string temp in vars)
            {

                if (temp.Trim().Equals("")) { continue; }

                XRControl varcell = FindControl(owner, temp);
                if (varcell == null) continue;
                if (!(varcell is XRTableCell)) continue;
                XRTableCell xr = (XRTableCell)varcell;
                XRTable m_t = new XRTable();

                m_t.Name = INNERNAME + innerVar.ToString();
                innerVar++;
                m_t.Borders = xr.Borders;
                m_t.BorderColor = xr.BorderColor;
                m_t.Width = xr.Width;
                m_t.Font = xr.Font;
                m_t.Tag = xr.Tag;
                m_t.BackColor = xr.BackColor;
                // The nested table has a single row and takes the template row's current Height
                // directly, without the Tag lookup used by the header methods.
                m_t.Height = xr.Row.Height;

                XRTableRow m_r = new XRTableRow();

                m_r.Name = INNERNAME + innerVar.ToString();
                innerVar++;
                m_r.Height = xr.Row.Height;
                m_r.Width = xr.Width;


                // Column 0 is skipped, so N columns produce N-1 cells numbered from 1.
                for (int i = 1; i < dtSizeClass.Columns.Count; i++)
                {



                    XRTableCell m_c = new XRTableCell();

                    m_c.Name = INNERNAME + innerVar.ToString();
                    innerVar++;
                    m_c.TextAlignment = xr.TextAlignment;




                    // The template cell's own Text is used as the data member path: text Detail
                    // gives bindings Detail.S1, Detail.S2 and so on, or Detail.SS1 and so on when
                    // isSize is set. The S format shows whole numbers with their sign and prints
                    // zero as empty.
                    if (isSize)
                        m_c.DataBindings.Add(new XRBinding("Text", dataSource, varcell.Text + ".SS" + i));
                    else
                        m_c.DataBindings.Add(new XRBinding("Text", dataSource, varcell.Text + ".S" + i, "{0:#;-#;''}"));
                    // Copying the template cell's summary settings lets each size cell total its
                    // own value the way the template cell was configured.
                    m_c.Summary.Running = xr.Summary.Running;
                    m_c.Summary.IgnoreNullValues = xr.Summary.IgnoreNullValues;
                    m_c.Summary.FormatString = xr.Summary.FormatString;
                    m_c.Summary.Func = xr.Summary.Func;
                    m_r.Controls.Add(m_c);

                }
                m_t.Controls.Add(m_r);
                xr.Controls.Add(m_t);
            }
        }

        #endregion

        #region 赋尺码类别
        /// <summary>
        /// 赋尺码类别
        /// </summary>
        /// <param name="ctrl"></param>
        /// <param name="vars"></param>
        /// <param name="dataSource"></param>
        private static void ParseSizeClass(XRControl ctrl, ArrayList vars, DataSet dataSource)
        {
            ///赋尺码
            if (!dataSource.Tables.Contains(Table_SizeClass)) return;
            // Same guards and base-height handling as ParseSizeHeader, but each generated row
            // holds a single cell showing that row's SizeClass value.
            DataTable dtSizeClass = dataSource.Tables[Table_SizeClass];
            if (dtSizeClass.Rows.Count <= 0) return;
            if (dtSizeClass.Columns.Count <= 0) return;

            Hashtable ht = new Hashtable();
            foreach (string temp in vars)
            {


                if (temp.Trim().Equals("")) { continue; }
                XRControl varcell = FindControl(ctrl, temp);
                if (varcell == null) continue;
                if (!(varcell is XRTableCell)) continue;
                XRTableCell xr = (XRTableCell)varcell;
                if (!ht.ContainsKey(xr.Row.Name))
                {
                    int rowheight = 0;

                    if (!int.TryParse(xr.Row.Tag.ToString(), out rowheight))
                        rowheight = xr.Row.Height;
                    if (rowheight == 0)
                        rowheight = xr.Row.Height;
                    xr.Row.Tag = rowheight;
                    ht.Add(xr.Row.Name, rowheight);
                }

                int height = (int)ht[xr.Row.Name];

                XRTable m_t = new XRTable();

                m_t.Name = INNERNAME + innerVar.ToString();
                innerVar++;
                m_t.Borders = xr.Borders;
                m_t.BorderColor = xr.BorderColor;
                m_t.Width = xr.Width;
                m_t.Font = xr.Font;
                m_t.Tag = xr.Tag;
                m_t.BackColor = xr.BackColor;
                m_t.Height = height;
                foreach (DataRow dr in dtSizeClass.Rows)
                {

                    XRTableRow m_r = new XRTableRow();

                    m_r.Name = INNERNAME + innerVar.ToString();
                    innerVar++;
                    m_r.Height = height;
                    m_r.Width = xr.Width;



                    XRTableCell m_c = new XRTableCell();

                    m_c.Name = INNERNAME + innerVar.ToString();
                    innerVar++;

                    // The column is read by name, so the SizeClass table must contain a column
                    // called SizeClass or the indexer throws.
                    m_c.Text = dr[SizeClass].ToString();
                    m_c.TextAlignment = xr.TextAlignment;


                    m_r.Controls.Add(m_c);



                    // Each row is added inside the loop, so the table ends with one line per
                    // SizeClass row, in table order.
                    m_t.Controls.Add(m_r);


                }

                xr.Controls.Add(m_t);
                // The total height is computed as in ParseSizeHeader, so both grow by the same
                // amount for the same base height, e.g. 20 × 4 rows = 80.
                m_t.Height = height * dtSizeClass.Rows.Count;
            }


        }
        #endregion
        #endregion
    }
}
