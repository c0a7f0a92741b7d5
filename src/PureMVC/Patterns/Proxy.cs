// PureMVC (part written beside the tree's interfaces): base of the proxies (server data), registered by name.
using PureMVC.Interfaces;

namespace PureMVC.Patterns
{
	public class Proxy : Notifier, IProxy
	{
		protected string m_proxyName;
		protected object m_data;

		public Proxy() : this("Proxy", null)
		{
		}

		public Proxy(string proxyName) : this(proxyName, null)
		{
		}

		public Proxy(string proxyName, object data)
		{
			m_proxyName = proxyName ?? "Proxy";
			m_data = data;
		}

		public virtual string ProxyName
		{
			get { return m_proxyName; }
		}

		public virtual object Data
		{
			get { return m_data; }
			set { m_data = value; }
		}

		/// <summary>
		/// Called by the model once the proxy is registered.
		/// </summary>
		public virtual void OnRegister()
		{
		}

		/// <summary>
		/// Called by the model once the proxy is removed.
		/// </summary>
		public virtual void OnRemove()
		{
		}
	}
}
