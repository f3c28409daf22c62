/*
 * Three-way turn direction of points: clockwise, counterclockwise or collinear.
 */
namespace Poly2Tri
{
    public enum Orientation
    {
        CW,
        CCW,
        Collinear
    }
}
