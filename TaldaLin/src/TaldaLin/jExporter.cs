/*
 * Builds an order tree in memory for callers outside .NET (the class is exposed to COM) and writes
 * it out as indented JSON. Callers create child objects with the New and Create methods, fill them
 * in, and attach them with Set methods. A Set method replaces the element at an index, or appends
 * when the index is past the end, and returns the index it used. Get methods and some New methods
 * also replace "current" fields such as jxHistory, and SetModels, GetModels and SetCurrentModel
 * act on that field, so the right history must be made current before its models are touched.
 * JSAddRecord runs SQL queries and keeps their rows by table name in MyTable; export serializes
 * jxOrder and, when any table was loaded, adds the tables under a Tables member before writing the
 * file.
 */
using System;
using System.Dynamic;
using System.Collections.Generic;
using System.Text;
using System.Xml;
using DalleLor;
using System.IO.Compression;
using System.Windows.Forms;
using DauMSSQL;
using System.Linq;
using System.Runtime.InteropServices;
using Newtonsoft.Json;

namespace TaldaLin {
    /// <summary>
    /// only public elements MUST be visible for External Progs
    /// </summary>
    [ComVisible(true)]
    [Guid("6081B465-695D-41A4-B7C7-DDE53D8901F2")]
    [ClassInterface(ClassInterfaceType.AutoDual)]
    public class jExporter {
        /// <summary>
        /// Maps each table name passed to a successful JSAddRecord call to its list of records,
        /// where each record is an ExpandoObject from column name to value. export adds it to the
        /// output only when it holds at least one entry.
        /// </summary>
        private dynamic MyTable = new ExpandoObject();

        //jxExportedObjects
        public DalleLor.DataStructures.jPrjCompleteWarnings jxOrder = new DalleLor.DataStructures.jPrjCompleteWarnings();
        /// <summary>
        /// Current history. NewHistory and GetHistory replace it, and the model methods read and
        /// write its members, so it decides which history they change.
        /// </summary>
        public DalleLor.DataStructures.jPrjHistory jxHistory = new DalleLor.DataStructures.jPrjHistory();
        public DalleLor.DataStructures.jPrjHistory.jModels jxModels = new DalleLor.DataStructures.jPrjHistory.jModels();
        /// <summary>
        /// Only NewCurrModel writes this field; SetCurrentModel takes its model as an argument and
        /// does not read this field.
        /// </summary>
        public DalleLor.DataStructures.jPrjHistory.jModels jxCurrModel = new DalleLor.DataStructures.jPrjHistory.jModels();
        /// <summary>
        /// Only GetRow assigns this field; NewRow does not store its result here.
        /// </summary>
        public DalleLor.DataStructures.jPrjRow jxRow = new DalleLor.DataStructures.jPrjRow();
        public DalleLor.DataStructures.jPrjAddress jxOrderaddress = new DalleLor.DataStructures.jPrjAddress();
        public DalleLor.DataStructures.jPrjAddress jxShippingaddress = new DalleLor.DataStructures.jPrjAddress();
        public DalleLor.DataStructures.jPrjErp jxErp = new DalleLor.DataStructures.jPrjErp();
        public DalleLor.DataStructures.jPrjBom jxBom = new DalleLor.DataStructures.jPrjBom();

        //methods to create jtree structure
        #region history
        public DalleLor.DataStructures.jPrjHistory NewHistory() {
            // The new history becomes jxHistory but is not part of jxOrder.history until it is
            // passed to SetHistory.
            jxHistory = new DalleLor.DataStructures.jPrjHistory();
            return jxHistory;
        }
        public int SetHistory(int ind, DalleLor.DataStructures.jPrjHistory History) {
            int newIndex = 0;
            if (jxOrder.history == null) {
                jxOrder.history = new List<DalleLor.DataStructures.jPrjHistory>();
            }

            // An index past the end appends instead of padding: with 2 histories, ind 5 adds at
            // position 2 and returns 2, and ind 0 on an empty list gives -1 < 0 and appends at 0.
            // Callers should keep the returned index rather than ind.
            if (jxOrder.history.Count - 1 < ind) {
                jxOrder.history.Add(History);
                newIndex = jxOrder.history.Count - 1;
            }
            else {
                jxOrder.history[ind] = History;
                newIndex = ind;
            }
            return (newIndex);
        }
        public DalleLor.DataStructures.jPrjHistory GetHistory(int ind) {
            if (jxOrder.history != null) {
                // The history read here also becomes jxHistory. Once the list exists, ind must be
                // in range or the List indexer throws; without a list, the new empty history
                // returned is not added to jxOrder.
                jxHistory = jxOrder.history[ind];
            }
            else {
                jxHistory = new DalleLor.DataStructures.jPrjHistory();
            }
            return (jxHistory);
        }

