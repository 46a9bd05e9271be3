/*
 * Holds the debug helpers: exceptions that are also written to the Unity log, asserts that exist
 * only in DEBUG builds, and a shared line drawer reached through DebugHelper.Draw. Shape helpers
 * (cube, circle, cross, arrow, grid, arc, Bezier) all break their shape into straight segments. In
 * the editor outside play mode, single lines and grid lines are drawn at once with GL calls, while
 * arrow heads and the other shapes go through Line. In every other case segments are queued in a
 * list. The queue is drawn and emptied when the Game instance raises its OnGui event.
 */
using System.Diagnostics;
using System.Collections.Generic;

using Debug = UnityEngine.Debug;

using UnityEngine;

// Debugging functions
public sealed class DebugHelper
{
    // Exceptions
    public static void ThrowException()
    {
        // The message goes to the Unity log first, so it stays visible even if the exception is
        // caught and swallowed higher up.
        Debug.LogError("Exception");
        throw(new System.Exception());
    }

    public static void ThrowException(string message)
    {
        // The message is quoted so that leading or trailing spaces can be seen in the log.
        Debug.LogError("Exception: '"+message+"'");
        throw(new System.Exception(message));
    }

    // Asserts
    [Conditional("DEBUG")]
    public static void Assert(bool ok, string message)
    {
        // Because of the Conditional attribute, calls to this method and the evaluation of their
        // arguments are removed from builds where DEBUG is not defined.
        if (!ok)
        {
            ThrowException(message);
        }
    }

    /// <summary>
    /// Same as the overload above, but throws without a message; it too is removed from non-DEBUG
    /// builds.
    /// </summary>
    [Conditional("DEBUG")]
    public static void Assert(bool ok)
    {
        if (!ok)
        {
            ThrowException();
        }
    }

    // Debug lines
    //------------------------------
    private static DrawLinesFast drawLines = null;
    /// <summary>
    /// The drawer is created on the first read and then reused, so every caller adds to the same
    /// line queue and only one instance subscribes to the game's OnGui event.
    /// </summary>
    public static DrawLinesFast Draw
    {
        get
        {
            if (drawLines==null)
            {
                drawLines = new DrawLinesFast();
            }
            
            return drawLines;
        }
    }
}


public sealed class DrawLinesFast
{
    /// <summary>
    /// Number of segments used for a circle; it also sets the size of the direction table.
    /// </summary>
    const int NUM_SEG = 16;

    /// <summary>
    /// One queued segment, held until the next OnGui call draws it.
    /// </summary>
    class DebugLine
    {
        public Vector3 start = Vector3.zero;
        public Vector3 end = Vector3.zero;
        public Color  color = Color.white;
    }

	Material lineMaterial;

	/// <summary>
	/// Segments added since the last draw; OnGui empties the list after each draw.
	/// </summary>
	List<DebugLine> debugLines = new List<DebugLine>();

    /// <summary>
    /// Pairs of cosine and sine for NUM_SEG angles spread evenly around a full turn, stored as x,z
    /// pairs.
    /// </summary>
    float[] dir = new float[NUM_SEG*2];

    public DrawLinesFast()
    {	
        // The inline shader blends by source alpha and has depth writes, culling and depth testing
        // turned off, so debug lines show through geometry.
        lineMaterial = new Material( "Shader \"Debug/Lines\" {SubShader { Pass { " +
			"    Blend SrcAlpha OneMinusSrcAlpha " +
			"    ZWrite Off Cull Off ZTest Off Fog { Mode Off } " +
			"    BindChannels {      Bind \"vertex\", vertex Bind \"color\", color }" +
			"} } }" );
        
        // The material and its shader are hidden and not saved with the scene.
        lineMaterial.hideFlags = HideFlags.HideAndDontSave;
        lineMaterial.shader.hideFlags = HideFlags.HideAndDontSave;

        for (int i = 0; i<NUM_SEG; ++i)
        {
            // With NUM_SEG at 16, entry i is at angle i/16 of a full turn, so entry 4 gives (cos,
            // sin) = (0, 1).
            float a = (float)i/NUM_SEG * Mathf.PI * 2;
            dir[i*2]   = Mathf.Cos(a);
            dir[i*2+1] = Mathf.Sin(a);
        }
        
        // The drawer subscribes only if a Game instance exists when it is built. Otherwise queued
        // lines are never drawn by this class.
        if (Game.Instance!=null)
        {
           Game.Instance.OnGui += this.OnGui;            
        }
    }

