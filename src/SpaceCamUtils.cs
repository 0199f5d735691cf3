using System.Linq;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Some nice utilities to be used in your camera behaviours etc.
/// </summary>
public static class SpaceCamUtils
{

    /// <summary>
    /// Returns seconds to cover the straight-line distance, e.g. 50 units at 10 units per second
    /// gives 5. A zero speed divides by zero and yields infinity or NaN rather than throwing.
    /// </summary>
    public static float MoveTimeBySpeed( Vector3 from, Vector3 to, float unitsPerSecond )
    {
        return (to - from).magnitude / unitsPerSecond;
    }

    /// <summary>
    /// Uses the shortest angle between the rotations, so 90 degrees at 45 degrees per second gives
    /// 2 seconds.
    /// </summary>
    public static float RotationTimeBySpeed( Quaternion from, Quaternion to, float degreesPerSecond )
    {
        return Quaternion.Angle( from, to ) / degreesPerSecond;
    }

    /// <summary>
    /// Calcs the offset of length <paramref name="dist"/> pointing from <paramref name="end"/> towards <paramref name="start"/>.
    /// </summary>
    public static Vector3 CalcFlyToOffset( Vector3 start, Vector3 end, float dist )
    {
        return (start - end).normalized * dist;
    }


    /// <summary>
    /// Calcs the offset given distance, rotation and tilt.
    /// </summary>
    public static Vector3 CalcOffsetFromDistanceRotationTilt( float distance, float rotation, float tilt )
    {
        // Tilt is applied as pitch around X and rotation as yaw around Y, then the result points
        // back along -Z by the distance.
        return Quaternion.Euler( tilt, rotation, 0 ) * new Vector3( 0, 0, -distance );
    }

    /// <summary>
    /// Calcs the offset given distance, rotation and height.
    /// </summary>
    public static Vector3 CalcOffsetFromDistanceRotationHeight( float distance, float rotation, float height )
    {
        // Height is added before the yaw, so it stays vertical while the horizontal offset swings
        // around Y.
        return Quaternion.Euler( 0, rotation, 0 ) * new Vector3( 0, height, -distance );
    }
    

