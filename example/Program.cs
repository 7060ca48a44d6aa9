using System.Data;
using PelmeMex;

// Does a calling program's part: builds the order data and hands it to the report printing library.
class Program
{
    static void Main()
    {
        var data = new DataSet("Orders");
        // Each SizeClass row names a class and gives its labels for the size columns S1 to S3; the
        // report header shows these labels per class, without the SizeClass column.
        DataTable sizes = data.Tables.Add("SizeClass");
        foreach (string column in new[] { "SizeClass", "S1", "S2", "S3" })
            sizes.Columns.Add(column);
        sizes.Rows.Add("Men", "40", "41", "42");
        sizes.Rows.Add("Women", "36", "37", "38");
        DataTable lines = data.Tables.Add("OrderLines");
        lines.Columns.Add("Article");
        foreach (string column in new[] { "S1", "S2", "S3", "SS1", "SS2", "SS3" })
            lines.Columns.Add(column, typeof(int));
        lines.Rows.Add("Oxford", 2, 4, 1, 0, 0, 0);
        lines.Rows.Add("Pump", 0, 0, 0, 3, 5, 2);

        ModulePrint.ShowPrintPreview(Module.Orders, "", data, "Orders");
        ModulePrint.DirectPrint(Module.Orders, "", data);
        ModulePrint.ShowDesign(Module.Orders, "", "Orders");
        ModulePrint.CacheReport(Module.Orders.ToString(), "");
    }
}
