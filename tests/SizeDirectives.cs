using System.Data;
using System.Linq;
using DevExpress.XtraPrinting;
using DevExpress.XtraReports.UI;
using Xunit;

namespace PelmeMex.Tests
{
    // The layout's Tag is "SizeHeader head row1 missing$SizeData qty total$SizeClassOne qtyOne$SizeClass cls".
    public class SizeDirectives
    {
        private static XRControl Cell(XtraReport report, string name)
        {
            return Jobs.Descendants(report.Bands).Single(c => c.Name == name);
        }

        /// <summary>
        /// The named cell holds one added table. This returns that table's cells across all rows,
        /// in row order.
        /// </summary>
        private static XRTableCell[] AddedCells(XtraReport report, string name)
        {
            return Cell(report, name).Controls.Single().Controls.SelectMany(row => row.Controls).Cast<XRTableCell>().ToArray();
        }

        private static XtraReport Build(DataSet data, string schema = "")
        {
            return ReportUtil.NewReport("Orders", schema, data, true);
        }

        [Fact]
        public void SizeHeaderStacksOneRowPerSizeClassWithoutTheSizeClassColumn()
        {
            XRControl table = Cell(Build(Jobs.Data()), "head").Controls.Single();

            Assert.Equal(new[] { "35", "36", "37" }, table.Controls[0].Controls.Select(c => c.Text));
            Assert.Equal(new[] { "38", "39", "" }, table.Controls[1].Controls.Select(c => c.Text));
            // Row height from the row's Tag "15", not its Height 20.
            Assert.All(table.Controls, row => Assert.Equal(15, row.Height));
            // Two rows of 15 give a table height of 30.
            Assert.Equal(30, table.Height);
        }

        [Fact]
        public void SizeDataBindsTheSizeColumnsWithFormatAndTheCellsSummary()
        {
            XRTableCell[] cells = AddedCells(Build(Jobs.Data()), "total");

            Assert.Equal(new[] { "Lines.S1", "Lines.S2", "Lines.S3" }, cells.Select(c => c.DataBindings.Single().DataMember));
            Assert.All(cells, c =>
            {
                Assert.Equal("{0:#;-#;''}", c.DataBindings.Single().FormatString);
                Assert.Equal(SummaryFunc.Count, c.Summary.Func);
                Assert.Equal(SummaryRunning.Report, c.Summary.Running);
                Assert.True(c.Summary.IgnoreNullValues);
                Assert.Equal("{0:n0}", c.Summary.FormatString);
            });
        }

        [Fact]
        public void SizeClassOneBindsTheSSColumns()
        {
            XRTableCell[] cells = AddedCells(Build(Jobs.Data()), "qtyOne");

            Assert.Equal(new[] { "Lines.SS1", "Lines.SS2", "Lines.SS3" }, cells.Select(c => c.DataBindings.Single().DataMember));
            // Unlike the SizeData cells, these bind without a format string.
            Assert.All(cells, c => Assert.Null(c.DataBindings.Single().FormatString));
        }

        [Fact]
        public void SizeClassGivesOneCellPerSizeClass()
        {
            Assert.Equal(new[] { "A", "B" }, AddedCells(Build(Jobs.Data()), "cls").Select(c => c.Text));
        }

        [Fact]
        public void WithoutSizeClassRowsOnlyTheBindingsAreBuilt()
        {
            DataSet data = Jobs.Data();
            // Clearing the rows keeps the columns. Head and cls get nothing, while qty still gets
            // 3 bound cells: 4 columns minus the SizeClass column.
            data.Tables["SizeClass"].Rows.Clear();
            XtraReport report = Build(data);
            Assert.Empty(Cell(report, "head").Controls);
            Assert.Empty(Cell(report, "cls").Controls);
            Assert.Equal(3, AddedCells(report, "qty").Length);

            // Without the table, no size columns are known, so not even bindings are added.
            data.Tables.Remove("SizeClass");
            Assert.Empty(Cell(Build(data), "qty").Controls);
        }

        [Fact]
        public void NamesThatAreNoCellOrAreMissingAreSkipped()
        {
            XRControl row = Cell(Build(Jobs.Data()), "row1");

            // row1 is a row, not a cell, and "missing" names no control. Neither gets a table, so
            // row1 keeps only its two designed cells.
            Assert.Equal(new[] { "cls", "head" }, row.Controls.Select(c => c.Name));
        }

        [Fact]
        public void AnEmptyTagParsesNothing()
        {
            // Schema Plain loads the OrdersPlain layout, where qty gets no added table.
            Assert.Empty(Cell(Build(Jobs.Data(), "Plain"), "qty").Controls);
        }
    }
}
