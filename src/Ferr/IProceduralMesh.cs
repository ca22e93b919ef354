using UnityEngine;

namespace Ferr
{
	/// <summary>
	/// Interface for a procedurally generated mesh.
	/// </summary>
	public interface IProceduralMesh
	{
		/// <summary>
		/// MeshData and MeshFilter are get-only, so callers cannot replace them here.
		/// </summary>
		Mesh MeshData
		{
			get;
		}

		MeshFilter MeshFilter
		{
			get;
		}

		void Build(bool aFullBuild);
	}
}
