/*
 * Static geometry helpers for points, segments and lines; when they get 3D vectors they work on
 * the horizontal XZ plane. DistancePointToLines walks a polyline one pair of points at a time. For
 * each pair, PointLineIntersection drops a perpendicular through LineIntersection, and
 * LineSegmentCheck keeps the result only when the foot of that perpendicular lies inside the
 * pair's bounds. RotatePoint and Angle are separate helpers. No state is kept, so each result
 * depends only on the arguments.
 */
using System;
using UnityEngine;

public sealed class GeometryHelper
{
    /// <summary>
    /// Returns true when O lies inside the box spanned by P and Q, edges included. It does not test
    /// collinearity, so it works as an on-segment test only for a point already on line PQ. dMin
    /// always gets the distance to the nearer endpoint: O(5,0), P(0,0), Q(10,0) gives true and 5.
    /// </summary>
    public static bool LineSegmentCheck(Vector2 O, Vector2 P, Vector2 Q, ref float dMin)
    {
        bool result = false;

        float d1 = Vector3.Distance(O, P);
        float d2 = Vector3.Distance(O, Q);

        if (Mathf.Min(P.x, Q.x) <= O.x && Mathf.Max(P.x, Q.x) >= O.x && Mathf.Min(P.y, Q.y) <= O.y && Mathf.Max(P.y, Q.y) >= O.y)
        {
            result = true;
        }

        dMin = d1 < d2 ? d1 : d2;

        return result;
    }

    public static bool SegmentIntersection(Vector2 p1, Vector2 p2, Vector2 p3, Vector2 p4, ref Vector2 intersection)
    {
        // Cross product of the two direction vectors; it is zero when the lines are parallel or
        // collinear.
        float d = (p1.x - p2.x) * (p3.y - p4.y) - (p1.y - p2.y) * (p3.x - p4.x);

        if (d == 0)
        {
            //nao se cruzam
            return false;
        }

        // Finds where the infinite lines meet. Example: (0,0)-(2,2) against (0,2)-(2,0) gives d -8
        // and xi, yi both 1.
        float xi = ((p3.x - p4.x) * (p1.x * p2.y - p1.y * p2.x) - (p1.x - p2.x) * (p3.x * p4.y - p3.y * p4.x)) / d;
        float yi = ((p3.y - p4.y) * (p1.x * p2.y - p1.y * p2.x) - (p1.y - p2.y) * (p3.x * p4.y - p3.y * p4.x)) / d;

        Vector2 p = new Vector2(xi, yi);

        // The point must fall inside both segments' x ranges, and intersection is written only
        // when it does.
        if (xi < Math.Min(p1.x, p2.x) || xi > Math.Max(p1.x, p2.x))
        {
            return false;
        }

        if (xi < Math.Min(p3.x, p4.x) || xi > Math.Max(p3.x, p4.x))
        {
            return false;
        }

        intersection = p;

        return true;
    }

    /// <summary>
    /// Solves p1 + t(p2 - p1) = p3 + s(p4 - p3) with t = denom / dv. Example: p1(0,0), p2(1,0)
    /// against the line through (2,-1) and (2,1) gives denom 4, dv 2, t 2, so the result is (2,0).
    /// </summary>
    public static bool LineIntersection(Vector2 p1, Vector2 p2, Vector2 p3, Vector2 p4, ref Vector2 intersection)
    {
        float A1 = p2.x - p1.x;
        float B1 = p3.x - p4.x;
        float C1;

        float A2 = p2.y - p1.y;
        float B2 = p3.y - p4.y;
        float C2;

        C1 = p1.x - p3.x;
        C2 = p1.y - p3.y;

        float denom = B2 * C1 - B1 * C2;
        float dv = A2 * B1 - A1 * B2;

        float final = denom * A1;

        intersection.x = p1.x + final / dv;

        final = denom * A2;
        intersection.y = p1.y + final / dv;

        // Always returns true. For parallel lines dv is zero, and the float division then gives
        // infinite or NaN coordinates.
        return true;
    }

