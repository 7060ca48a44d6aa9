/*
 * Static entry points open a report template for preview, design, direct printing or cache
 * warm-up. The overloads that take a Module pass the enum member's name as the module string, so
 * that name must match the template file name prefix. Preview and printing go through
 * ReportUtil.NewReport with parsing on, so size directives in the template are expanded against
 * the supplied DataSet. Design and caching use NewDesignReport, which builds a row-less DataSet
 * from the schema file.
 */
using System.Data;
using System.Windows.Forms;
using DevExpress.XtraPrinting;
using DevExpress.XtraPrintingLinks;
using DevExpress.XtraReports.UI;
using DevExpress.XtraReports.UserDesigner;
namespace PelmeMex
{
    public class ModulePrint
    {
        public static void ShowPrintPreview(Module module, string schema, DataSet dataSource,string title)
        {
            ShowPrintPreview(module.ToString(), schema, dataSource, title);
        }

        public static void ShowDesign(Module module,string schema, string title)
        {
            ShowDesign(module.ToString(), schema, title);
        }


        public static void ShowPrintPreview(string module, string schema, DataSet dataSource,string title)
        {

            XtraReport rpt = ReportUtil.NewReport(module, schema, dataSource,true);
            rpt.PrintingSystem.ShowMarginsWarning = false;
            rpt.ShowPreviewDialog();
        }

        public static void ShowDesign(string module, string schema,string title)
        {
            XtraReport rpt = ReportUtil.NewDesignReport(module, schema);
            XRDesignFormEx designForm = new XRDesignFormEx();
            // Pointing the designer at the template path ties the file it works on to the same
            // .repx that NewReport loads.
            designForm.FileName = ReportUtil.GetReportFile(module, schema);
            designForm.OpenReport(rpt);
            designForm.ShowDialog();
            designForm.Dispose();
        }

        public static void DirectPrint(Module module, string schema, DataSet dataSource)
        {
            DirectPrint(module.ToString(), schema, dataSource);
        }

        public static void DirectPrint(string module, string schema, DataSet dataSource)
        {
            XtraReport rpt = ReportUtil.NewReport(module, schema, dataSource, true);
            rpt.PrintingSystem.ShowMarginsWarning = false;
            rpt.Print();
        }

        public static void CacheReport(string module, string schema)
        {
            // Any exception, for example from a missing .repx or .dataset file, is swallowed and
            // the method simply returns.
            try
            {
                XtraReport rpt = ReportUtil.NewDesignReport(module, schema);
                rpt.ShowPreview();
                rpt.ClosePreview();
            }
            catch
            {
                return;
            }
        }


    }
    /// <summary>
    /// Member names are used verbatim, through ToString, as module prefixes in template and schema
    /// file names.
    /// </summary>
    public enum Module
    {
        ShopTin1,
        ShopTin2,
        ShopTout,
        Dealereturn,
        Orders,
        PdStock2,
        ShopSales,
        ShopBalance,
        Pureceipt1,
        Pureceipt2,
        Pureceipt3,
        Delivery1,
        Delivery2,
        Delivery3,
        PdStock1,
        Balance1,
        Pureturn,
        Payment,
        Charges,
        CustomerAccount,

    }
}
