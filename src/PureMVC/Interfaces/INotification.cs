// PureMVC (part written beside the tree's interfaces): a named message with an optional body and type.
namespace PureMVC.Interfaces
{
	public interface INotification
	{
		string Name { get; }

		/// <summary>
		/// Settable: commands replace the body before handing the notification on.
		/// </summary>
		object Body { get; set; }

		string Type { get; }
	}
}
