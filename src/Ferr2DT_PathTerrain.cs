using UnityEngine;

/// <summary>
/// Terrain Direction
/// </summary>
public enum Ferr2DT_TerrainDirection
{
	//--------------------------
	// Values
	//--------------------------
	/// <summary>The top of the mesh</summary>
	Top,
	
	/// <summary>The left side of the mesh</summary>
	Left,
	
	/// <summary>The right side of the mesh</summary>
	Right,
	
	/// <summary>The bottom of the mesh</summary>
	Bottom,
	
	/// <summary>No direction</summary>
	None = 100,
}

/// <summary>
/// Terrain Fill Mode Type
/// </summary>
public enum Ferr2DT_FillMode
{
	//--------------------------
	// Values
	//--------------------------
	/// <summary>Anchor points are connected to the first point in the terrain</summary>
	Closed,
	
	/// <summary>Mesh generates with two holes on each corner</summary>
	Skirt,
	
	/// <summary>Terrain has no mesh fill</summary>
	None,
	
	/// <summary>Same as 'Closed' except the backface is also filled</summary>
	InvertedClosed,
	
	/// <summary>Will only fill holes within the shape, same as 'Closed' except
	/// the area of the triangles connected to the first and last vertices is zero.</summary>
	FillOnlyClosed,
	
	/// <summary>Same as 'Skirt', but the outer edge is left defaulted to 0.  This
	/// means that none of the holes have any width.</summary>
	FillOnlySkirt,
}

/// <summary>
/// Path interface - for elements that can rebuild themselves after
/// a script update/postion change
/// </summary>
public interface Ferr2D_IPath
{
	/// <summary>
	/// Build the entire mesh and collider from scratch - this causes new objects
	/// to be created for the collider.
	/// </summary>
	void Build( bool aFullRebuild );
}