    ~DrawLinesFast()
    {
        if (Game.Instance!=null)
        {
            Game.Instance.OnGui -= this.OnGui;
        }
    }
    
    private void OnGui()
    {
        // The material pass is set only when there is something to draw. All queued segments go
        // into one GL.LINES batch, and the queue is then emptied so each line shows for one draw
        // only.
        if (debugLines.Count>0)
        {
	        lineMaterial.SetPass( 0 );
            GL.Begin( GL.LINES );
            foreach (var l in debugLines)
            {
                GL.Color( l.color );
                GL.Vertex( l.start );
                GL.Vertex( l.end );
            }
            GL.End();
            debugLines.Clear();
        }
    }

    public void Line(Vector3 start, Vector3 end, Color color, float lineWidth = 0.0f)
    {
        // A zero-length segment is dropped before it reaches either path, so calls such as Cross
        // with size 0 add nothing.
        if (start==end)
        {
            // Currently we cannot draw 0 length lines
            return;
        }

        // Outside play mode in the editor there is no per-frame queue flush, so a line is drawn
        // straight away. lineWidth has an effect only on this path.
        if (Application.isEditor && !Application.isPlaying)
        {
            // Editor functions
            if (lineWidth==0)
            {
                GL.Begin( GL.LINES );
                lineMaterial.SetPass( 0 );
                GL.Color( color );
                GL.Vertex(start);
                GL.Vertex(end);
                GL.End();
            }
            else
            {
                // For a wide line, a side direction is built at right angles to the segment and to
                // the plane through the origin, start and end.
                Vector3 forward = Vector3.Cross(start,end);
                Vector3 up = Vector3.Cross(forward,end-start); up.Normalize();
                Vector3 p0 = start + up * (lineWidth * 0.5f);
                Vector3 p1 = start + up * (lineWidth * -0.5f);
                Vector3 p2 = end + up * (lineWidth * 0.5f);
                Vector3 p3 = end + up * (lineWidth * -0.5f);
            }
        }
        else
        {
            // Normal functions
            DebugLine dl = new DebugLine();
            // Queued lines are always drawn one pixel wide, whatever lineWidth is.
            dl.start = start;
            dl.end = end;
            dl.color = color;
            debugLines.Add(dl);
        }    
    }

    public void Cube(Vector3 center, Vector3 size, Color color)
    {   
        // Z
        Line( new Vector3(center.x - size.x/2, center.y - size.y/2, center.z + size.z/2 ), new Vector3(center.x + size.x/2, center.y - size.y/2, center.z + size.z/2), color);
        // Edges of the +z face; the next group mirrors them on the -z face, and the last four join
        // the two faces along z. That makes 12 edges in all.
        Line( new Vector3(center.x - size.x/2, center.y + size.y/2, center.z + size.z/2 ), new Vector3(center.x + size.x/2, center.y + size.y/2, center.z + size.z/2), color);
        Line( new Vector3(center.x - size.x/2, center.y - size.y/2, center.z + size.z/2 ), new Vector3(center.x - size.x/2, center.y + size.y/2, center.z + size.z/2), color);
        Line( new Vector3(center.x + size.x/2, center.y - size.y/2, center.z + size.z/2 ), new Vector3(center.x + size.x/2, center.y + size.y/2, center.z + size.z/2), color);

        Line( new Vector3(center.x - size.x/2, center.y - size.y/2, center.z - size.z/2 ), new Vector3(center.x + size.x/2, center.y - size.y/2, center.z - size.z/2), color);
        Line( new Vector3(center.x - size.x/2, center.y + size.y/2, center.z - size.z/2 ), new Vector3(center.x + size.x/2, center.y + size.y/2, center.z - size.z/2), color);
        Line( new Vector3(center.x - size.x/2, center.y - size.y/2, center.z - size.z/2 ), new Vector3(center.x - size.x/2, center.y + size.y/2, center.z - size.z/2), color);
        Line( new Vector3(center.x + size.x/2, center.y - size.y/2, center.z - size.z/2 ), new Vector3(center.x + size.x/2, center.y + size.y/2, center.z - size.z/2), color);


        Line( new Vector3(center.x - size.x/2, center.y - size.y/2, center.z - size.z/2 ), new Vector3(center.x - size.x/2, center.y - size.y/2, center.z + size.z/2), color);
        Line( new Vector3(center.x - size.x/2, center.y + size.y/2, center.z - size.z/2 ), new Vector3(center.x - size.x/2, center.y + size.y/2, center.z + size.z/2), color);
        Line( new Vector3(center.x + size.x/2, center.y - size.y/2, center.z - size.z/2 ), new Vector3(center.x + size.x/2, center.y - size.y/2, center.z + size.z/2), color);
        Line( new Vector3(center.x + size.x/2, center.y + size.y/2, center.z - size.z/2 ), new Vector3(center.x + size.x/2, center.y + size.y/2, center.z + size.z/2), color);
    }

