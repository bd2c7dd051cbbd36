/*
 * Writes the order to the file named by the first argument, or to order.json in the temp folder,
 * then prints what the two readers make of that same file.
 */
using System;
using System.IO;
using TaldaLin;

// Builds a small order with jExporter, exports it, and reads it back with jImporter and Importer.
static class Program
{
	static void Main(string[] args)
	{
		string file = args.Length > 0 ? args[0] : Path.Combine(Path.GetTempPath(), "order.json");

		var ex = new jExporter();
		ex.jxOrder.id = "42";
		ex.jxOrder.des = "Kitchen";
		ex.SetHistory(0, ex.NewHistory());
		var model = ex.NewModel();
		model.cmodel = "CAT1";
		model.cod = "MOD1";
		ex.SetModels(0, model);
		var row = ex.NewRow();
		row.cod = "BASE60";
		row.side = "L";
		// SetErp takes the value that SetRow returned as its first argument.
		int r = ex.SetRow(0, row);
		var erp = ex.NewErp();
		erp.qt = 2;
		ex.SetErp(r, 0, erp);
		ex.export(file);
		Console.WriteLine("exported " + file);

		var im = new jImporter();
		im.CaricaJson(file);
		Console.WriteLine("rows: {0}, first row {1} side {2} qty {3}", im.GetRowsCount(), im.GetRow(0).cod, im.GetRowSide(im.GetRow(0)), im.GetQty(im.GetRow(0)));

		var imp = new Importer();
		imp.deserializeJson(file, 0);
		// Console.Write adds no separators, so the head and each row are printed end to end.
		Console.Write(imp.Head[0]);
		foreach (string s in imp.Row) Console.Write(s);
	}
}
