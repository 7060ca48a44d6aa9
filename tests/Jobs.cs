using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using DevExpress.XtraReports.UI;
using Xunit;

// The library keeps static state (the name counter, DictReport, PrintTemplate).
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace PelmeMex.Tests
{
    public class Jobs
    {
        /// <summary>
        /// Class B has an empty S3 label, and the Boot line leaves S3, SS2 and SS3 empty, so the
        /// tests meet blanks. Every column is a string here, while the example uses int counts.
        /// </summary>
        internal static DataSet Data()
        {
            var data = new DataSet("Orders");
            DataTable sizes = data.Tables.Add("SizeClass");
            foreach (string column in new[] { "SizeClass", "S1", "S2", "S3" })
                sizes.Columns.Add(column);
            sizes.Rows.Add("A", "35", "36", "37");
            sizes.Rows.Add("B", "38", "39", "");
            DataTable lines = data.Tables.Add("Lines");
            foreach (string column in new[] { "Article", "S1", "S2", "S3", "SS1", "SS2", "SS3" })
                lines.Columns.Add(column);
            lines.Rows.Add("Boot", "1", "2", "", "3", "", "");
            return data;
        }

        /// <summary>
        /// Console output is process-wide, so this relies on the disabled test parallelization. The
        /// finally restores the writer even when the action throws.
        /// </summary>
        internal static string Output(Action action)
        {
            TextWriter console = Console.Out;
            var output = new StringWriter();
            Console.SetOut(output);
            try { action(); }
            finally { Console.SetOut(console); }
            return output.ToString();
        }

        /// <summary>
        /// Depth first, each control before its children. FindControl looks at direct children
        /// only, so the tests search the whole tree here.
        /// </summary>
        internal static IEnumerable<XRControl> Descendants(IEnumerable<XRControl> controls)
        {
            return controls.SelectMany(c => new[] { c }.Concat(Descendants(c.Controls)));
        }

        [Fact]
        public void PrintPreviewShowsTheExpandedSizeCells()
        {
            string shown = Output(() => ModulePrint.ShowPrintPreview(Module.Orders, "", Data(), "Orders"));

            Assert.StartsWith("Preview", shown);
            foreach (string label in new[] { "35", "36", "37", "38", "39" })
                Assert.Contains("\"" + label + "\"", shown);
            // In this three-section format, positive and negative counts print as whole numbers
            // and zero prints as an empty string.
            for (int i = 1; i <= 3; i++)
                Assert.Contains("Text<-Lines.S" + i + " {0:#;-#;''}", shown);
        }

        [Fact]
        public void DirectPrintSendsTheExpandedReportToThePrinter()
        {
            string printed = Output(() => ModulePrint.DirectPrint(Module.Orders, "", Data()));

            Assert.StartsWith("Printed to the printer", printed);
            Assert.DoesNotContain("Preview", printed);
            Assert.Contains("Text<-Lines.S3 {0:#;-#;''}", printed);
        }

        [Fact]
        public void DesignOpensTheLayoutFileWithTheSchemaFieldListAndNoDirective()
        {
            string shown = Output(() => ModulePrint.ShowDesign(Module.Orders, "", "Orders"));

            Assert.StartsWith("Designer: " + ReportUtil.GetReportFile("Orders", "") + "\n", shown);
            Assert.Contains("Field list: Lines(Article, S1)", shown);
            // Added tables are named with this prefix, so the designer must get the layout as
            // saved, not the expanded one.
            Assert.DoesNotContain("__INNERNAME__", shown);
        }

        [Fact]
        public void PreLoadPreviewsAndClosesAndIgnoresMissingFiles()
        {
            string shown = Output(() => ModulePrint.CacheReport("Orders", ""));
            Assert.StartsWith("Preview", shown);
            Assert.EndsWith("Preview closed\n", shown);

            // OrdersPlain has a layout but no .dataset; the Nowhere folder has no layout.
            Assert.Equal("", Output(() => ModulePrint.CacheReport("Orders", "Plain")));
            // This folder has no layout file, so CacheReport must write nothing rather than throw.
            ReportUtil.PrintTemplate = "Nowhere";
            try { Assert.Equal("", Output(() => ModulePrint.CacheReport("Orders", ""))); }
            finally { ReportUtil.PrintTemplate = ""; }
        }

        [Fact]
        public void PrintTemplateSwitchesTheLayoutFolderOnly()
        {
            // PrintTemplate is static, so the finally resets it before another test reads the
            // layout folder.
            ReportUtil.PrintTemplate = "Other";
            try
            {
                Assert.EndsWith("\\PrintSchema\\Other\\Orders.repx", ReportUtil.GetReportFile("Orders", ""));
                // The schema file stays under DataSourceSchema whatever the template.
                Assert.EndsWith("\\PrintSchema\\DataSourceSchema\\Orders.dataset", ReportUtil.GetReportDsSchemaFile("Orders", ""));
                Assert.Equal("OtherTemplate", ReportUtil.NewDesignReport("Orders", "").Bands.Single().Name);
            }
            finally
            {
                ReportUtil.PrintTemplate = "";
            }
        }

        [Fact]
        public void AReusedReportIsReloadedBeforeItIsParsedAgain()
        {
            var report = new XtraReport();
            // Seeding DictReport makes NewReport return this instance. Removing it in the finally
            // lets other tests build fresh reports.
            ReportUtil.DictReport["Orders"] = report;
            try
            {
                // The second build goes to the same report and must not stack a second set of
                // added tables.
                for (int build = 0; build < 2; build++)
                {
                    Assert.Same(report, ReportUtil.NewReport("Orders", "", Data(), true));
                    // head, cls, qty, total and qtyOne each get one added table, however often built.
                    Assert.Equal(5, Descendants(report.Bands).Count(c => c is XRTable && c.Name.StartsWith("__INNERNAME__")));
                }
            }
            finally
            {
                ReportUtil.DictReport.Remove("Orders");
            }
        }
    }
}
