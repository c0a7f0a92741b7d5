using System;

/// <summary>
/// Event data carrying one value (a tab index, a scale...).
/// </summary>
public class GeneralEventArgs : EventArgs
{
	public object body;

	public GeneralEventArgs(object body)
	{
		this.body = body;
	}
}