        public DalleLor.DataStructures.jPrjHistory.jModels NewModel() {
            jxModels = new DalleLor.DataStructures.jPrjHistory.jModels();
            return jxModels;
        }
        /// <summary>
        /// Works on jxHistory, not on jxOrder.history, so the model goes into whichever history
        /// NewHistory or GetHistory last made current; it follows the same append-or-replace rule
        /// as SetHistory.
        /// </summary>
        public int SetModels(int ind, DalleLor.DataStructures.jPrjHistory.jModels Model) {
            int newIndex = 0;
            if (jxHistory.models == null) {
                jxHistory.models = new List<DalleLor.DataStructures.jPrjHistory.jModels>();
            }

            if (jxHistory.models.Count - 1 < ind) {
                jxHistory.models.Add(Model);
                newIndex = jxHistory.models.Count - 1;
            }
            else {
                jxHistory.models[ind] = Model;
                newIndex = ind;
            }
            return (newIndex);
        }
        public DalleLor.DataStructures.jPrjHistory.jModels GetModels(int ind) {
            if (jxHistory.models != null) {
                // The model read here also becomes jxModels. When jxHistory has no list, a
                // detached empty model is returned instead.
                jxModels = jxHistory.models[ind];
            }
            else {
                jxModels = new DalleLor.DataStructures.jPrjHistory.jModels();
            }
            return (jxModels);
        }

        public DalleLor.DataStructures.jPrjHistory.jModels NewCurrModel() {
            jxCurrModel = new DalleLor.DataStructures.jPrjHistory.jModels();
            return jxCurrModel;
        }
        public void SetCurrentModel(DalleLor.DataStructures.jPrjHistory.jModels Model) {
            // Sets the current model on whichever history jxHistory points to at the time of the
            // call.
            jxHistory.currentModel = Model;
        }
        #endregion
        #region addresses and rows
        public DalleLor.DataStructures.jPrjAddress NewOrderaddress() {
            jxOrderaddress = new DalleLor.DataStructures.jPrjAddress();
            return jxOrderaddress;
        }
        public int SetOrderaddress(int ind, DalleLor.DataStructures.jPrjAddress Address) {
            int newIndex = 0;
            if (jxOrder.orderaddress == null) {
                jxOrder.orderaddress = new List<DalleLor.DataStructures.jPrjAddress>();
            }

            // Same append-or-replace rule as SetHistory, applied to the order's address list,
            // which is created on first use.
            if (jxOrder.orderaddress.Count - 1 < ind) {
                jxOrder.orderaddress.Add(Address);
                newIndex = jxOrder.orderaddress.Count - 1;
            }
            else {
                jxOrder.orderaddress[ind] = Address;
                newIndex = ind;
            }
            return (newIndex);
        }
        public DalleLor.DataStructures.jPrjAddress GetCurrOrderaddress(int ind) {
            if (jxOrder.orderaddress != null) {
                // The address read here becomes jxOrderaddress; ind must be in range once the list
                // exists.
                jxOrderaddress = jxOrder.orderaddress[ind];
            }
            else {
                jxOrderaddress = new DalleLor.DataStructures.jPrjAddress();
            }
            return (jxOrderaddress);
        }

        public DalleLor.DataStructures.jPrjAddress NewShippingaddress() {
            jxShippingaddress = new DalleLor.DataStructures.jPrjAddress();
            return jxShippingaddress;
        }
        public int SetShippingaddress(int ind, DalleLor.DataStructures.jPrjAddress Address) {
            int newIndex = 0;
            if (jxOrder.shippingaddress == null) {
                jxOrder.shippingaddress = new List<DalleLor.DataStructures.jPrjAddress>();
            }

            // Same append-or-replace rule, applied to the shipping address list.
            if (jxOrder.shippingaddress.Count - 1 < ind) {
                jxOrder.shippingaddress.Add(Address);
                newIndex = jxOrder.shippingaddress.Count - 1;
            }
            else {
                jxOrder.shippingaddress[ind] = Address;
                newIndex = ind;
            }
            return (newIndex);
        }
        public DalleLor.DataStructures.jPrjAddress GetCurrShippingaddress(int ind) {
            if (jxOrder.shippingaddress != null) {
                // The address read here becomes jxShippingaddress; ind must be in range once the
                // list exists.
                jxShippingaddress = jxOrder.shippingaddress[ind];
            }
            else {
                jxShippingaddress = new DalleLor.DataStructures.jPrjAddress();
            }
            return (jxShippingaddress);
        }


