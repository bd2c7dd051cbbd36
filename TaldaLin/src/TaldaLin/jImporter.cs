/*
 * Loads a project JSON file into a jPrjCompleteWarnings order and exposes it to COM clients as
 * count/get pairs, so a client can walk each part by index. CaricaJson must run first. GetHistory
 * selects the history that GetModelsCount, GetModels and CurrModel read, and GetEnvWall sets the
 * static wall structure that GetWallsVector reads. Most getters also store what they return in a
 * public jx field.
 */
using DalleLor.DataStructures;
using System;
using System.Linq;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using Newtonsoft.Json;
using System.Dynamic;
using Newtonsoft.Json.Serialization;
using DalleLor;
using Newtonsoft.Json.Linq;

namespace TaldaLin
{
    /// <summary>
    /// ComVisible with a fixed Guid and an AutoDual class interface exposes the public members to
    /// COM through a dual interface built from the class layout, so adding, removing or reordering
    /// public members changes the interface that clients bind to.
    /// </summary>
    [ComVisible(true)]
    [Guid("1c1cad68-5ec2-4172-8529-2203e7804767")]
    [ClassInterface(ClassInterfaceType.AutoDual)]
    public class jImporter

    {
        /// <summary>
        /// Adds nothing to jPrjHistory beyond a public parameterless constructor.
        /// </summary>
        public class MyjPrjHistory : jPrjHistory
        {
            public MyjPrjHistory()
            {
            }
        };
        /// <summary>
        /// The loaded order that almost every accessor reads; it is an empty instance until
        /// CaricaJson replaces it.
        /// </summary>
        public jPrjCompleteWarnings jxOrder = new jPrjCompleteWarnings();
        /// <summary>
        /// Holds the history picked by the last GetHistory call; the model accessors read this
        /// field, not jxOrder.
        /// </summary>
        public jPrjHistory jxHistory = new jPrjHistory();
        public jPrjHistory.jModels jxModels = new jPrjHistory.jModels();
        public jPrjHistory.jModels jxCurrModel = new jPrjHistory.jModels();
        public jPrjRow jxRow = new jPrjRow();
        public jPrjAddress jxOrderaddress = new jPrjAddress();
        public jPrjAddress jxShippingaddress = new jPrjAddress();
        public B2BWarning jxWarnings;

        public string getCustomerFields(string fieldName = "")
        {
            // The customer fields are round-tripped through JSON into an ExpandoObject so that
            // they can be looked up by field name as key/value pairs. A missing field, or one
            // without a value, gives "".
            string oJson = JsonConvert.SerializeObject(jxOrder.customerFields);
            ExpandoObject MyCustomerFields = JsonConvert.DeserializeObject<ExpandoObject>(oJson);
            // ExpandoObject enumerates as string/object pairs, and the key match here is exact and
            // case-sensitive.
            return MyCustomerFields?.FirstOrDefault(x => x.Key == fieldName).Value?.ToString() ?? "";
        }
        public int GetHistoryCount()
        {
            // A null history list counts as 0, so a client loop over it runs no times.
            return jxOrder.history?.Count ?? 0;
        }

        public jPrjHistory GetHistory(int ind)
        {
            // The index goes straight to the list indexer; with no history list, an empty
            // jPrjHistory is stored and returned so the client still gets an object.
            if (jxOrder.history != null)
            {
                jxHistory = jxOrder.history[ind];
            }
            else
            {
                jxHistory = new jPrjHistory();
            }
            return jxHistory;
        }

        public int GetModelsCount()
        {
            // Counts the models of the history chosen by the last GetHistory call.
            return jxHistory.models?.Count ?? 0;
        }
        public jPrjHistory.jModels GetModels(int ind)
        {
            if (jxHistory.models != null)
            {
                jxModels = jxHistory.models[ind];
            }
            else
            {
                jxModels = new jPrjHistory.jModels();
            }
            return jxModels;
        }

        public jPrjHistory.jModels CurrModel()
        {
            // Reads currentModel from the history chosen by GetHistory, not from jxOrder.
            jxCurrModel = jxHistory.currentModel;
            return jxCurrModel;
        }

