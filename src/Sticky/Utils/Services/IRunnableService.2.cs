namespace Sticky.Utils.Services {
	public interface IRunnableService : Sticky.Utils.Services.IService{
		bool IsRunning { get; }
		void Start();
		void Stop();
	}

}