    /// <summary>
    /// Returns the smallest perpendicular distance from point to any polyline segment whose foot
    /// lies inside it. Endpoints are never measured on their own, and fewer than two points give
    /// Single.MaxValue.
    /// </summary>
    public static float DistancePointToLines(Vector3 point, params Vector3[] linePoints)
    {
        int numPoints = linePoints.Length;
        int numSegments = numPoints - 1;
        float distanceToSegment = 0f;
        float min = Single.MaxValue;
        // With exactly two points, a foot beyond either end gives Single.MaxValue, so that segment
        // never wins the minimum.
        if (numSegments == 1)
        {
            Vector3 intersection = PointLineIntersection(point, linePoints[0], linePoints[1], ref distanceToSegment);
            Vector2 intersection2D = new Vector2(intersection.x, intersection.z);
            Vector2 linePoint0 = new Vector2(linePoints[0].x, linePoints[0].z);
            Vector2 linePoint1 = new Vector2(linePoints[1].x, linePoints[1].z);

            float d = 0f;
            bool isOnSegment = LineSegmentCheck(intersection2D, linePoint0, linePoint1, ref d);
            if (isOnSegment)
            {
                return distanceToSegment;
            }
            return Single.MaxValue;
        }
        for (int i = 0; i < numSegments; ++i)
        {
            distanceToSegment = DistancePointToLines(point, linePoints[i], linePoints[i + 1]);
            if (distanceToSegment < min)
            {
                min = distanceToSegment;
            }
        }
        return min;
    }

    /// <summary>
    /// Returns the foot of the perpendicular from point to the ray's line in XZ, with y set to 0. d
    /// is the 3D distance to that foot, so the point's height counts: point (5,3,2) against the x
    /// axis gives (5,0,0) and d about 3.61.
    /// </summary>
    public static Vector3 PointLineIntersection(Vector3 point, Ray ray, ref float d)
    {
        Vector3 origin = ray.origin;
        Vector3 direction = ray.direction;
        Vector3 perpendicular = Vector3.Cross(direction, Vector3.up);

        Vector2 p1 = new Vector2(origin.x, origin.z);
        Vector2 p2 = new Vector2(origin.x + ray.direction.x, origin.z + direction.z);
        Vector2 p3 = new Vector2(point.x, point.z);
        Vector2 p4 = new Vector2(point.x + perpendicular.x, point.z + perpendicular.z);
        Vector2 intersection = Vector2.zero;

        LineIntersection(p1, p2, p3, p4, ref intersection);

        Vector3 finalIntersection = new Vector3(intersection.x, 0, intersection.y);

        d = Vector3.Distance(point, finalIntersection);

        return finalIntersection;
    }

    public static Vector3 PointLineIntersection(Vector3 point, Vector3 origin, Vector3 end, ref float d)
    {
        Vector3 direction = end - origin;
        direction.Normalize();

        Ray ray = new Ray(origin, direction);

        return PointLineIntersection(point, ray, ref d);
    }

    /// <summary>
    /// Rotates p counterclockwise about pivot by angle in radians: pivot (1,1), angle pi/2 and p
    /// (2,1) give (1,2).
    /// </summary>
    public static Vector2 RotatePoint(Vector2 pivot, float angle, Vector2 p)
    {
        Vector2 finalPoint;
        finalPoint = new Vector2();

        float s = Mathf.Sin(angle);
        float c = Mathf.Cos(angle);

        // translate point back to origin:
        p.x -= pivot.x;
        p.y -= pivot.y;

        // rotate point
        float xnew = p.x * c - p.y * s;
        float ynew = p.x * s + p.y * c;

        // translate point back:
        finalPoint.x = xnew + pivot.x;
        finalPoint.y = ynew + pivot.y;

        return finalPoint;
    }

    public static float Angle(Vector2 from, Vector2 to)
    {
        float angle = Vector2.Angle(from, to);
        // the final angle and result from cross product angle
        if (Vector3.Cross(from, to).z > 0)
        {
            // Vector2.Angle is unsigned (0 to 180), so when the cross product's z is positive the
            // angle is flipped, giving a clockwise angle from 0 to 360. From (1,0), (0,1) gives
            // 270 and (0,-1) gives 90.
            angle = 360.0f - angle;
        }
        return angle;
    }
}
