/*
 * Plain float points with no operations: three coordinates in BaseMath, two in DalleLor.
 */
namespace BaseMath
{
	public struct pt3
	{
		public float x, y, z;

		public pt3(float x, float y, float z)
		{
			this.x = x;
			this.y = y;
			this.z = z;
		}
	}
}

namespace DalleLor
{
	public struct pt2
	{
		public float x, y;

		public pt2(float x, float y)
		{
			this.x = x;
			this.y = y;
		}
	}
}
