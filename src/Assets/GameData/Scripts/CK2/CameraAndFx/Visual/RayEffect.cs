/*
 * Abstract base for ray visuals, with a length and a visibility flag that subclasses define; it
 * also runs in edit mode.
 */
using UnityEngine;
using Zenmetor.GameplayUtils;

[ExecuteInEditMode]
public abstract class RayEffect : MonoBehaviour
{
	public float Length;

	public abstract bool Visible { get; set; }
}
