/*
 * Every frame, in edit mode as well as play mode, rolls Transform about its local Z axis by a
 * signed angle. The angle lies between the reference's right axis and the direction perpendicular
 * to both the camera offset and the reference's forward axis. ReferenceTransform falls back to
 * Transform.
 */
using UnityEngine;

[ExecuteInEditMode]
public class Billboard : MonoBehaviour 
{
	public Transform ReferenceTransform;
	public Transform Transform;
	
	void Start () 
	{
	}
	
	void Update () 
	{
		
	  if(Transform == null)
	    return;
		if(Camera.main == null)
			return;
			
		Transform refTr = ReferenceTransform ?? Transform;
		// get vector to camera from comp
		Vector3 camForward = Camera.main.transform.position - refTr.position;

		// flatten both reference and camera normal
		Vector3 xAxis = Vector3.Cross(camForward, refTr.forward).normalized;
		float dot = Vector3.Dot(refTr.right, xAxis);

		// dot and t are the cosine and sine of that angle about forward: if xAxis equals refTr.up,
		// dot is 0 and t is 1, giving 90 degrees.
		float t = Vector3.Dot(Vector3.Cross(refTr.right, xAxis), refTr.forward);
		float angle = 180.0f / Mathf.PI * Mathf.Atan2(t, dot);
		Transform.localRotation = Quaternion.AngleAxis(angle, Vector3.forward);
	}
	
	void OnDrawGizmos() 
	{
		if(Camera.main == null)
			return;
			
		Transform refTr = ReferenceTransform ?? Transform;
		// get vector to camera
		Vector3 camForward = Camera.main.transform.position - refTr.position;
	
		// flatten both reference and camera normal
		Vector3 xAxis = Vector3.Cross(camForward, refTr.forward);
	
		// Blue shows the reference forward axis, green the direction to the camera, red the
		// computed axis.
		Debug.DrawRay(refTr.position, refTr.forward,  Color.blue);
		Debug.DrawRay(refTr.position, camForward.normalized, Color.green );
		Debug.DrawRay(refTr.position, xAxis.normalized, Color.red );
		
		var rotation = Quaternion.FromToRotation(refTr.right, xAxis);
		
		Gizmos.DrawRay(refTr.position, new Vector3 (rotation.x, rotation.y, rotation.z));
	}
}
