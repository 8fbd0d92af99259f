/*
 * Trail variant that ignores how far away the end point is. It draws a fixed-length line along the
 * direction to lastPoint, from a start point that is shifted and randomly jittered.
 */
using UnityEngine;


public class BulletTrailLaserFallout: BulletTrail 
{
	public float TrailLength = 50;
	public float DeviationRadius = 0.1f;
	/// <summary>
	/// Fractions of TrailLength, one per vertex; the array's length must not change after Awake,
	/// which sets the vertex count from it.
	/// </summary>
	public float[] Points = new float[]{0, .5f, 1};
	
	public float StartWidth = 0.5f;
	public float EndWidth = 0.2f;
	
	public Vector3 SourcePointShift = Vector3.zero;

    protected override int GetVertexCount()
    {
        return Points.Length;
    }

	protected override void DoBlink (Vector3 firstPoint, Vector3 lastPoint)
	{	
	    var dir = (lastPoint - firstPoint).normalized;
				
		firstPoint += SourcePointShift;
		firstPoint += GetRandomPointOnDisk(dir, DeviationRadius);
		
	    for (var i = 0; i < Points.Length; ++i)
	    {
	        // With TrailLength 50 and Points {0, .5, 1}, the vertices fall 0, 25 and 50 units
	        // along dir.
	        _lineRenderer.SetPosition(i, firstPoint + Points[i] * TrailLength * dir);
	    }
		
		_lineRenderer.SetWidth(StartWidth, EndWidth);
		
		// The Y offset is -1 or 1, since Random.Range with int arguments returns 0 or 1.
		_lineRenderer.material.mainTextureOffset = new Vector2(Random.value, 2 * Random.Range(0,2) - 1);

		SetAlpha(1);
	}

    private static Vector3 GetRandomPointOnDisk(Vector3 direction, float radius)
    {
        // When direction is parallel to up the cross product is zero, so no offset is applied.
        Vector3 norm = Random.Range(0, radius) * Vector3.Cross(direction, Vector3.up).normalized;
        Quaternion q = Quaternion.AngleAxis(Random.Range(0f, 360f), direction);
        return q * norm;
    }
}