    /// <summary>
    /// Zooms out until all targets are visible (if allowZoomOut is true), while zooming in until any target is no longer visible (if allowZoomIn is true).
    /// </summary>
    public static void EnsureAllTargetsVisible( SpaceCam cam, IEnumerable<GameObject> targets, bool allowZoomOut, bool allowZoomIn, float margin )
    {
        if ( allowZoomOut )
        {
            // Capped at 100 steps of 10 units, so the camera backs off at most 1000 units even if
            // a target never fits.
            for ( int i = 0; i < 100; i++ )
            {
                
                if ( AllVisible( cam.camera, targets, margin ) )
                    break;

                // Backs the camera along its own view direction by 10 units per step.
                cam.CurrentPosition -= cam.camera.transform.forward * 10;
            }

        }

        if ( allowZoomIn )
        {

            // Holds the last position where everything fit, so stepping one step too far can be
            // undone.
            var lastPos = cam.CurrentPosition;
            for ( int i = 0; i < 100; i++ )
            {
                if ( AllVisible( cam.camera, targets, margin ) )
                {
                    lastPos = cam.CurrentPosition;
                    // Moves in while all targets still fit; if all 100 steps fit, the camera stays
                    // 10 units past the last checked position.
                    cam.CurrentPosition += cam.camera.transform.forward * 10;
                }
                else
                {
                    cam.CurrentPosition = lastPos;
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Checks if all <paramref name="targets"/> are visible by the given <paramref name="camera"/>.
    /// </summary>
    public static bool AllVisible( Camera camera, IEnumerable<GameObject> targets, float margin )
    {
        // A null list counts as all visible, which ends the zoom-out loop at once.
        if ( targets == null )
            return true;

        return targets.Where( t => t != null ).All( t => IsVisible( camera, t, margin ) );
    }

    /// <summary>
    /// Checks if <paramref name="target"/> is visible by the given <paramref name="camera"/>.
    /// </summary>
    public static bool IsVisible( Camera camera, GameObject target, float margin )
    {
        // A null target never blocks framing.
        if ( target == null )
            return true;

        var bounds = FindBounds( target );
        var rect = GuiRectOf( camera, bounds );
        // Any edge closer than margin pixels to a screen border, or past it, counts as not
        // visible.
        if ( rect.xMin < margin || rect.yMin < margin || rect.xMax > Screen.width - margin || rect.yMax > Screen.height - margin )
        {
            return false;
        }

        return true;
    }


    /// <summary>
    /// Finds the bounds of a <paramref name="target"/> object by browsing its transform hiearchy.
    /// </summary>
    public static Bounds FindBounds( GameObject target )
    {
        // With no renderers the default zero-size bounds at the origin is returned, so such an
        // object is framed as a point at the world origin.
        var childRenderers = target.GetComponentsInChildren<Renderer>();

        var bounds = new Bounds();
        for ( int i = 0; i < childRenderers.Length; i++ )
        {
            if ( i == 0 )
            {
                // Starts from the first renderer's bounds, because encapsulating into the default
                // bounds would always drag the origin in.
                bounds = childRenderers[0].bounds;
            }
            else
            {
                bounds.Encapsulate( childRenderers[i].bounds );
            }
        }

        return bounds;
    }

    /// <summary>
    /// Finds the bounds a list of <paramref name="targets"/> objects.
    /// </summary>
    public static Bounds FindBounds( IEnumerable<GameObject> targets )
    {
        var bounds = new Bounds();
        var first = true;
        // An empty sequence returns the default zero-size bounds at the origin.
        foreach ( var target in targets )
        {
            if ( first )
            {
                bounds = FindBounds( target );
                first = false;
            }
            else
            {
                bounds.Encapsulate( FindBounds( target ) );
            }
        }
        return bounds;
    }

    /// <summary>
    /// Calculates the GUI rectangle of the given <paramref name="bounds"/> as seen through the <paramref name="camera"/>.
    /// </summary>
    public static Rect GuiRectOf( Camera camera, Bounds bounds )
    {
        var center = bounds.center;
        var extents = bounds.extents;
        // Projects all eight corners of the box, since any of them can be the outermost point on
        // screen after perspective.
        var points = new[]
            {
                camera.WorldToScreenPoint( new Vector3( center.x - extents.x, center.y - extents.y, center.z - extents.z ) ),
                camera.WorldToScreenPoint( new Vector3( center.x + extents.x, center.y - extents.y, center.z - extents.z ) ),
                camera.WorldToScreenPoint( new Vector3( center.x - extents.x, center.y - extents.y, center.z + extents.z ) ),
                camera.WorldToScreenPoint( new Vector3( center.x + extents.x, center.y - extents.y, center.z + extents.z ) ),
                camera.WorldToScreenPoint( new Vector3( center.x - extents.x, center.y + extents.y, center.z - extents.z ) ),
                camera.WorldToScreenPoint( new Vector3( center.x + extents.x, center.y + extents.y, center.z - extents.z ) ),
                camera.WorldToScreenPoint( new Vector3( center.x - extents.x, center.y + extents.y, center.z + extents.z ) ),
                camera.WorldToScreenPoint( new Vector3( center.x + extents.x, center.y + extents.y, center.z + extents.z ) )
            };

        var min = (Vector2)points[0];
        var max = (Vector2)points[0];

        // Rect starts at the screen-space minimum; screen Y grows upward here, so the minimum is
        // the bottom edge.
        foreach ( var point in points )
        {
            min = Vector2.Min( min, point );
            max = Vector2.Max( max, point );
        }

        return new Rect( min.x, min.y, max.x - min.x, max.y - min.y );
    }

    /// <summary>
    /// Calculates the GUI rectangle of the children of the given <paramref name="targets"/>, as seen through the <paramref name="camera"/>.
    /// </summary>
    public static Rect GuiRectOf( Camera camera, IEnumerable<GameObject> targets )
    {
        // An empty sequence keeps the sentinels and yields a rect with negative width and height.
        var leftMostScreenspace = float.MaxValue;
        var topMostScreenSpace = float.MaxValue;
        var rightMostScreenspace = float.MinValue;
        var bottomMostScreenSpace = float.MinValue;

        foreach ( var target in targets )
        {
            var r = GuiRectOf( camera, FindBounds( target ) );
            leftMostScreenspace = Mathf.Min( leftMostScreenspace, r.xMin );
            rightMostScreenspace = Mathf.Max( rightMostScreenspace, r.xMax );
            topMostScreenSpace = Mathf.Min( topMostScreenSpace, r.yMin );
            bottomMostScreenSpace = Mathf.Max( bottomMostScreenSpace, r.yMax );
        }

        return new Rect( leftMostScreenspace, topMostScreenSpace, rightMostScreenspace - leftMostScreenspace, bottomMostScreenSpace - topMostScreenSpace );

    }

    /// <summary>
    /// Calculates the GUI rectangle of the children of the given <paramref name="target"/>, as seen through the <paramref name="camera"/>.
    /// </summary>
    public static Rect GuiRectOf( this Camera camera, GameObject target )
    {
        var leftMostScreenspace = float.MaxValue;
        var topMostScreenSpace = float.MaxValue;
        var rightMostScreenspace = float.MinValue;
        var bottomMostScreenSpace = float.MinValue;

        var r = GuiRectOf( camera, FindBounds( target ) );
        leftMostScreenspace = Mathf.Min( leftMostScreenspace, r.xMin );
        rightMostScreenspace = Mathf.Max( rightMostScreenspace, r.xMax );
        topMostScreenSpace = Mathf.Min( topMostScreenSpace, r.yMin );
        bottomMostScreenSpace = Mathf.Max( bottomMostScreenSpace, r.yMax );

        return new Rect( leftMostScreenspace, topMostScreenSpace, rightMostScreenspace - leftMostScreenspace, bottomMostScreenSpace - topMostScreenSpace );

    }

    /// <summary>
    /// Calculates an angle between -180 and 180.
    /// </summary>
    public static float WrapAngle( float angle )
    {
        // Adds or subtracts whole turns, e.g. 370 becomes 10 and -190 becomes 170.
        while ( angle < -180 )
            angle += 360;
        while ( angle > 180 )
            angle -= 360;
        return angle;
    }

    /// <summary>
    /// Returns the closest vector to the origin.
    /// </summary>
    public static Vector3 MinDistance( Vector3[] v )
    {
        // Compares squared lengths to skip the square root; on ties the earliest vector wins. An
        // empty array throws.
        float distance = float.MaxValue;
        int closestIndex = 0;
        for ( int i = 0; i < v.Length; ++i )
        {
            float d = v[i].sqrMagnitude;
            if ( d < distance )
            {
                closestIndex = i;
                distance = d;
            }
        }

        return v[closestIndex];
    }

    /// <summary>
    /// Moves from the desired position in steps along the dir vector to find the nearest available position for the camera.
    /// </summary>
    public static Vector3 FindClear( Vector3 pos, Vector3 dir, float step, float cameraRadius, LayerMask ignoreLayers )
    {
        int i = 0;
        dir.Normalize();


        // Steps outward until a sphere of cameraRadius hits nothing outside the ignored layers;
        // there is no step limit.
        while ( Physics.CheckSphere( pos + dir * i * step, cameraRadius, ~ignoreLayers ) )
        {
            i++;
        }


        // Returns only the offset from pos, not the clear position itself.
        return dir * i * step;

    }
    /// <summary>
    /// Moves from the desired position in steps along the dir vector to find the nearest available position for the camera.
    /// </summary>
    public static bool MoveToClear( Vector3 cameraPosition, float cameraRadius, LayerMask ignoreLayers, out Vector3 newPosition )
    {
        newPosition = cameraPosition;

        // Only the first overlapping collider sets the push direction.
        var cols = Physics.OverlapSphere( cameraPosition, cameraRadius, ~ignoreLayers );
        if ( cols.Length <= 0 )
        {
            return false;
        }

        var p = cols[0].bounds.center;
        // If the camera sits exactly on that collider's centre, the direction is zero, so the
        // search goes up instead.
        var dir = (cameraPosition - p).normalized;
        if ( dir == Vector3.zero ) dir = Vector3.up;
        var offset = FindClear( cameraPosition, dir, 0.25f, cameraRadius, ignoreLayers );

        newPosition = cameraPosition + offset;

        return true;
        
    }
    /// <summary>
    /// Checks if the value is over 0.001 or under -0.001.
    /// </summary>
    public static bool HasValue( float f )
    {
        // Treats magnitudes up to 0.001 as zero, to absorb float noise.
        return Mathf.Abs( f ) > 0.001f;
    }

    /// <summary>
    /// Checks if the value is over 0.001 or under -0.001.
    /// </summary>
    public static bool HasValue( Vector3 offset )
    {
        // True when any single component is outside that tolerance.
        return HasValue( offset.x ) || HasValue( offset.y ) || HasValue( offset.z );
    }
}
