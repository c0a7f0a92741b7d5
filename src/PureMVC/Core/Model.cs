// PureMVC (part written beside the tree's interfaces): the proxies, by name.
using System.Collections.Generic;
using PureMVC.Interfaces;

namespace PureMVC.Core
{
	public class Model : IModel
	{
		private readonly Dictionary<string, IProxy> m_proxyMap = new Dictionary<string, IProxy>();

		/// <summary>
		/// Registers the proxy under its name (replacing one of the same name) and calls its OnRegister.
		/// </summary>
		public virtual void RegisterProxy(IProxy proxy)
		{
			m_proxyMap[proxy.ProxyName] = proxy;
			proxy.OnRegister();
		}

		public virtual IProxy RetrieveProxy(string proxyName)
		{
			IProxy proxy;
			if (proxyName != null && m_proxyMap.TryGetValue(proxyName, out proxy))
				return proxy;
			return null;
		}

		/// <summary>
		/// Removes the proxy, calls its OnRemove and returns it; null if none has that name.
		/// </summary>
		public virtual IProxy RemoveProxy(string proxyName)
		{
			IProxy proxy = RetrieveProxy(proxyName);
			if (proxy == null)
				return null;
			m_proxyMap.Remove(proxyName);
			proxy.OnRemove();
			return proxy;
		}

		/// <summary>
		/// Removes every registered proxy, each as <see cref="RemoveProxy"/> does (one an
		/// earlier OnRemove already removed is skipped).
		/// </summary>
		public virtual void RemoveAllProxy()
		{
			foreach (string proxyName in new List<string>(m_proxyMap.Keys))
				RemoveProxy(proxyName);
		}

		public virtual bool HasProxy(string proxyName)
		{
			return proxyName != null && m_proxyMap.ContainsKey(proxyName);
		}
	}
}
