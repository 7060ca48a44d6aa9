using System;
using System.Data;
using System.IO;
using PelmeMex;
using Xunit;

// The library keeps static state (the name counter, DictReport, PrintTemplate).
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace PelmeMex.Tests
{
    public class Jobs
    {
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

        internal static string Output(Action action)
        {
            TextWriter console = Console.Out;
            var output = new StringWriter();
            Console.SetOut(output);
            try { action(); }
            finally { Console.SetOut(console); }
            return output.ToString();
        }

        [Fact]
        public void PrintPreviewShowsTheExpandedSizeCells()
        {
            string shown = Output(() => ModulePrint.ShowPrintPreview(Module.Orders, "", Data(), "Orders"));

            Assert.StartsWith("Preview", shown);
            foreach (string label in new[] { "35", "36", "37", "38", "39" })
                Assert.Contains("\"" + label + "\"", shown);
            for (int i = 1; i <= 3; i++)
                Assert.Contains("Text<-Lines.S" + i + " {0:#;-#;''}", shown);
        }
    }
}
