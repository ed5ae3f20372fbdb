// Replacement for the UIGradient plug-in's maths helpers: gradient direction and the matrix that maps a point to (across, along) the gradient in 0..1 of a rect.
using System;
using UnityEngine;

public static class UIGradientUtils
{
    public struct Matrix2x3
    {
        public float m00, m01, m02, m10, m11, m12;

        public Matrix2x3(float m00, float m01, float m02, float m10, float m11, float m12)
        {
            this.m00 = m00;
            this.m01 = m01;
            this.m02 = m02;
            this.m10 = m10;
            this.m11 = m11;
            this.m12 = m12;
        }

        public static Vector2 operator *(Matrix2x3 m, Vector2 v) =>
            new Vector2(m.m00 * v.x + m.m01 * v.y + m.m02, m.m10 * v.x + m.m11 * v.y + m.m12);
    }

    public static readonly Vector2[] VerticePositions = { new Vector2(0, 1), new Vector2(1, 1), new Vector2(1, 0), new Vector2(0, 0) };

    public static Vector2 RotationDir(float angle)
    {
        var rad = angle * MathF.PI / 180f;
        return new Vector2(MathF.Cos(rad), MathF.Sin(rad));
    }

    public static Matrix2x3 LocalPositionMatrix(Rect rect, Vector2 dir)
    {
        float cx = rect.x + rect.width / 2, cy = rect.y + rect.height / 2;
        var along = MathF.Abs(rect.width * dir.x) + MathF.Abs(rect.height * dir.y);
        var across = MathF.Abs(rect.width * dir.y) + MathF.Abs(rect.height * dir.x);
        float ax = along > 0 ? dir.x / along : 0, ay = along > 0 ? dir.y / along : 0;
        float px = across > 0 ? -dir.y / across : 0, py = across > 0 ? dir.x / across : 0;
        return new Matrix2x3(px, py, 0.5f - px * cx - py * cy, ax, ay, 0.5f - ax * cx - ay * cy);
    }
}