        public DalleLor.DataStructures.jPrjRow NewRow() {
            // The row is not kept in a field; it reaches the order only through SetRow.
            return new DalleLor.DataStructures.jPrjRow();
        }
        public int SetRow(int ind, DalleLor.DataStructures.jPrjRow Row) {
            int newIndex = 0;
            if (jxOrder.rows == null) {
                jxOrder.rows = new List<DalleLor.DataStructures.jPrjRow>();
            }

            // Same append-or-replace rule. The returned index is the one that SetErp, GetErp,
            // SetBom and GetBom later take as i.
            if (jxOrder.rows.Count - 1 < ind) {
                jxOrder.rows.Add(Row);
                newIndex = jxOrder.rows.Count - 1;
            }
            else {
                jxOrder.rows[ind] = Row;
                newIndex = ind;
            }
            return (newIndex);
        }
        public DalleLor.DataStructures.jPrjRow GetRow(int ind) {
            // Requires jxOrder.rows to have been created by SetRow and ind to be in range; the row
            // also becomes jxRow.
            jxRow = jxOrder.rows[ind];
            return (jxRow);
        }
        #endregion
        #region erp and boms
        public DalleLor.DataStructures.RowSlot NewRowSlot() {
            return new DalleLor.DataStructures.RowSlot();
        }


        public DalleLor.DataStructures.jPrjErp NewErp() {
            return new DalleLor.DataStructures.jPrjErp();
        }
        /// <summary>
        /// riga i colonna j, configurazione
        /// </summary>
        /// <param name="row"></param>
        /// <param name="j"></param>
        /// <param name="erp"></param>
        /// <returns></returns>
        public int SetErpRow(DalleLor.DataStructures.jPrjRow row, int j, DalleLor.DataStructures.jPrjErp erp) {
            // Acts on the row object passed in, so its erp entries can be filled before the row is
            // attached with SetRow; SetErp does the same through jxOrder.rows[i].
            int newIndex = 0;
            if (row.erp == null) {
                row.erp = new List<DalleLor.DataStructures.jPrjErp>();
            }
            if (row.erp.Count - 1 < j) {
                row.erp.Add(erp);
                newIndex = row.erp.Count - 1;
            }
            else {
                row.erp[j] = erp;
                newIndex = j;
            }
            return (newIndex);
        }
        /// <summary>
        /// riga i colonna j, configurazione
        /// </summary>
        /// <param name="i"></param>
        /// <param name="j"></param>
        /// <param name="erp"></param>
        /// <returns></returns>
        public int SetErp(int i, int j, DalleLor.DataStructures.jPrjErp erp) {
            int newIndex = 0;
            // Row i must already exist in jxOrder.rows. Its erp list is created on first use, and
            // j follows the append-or-replace rule.
            if (jxOrder.rows[i].erp == null) {
                jxOrder.rows[i].erp = new List<DalleLor.DataStructures.jPrjErp>();
            }

            if (jxOrder.rows[i].erp.Count - 1 < j) {
                jxOrder.rows[i].erp.Add(erp);
                newIndex = jxOrder.rows[i].erp.Count - 1;
            }
            else {
                jxOrder.rows[i].erp[j] = erp;
                newIndex = j;
            }
            return (newIndex);
        }
        /// <summary>
        /// riga i colonna 
        /// </summary>
        /// <param name="i"></param>
        /// <param name="j"></param>
        /// <returns></returns>
        public DalleLor.DataStructures.jPrjErp GetErp(int i, int j) {
            // The else branch covers only a null element stored at erp[j]; rows[i] and erp[j] must
            // both exist. The result also becomes jxErp.
            if (jxOrder.rows[i].erp[j] != null) {
                jxErp = jxOrder.rows[i].erp[j];
            }
            else {
                jxErp = new DalleLor.DataStructures.jPrjErp();
            }
            return (jxErp);
        }

