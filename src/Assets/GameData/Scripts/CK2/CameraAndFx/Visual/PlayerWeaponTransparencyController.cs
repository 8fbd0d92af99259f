/*
 * Makes the held weapon follow the player's transparency. In third-person view it copies the
 * whole-body distance fade, otherwise the hands' zoom fade. Start clones the weapon's materials
 * and looks up both controllers and the weapon behaviour, and Update reads all of them every
 * frame.
 */
using UnityEngine;
using System.Collections;
using Zenmetor.GameplayUtils;
using System.Collections.Generic;

namespace Zenmetor.ContractKiller3
{
	public class PlayerWeaponTransparencyController : MonoBehaviour
	{
		private PlayerTransparencyController _player;
		private PlayerHandsTransparencyController _hands;
		private PlayerWeaponBehaviour _weaponBehaviour;

		public Shader shaderOpaque = Shader.Find("CK3/Bumped Specular with RealLights");
		public Shader shaderTransparent = Shader.Find("CK3/Bumped Specular Transparent with RealLights");
		private List<Material> _clonedMaterials = new List<Material>();
		private List<Material> _alwaysTransparentMaterials = new List<Material>();

		public void Start()
		{
			CloneMaterials();

			_player = GameplayController.PlayerController.Protagonist.transform.GetComponent<PlayerTransparencyController>();
			_hands = GameplayController.PlayerController.PlayerCameraController.GetComponentInChildren<PlayerHandsTransparencyController>();
			_weaponBehaviour = GameplayController.PlayerController.Protagonist.weaponBehaviour as PlayerWeaponBehaviour;
		}

		private void CloneMaterials()
		{
			// Includes inactive children, so parts that are hidden at Start still fade when they
			// are shown.
			var meshRenderers = gameObject.GetComponentsInChildren<MeshRenderer>(true);

			foreach (MeshRenderer meshRenderer in meshRenderers)
			{
				for (int i = 0; i < meshRenderer.materials.Length; i++)
				{
					// Materials whose Queue tag contains Transparent are kept apart and never
					// changed, so they keep their own shader.
					if (meshRenderer.materials[i].GetTag("Queue", false).Contains("Transparent"))
						_alwaysTransparentMaterials.Add(meshRenderer.materials[i]);
					else
						_clonedMaterials.Add((meshRenderer.materials[i]));
				}
			}
		}

		public void ClearEffect()
		{
			SetupMaterial(1);
		}

		private void SetupMaterial(float alpha)
		{
			foreach (Material material in _clonedMaterials)
			{
				// Shaders swap as in the other transparency controllers: opaque above 0.99,
				// transparent below it, and unchanged at exactly 0.99.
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
			float alpha = _weaponBehaviour.ViewState == PlayerWeaponBehaviour.WeaponViewState.ThirdPerson
												? _player.Alpha
												: _hands.Alpha;
			SetupMaterial(alpha);
		}
	}
}
