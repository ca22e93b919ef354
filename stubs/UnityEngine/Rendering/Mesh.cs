// Stand-in for UnityEngine.Mesh and UnityEngine.MeshFilter (engine not rebuilt): plain types, named only by the
// Ferr fragment's IProceduralMesh interface.
namespace UnityEngine
{
    public class Mesh : Object
    {
    }

    public class MeshFilter : Component
    {
    }
}
