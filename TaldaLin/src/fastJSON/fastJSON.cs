/*
 * Declares the serializer delegate types and the internal records that describe each property of a
 * type. A record holds its getter and setter delegates, related System.Type values and a
 * myPropInfoType category.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Runtime.InteropServices;

namespace fastJSON
{
	[ComVisible(false)]
	public delegate string Serialize(object data);


	[ComVisible(false)]
	public delegate object Deserialize(string data);

	internal enum myPropInfoType
	{
		Int,
		Long,
		String,
		Bool,
		DateTime,
		Enum,
		Guid,

		Array,
		ByteArray,
		Dictionary,
		StringKeyDictionary,
		NameValue,
		StringDictionary,
		Custom,
		Unknown,
		Object,
		DicTree,
	}

	/// <summary>
	/// Pairs a member name, and its lcName form, with the getter delegate used to read it.
	/// </summary>
	internal struct Getters
	{
		public string Name;
		public string lcName;
		public Reflection.GenericGetter Getter;
	}


	internal struct myPropInfo
	{
		public System.Type pt;
		public System.Type bt;
		public System.Type changeType;
		public Reflection.GenericSetter setter;
		public Reflection.GenericGetter getter;
		public System.Type[] GenericTypes;
		public string Name;
		public myPropInfoType Type;

		public bool CanWrite;
		public bool IsClass;
		public bool IsValueType;
		public bool IsGenericType;
		public bool IsStruct;
	}
}