    public void Circle(Vector3 center, float radius, Color color)
    {
        // k trails i by one step and starts at the last index. The first segment runs from point
        // 15 to point 0, which closes the ring. The circle lies flat in the XZ plane at center.y.
        for (int i = 0, k = NUM_SEG-1;i<NUM_SEG;k=i++)
        {
            Line( new Vector3(center.x + dir[k*2  ]*radius, center.y, center.z + dir[k*2+1]*radius),
                  new Vector3(center.x + dir[i*2  ]*radius, center.y, center.z + dir[i*2+1]*radius), color);
        }
    }

    public void Cross(Vector3 center, float size, Color color)
    {
        // Three segments along the world axes, each 2*size long, crossing at center.
        Line( new Vector3( center.x - size, center.y, center.z ),new Vector3( center.x + size, center.y, center.z ),color );
        Line( new Vector3( center.x, center.y - size, center.z ),new Vector3( center.x, center.y + size, center.z ),color );
		Line( new Vector3( center.x, center.y, center.z - size ),new Vector3( center.x, center.y, center.z + size ),color );
    }


    public void Arrow(Vector3 start, Vector3 end, float headScaleStart, float headScaleEnd, Color color)
    {
        Line( start, end, color);
        
        // A head is drawn only if its scale is above 1e-6. The end head is built from end back
        // toward start, so its barbs point back along the shaft.
        if (headScaleStart>0.000001f)
        {
            AppendArrowHead(start, end, headScaleStart, color);
        }
            
        if (headScaleEnd>0.000001f)
        {
            AppendArrowHead(end, start, headScaleEnd, color);
        }            
    }

    private void AppendArrowHead(Vector3 start, Vector3 end, float headScale, Color color)
    {
        // Ends that nearly meet give no usable direction, so no head is drawn.
        if (Vector3.SqrMagnitude(end-start)<0.000001f*0.000001f)
        {
            return;
        }
        Vector3 dir  = (end-start).normalized;
        // The sideways axis is world up crossed with the shaft. If the shaft is vertical this is
        // zero, and both barbs fall onto the shaft.
        Vector3 orth = Vector3.Cross(Vector3.up,dir);

        // Each barb runs headScale along the shaft and headScale/3 to one side. For start (0,0,0),
        // end (1,0,0) and scale 0.3, orth is (0,0,-1) and the barbs end at (0.3,0,-0.1) and
        // (0.3,0,0.1).
        Line( start, new Vector3(start.x + dir.x * headScale + orth.x * headScale/3.0f, start.y + dir.y * headScale + orth.y * headScale/3.0f, start.z + dir.z * headScale + orth.z * headScale/3.0f), color );
        Line( start, new Vector3(start.x + dir.x * headScale - orth.x * headScale/3.0f, start.y + dir.y * headScale - orth.y * headScale/3.0f, start.z + dir.z * headScale - orth.z * headScale/3.0f), color );
    }        

