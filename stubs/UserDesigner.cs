// Stand-in for DevExpress.XtraReports.UserDesigner: no designer window, it writes what the
// designer would open as plain text.
using System;
using System.Data;
using System.Linq;
using DevExpress.XtraReports.UI;

namespace DevExpress.XtraReports.UserDesigner
{
    public class XRDesignFormEx : System.ComponentModel.Component
    {
        private XtraReport report;

        public string FileName { get; set; }

        public void OpenReport(XtraReport report) { this.report = report; }

        public void ShowDialog()
        {
            Console.WriteLine("Designer: " + FileName);
            var dataSet = report.DataSource as DataSet;
            if (dataSet != null)
                foreach (DataTable table in dataSet.Tables)
                    Console.WriteLine("Field list: " + table.TableName + "(" + string.Join(", ", table.Columns.Cast<DataColumn>().Select(c => c.ColumnName)) + ")");
            Console.Write(report.Listing());
        }
    }
}