        public int GetorderaddressCount()
        {
            return jxOrder.orderaddress?.Count ?? 0;
        }
        /// <summary>
        /// Unlike GetCurrOrderaddress, this has no fallback for a null address list.
        /// </summary>
        public jPrjAddress Orderaddress(int Ind)
        {
            jxOrderaddress = jxOrder.orderaddress[Ind];
            return jxOrderaddress;
        }

        public jPrjAddress GetCurrOrderaddress(int ind)
        {
            if (jxOrder.orderaddress != null)
            {
                jxOrderaddress = jxOrder.orderaddress[ind];
            }
            else
            {
                jxOrderaddress = new jPrjAddress();
            }
            return jxOrderaddress;
        }
        public int GetShippingaddressCount()
        {
            return jxOrder.shippingaddress?.Count ?? 0;
        }
        public jPrjAddress Shippingaddress(int Ind)
        {
            jxShippingaddress = jxOrder.shippingaddress[Ind];
            return jxShippingaddress;
        }

        public jPrjAddress GetCurrShippingaddress(int ind)
        {
            if (jxOrder.shippingaddress != null)
            {
                jxShippingaddress = jxOrder.shippingaddress[ind];
            }
            else
            {
                jxShippingaddress = new jPrjAddress();
            }
            return jxShippingaddress;
        }

        public int GetRowsCount()
        {
            // There is no null fallback here, unlike the other counts, so jxOrder.rows has to be
            // set.
            return jxOrder.rows.Count;
        }

        public jPrjRow GetRow(int ind)
        {
            jxRow = jxOrder.rows[ind];
            return jxRow;
        }

        //qt
        public double GetQty(jPrjRow MyRow)
        {
            // Takes qt from the first erp entry; for example, entries with qt 2 and 5 give 2. An
            // empty erp gives 0.
            return MyRow.erp.Select(g => g.qt).FirstOrDefault();
        }

        //riga.side
        //Il tipo del campo <jPrjRow.side> può essere una stringa o un array di stringhe
        //se il campo <jPrjRow.side> è una stringa, restituisce side
        //se il campo <jPrjRow.side> è un array, restituisce l'elemento[0] dell'array
        public string GetRowSide(jPrjRow MyRow)
        {
            if (MyRow.side.GetType() == typeof(string))
                return (string)MyRow.side;
            else
            {
                // Any non-string side, such as the JArray that Json.NET gives for an array, is
                // round-tripped through JSON into string[]; for example, ["L","R"] gives "L", and
                // a null or empty array gives "0".
                string oJson = JsonConvert.SerializeObject(MyRow.side);
                string[] children = JsonConvert.DeserializeObject<string[]>(oJson, serializerSettings);
                return (children != null && children.Length > 0) ? children[0] : "0";
            }
        }

        public RowSlot GetRowFather(jPrjRow MyRow)
        {
            return MyRow.father;
        }
        public int GetRowPlacerCount(jPrjRow MyRow)
        {
            return MyRow.classicPlacer.Count;
        }
        /// <summary>
        /// Static, so it is shared by every jImporter instance; GetEnvWall replaces it and
        /// GetWallsVector reads it.
        /// </summary>
        private static myJxEnvWall envWall = new myJxEnvWall();

        public jxPlacer GetRowInfoPlacer(int idrow, int idplacer)
        {
            // Indexes jxOrder.rows directly by row number instead of taking a row object.
            return jxOrder.rows[idrow].classicPlacer[idplacer];
        }

        public int GetWarningsCount()
        {
            return jxOrder.warnings?.Count ?? 0;
        }
        public B2BWarning GetWarnings(int ind)
        {
            if (jxOrder.warnings != null)
            {
                jxWarnings = jxOrder.warnings[ind];
            }
            else
            {
                // With no warning list, a placeholder of type other with 0, "" and null is
                // returned.
                jxWarnings = new B2BWarning(WarningTypes.other, 0, "", null);
            }
            return jxWarnings;
        }

        public myJxEnvWall GetEnvWall()
        {
            // The assignment also updates the shared static envWall that GetWallsVector reads.
            return envWall = jxOrder.GetWallStruct();
        }

