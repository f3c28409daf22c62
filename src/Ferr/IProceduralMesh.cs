/*
 * Contract for objects that build a mesh and expose it with its filter.
 */
using UnityEngine;

namespace Ferr
{
public interface IProceduralMesh
{
	Mesh MeshData { get; }
	MeshFilter MeshFilter{ get; }
	
	void Build( bool aFullBuild );
}
}
