/*
 * Lays out GameObjects as a grid of cells, with optional separator lines and a framed background.
 * Column widths and row heights come from columnsWidth and rowsHeight. Awake derives counts and
 * padding totals from them and calls Reposition, which sizes the frame, computes row tops and
 * column lefts while placing the lines, then moves each cell into place. Cells are kept row-major
 * in cells. When includedHeaderRow is set, the first row is a header that BindData skips and
 * FillDGrid and Empty keep.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[ExecuteInEditMode]
public class DGrid : MonoBehaviour {
	public UISlicedSprite vline;
	public UISlicedSprite hline;
	public UISlicedSprite frame;
	public UISlicedSprite frameBG;
	public UITiledSprite frameHeader;
	public int horizontalLineWeight = 1;
	public int verticalLineWeight = 1;
	public float leftPadding = 10.0f;
	public float rightPadding = 10.0f;
	public float topPadding = 10.0f;
	public float bottomPadding = 10.0f;
	public float columnPadding = 2.0f;
	public float rowPadding = 2.0f;
	public bool repositionNow;
	public bool generateCellObjectsNow;
	public bool drawRowLine = true;
	public bool drawColumnLine = true;
	public bool drawFrame = true;

	public float[] columnsWidth;
	public float[] rowsHeight;
	float rowWidth;
	float columnHeight;
	public bool rotateColumnSprite;
	public bool rotateRowSprite;

	public bool includedHeaderRow;
	/// <summary>
	/// Row-major: cell (row, column) is at row * columnCount + column, counting the header row when
	/// includedHeaderRow is set.
	/// </summary>
	public GameObject[] cells;

	private GameObject cellsGameObject;
	private List<UISlicedSprite> vlines = new List<UISlicedSprite>();
	private List<UISlicedSprite> hlines = new List<UISlicedSprite>();

	private int rowLineCount;
	private int columnLineCount;
	float totalRowPadding;
	float totalColumnPadding;
	float depth;
	/// <summary>
	/// Top y of each row, negative because rows run downward from -topPadding. DrawRowsLine fills
	/// it and PositionCellObjects reads it; columnsX holds the matching column lefts.
	/// </summary>
	List<float> rowsY;
	List<float> columnsX;
	int rowCount;
	int columnCount;

	public GameObject CellsGameObject {
		get {
			if (cellsGameObject != null) {
				return cellsGameObject;
			}

			if (transform.FindChild ("Cells") == null) {
				cellsGameObject = NGUITools.AddChild(gameObject);
				cellsGameObject.name = "Cells";
			} else {
				cellsGameObject = transform.FindChild("Cells").gameObject;
			}

			return cellsGameObject;
		}
	}

	void Awake () {
		// Until all three arrays exist nothing is laid out. Empty nulls two of them, so the grid
		// stays untouched until FillDGrid refills them.
		if (cells == null || rowsHeight == null || columnsWidth == null) {
			return;
		}

		if (vline != null) vline.gameObject.SetActive(false);
		if (hline != null) hline.gameObject.SetActive(false);
		if (frame != null) frame.pivot = UIWidget.Pivot.TopLeft;
		if (frameHeader != null) frameHeader.pivot = UIWidget.Pivot.TopLeft;
		if (frameBG != null) frameBG.pivot = UIWidget.Pivot.TopLeft;

		rowCount = rowsHeight.Length;
		rowLineCount = rowCount > 0 ? rowCount - 1 : 0;
		columnCount = columnsWidth.Length;
		columnLineCount = columnCount > 0 ? columnCount - 1 : 0;
		// Padding sits only between rows or columns: 3 rows with rowPadding 2 give 2 gaps, 4 units
		// in all.
		totalRowPadding = rowPadding * rowLineCount;
		totalColumnPadding = columnPadding * columnLineCount;
		depth = transform.localPosition.z;
		// Because the lists start empty, the first Reposition appends every coordinate and later
		// ones overwrite them in place.
		rowsY = new List<float>(rowCount);
		columnsX = new List<float>(columnCount);
		Reposition();
	}

	void LateUpdate () {
		if (repositionNow) {
			repositionNow = false;
			Reposition();
		}
		
		if (generateCellObjectsNow) {
			generateCellObjects();
		}
	}

	public static void DictionaryStringHandler(GameObject itemComponent, object data) {
	}

	public void BindData<T> (T data, BindDataHandler<T> handler) {
		if (handler == null) {
			throw new MissingReferenceException("You need a BindDataHandler.");
		}
		// Skips the header row: with 3 columns and 4 rows the handler gets cells[3] to cells[11],
		// nine objects.
		if (includedHeaderRow) {
			var gamesObjects = new List<GameObject>();;
			for (var i = columnCount; i < rowCount * columnCount; i++) {
				gamesObjects.Add(cells[i]);
			}
			handler(gamesObjects.ToArray(), data);
		} else {
			handler(cells, data);
		}
	}

	void Reposition () {
		if (cells == null || rowsHeight == null || columnsWidth == null) {
			return;
		}

		var totalWidth = caculateTotalWidth();
		var totalHeight = caculateTotalHeight();

		if (drawFrame) {
			if (frame != null){
				frame.transform.localScale = new Vector3(totalWidth, totalHeight, 1.0f);
				frame.transform.localPosition = Vector3.zero;
			}
			
			if (frameBG != null) {
				// frameBG is inset 4 units on every side of frame. frameHeader is inset 2 units
				// and is 50 high.
				frameBG.transform.localScale = new Vector3(totalWidth - 8, totalHeight - 8, 0.0f);
				frameBG.transform.localPosition = new Vector3(4, -4, 0.0f);
			}

			if (frameHeader != null){
				frameHeader.transform.localScale = new Vector3(totalWidth - 4, 50, 1.0f);
				frameHeader.transform.localPosition = new Vector3(2, -2, 0.0f);
			}
		}

		// Order matters: the two draw methods fill rowsY and columnsX, which PositionCellObjects
		// reads.
		DrawRowsLine();
		DrawColumnsLine();
		PositionCellObjects();
	}

	void PositionCellObjects () {
		GameObject cell;
		UIWidget widget;

		int i = 0;
		int j = 0;

		for (int index = 0, count = cells.Length; index < count; index++) {
			// columnLineCount + 1 equals columnCount here, so this splits the flat index into row
			// i and column j.
			i = index / (columnLineCount + 1);
			j = index % (columnLineCount + 1);

			if (cells[index] != null) {
				cell = cells[index];
				var _scale = cell.transform.localScale;
				// Reparenting keeps world scale by changing localScale, so the earlier local scale
				// is put back.
				cell.transform.parent = CellsGameObject.transform;
				cell.transform.localScale =  _scale;

				if ((widget = cell.GetComponent("UIWidget") as UIWidget) != null) {
					// The pivot picks the anchor point. Center uses the cell's middle, Left and
					// Right the vertical middle of that edge, and anything else the top-left
					// corner.
					switch(widget.pivot) {
					case UIWidget.Pivot.Center:
						cell.transform.localPosition = new Vector3(
							columnsX[j] + columnsWidth[j] / 2.0f,
							rowsY[i] - rowsHeight[i] / 2.0f,
							depth
						);
						break;
					case UIWidget.Pivot.Left:
						cell.transform.localPosition = new Vector3(
							columnsX[j],
							rowsY[i] - rowsHeight[i] / 2.0f,
							depth
						);
						break;
					case UIWidget.Pivot.Right:
						cell.transform.localPosition = new Vector3(
							columnsX[j] + columnsWidth[j],
							rowsY[i] - rowsHeight[i] / 2.0f,
							depth
						);
						break;
					default:
						cell.transform.localPosition = new Vector3(
							columnsX[j],
							rowsY[i],
							depth
						);
						break;
					}
				} else {
					cell.transform.localPosition = new Vector3(
						columnsX[j],
						rowsY[i],
						depth
					);
				}
			}
		}
	}

	void DrawRowsLine () {
		rowWidth = caculateSum(columnsWidth, columnsWidth.Length) + totalColumnPadding;
		// Appends while the list is short of rowCount and otherwise overwrites. Either way the
		// first row's top is -topPadding.
		if (rowsY.Count < rowCount || rowsY.Count == 0) {
			rowsY.Add(-topPadding);
		} else {
			rowsY[0] = -topPadding;
		}

		for (var i = 0; i < rowLineCount; i++) {
			var index = i + 1;
			// Top of row index: with heights 40 and 40, topPadding 10 and rowPadding 2, row 1
			// starts at y = 40 + 10 + 2 = 52.
			var y = caculateSum(rowsHeight, index) + topPadding + rowPadding * index;
			if (rowsY.Count <  rowCount) {
				rowsY.Add(-y);
			} else {
				rowsY[index] = -y;
			}

			if (drawRowLine) {
				UISlicedSprite line;
				// Line objects come from vlines first, then from an existing child named GridR_n,
				// and only otherwise are cloned from vline.
				if (vlines.Count > i) {
					line = vlines[i];
				} else {
					if (transform.Find("GridR_" + index) == null) {
						line = UnityEngine.Object.Instantiate(vline) as UISlicedSprite;
					} else {
						line = transform.Find ("GridR_" + index).gameObject.GetComponent("UISlicedSprite") as UISlicedSprite;
					}
					line.name = "GridR_" + index;
					line.gameObject.SetActive(true);
					vlines.Add(line);
				}

				line.pivot = UIWidget.Pivot.TopLeft;
				var tran = line.gameObject.transform;
				tran.parent = transform;
				tran.localScale = new Vector3(rowWidth, verticalLineWeight, 1.0f);
				// Centres the line in the gap above the row: with rowPadding 2 and weight 1 it
				// sits at -(52 - 1.5) = -50.5.
				tran.localPosition = new Vector3(leftPadding, -(y - (rowPadding + verticalLineWeight) / 2f), depth);
			}
		}
	}

	void DrawColumnsLine () {
		columnHeight = caculateSum(rowsHeight, rowsHeight.Length) + totalRowPadding;
		if (columnsX.Count < columnCount || columnsX.Count == 0) {
			columnsX.Add(leftPadding);
		} else {
			columnsX[0] = leftPadding;
		}

		for (var j = 0; j < columnLineCount; j++) {
			var index = j + 1;
			// Left edge of column index: widths of 100, leftPadding 10 and columnPadding 2 give x
			// = 112 for column 1.
			var x = caculateSum(columnsWidth, index) + leftPadding + columnPadding * index;

			if (columnsX.Count <  columnCount) {
				columnsX.Add(x);
			} else {
				columnsX[index] = x;
			}

			if (drawColumnLine) {
				UISlicedSprite line;
				if (hlines.Count > j) {
					line = hlines[j];
				} else {
					if (transform.Find("GridC_" + index) == null) {
						line = UnityEngine.Object.Instantiate(hline) as UISlicedSprite;
					} else {
						line = transform.Find ("GridC_" + index).gameObject.GetComponent("UISlicedSprite") as UISlicedSprite;
					}
					line.name = "GridC_" + index;
					line.gameObject.SetActive(true);
					hlines.Add(line);
				}

				line.pivot = UIWidget.Pivot.TopLeft;
				var tran = line.gameObject.transform;
				tran.parent = transform;
			
				// The length goes in x and the sprite is turned a quarter turn about z. This
				// happens only while its world z angle is still 0, so repeated layouts do not turn
				// it again.
				if (rotateColumnSprite){
					tran.localScale = new Vector3(columnHeight, horizontalLineWeight, 1.0f);
					if(tran.eulerAngles.z == 0) {
						tran.Rotate (Vector3.back * 90);
					}
				} else {
					tran.localScale = new Vector3(horizontalLineWeight, columnHeight, 1.0f);
				}

				tran.localPosition = new Vector3(x - (columnPadding + horizontalLineWeight) / 2f, -topPadding, depth);
			}
		}
	}

	public void FillDGrid(int columns, int default_width, int rows, int default_height, GameObject[] new_cells) {
		columnsWidth = new float[columns];
		for (int i = 0;  i < columns; i++) {
			columnsWidth[i] = default_width;
		}

		rowsHeight = includedHeaderRow ? new float[rows + 1] : new float[rows];
		for (int i = 0;  i < rowsHeight.Length; i++) {
			rowsHeight[i] = default_height;
		}

		// Keeps the first columnCount existing cells as the header. columnCount still holds the
		// value from the last Awake, and the call at the end then recomputes it.
		if (includedHeaderRow) {
			var list = new List<GameObject>();
			for (int i = 0;  i < columnCount; i++) {
				list.Add(cells[i]);
			}
			foreach(var cell in new_cells) {
				list.Add(cell);
			}
			cells = list.ToArray();
		} else {
			cells = new_cells;
		}

		Awake();
	}

	public void Empty() {
		columnsWidth = null;
		rowsHeight = null;
	
		foreach(var line in vlines) {
			NGUITools.DestroyImmediate(line.gameObject);
		}
		foreach(var line in hlines) {
			NGUITools.DestroyImmediate(line.gameObject);
		}
		
		vlines = new List<UISlicedSprite>();
		hlines = new List<UISlicedSprite>();
		
		GameObject[] _cells = new GameObject[columnCount];

		// With a header only the first columnCount cells survive. Without one, every cell is
		// destroyed and cells becomes null.
		if (includedHeaderRow) {
			for (int i = 0;  i < columnCount; i++) {
				_cells[i] = cells[i];
			}
			
			for (int i = columnCount, len = cells.Length; i < len; i++) {
				NGUITools.DestroyImmediate(cells[i]);
			}
		
			cells = _cells;
		} else {
			foreach(var cell in cells) {
				NGUITools.DestroyImmediate(cell);
			}
			cells = null;
		}
	}

	public void SetCellAt (int row, int column, GameObject cell) {
		int index = row * columnCount + column;
		this.cells[index] = cell;
	}

	void generateCellObjects () {
	}

	float caculateTotalWidth () {
		float total = leftPadding + rightPadding;

		// Example: left and right padding of 10, three widths of 100 and columnPadding 2 give 20 +
		// 300 + 4 = 324.
		return total + caculateSum(columnsWidth, columnsWidth.Length) + totalColumnPadding;
	}

	float caculateSum(float[] list, int size = 1) {
		// Sums the first size entries, capped at the array length. The default of 1 sums only the
		// first entry, and an empty array gives 0.
		var result = size >= list.Length ? list.Length : size;
		float tmp = 0;

		for(int index = 0; index < result; index++) {
			tmp += list[index];
		}

		return tmp;
	}

	float caculateTotalHeight () {
		float total = topPadding + bottomPadding;
		return total + caculateSum(rowsHeight, rowsHeight.Length) + totalRowPadding;
	}
}
