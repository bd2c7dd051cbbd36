/*
 * Describes an environment as a tree of jTreeBaseData nodes, with walls, wall items and floors as
 * subclasses that carry their geometry, and with links between elements held by GUID. Nodes are
 * joined downwards through childs and upwards through parent, and only childs goes into the JSON.
 * myJxEnvWall is the root: toJson writes the whole tree with type names so that each node reads
 * back as its own class, and fromJson also fills wallsVector from the root's walls.
 */
using System.Collections.Generic;
using System.Linq;
using BaseMath;
using Newtonsoft.Json;

namespace DalleLor.DataStructures
{
	public enum jTreeDefaultLayer { wall, floor }
	public enum jTreeLinkTypeEnum { start, end }
	public enum jTreeWallPositioningEnum { WALL_CENTER_LINE }

	public class jTreeLayer
	{
		public jTreeDefaultLayer layer;

		public jTreeLayer(jTreeDefaultLayer layer)
		{
			this.layer = layer;
		}
	}

	/// <summary>
	/// The row that an element of the environment stands for.
	/// </summary>
	public class jxRuleRef
	{
		public jPrjRow reference;

		public jxRuleRef(jPrjRow reference)
		{
			this.reference = reference;
		}
	}

	/// <summary>
	/// A node of the environment tree.
	/// </summary>
	public class jTreeBaseData
	{
		/// <summary>
		/// Null until a constructor supplies a list or AppendChild adds the first child, so a leaf
		/// may have no list at all.
		/// </summary>
		public List<jTreeBaseData> childs;
		public int _GUID;
		public string desc;
		public jxRuleRef ruleRef;
		/// <summary>
		/// Left out of the JSON because writing it would lead back to the node that holds this
		/// child, and fromJson does not set it again.
		/// </summary>
		[JsonIgnore]
		public jTreeBaseData parent;
		public jTreeLayer layer;
		public bool hidden;

		/// <summary>
		/// A read-only view of _GUID, which is the only one of the two that is written to JSON.
		/// </summary>
		[JsonIgnore]
		public int GUID { get { return _GUID; } }

		public jTreeBaseData()
		{
		}

		/// <summary>
		/// This stores parent but does not add the node to the parent's childs; AppendChild does
		/// both.
		/// </summary>
		public jTreeBaseData(List<jTreeBaseData> childs, int GUID, string desc, jxRuleRef ruleRef, jTreeBaseData parent, jTreeLayer layer, bool hidden)
		{
			this.childs = childs;
			_GUID = GUID;
			this.desc = desc;
			this.ruleRef = ruleRef;
			this.parent = parent;
			this.layer = layer;
			this.hidden = hidden;
		}

		public void AppendChild(jTreeBaseData child)
		{
			// A child appended twice is listed twice, since nothing checks for duplicates.
			if (childs == null) childs = new List<jTreeBaseData>();
			child.parent = this;
			childs.Add(child);
		}
	}

	public class jTreeWall : jTreeBaseData
	{
		public pt3 position;
		public float angle, elevation;
		public List<jTreeLinkItem> linkedItems;
		public jTreeWallPositioningEnum positioning;
		public float depth, height, length;

		public jTreeWall()
		{
		}

		public jTreeWall(List<jTreeBaseData> childs, int GUID, string desc, jxRuleRef ruleRef, jTreeBaseData parent, jTreeLayer layer, bool hidden,
			pt3 position, float angle, float elevation, List<jTreeLinkItem> linkedItems, jTreeWallPositioningEnum positioning, float depth, float height, float length)
			: base(childs, GUID, desc, ruleRef, parent, layer, hidden)
		{
			this.position = position;
			this.angle = angle;
			this.elevation = elevation;
			this.linkedItems = linkedItems;
			this.positioning = positioning;
			this.depth = depth;
			this.height = height;
			this.length = length;
		}
	}

	public class jTreeWallItem : jTreeBaseData
	{
		public float angle;
		public pt3 position;
		public float width, height, depth;

		public jTreeWallItem()
		{
		}

		public jTreeWallItem(List<jTreeBaseData> childs, int GUID, string desc, jxRuleRef ruleRef, jTreeBaseData parent, jTreeLayer layer, bool hidden,
			float angle, pt3 position, float width, float height, float depth)
			: base(childs, GUID, desc, ruleRef, parent, layer, hidden)
		{
			this.angle = angle;
			this.position = position;
			this.width = width;
			this.height = height;
			this.depth = depth;
		}
	}

	public class jTreeFloor : jTreeBaseData
	{
		public List<pt2> corners;
		public float angle;
		public pt3 position;
		public bool ceiling;

		public jTreeFloor()
		{
		}

		public jTreeFloor(List<jTreeBaseData> childs, int GUID, string desc, jxRuleRef ruleRef, jTreeBaseData parent, jTreeLayer layer, bool hidden,
			List<pt2> corners, float angle, pt3 position, bool ceiling)
			: base(childs, GUID, desc, ruleRef, parent, layer, hidden)
		{
			this.corners = corners;
			this.angle = angle;
			this.position = position;
			this.ceiling = ceiling;
		}
	}

	/// <summary>
	/// A wall's link to the element GUID; otherLink is the matching link on that element.
	/// </summary>
	public class jTreeLinkItem
	{
		public int GUID;
		public jTreeLinkTypeEnum type;
		public jTreeLinkItem otherLink;

		public jTreeLinkItem(int GUID, jTreeLinkTypeEnum type, jTreeLinkItem otherLink)
		{
			this.GUID = GUID;
			this.type = type;
			this.otherLink = otherLink;
		}
	}

	/// <summary>
	/// The environment's walls in order.
	/// </summary>
	public class jWallsVector : List<jTreeWall>
	{
	}

	/// <summary>
	/// The root of the environment. Its JSON names each child's type, so it reads back as the same
	/// classes.
	/// </summary>
	public class myJxEnvWall : jTreeBaseData
	{
		/// <summary>
		/// Auto writes a type name only where an object's class differs from its declared type, as
		/// with a jTreeWall held in the List&lt;jTreeBaseData&gt; childs, and on reading it uses
		/// that name to build the same class.
		/// </summary>
		static readonly JsonSerializerSettings settings = new JsonSerializerSettings { TypeNameHandling = TypeNameHandling.Auto };

		[JsonIgnore]
		public jWallsVector wallsVector = new jWallsVector();

		public string toJson()
		{
			return JsonConvert.SerializeObject(this, settings);
		}

		public static myJxEnvWall fromJson(string json)
		{
			// Null or empty text gives an empty root with no children.
			myJxEnvWall env = string.IsNullOrEmpty(json) ? new myJxEnvWall() : JsonConvert.DeserializeObject<myJxEnvWall>(json, settings);
			// Only the root's direct children that are jTreeWall are collected, in childs order;
			// for example, childs [wall A, floor F, wall B] gives wallsVector [A, B], and walls
			// nested deeper are not added.
			if (env.childs != null) env.wallsVector.AddRange(env.childs.OfType<jTreeWall>());
			return env;
		}
	}
}
