/*
 * Stores map terrain in a square buffer whose side is MapMeditor.CHUNK_LEN * MapMeditor.TILE_LEN.
 * Each coordinate is first wrapped into [0, cols) or [0, rows) by LimitTerrainCoord and then
 * reduced modulo the buffer side. Wrapped coordinates that differ by a multiple of that side share
 * one cell, and the later SetTerrain overwrites the earlier one. The constructor also sets the
 * static MapTerrainVO.currentPlayer, which all instances share.
 */
using System;
using UnityEngine;

public class MapVO
{	
	public MapTerrainVO[,] terrains;
	
	private int mapCols;
	private int mapRows;
	
	public MapVO(int cols, int rows, PlayerVO currentPlayer = null)
	{
		this.mapCols = cols;
		this.mapRows = rows;
		MapTerrainVO.currentPlayer = currentPlayer;
		
		this.terrains = new MapTerrainVO[MapMeditor.CHUNK_LEN * MapMeditor.TILE_LEN, MapMeditor.CHUNK_LEN * MapMeditor.TILE_LEN];
	}
	
	public void SetTerrain(int x, int y, MapTerrainVO vo)
	{
		int newX = GetBufferX(x);
		int newY = GetBufferY(y);

		if (newX >= MapMeditor.CHUNK_LEN * MapMeditor.TILE_LEN || newY >= MapMeditor.CHUNK_LEN * MapMeditor.TILE_LEN)
			return;

		this.terrains[newX, newY] = vo;
	}
	
	/// <summary>
	/// Returns null for an empty cell; any exception is logged through Debuger and also gives null.
	/// </summary>
	public MapTerrainVO GetTerrain(int x, int y)
	{
		int newX = LimitTerrainCoord(x, 0, mapCols);
        int newY = LimitTerrainCoord(y, 0, mapRows);

        newX = GetBufferX(newX);
        newY = GetBufferY(newY);

        try
		{

            if (this.terrains[newX, newY] != null)
                return this.terrains[newX, newY];


            return null;
		}
		catch (Exception e)
		{
			Debuger.LogError("MapVO::GetTerrain() - " + e.Message);
		}

		return null;
	}

	// 一定要能转回(cols, rows)
	public static int LimitTerrainCoord(int coord, int min, int max)
    {
		int result = coord;

		if (result < min)
		{
			// Adds the smallest multiple of max that makes the value non-negative. With max 10, -3
			// becomes 7, and -23 becomes 7 because ceil(2.3) is 3 and -23 + 30 = 7. min only
			// decides whether this branch runs.
			result += Convert.ToInt32((Mathf.Ceil((float)result / (float)-max)) * max);
		}
		else if (result >= max)
		{
			// Values at or above max wrap, so 23 with max 10 becomes 3.
			result = result % max;
		}

		return result;
	}

	public static int GetLimitedCoordX(int x, int cols)
	{
		return LimitTerrainCoord(x, 0, cols);
	}
	
	public static int GetLimitedCoordY(int y, int rows)
	{
		return LimitTerrainCoord(y, 0, rows);
	}
	
	/// <summary>
	/// Wraps x onto the map width, then folds it into the buffer width, giving the column index
	/// used by SetTerrain.
	/// </summary>
	private int GetBufferX(int x)
	{
        int tmpX = LimitTerrainCoord(x, 0, mapCols);

		return (tmpX % (MapMeditor.CHUNK_LEN * MapMeditor.TILE_LEN));
	}

	private int GetBufferY(int y)
	{
        int tmpY = LimitTerrainCoord(y, 0, mapRows);

		return (tmpY % (MapMeditor.CHUNK_LEN * MapMeditor.TILE_LEN));
	}
}