        public DalleLor.DataStructures.jPrjBom NewBom() {
            return new DalleLor.DataStructures.jPrjBom();
        }
        public int SetBomErp(DalleLor.DataStructures.jPrjErp erp, int k, DalleLor.DataStructures.jPrjBom bom) {
            // Acts on the erp object passed in, so BOM entries can be added before the erp is
            // attached to a row.
            int newIndex = 0;
            if (erp.bom == null) {
                erp.bom = new List<DalleLor.DataStructures.jPrjBom>();
            }

            if (erp.bom.Count - 1 < k) {
                erp.bom.Add(bom);
                newIndex = erp.bom.Count - 1;
            }
            else {
                erp.bom[k] = bom;
                newIndex = k;
            }
            return (newIndex);
        }
        public int SetBomNote(DalleLor.DataStructures.jPrjBom bom, string note) {
            int newIndex = -1;
            // A null or empty note is skipped and -1 is returned, so callers can tell that nothing
            // was stored.
            if ((note ?? "") != "") {
                if (bom.notes == null) {
                    bom.notes = new string[] { note };
                    newIndex = 0;
                }
                else {
                    newIndex = bom.notes.Length;
                    // Array.Resize copies the notes into a new array one element longer and
                    // updates bom.notes through ref. With 2 notes, newIndex is 2, the array grows
                    // to 3 and the note lands at index 2.
                    Array.Resize(ref bom.notes, newIndex + 1);
                    bom.notes[newIndex] = note;
                }
            }
            return (newIndex);
        }

        public int SetBom(int i, int j, int k, DalleLor.DataStructures.jPrjBom bom) {
            int newIndex = 0;
            // Row i and erp j must already exist; only the bom list is created here on first use.
            if (jxOrder.rows[i].erp[j].bom == null) {
                jxOrder.rows[i].erp[j].bom = new List<DalleLor.DataStructures.jPrjBom>();
            }

            if (jxOrder.rows[i].erp[j].bom.Count - 1 < k) {
                jxOrder.rows[i].erp[j].bom.Add(bom);
                newIndex = jxOrder.rows[i].erp[j].bom.Count - 1;
            }
            else {
                jxOrder.rows[i].erp[j].bom[k] = bom;
                newIndex = k;
            }
            return (newIndex);
        }
        public DalleLor.DataStructures.jPrjBom GetBom(int i, int j, int k) {
            // As in GetErp, the else branch covers only a null element stored at bom[k]; the
            // result also becomes jxBom.
            if (jxOrder.rows[i].erp[j].bom[k] != null) {
                jxBom = jxOrder.rows[i].erp[j].bom[k];
            }
            else {
                jxBom = new DalleLor.DataStructures.jPrjBom();
            }
            return (jxBom);
        }
        #endregion
        #region environmentWall
        public DalleLor.DataStructures.myJxEnvWall CreateEnvWall() {
            DalleLor.DataStructures.myJxEnvWall MyWall = new DalleLor.DataStructures.myJxEnvWall();
            // The container gets _GUID 0; walls and floors are then attached to it as children
            // through AddWall and AddFloor.
            MyWall._GUID = 0;
            return (MyWall);
        }
        public void AddWall(DalleLor.DataStructures.myJxEnvWall MyEnvWall, DalleLor.DataStructures.jTreeWall MyWall) {
            MyEnvWall.AppendChild(MyWall);
        }
        public void AddFloor(DalleLor.DataStructures.myJxEnvWall MyEnvWall, DalleLor.DataStructures.jTreeFloor MyFloor) {
            MyEnvWall.AppendChild(MyFloor);
        }
        public void SetEnvWall(DalleLor.DataStructures.myJxEnvWall MyEnvWall) {
            // envWall receives the value toJson returns at the time of this call.
            jxOrder.envWall = MyEnvWall.toJson();
        }

