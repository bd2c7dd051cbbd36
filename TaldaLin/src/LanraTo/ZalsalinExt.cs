using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace LanraTo
{
	/// <summary>
	/// A mesh: vertices, three indices a triangle, an attribute a triangle and the materials.
	/// </summary>
	[ComVisible(false)]
	public class ZalsalinExt
	{
		public List<vVertex> verts = new List<vVertex>();
		public List<int> faces = new List<int>();
		public List<int> attrs = new List<int>();
		public List<int> mats = new List<int>();
	}
}
