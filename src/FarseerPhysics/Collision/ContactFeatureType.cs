/*
 * Byte-backed enum, so its values fit ContactFeature's byte TypeA and TypeB fields as vertex or
 * face.
 */
namespace FarseerPhysics.Collision
{
    internal enum ContactFeatureType : byte
    {
        Vertex = 0,
        Face = 1
    }
}