        public DalleLor.DataStructures.jTreeWall CreateWall(int GUID, string desc, DalleLor.DataStructures.jxRuleRef ruleRef, float px, float py, float pz, float axz, float wLength, float height, float depth) {
            BaseMath.pt3 position = new BaseMath.pt3(px, py, pz);

            // Besides position and axz, the constructor gets an empty child list, a null, the wall
            // layer, false, a 0, an empty link list and WALL_CENTER_LINE positioning. The sizes
            // are passed as depth, height, wLength, the reverse of the parameter order.
            DalleLor.DataStructures.jTreeWall MyWall = new DalleLor.DataStructures.jTreeWall(new List<DalleLor.DataStructures.jTreeBaseData>(), GUID, desc, ruleRef, null, new DalleLor.DataStructures.jTreeLayer(DalleLor.DataStructures.jTreeDefaultLayer.wall), false, position, axz, 0, new List<DalleLor.DataStructures.jTreeLinkItem>(), DalleLor.DataStructures.jTreeWallPositioningEnum.WALL_CENTER_LINE, depth, height, wLength);
            return (MyWall);
        }

        public void AddWallLinkItem(DalleLor.DataStructures.jTreeWall MyWall, int TIPO, int GUID) {
            // TIPO is cast straight to jTreeLinkTypeEnum. C# accepts any int in such a cast, so a
            // number with no named member is kept as it is.
            DalleLor.DataStructures.jTreeLinkItem WallLinkItem = new DalleLor.DataStructures.jTreeLinkItem(GUID, (DalleLor.DataStructures.jTreeLinkTypeEnum)TIPO, null);
            MyWall.linkedItems.Add(WallLinkItem);
        }

        public DalleLor.DataStructures.jTreeWallItem CreateChildWallItem(int GUID, string desc, DalleLor.DataStructures.jxRuleRef ruleRef, float px, float py, float pz, float axz, float Width, float Height, float Depth) {
            BaseMath.pt3 position = new BaseMath.pt3(px, py, pz);
            // Uses the wall layer, as CreateWall does. Here axz comes before the position, and the
            // sizes keep the Width, Height, Depth order.
            DalleLor.DataStructures.jTreeWallItem WallItem = new DalleLor.DataStructures.jTreeWallItem(new List<DalleLor.DataStructures.jTreeBaseData>(), GUID, desc, ruleRef, null, new DalleLor.DataStructures.jTreeLayer(DalleLor.DataStructures.jTreeDefaultLayer.wall), false, axz, position, Width, Height, Depth);
            return (WallItem);
        }

        public void AddChildWallItem(DalleLor.DataStructures.jTreeWall MyWall, DalleLor.DataStructures.jTreeWallItem WallItem) {
            MyWall.AppendChild(WallItem);
        }

        public DalleLor.DataStructures.jxRuleRef CreateRuleRef(DalleLor.DataStructures.jPrjRow Myreference) {
            DalleLor.DataStructures.jxRuleRef MyRuleRef = new DalleLor.DataStructures.jxRuleRef(Myreference);
            return (MyRuleRef);
        }

        public DalleLor.DataStructures.jTreeFloor CreateFloor(int GUID, string desc, DalleLor.DataStructures.jxRuleRef ruleRef, float px, float py, float pz, float axz) {
            List<pt2> corners = new List<pt2>();
            BaseMath.pt3 position = new BaseMath.pt3(px, py, pz);
            // Passes a new empty corners list and the floor layer; AddFloorCorners adds the points
            // afterwards.
            DalleLor.DataStructures.jTreeFloor MyFloor = new DalleLor.DataStructures.jTreeFloor(new List<DalleLor.DataStructures.jTreeBaseData>(), GUID, desc, ruleRef, null, new DalleLor.DataStructures.jTreeLayer(DalleLor.DataStructures.jTreeDefaultLayer.floor), false, corners, axz, position, false);
            return MyFloor;
        }

