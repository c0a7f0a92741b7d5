// PureMVC (part written beside the tree's interfaces): the plain notification that SendNotification builds.
using PureMVC.Interfaces;

namespace PureMVC.Patterns
{
	/// <summary>
	/// Carries a name, an optional body and an optional type. Facade.SendNotification builds one
	/// for each send, and the view passes it to each observer of that name.
	/// </summary>
	public class Notification : INotification
	{
		private readonly string m_name;
		/// <summary>
		/// Unlike the name and the type, the body can be replaced after construction through Body.
		/// </summary>
		private object m_body;
		private readonly string m_type;

		/// <summary>
		/// A missing body or type is stored as null.
		/// </summary>
		public Notification(string name) : this(name, null, null)
		{
		}

		public Notification(string name, object body) : this(name, body, null)
		{
		}

		public Notification(string name, object body, string type)
		{
			m_name = name;
			m_body = body;
			m_type = type;
		}

		public string Name
		{
			get { return m_name; }
		}

		public object Body
		{
			get { return m_body; }
			set { m_body = value; }
		}

		public string Type
		{
			get { return m_type; }
		}
	}
}
