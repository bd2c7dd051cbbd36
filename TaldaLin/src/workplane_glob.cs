/*
 * Selects the plane that vLine.fromPt projects 3D points onto; XZ is the default.
 */
using System.Security.Permissions;
using System.Runtime.InteropServices;

[ComVisibleAttribute(false)]
public enum workplane_glob
{
	XZ = 0,
	XY = 1,
	YZ = 2
}
