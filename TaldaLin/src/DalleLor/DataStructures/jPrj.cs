using System.Collections.Generic;
using Newtonsoft.Json;

namespace DalleLor.DataStructures
{
	/// <summary>
	/// An order with its warnings. Empty members are left out of the JSON.
	/// </summary>
	[JsonObject(ItemNullValueHandling = NullValueHandling.Ignore)]
	public class jPrjCompleteWarnings
	{
		public string id, des, info, customercod, listid, data, sellerid, sellerdes, sellermail, sellertel;
		public string user, usermail, usertel, pricedate, shopid, shopdes;
		public double discountamount;
		public jPrjDelivery delivery;
		public List<jPrjHistory> history;
		public List<jPrjAddress> orderaddress;
		public List<jPrjAddress> shippingaddress;
		public List<jPrjRow> rows;
		public List<B2BWarning> warnings;
		/// <summary>
		/// A JSON object of field name to value.
		/// </summary>
		public object customerFields;
		/// <summary>
		/// The environment as myJxEnvWall.toJson() wrote it.
		/// </summary>
		public string envWall;

		public static jPrjCompleteWarnings fromJson(string text, JsonSerializerSettings settings)
		{
			return JsonConvert.DeserializeObject<jPrjCompleteWarnings>(text, settings);
		}

		public myJxEnvWall GetWallStruct()
		{
			return myJxEnvWall.fromJson(envWall);
		}
	}

	public class jPrjDelivery
	{
		public string cod, des;
	}

	public class jPrjHistory
	{
		public string catalog;
		public List<jModels> models;
		public jModels currentModel;

		public class jModels
		{
			public string cmodel, cod, header;
		}
	}

	public class jPrjAddress
	{
		public string des, address, city, zip, country;
	}

	public class jPrjRow
	{
		public string cod, des;
		/// <summary>
		/// A string or an array of strings.
		/// </summary>
		public object side;
		public RowSlot father;
		public List<jxPlacer> classicPlacer;
		public List<jPrjErp> erp;
	}

	public class jPrjErp
	{
		public string cod;
		public double qt;
		public List<jPrjBom> bom;
	}

	public class jPrjBom
	{
		public string cod;
		public double qt;
		public string[] notes;
	}

	/// <summary>
	/// The row and slot a row hangs from.
	/// </summary>
	public class RowSlot
	{
		public int row;
		public string slot;
	}

	public class jxPlacer
	{
		public string cod;
		public float x, y, z;
	}

	public enum WarningTypes { other, price, configuration }

	public class B2BWarning
	{
		public WarningTypes type;
		/// <summary>
		/// 0 is critical.
		/// </summary>
		public int level;
		public string description;
		public object data;

		public B2BWarning(WarningTypes type, int level, string description, object data)
		{
			this.type = type;
			this.level = level;
			this.description = description;
			this.data = data;
		}
	}
}
