using System;

/// <summary>
/// A page that a dialog or a page container opens and closes. Data is given before Open.
/// </summary>
public interface IUIPage
{
	event EventHandler OpeningComplete;
	event EventHandler ClosingComplete;
	/// <summary>
	/// Raised when the page asks to go back to the page before it.
	/// </summary>
	event EventHandler GoBack;

	object Data { get; set; }

	void Open();

	void Close();
}