        public void AddFloorCorners(DalleLor.DataStructures.jTreeFloor Floor, float px, float py) {
            // Each call appends one 2D point after the earlier ones, so corner order follows call
            // order.
            pt2 point = new pt2(px, py);
            Floor.corners.Add(point);
        }
        #endregion
        public bool JSAddRecord(string OpenCommand, string TableName, string MySql) {

            string MyDataSource = "";
            string MyUserID = "";
            string MyPassword = "";
            // Stays at this default unless the open string has an INITIAL CATALOG entry.
            string MyCatalog = "ECADMASTER";  //INITIAL CATALOG

            // Each ';'-separated part is handled on its own.
            string[] OpenCommanditems = OpenCommand.Split(';');

            for (int i = 0; i < OpenCommanditems.Count(); i++)
            {
                // The B.Ex result for index 1, trimmed and upper-cased, picks the setting, so key
                // case and surrounding spaces do not matter. The index 2 result is stored with no
                // further Trim, and unknown keys are ignored.
                switch( B.Ex(OpenCommanditems[i], '=', 1).Trim().ToUpper())
                {
                    case "DATA SOURCE":
                        MyDataSource = B.Ex(OpenCommanditems[i], '=', 2);
                        break;
                    case "USER ID":
                        MyUserID = B.Ex(OpenCommanditems[i], '=', 2);
                        break;
                    case "PASSWORD":
                        MyPassword = B.Ex(OpenCommanditems[i], '=', 2);
                        break;
                    case "INITIAL CATALOG":
                        MyCatalog = B.Ex(OpenCommanditems[i], '=', 2);
                        break;
                }
            }

            // A missing server, user or password ends the call with false before any connection is
            // opened, and MyTable stays unchanged.
            if (MyDataSource == "") return false;

            if (MyUserID == "") return false;

            if (MyPassword == "") return false;

            // Rows are gathered locally and added to MyTable only after the whole read succeeds,
            // so a failure part-way leaves no partial table.
            List<dynamic> MyDati = new List<dynamic>();

            try
            {
                using (DauMSSQLConn dbConnection = new DauMSSQLConn())
                {
                    //Execute query
                    dbConnection.Open(MyDataSource, MyCatalog, MyUserID, MyPassword);

                    // The SQL text is run as given, with an empty parameter array.
                    object[] myParams = new object[0];

                    using (DauRecordSetMySQL rs = dbConnection.MSSQLOpenView(MySql, myParams))
                    {
                        // Each pass builds one record and then calls rs.Next; the loop stops when
                        // rs.EOF is true.
                        while (!rs.EOF)
                        {
                            IDictionary<string, object> MyRecord = new ExpandoObject();

                            for (int j = 0; j < rs.ColumnCount(); j++)
                            {
                                // The column type name picks the reader: float, datetime and
                                // int/bit each have their own, and every other type goes through
                                // rs.s.
                                switch (rs.ColumnType(j))
                                {
                                    case "float":
                                        MyRecord.Add(rs.ColumnName(j), rs.f(j));
                                        break;
                                    case "datetime":
                                        MyRecord.Add(rs.ColumnName(j), rs.date(j));
                                        break;
                                    case "int":
                                    case "bit":
                                        MyRecord.Add(rs.ColumnName(j), rs.i(j));
                                        break;
                                    default:
                                        MyRecord.Add(rs.ColumnName(j), rs.s(j));
                                        break;
                                }
                            }

                            MyDati.Add(MyRecord);
                            rs.Next();
                        }
                        rs.Close();
                    }
                    dbConnection.Close();
                }
            }
            catch(Exception) {
                    // An exception while opening, reading or closing returns false. MyTable is
                    // untouched because the add comes after the try.
                    return (false);
            }

            // MyTable is viewed as a dictionary so the table name, known only at run time, can
            // become a member.
            IDictionary<string, object> TabelleQuote = MyTable;


            // This Add sits outside the try, so reusing a TableName from an earlier successful
            // call throws an ArgumentException to the caller instead of returning false.
            TabelleQuote.Add(TableName, MyDati);

            return (true);
        }
        public void export(string file) {
            // Serializes jxOrder with indented formatting. With no tables loaded, this text is
            // written unchanged.
            string sJson = Newtonsoft.Json.JsonConvert.SerializeObject(jxOrder, Newtonsoft.Json.Formatting.Indented);


            if (MyTable != null )
            {
                IDictionary<string, object> myDict = MyTable;

                if (myDict.Count > 0 )
                {
                    // Reading the JSON back into an ExpandoObject gives a dynamic object, so a
                    // Tables member can be added next to the order's own properties without
                    // changing the jPrjCompleteWarnings type.
                    dynamic MyJSON = Newtonsoft.Json.JsonConvert.DeserializeObject<ExpandoObject>(sJson);

                    MyJSON.Tables = MyTable;
                    sJson = Newtonsoft.Json.JsonConvert.SerializeObject(MyJSON, Newtonsoft.Json.Formatting.Indented);
                }
            }

            // The final text, the file path and UTF-8 encoding are passed to B.ScriviFileTesto.
            B.ScriviFileTesto(sJson, file, Encoding.UTF8);
        }
    }
}
