/*
 * Vertex detection modes Integrated and Separated.
 */
namespace FarseerPhysics.Common
{
    public enum VerticesDetectionType
    {
        Integrated,
        Separated
    }
}
