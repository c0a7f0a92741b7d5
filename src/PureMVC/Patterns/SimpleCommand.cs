// PureMVC (part written beside the tree's interfaces): base of the commands; a new instance runs per notification.
using PureMVC.Interfaces;

namespace PureMVC.Patterns
{
	public class SimpleCommand : Notifier, ICommand
	{
		public virtual void Execute(INotification notification)
		{
		}
	}
}
