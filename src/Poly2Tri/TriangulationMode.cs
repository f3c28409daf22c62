/*
 * Kinds of input a triangulation can take: free points, points constrained by a polyline, or a
 * simple polygon.
 */
namespace Poly2Tri {

    public enum TriangulationMode
    {
        /// <summary>
        /// Basic minimum requirement for a triangulation object
        /// </summary>
        Unconstrained,
        /// <summary>
        /// Unconstrained triangulation constrainded by a polyline
        /// </summary>
        Constrained,
        /// <summary>
        /// Polygon is a simple polygon
        /// </summary>
        Polygon
    }
}
