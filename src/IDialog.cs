using System;
using UnityEngine;

/// <summary>
/// A dialog frame as the DialogsManager drives it: it is given its settings, opened with a content
/// object and closed, and reports when its transitions are over.
/// </summary>
public interface IDialog
{
	string ID { get; set; }
	string Type { get; set; }
	string Title { get; set; }
	bool HasCloseButton { get; set; }
	object DialogParams { get; set; }
	bool AlwaysOnTop { get; set; }

	/// <summary>
	/// The content object shown in the dialog.
	/// </summary>
	GameObject Content { get; }

	event EventHandler OpeningComplete;
	event EventHandler ClosingComplete;
	event EventHandler CloseButtonClicked;
	/// <summary>
	/// Raised with a content object the dialog no longer shows, for its owner to destroy.
	/// </summary>
	event EventHandler<DisposePreviousContentEventArgs> DisposePreviousContent;

	void Open(GameObject content, object data, bool goBack);

	void Close();
}
