/*
 * Contracts for commands, the model and proxies; the model registers proxies, and checks for,
 * retrieves or removes them by proxy name string.
 */
namespace PureMVC.Interfaces
{
	public interface ICommand
	{
		void Execute(INotification notification);
	}

	public interface IModel
	{
		void RegisterProxy(IProxy proxy);

		IProxy RetrieveProxy(string proxyName);

		IProxy RemoveProxy(string proxyName);

		void RemoveAllProxy();

		bool HasProxy(string proxyName);
	}

	public interface IProxy
	{
		string ProxyName { get; }

		object Data { get; set; }

		void OnRegister();

		void OnRemove();
	}
}
