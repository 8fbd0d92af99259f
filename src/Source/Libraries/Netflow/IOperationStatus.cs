namespace Services
{
	public interface IOperationStatus
	{
		void Create();
		void Destroy();
		string text { set; }
	}
}
