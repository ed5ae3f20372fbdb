/*
 * Six contour kinds: lines, segments and several spline or curve forms.
 */
namespace Garlarel
{
    public enum ContourType
    {
        Lines,
        CubicSpline,
        BezierSpline,
        NURBSCurve,
        Segments,
        QuadraticBezierSpline
    }
}
