using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// What the generic pop-up dialog shows: a copy of Template, whose ComponentType component (an
/// AGenericPopPanel) gets Data and Handlers, under the title Title.
/// </summary>
public class GenericPopData : IGenericPopData
{
	private GameObject template;
	private object data;
	private Type componentType;
	private Dictionary<string, Action<object>> handlers;
	private string title;

	public GenericPopData(GameObject template, object data, Type componentType, Dictionary<string, Action<object>> handlers, string title)
	{
		this.template = template;
		this.data = data;
		this.componentType = componentType;
		this.handlers = handlers;
		this.title = title;
	}

	public GameObject Template
	{
		get { return template; }
	}

	public object Data
	{
		get { return data; }
	}

	public Type ComponentType
	{
		get { return componentType; }
	}

	public Dictionary<string, Action<object>> Handlers
	{
		get { return handlers; }
	}

	public string Title
	{
		get { return title; }
	}
}
