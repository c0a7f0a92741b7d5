using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A row that a TableView creates from a template, reuses by Type and lays out by its height.
/// </summary>
public interface IListItem
{
	object Data { get; set; }

	/// <summary>
	/// Reuse key: a row is only handed out again for a row of the same type.
	/// </summary>
	string Type { get; }

	int ItemIndex { get; set; }

	ListContent listContent { get; set; }

	TableView TableView { get; set; }

	bool Visible { get; set; }

	float Width { get; }

	float Height { get; }

	Vector3 Position { get; set; }

	bool IsChecked();

	void SetHandlers(Dictionary<string, EventHandler<ListItem.ItemEventArgs>> handlers);

	void EnterEditMod(bool needAnimation = true);

	void QuitEditMod(bool needAnimation = true);

	void OnCheck(bool isChecked);
}
