/*
 * Selects the triangulation algorithm; DTSweep is the only option.
 */
namespace Poly2Tri
{
    /// <summary>
    /// Algorithms supported by the library
    /// </summary>
    public enum TriangulationAlgorithm
    {
        DTSweep,
    }
}
