using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// What the generic pop-up dialog (GenericPopDialogMediator, "GENERIC_POP_DIALOG") shows: a copy
/// of Template whose ComponentType component (an AGenericPopPanel) gets Data and Handlers, under
/// the title Title.
/// </summary>
public interface IGenericPopData
{
	GameObject Template { get; }

	object Data { get; }

	Type ComponentType { get; }

	Dictionary<string, Action<object>> Handlers { get; }

	string Title { get; }
}
