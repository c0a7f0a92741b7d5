// PureMVC (part written beside the tree's interfaces): one door to the model, the view and the controller.
using System;

namespace PureMVC.Interfaces
{
	public interface IFacade : INotifier
	{
		void RegisterProxy(IProxy proxy);

		IProxy RetrieveProxy(string proxyName);

		IProxy RemoveProxy(string proxyName);

		void RemoveAllProxy();

		bool HasProxy(string proxyName);

		void RegisterMediator(IMediator mediator);

		IMediator RetrieveMediator(string mediatorName);

		IMediator RemoveMediator(string mediatorName);

		void RemoveAllMediator();

		bool HasMediator(string mediatorName);

		void RegisterCommand(string notificationName, Type commandType);

		void RemoveCommand(string notificationName);

		void RemoveAllCommand();

		bool HasCommand(string notificationName);
	}
}
