/*
 * Round-trips an order through jExporter and the two readers, jImporter and Importer. ExportOrder
 * fills a jExporter through its New and Set pairs (history, models, addresses, rows with erp and
 * bom data, warnings, customer fields and a wall environment), exports it to a uniquely named temp
 * JSON file and returns the path; the facts then read that file back and check each part. Set
 * calls take a requested index and return the index actually used. The last fact starts a local
 * database server process on a free loopback port to feed JSAddRecord.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using DalleLor.DataStructures;
using Newtonsoft.Json.Linq;
using TaldaLin;
using Xunit;

public class OrderTests
{
    static string Temp(string name) { return Path.Combine(Path.GetTempPath(), name); }

    static string ExportOrder()
    {
        var ex = new jExporter();
        ex.jxOrder.id = "7";
        ex.jxOrder.des = "Kitchen";
        ex.jxOrder.delivery = new jPrjDelivery { cod = "D1" };
        ex.jxOrder.customerFields = new Dictionary<string, string> { { "color", "red" } };
        // The warnings have levels 0 and 1, which Importer later labels "Critical!" and "Warning".
        ex.jxOrder.warnings = new List<B2BWarning> { new B2BWarning(WarningTypes.other, 0, "Hard", null), new B2BWarning(WarningTypes.price, 1, "Soft", null) };

        var h0 = ex.NewHistory();
        h0.catalog = "CAT";
        Assert.Equal(0, ex.SetHistory(0, h0));
        var m = ex.NewModel();
        m.cod = "M1";
        Assert.Equal(0, ex.SetModels(0, m));
        // Index 5 is past the end, so the model is appended at 1.
        Assert.Equal(1, ex.SetModels(5, ex.NewModel()));
        var cm = ex.NewCurrModel();
        cm.cod = "CUR";
        ex.SetCurrentModel(cm);
        Assert.Equal(1, ex.SetHistory(7, ex.NewHistory()));
        // Setting index 0 again replaces in place, so the history count stays at two.
        Assert.Equal(0, ex.SetHistory(0, h0));
        Assert.Same(h0, ex.GetHistory(0));
        Assert.Same(m, ex.GetModels(0));

        var oa = ex.NewOrderaddress();
        oa.city = "Rome";
        // On an empty list, index 3 still lands at 0.
        Assert.Equal(0, ex.SetOrderaddress(3, oa));
        Assert.Same(oa, ex.GetCurrOrderaddress(0));
        var sa = ex.NewShippingaddress();
        sa.city = "Milan";
        Assert.Equal(0, ex.SetShippingaddress(0, sa));
        Assert.Same(sa, ex.GetCurrShippingaddress(0));

        var r0 = ex.NewRow();
        r0.side = "L";
        r0.father = ex.NewRowSlot();
        r0.father.slot = "S1";
        r0.classicPlacer = new List<jxPlacer> { new jxPlacer { cod = "P1" } };
        Assert.Equal(0, ex.SetRow(0, r0));
        var erp = ex.NewErp();
        erp.qt = 3;
        Assert.Equal(0, ex.SetErp(0, 0, erp));
        var bom = ex.NewBom();
        // An empty note is refused with -1; other notes are appended and their index returned.
        Assert.Equal(-1, ex.SetBomNote(bom, ""));
        Assert.Equal(0, ex.SetBomNote(bom, "n1"));
        Assert.Equal(1, ex.SetBomNote(bom, "n2"));
        // Index 4 on the empty bom list lands at 0.
        Assert.Equal(0, ex.SetBom(0, 0, 4, bom));
        Assert.Same(bom, ex.GetBom(0, 0, 0));
        Assert.Same(erp, ex.GetErp(0, 0));
        var r1 = ex.NewRow();
        // side may hold an array; the importer reads its first element, R.
        r1.side = new[] { "R", "X" };
        var erp1 = ex.NewErp();
        // SetErpRow and SetBomErp attach to objects before the row itself is stored.
        Assert.Equal(0, ex.SetErpRow(r1, 0, erp1));
        Assert.Equal(0, ex.SetBomErp(erp1, 0, ex.NewBom()));
        Assert.Equal(1, ex.SetRow(9, r1));
        Assert.Same(r1, ex.GetRow(1));

        var env = ex.CreateEnvWall();
        // The GUID 10, the rule reference to r0, angle 90 and length 3000 are the values the
        // importer checks later.
        var wall = ex.CreateWall(10, "wall", ex.CreateRuleRef(r0), 0, 0, 0, 90, 3000, 2700, 100);
        ex.AddChildWallItem(wall, ex.CreateChildWallItem(11, "window", null, 500, 0, 900, 0, 800, 1200, 100));
        ex.AddWallLinkItem(wall, 1, 12);
        var floor = ex.CreateFloor(13, "floor", null, 0, 0, 0, 0);
        ex.AddFloorCorners(floor, 0, 0);
        ex.AddFloorCorners(floor, 3000, 0);
        ex.AddWall(env, wall);
        ex.AddFloor(env, floor);
        ex.SetEnvWall(env);

        // A Guid in the name keeps each call's file separate.
        string file = Temp("order-" + Guid.NewGuid() + ".json");
        ex.export(file);
        return file;
    }

    [Fact]
    public void ExportedOrderReadsBackThroughJImporter()
    {
        var im = new jImporter();
        im.CaricaJson(ExportOrder());
        // Two history entries and two models: index 0 was replaced, and the other requests
        // appended.
        Assert.Equal(2, im.GetHistoryCount());
        Assert.Equal("CAT", im.GetHistory(0).catalog);
        Assert.Equal(2, im.GetModelsCount());
        Assert.Equal("M1", im.GetModels(0).cod);
        Assert.Equal("CUR", im.CurrModel().cod);
        Assert.Equal(1, im.GetorderaddressCount());
        Assert.Equal("Rome", im.Orderaddress(0).city);
        Assert.Equal("Rome", im.GetCurrOrderaddress(0).city);
        Assert.Equal(1, im.GetShippingaddressCount());
        Assert.Equal("Milan", im.Shippingaddress(0).city);
        Assert.Equal("Milan", im.GetCurrShippingaddress(0).city);
        Assert.Equal(2, im.GetRowsCount());
        var row = im.GetRow(0);
        Assert.Equal(3, im.GetQty(row));
        Assert.Equal(new[] { "n1", "n2" }, row.erp[0].bom[0].notes);
        Assert.Equal("L", im.GetRowSide(row));
        Assert.Equal("R", im.GetRowSide(im.GetRow(1)));
        Assert.Equal("S1", im.GetRowFather(row).slot);
        Assert.Equal(1, im.GetRowPlacerCount(row));
        Assert.Equal("P1", im.GetRowInfoPlacer(0, 0).cod);
        Assert.Equal(2, im.GetWarningsCount());
        Assert.Equal("Soft", im.GetWarnings(1).description);
        Assert.Equal("red", im.getCustomerFields("color"));
        // With no field name the result is empty.
        Assert.Equal("", im.getCustomerFields());

        var env = im.GetEnvWall();
        // The wall and floor come back in the order they were added, and GetWallsVector returns
        // only the wall.
        Assert.Equal(2, im.GetEnvWallChildCount(env));
        var wall = Assert.IsType<jTreeWall>(im.GetEnvWallChild(env, 0));
        var floor = Assert.IsType<jTreeFloor>(im.GetEnvWallChild(env, 1));
        Assert.Same(wall, Assert.Single(im.GetWallsVector()));
        Assert.Equal(10, wall.GUID);
        Assert.Equal(90, wall.angle);
        Assert.Equal(3000, wall.length);
        Assert.Equal(jTreeWallPositioningEnum.WALL_CENTER_LINE, wall.positioning);
        Assert.Equal(1, im.GetWallChildCount(wall));
        Assert.Equal("window", Assert.IsType<jTreeWallItem>(im.GetWallChild(wall, 0)).desc);
        Assert.Equal(1, im.GetLinkItemConut(wall));
        Assert.Equal(12, im.GetLinkItem(wall, 0).GUID);
        Assert.Equal(jTreeLinkTypeEnum.end, im.GetLinkItem(wall, 0).type);
        Assert.Null(im.GetOtherLinkItem(im.GetLinkItem(wall, 0)));
        Assert.Equal("L", im.GetRuleReference(im.GetRule(wall)).side);
        Assert.Equal(2, im.GetCornerCount(floor));
        // x and y are seeded with other values so the asserts show GetCorner wrote both.
        float x = 0, y = 1;
        im.GetCorner(floor, 1, ref x, ref y);
        Assert.Equal(3000, x);
        Assert.Equal(0, y);
        Assert.Equal(13, im.GetObjectGuid(floor));
        // An object without a GUID gives -1; an empty environment and a new floor count 0.
        Assert.Equal(-1, im.GetObjectGuid("no guid"));
        Assert.Equal(0, im.GetEnvWallChildCount(new myJxEnvWall()));
        Assert.Equal(0, im.GetCornerCount(new jTreeFloor()));
    }

    [Fact]
    public void OrderWithoutWarningsGivesThePlaceholder()
    {
        string file = Temp("plain-order.json");
        new jExporter().export(file);
        var im = new jImporter();
        im.CaricaJson(file);
        // With no warnings exported, GetWarnings(0) still returns a warning of type other, level 0
        // and empty text instead of throwing, and GetHistory(0) on an empty list does not throw.
        var w = im.GetWarnings(0);
        Assert.Equal(WarningTypes.other, w.type);
        Assert.Equal(0, w.level);
        Assert.Equal("", w.description);
        Assert.Empty(im.GetWallsVector());
        Assert.Equal(0, im.GetHistoryCount());
        im.GetHistory(0);
        Assert.Equal(0, im.GetModelsCount());
        Assert.Equal(0, im.GetWarningsCount());
        Assert.Equal("", im.getCustomerFields("color"));
    }

    [Fact]
    public void ImporterShowsHeadAndRowsOfTheExportedFile()
    {
        var imp = new Importer();
        // With 0 the argument is a file path; Head holds one block of "key:value" lines, nested
        // delivery fields appear as deliverycod, and warnings are tab-separated with their level
        // label.
        Assert.True(imp.deserializeJson(ExportOrder(), 0));
        string head = imp.Head.Single();
        Assert.Contains("id:7" + Environment.NewLine, head);
        Assert.Contains("catalog:CAT" + Environment.NewLine, head);
        Assert.Contains("cod:M1" + Environment.NewLine, head);
        Assert.Contains("deliverycod:D1" + Environment.NewLine, head);
        Assert.Contains("Warnings:Hard (Critical!)\tSoft (Warning)\t", head);
        Assert.Equal(2, imp.nRow);
        Assert.Contains("side:L" + Environment.NewLine, imp.Row[0]);
        // The row text leaves out the erp data, and Key numbers the rows from 1.
        Assert.DoesNotContain("erp", imp.Row[0]);
        Assert.Equal(new[] { "1", "2" }, imp.Key);
    }

    [Fact]
    public void ImporterReadsTextAndRefusesOtherShapes()
    {
        var imp = new Importer();
        // With 1 the argument is JSON text; only ID reaches Head and only a reaches Row, while
        // other, erp2 and jobx are left out.
        Assert.True(imp.deserializeJson("{\"ID\":1,\"other\":2,\"rows\":[{\"a\":1,\"erp2\":2,\"jobx\":3}]}", 1));
        Assert.Equal("ID:1" + Environment.NewLine, imp.Head[0]);
        Assert.Equal("a:1" + Environment.NewLine, imp.Row[0]);
        var dated = new Importer();
        Assert.True(dated.deserializeJson("{\"data\":\"2024-03-05T10:00:00\",\"rows\":[{\"when\":\"2024-01-02T03:04:05Z\"}]}", 1));
        Assert.Equal("data:2024-03-05T10:00:00" + Environment.NewLine, dated.Head[0]);
        // Date strings are shown exactly as written.
        Assert.Equal("when:2024-01-02T03:04:05Z" + Environment.NewLine, dated.Row[0]);
        // Reusing the same Importer replaces the earlier head and rows.
        Assert.True(imp.deserializeJson("{\"id\":2}", 1));
        Assert.Equal("id:2" + Environment.NewLine, imp.Head.Single());
        Assert.Equal(0, imp.nRow);
        // A JSON array, empty text, an object with only delivery, and a missing file are all
        // refused.
        Assert.False(new Importer().deserializeJson("[1,2]", 1));
        Assert.False(new Importer().deserializeJson("", 1));
        Assert.False(new Importer().deserializeJson("{\"delivery\":{\"des\":\"x\"}}", 1));
        Assert.False(new Importer().deserializeJson(Temp("missing-order.json"), 0));
    }

    static int FreePort()
    {
        // Port 0 lets the OS choose a free port, released again so the server can take it.
        var l = new TcpListener(IPAddress.Loopback, 0);
        l.Start();
        int port = ((IPEndPoint)l.LocalEndpoint).Port;
        l.Stop();
        return port;
    }

    [Fact]
    public void JSAddRecordExportsQueryRecordsUnderTables()
    {
        int port = FreePort();
        string dll = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../stubs/sqlserver/bin/Debug/net10.0/sqlserver.dll"));
        // The server listens on the chosen port and prints "listening" when ready.
        var server = Process.Start(new ProcessStartInfo("dotnet", "\"" + dll + "\" " + port) { UseShellExecute = false, RedirectStandardOutput = true });
        try {
            Assert.StartsWith("listening", server.StandardOutput.ReadLine());
            string data = "Data Source=127.0.0.1," + port + ";User ID=u;Password=p";
            // Pooling is off so this setup connection truly closes before the exporter opens its
            // own.
            using (var c = new SqlConnection(data + ";Pooling=false")) {
                c.Open();
                new SqlCommand("CREATE TABLE t(f FLOAT, d DATETIME, i INT, b BIT, s NVARCHAR(20));" +
                    "INSERT INTO t VALUES (1.5, '2024-02-03 04:05:06', 7, 1, 'one'), (2, NULL, 8, 0, NULL);", c).ExecuteNonQuery();
            }
            var ex = new jExporter();
            // A connection string without Data Source or without User ID, and a query on a table
            // that does not exist, all give false.
            Assert.False(ex.JSAddRecord("User ID=u;Password=p", "T", "SELECT * FROM t"));
            Assert.False(ex.JSAddRecord("Data Source=127.0.0.1," + port + ";Password=p", "T", "SELECT * FROM t"));
            Assert.False(ex.JSAddRecord(data + ";Initial Catalog=shop", "T", "SELECT * FROM missing"));
            // Key names are matched ignoring case and surrounding spaces.
            Assert.True(ex.JSAddRecord(" data source =127.0.0.1," + port + ";USER ID=u;Password=p;Initial Catalog=shop", "T", "SELECT * FROM t"));
            string file = Temp("tables-order.json");
            ex.export(file);
            // The export holds a Tables object with one array of row objects per name given to
            // JSAddRecord.
            var rows = (JArray)JObject.Parse(File.ReadAllText(file))["Tables"]["T"];
            Assert.Equal(2, rows.Count);
            // FLOAT stays a float and DATETIME reads back as a date; BIT becomes 1 or 0, and a
            // NULL string becomes an empty string.
            Assert.Equal(JTokenType.Float, rows[0]["f"].Type);
            Assert.Equal(new DateTime(2024, 2, 3, 4, 5, 6), (DateTime)rows[0]["d"]);
            Assert.Equal(7, (int)rows[0]["i"]);
            Assert.Equal(1, (int)rows[0]["b"]);
            Assert.Equal("one", (string)rows[0]["s"]);
            Assert.Equal("", (string)rows[1]["s"]);
            Assert.Equal(0, (int)rows[1]["b"]);
        }
        finally {
            server.Kill();
        }
        // Once the server is gone JSAddRecord returns false rather than throwing.
        Assert.False(new jExporter().JSAddRecord("Data Source=127.0.0.1," + port + ";User ID=u;Password=p", "T", "SELECT 1"));
    }
}
