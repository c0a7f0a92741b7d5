using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The content of the generic pop-up dialog: it is given the data to show and the handlers of its
/// buttons, by name.
/// </summary>
public abstract class AGenericPopPanel : MonoBehaviour
{
	public virtual void SetData(object data)
	{
	}

	public virtual void SetHandlers(Dictionary<string, Action<object>> handlers)
	{
	}
}
