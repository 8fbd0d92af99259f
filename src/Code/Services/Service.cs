/*
 * Base for the services: StartUp and ShutDown record srvState, the other hooks are empty, and
 * subclasses call the base methods inside their overrides.
 */
namespace Services
{
	public abstract class Service
	{
		public enum SrvState
		{
			Undefined,
			Running,
			Stoped
		};
		/// <summary>
		/// The state stays Undefined until StartUp first runs.
		/// </summary>
		public SrvState srvState;

		protected Service() { }

		public virtual void StartUp()
		{
			srvState = SrvState.Running;
		}
		public virtual void ShutDown()
		{
			srvState = SrvState.Stoped;
		}
		public virtual void Update() { }
		public virtual void DrawUnityGUI() { }
		public virtual void OnApplicationPause(bool pause) { }
	}
}