        public jWallsVector GetWallsVector()
        {
            return envWall.wallsVector;
        }

        public jxRuleRef GetRule(jTreeBaseData MyBase)
        {
            return MyBase.ruleRef;
        }

        public jPrjRow GetRuleReference(jxRuleRef MyRule)
        {
            return MyRule.reference;
        }

        /// <summary>
        /// The parameter hides the static field, so this counts the children of the wall passed in.
        /// </summary>
        public int GetEnvWallChildCount(myJxEnvWall envWall)
        {
            if (envWall.childs == null)
            {
                return 0;
            }
            else
            {
                return envWall.childs.Count;
            }
        }

        public object GetEnvWallChild(myJxEnvWall envWall, int index)
        {
            // Returns the child only when its runtime type is exactly jTreeWall or jTreeFloor,
            // because full type names are compared; a subclass or any other type gives null.
            string type = envWall.childs[index].GetType().FullName;
            if (type != null)
            {
                if (type == typeof(jTreeWall).FullName)
                    return envWall.childs[index];

                if (type == typeof(jTreeFloor).FullName)
                    return envWall.childs[index];
            }

            return null;
        }

        public int GetLinkItemConut(jTreeWall MyChild)
        {
            if (MyChild.linkedItems == null)
            {
                return 0;
            }
            else
            {
                return MyChild.linkedItems.Count;
            }
        }
        public jTreeLinkItem GetLinkItem(jTreeWall MyChild, int index)
        {
            return MyChild.linkedItems[index];
        }
        public jTreeLinkItem GetOtherLinkItem(jTreeLinkItem MyLinkItem)
        {
            return MyLinkItem.otherLink;
        }

        public int GetWallChildCount(jTreeWall MyWall)
        {
            if (MyWall.childs == null)
            {
                return 0;
            }
            else
            {
                return MyWall.childs.Count;
            }
        }

        public object GetWallChild(jTreeWall MyWall, int index)
        {
            // Unlike GetEnvWallChild, the child is returned whatever its type.
            string type = MyWall.childs[index].GetType().FullName;
            if (type != null)
            {
                return MyWall.childs[index];
            }
            return null;
        }

        public int GetCornerCount(jTreeFloor MyChild)
        {
            if (MyChild.corners == null)
            {
                return 0;
            }
            else
            {
                return MyChild.corners.Count;
            }
        }
        /// <summary>
        /// The coordinates come back through ref parameters, so the COM caller gets two floats
        /// without handling a corner object.
        /// </summary>
        public void GetCorner(jTreeFloor MyChild, int index, ref float x, ref float y)
        {
            x = MyChild.corners[index].x;
            y = MyChild.corners[index].y;
        }
        /// <summary>
        /// Shared by CaricaJson and GetRowSide; its options are set only in CaricaJson.
        /// </summary>
        public Newtonsoft.Json.JsonSerializerSettings serializerSettings = new Newtonsoft.Json.JsonSerializerSettings();
        public int GetObjectGuid(Object MyObject) //Pezza
        {
            // GetField with only a name finds a public field called _GUID; -1 means there is none,
            // and otherwise its value is converted to int.
            System.Reflection.FieldInfo _GUID = MyObject.GetType().GetField("_GUID");
            if (_GUID == null) return -1; else return Convert.ToInt32(_GUID.GetValue(MyObject));
        }
        public void CaricaJson(string filePrj)
        {
            // Reference loops, null values and unknown JSON members are ignored, so extra
            // properties in the file do not stop the load.
            serializerSettings.ReferenceLoopHandling = ReferenceLoopHandling.Ignore;
            serializerSettings.NullValueHandling = NullValueHandling.Ignore;
            serializerSettings.MissingMemberHandling = MissingMemberHandling.Ignore;
            // Only jxOrder is replaced; the cached jx fields and the static envWall keep their
            // values from the previous order until their getters are called again.
            jxOrder = jPrjCompleteWarnings.fromJson(B.LeggiFileTesto(filePrj), serializerSettings);
        }
    }
}
