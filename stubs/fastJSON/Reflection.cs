// Stand-in for the outside fastJSON library: only the two reflection delegates that
// TaldaLin/src/fastJSON/fastJSON.cs names.
namespace fastJSON
{
	public sealed class Reflection
	{
		public delegate object GenericGetter(object obj);
		public delegate object GenericSetter(object target, object value);
	}
}
