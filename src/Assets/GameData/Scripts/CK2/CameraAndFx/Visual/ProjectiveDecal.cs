/*
 * Pushes the serialized projection matrix into the decal material once at Start, in the editor as
 * well.
 */
using UnityEngine;
using UnityEngine.Sprites;

[ExecuteInEditMode]
public class ProjectiveDecal : MonoBehaviour
{
	public Camera DecalCamera;
	public Material DecalMaterial;
	[SerializeField]
	private Matrix4x4 _cameraMatrix;

	public void Start()
	{
		DecalMaterial.SetMatrix("_ProjectionMatrix", _cameraMatrix);
	}
}
