/*
 * Fades the player's selected materials as the main camera comes near the Head transform. Init
 * clones the matching materials and sets them opaque; without it, Update has nothing to change.
 * Start caches squared distances, and once Camera.main is found Update sets the alpha every frame.
 */
using UnityEngine;
using Zenmetor.GameplayUtils;
using System.Collections.Generic;

namespace Zenmetor.ContractKiller3
{
	public class PlayerTransparencyController : MonoBehaviour
	{
		public Transform Head;
		public float MinDistance;
		public float MaxDistance = 1;
		public Shader shaderOpaque = Shader.Find("CK3/Bumped Specular with RealLights");
		public Shader shaderTransparent = Shader.Find("CK3/Bumped Specular Transparent with RealLights");
		public List<Material> Materials = new List<Material>();
		public float Alpha
		{
			get;
			private set;
		}

		Camera _camera;
		float _minDistanceSqr;
		float _maxDistanceSqr;
		private List<Material> _clonedMaterials = new List<Material>();

		public void Init()
		{
			CloneMaterials();

			ClearEffect();
		}

		void Start()
		{
			_minDistanceSqr = MinDistance * MinDistance;
			// Squared once so that Update can compare sqrMagnitude without a square root. Later
			// edits to MinDistance or MaxDistance are not picked up.
			_maxDistanceSqr = MaxDistance * MaxDistance;
		}

		void CloneMaterials()
		{
			var renderers = gameObject.GetComponentsInChildren<Renderer>();

			for (int i = 0; i < renderers.Length; i++)
			{
				for (int j = 0; j < renderers[i].sharedMaterials.Length; j++)
				{
					if (Materials.Find(mat => renderers[i].sharedMaterials[j].name.Contains(mat.name)))
					{
						_clonedMaterials.Add(renderers[i].materials[j]);
					}
				}
			}
		}

		public void ClearEffect()
		{
			SetupMaterial(1);
		}

		private void SetupMaterial(float alpha)
		{
			Alpha = alpha;

			foreach (Material material in _clonedMaterials)
			{
				if (alpha > 0.99f && material.shader != shaderOpaque)
				{
					material.shader = shaderOpaque;
				}

				if (alpha < 0.99f && material.shader != shaderTransparent)
				{
					material.shader = shaderTransparent;
				}

				material.SetFloat("_Alpha", alpha);
			}
		}

		void Update()
		{
			if (_camera == null)
			{
				// A frame without a cached camera only looks it up, so alpha is first set on the
				// frame after a main camera exists.
				_camera = Camera.main;
				return;
			}

			var sqrDist = (Head.position - _camera.transform.position).sqrMagnitude;

			var alpha = 1.0f;
			if (sqrDist < _minDistanceSqr)
			{
				alpha = 0;
			}
			else if (sqrDist < _maxDistanceSqr)
			{
				// Alpha is linear in squared distance. With MinDistance 0.5 and MaxDistance 1,
				// distance 0.75 gives (0.5625 - 0.25) / 0.75 ≈ 0.42. Equal distances never reach
				// this branch, so there is no division by zero.
				alpha = (sqrDist - _minDistanceSqr) / (_maxDistanceSqr - _minDistanceSqr);
			}

			SetupMaterial(alpha);
		}

	}
}