    public void Grid(Vector3 origin, float gridSize, int width, int depth, Color color)
	{
		// width+1 lines run along z and depth+1 lines run along x. With width 2, depth 1 and size
		// 1, lines at x=0,1,2 span z 0..1, and lines at z=0,1 span x 0..2.
		for (int x=0;x<width+1;x++) 
        {            
            
            // Grid lines skip Line and choose between drawing at once and queuing themselves,
            // using the same editor test.
            if (Application.isEditor && !Application.isPlaying)
            {
                Vector3 p0 = origin; p0.x += x * gridSize; Vector3 p1 = p0; p0.z += depth * gridSize; Vector3 p2 = p0;
                GL.Begin(GL.LINES);
                lineMaterial.SetPass(0);
                GL.Color(color);
                GL.Vertex(p1);
                GL.Vertex(p2);
                GL.End();
            }
            else
            {
                // Normal functions
                DebugLine dl = new DebugLine();
                dl.color = color;
                Vector3 p = origin; p.x += x * gridSize; dl.start = p; p.z += depth * gridSize; dl.end = p;
                debugLines.Add(dl);
            }            
        }
		for (int z=0;z<depth+1;z++) 
        {
            if (Application.isEditor && !Application.isPlaying)
            {
                Vector3 p0 = origin; p0.z += z * gridSize; Vector3 p1 = p0; p0.x += width * gridSize; Vector3 p2 = p0;
                GL.Begin(GL.LINES);
                lineMaterial.SetPass(0);
                GL.Color(color);
                GL.Vertex(p1);
                GL.Vertex(p2);
                GL.End();
            }
            else
            {
                // Normal functions
                DebugLine dl = new DebugLine();
                dl.color = color;
                Vector3 p = origin; p.z += z * gridSize; dl.start = p; p.x += width * gridSize; dl.end = p;
                debugLines.Add(dl);
            }            
        }
	}

    private Vector3 EvalArc(Vector3 point, Vector3 delta, float h, float u)
    {
        // Straight interpolation from point by u·delta, plus a bump in y of h·(1−(2u−1)²). The
        // bump is 0 at u=0 and u=1 and reaches h at u=0.5.
        return new Vector3(point.x + delta.x * u, point.y + delta.y * u + h * (1.0f - (u*2.0f-1.0f)*(u*2.0f-1.0f)), point.z + delta.z * u);
    }

    public void Arc(Vector3 start, Vector3 end, float height, float startHeadScale, float endHeadScale, Color color)
    {
        Vector3 delta = (end-start);
        float length = delta.magnitude;
        
        // The bump height scales with the span length, so height is a ratio. Samples run from
        // u=0.05 to 0.05+8·0.1125=0.95, giving 9 points and 8 segments that stop short of both
        // ends.
        Vector3 prev = EvalArc(start, delta, length * height, 0.05f);
        for (int i = 1;i<9;++i)
        {
            float u = 0.05f + i * 0.1125f;
            Vector3 curr = EvalArc(start, delta, length * height, u);
            Line( prev, curr, color );
            prev = curr;
        }

        if (startHeadScale>0.000001f)
        {
            // Heads sit at the trimmed ends, u=0.05 and u=0.95. Each is aimed along the nearby
            // stretch of curve toward the middle.
            Vector3 start1 = EvalArc(start, delta, length * height, 0.05f);
            Vector3 end1 = EvalArc(start, delta, length * height, 0.1f);
            AppendArrowHead(start1, end1, startHeadScale, color);
        }
            
        if (endHeadScale>0.000001f)
        {
            Vector3 start1 = EvalArc(start, delta, length * height, 0.95f);
            Vector3 end1 = EvalArc(start, delta, length * height, 0.9f);
            AppendArrowHead(start1, end1, endHeadScale, color);
        }            
    }

    public void Bezier(Vector3 p0, Vector3 p1, Vector3 p2, Vector3 p3, Color color)
    {
        // 1/16 is a power of two, so adding it to t is exact: t takes 17 values and reaches
        // exactly 1.0.
        float step = (1.0f / 16);
		
		Vector3 prev = p0;
        for( float t = 0; t <= 1.0f; t += step )
		{ 
			Vector3 curr = MathHelper.CalculateBezier( p0, p1, p2, p3, t );
            Line(prev, curr, color);
            prev = curr;
		}
	}

}
