using UnityEngine;

/// <summary>
/// Fills a grid's cell objects from data (DGrid.BindData hands it the cells, header row left out).
/// </summary>
public delegate void BindDataHandler<T>(GameObject[] cells, T data);
