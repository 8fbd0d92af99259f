using Zenmetor.Animations;
using Zenmetor.UIAnimation;
using UnityEngine;

namespace Zenmetor.ContractKiller3
{
    /// <summary>
    /// MaskTransitionEffect encapsulates usage of shader slit to capture movement
    /// from current UI hierachy to another scene.
    /// </summary>
    public class MaskTransitionEffect : MonoBehaviour
    {
        private const string RESOURCE_PATH = "GUI/Common/Prefabs/MaskTransitionEffect";
        private const float GRID_SCALE = 0.5f;  // The lower the value, the larger tiles there are

        public UITexture overlayTexture;
        public UIAnimationShaderMaskTransition overlayTextureAnimation;

        private static MaskTransitionEffect _instance = null;
        private RenderTexture _texture;

        private void Awake()
        {
            _texture = new RenderTexture(Screen.width, Screen.height, 0);
        }

        private void OnDestroy()
        {
            _texture.Release();
            Destroy(_texture);
            _texture = null;
        }

        private static MaskTransitionEffect instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = Utils.LoadAndInstantiate(RESOURCE_PATH).GetComponent<MaskTransitionEffect>();
                    _instance.transform.parent = UIRoot.list[0].transform;
                    _instance.transform.localScale = Vector3.one;
                }
                return _instance;
            }
        }

        /// <summary>
        /// Captures screen as a texture and assigns it to an overlay texture.
        /// </summary>
        public static void CaptureScreen()
        {
            instance.CaptureScreenImpl();
        }

        /// <summary>
        /// Plays a transition animation.
        /// </summary>
        public static void PlayTransition()
        {
            instance.PlayTransitionImpl();
        }

        private void CaptureScreenImpl()
        {
            Camera camera = UICamera.list[0].cachedCamera;
            camera.targetTexture = _texture;
            camera.Render();
            camera.targetTexture = null;

            overlayTexture.mainTexture = _texture;
        }

        private void PlayTransitionImpl()
        {
            gameObject.SetActive(true);

            // setup projection
            overlayTextureAnimation.textureProjection = new Vector2(Utils.GetScreenAspect() / GRID_SCALE, 1f / GRID_SCALE);

            // hack for 1024x768
            overlayTextureAnimation.skipFramesAfterStart = 4;
            overlayTextureAnimation.onFinish = delegate()
            {
                overlayTexture.mainTexture = null;
                _texture.Release();

                gameObject.SetActive(false);
                overlayTextureAnimation.onFinish = null;
            };

            // start animation
            overlayTextureAnimation.Play();
        }
    }
}
