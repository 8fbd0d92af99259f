/*
 * Fades selected first-person hand materials out when the HUD enters the zoomed state, and back in
 * when it leaves it and on every enable. OnEnable subscribes to HUD state messages and starts a
 * fade-in. Update steps alpha over ChangeTime, writes it to per-renderer material instances and
 * swaps between the opaque and transparent shaders. Alpha exposes the last value applied.
 */
using UnityEngine;
using Zenmetor.GameplayUtils;
using System.Collections.Generic;
using static Message;

namespace Zenmetor.ContractKiller3
{
	public class PlayerHandsTransparencyController : MonoBehaviour, ISubscriber, MessageHUDState.ISubscriber
	{
		public Shader shaderOpaque = Shader.Find("CK3/Bumped Specular with RealLights");
		public Shader shaderTransparent = Shader.Find("CK3/Bumped Specular Transparent with RealLights");
		public List<Material> Materials = new List<Material>();
		public float Alpha
		{
			get;
			private set;
		}

		public float ChangeTime = 0.15f;

		private bool _zoomed;
		private List<Material> _clonedMaterials = new List<Material>();
		private float _alpha = 1;

		private float _timeLeft;
		private float _direction = 1;

		void Awake()
		{
			CloneMaterials();
		}

		void OnEnable()
		{
			GameMessenger.Get<MessageHUDState>().Subscribe(this);
			StartAppearance();
		}

		void OnDisable()
		{
			GameMessenger.Get<MessageHUDState>().Unsubscribe(this);
		}

		void CloneMaterials()
		{
			var renderers = gameObject.GetComponentsInChildren<Renderer>();

			for (int i = 0; i < renderers.Length; i++)
			{
				for (int j = 0; j < renderers[i].sharedMaterials.Length; j++)
				{
					// Keeps instances of shared materials whose name contains the name of any
					// listed material. A null result from Find counts as false.
					if (Materials.Find(mat => renderers[i].sharedMaterials[j].name.Contains(mat.name)))
					{
						_clonedMaterials.Add(renderers[i].materials[j]);
					}
				}
			}
		}

		private void SetupMaterial(float alpha)
		{
			Alpha = alpha;

			foreach (var material in _clonedMaterials)
			{
				// A shader is swapped only past 0.99 in either direction; at exactly 0.99 the
				// current shader stays.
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

		private void StartAppearance()
		{
			_zoomed = false;
			_alpha = 0;
			_direction = 1;

			_timeLeft = ChangeTime;
		}

		private void StartDisappearance()
		{
			_zoomed = true;
			_alpha = 1;
			_direction = -1;

			_timeLeft = ChangeTime;
		}

		void Update()
		{
			if (_timeLeft > 0)
			{
				float deltaTime = Env.realTime.Delta;
				_timeLeft -= deltaTime;

				// Uses Env.realTime.Delta. With ChangeTime 0.15 and a delta of 0.05, alpha moves
				// by 1/3 per frame and goes from 0 to 1 in three frames.
				_alpha = Mathf.Clamp01(_alpha + _direction * deltaTime / ChangeTime);

				SetupMaterial(_alpha);
			}
		}

		public void OnHUDStateChanged(HUDState state)
		{
			// A fade starts only when the zoom state changes, so repeated messages for the same
			// state do not restart it.
			if (state == HUDState.Zoomed && !_zoomed)
			{
				StartDisappearance();
			}
			else if (state != HUDState.Zoomed && _zoomed)
			{
				StartAppearance();
			}

			_zoomed = state == HUDState.Zoomed;
		}

	}
}
