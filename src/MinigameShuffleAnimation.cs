/*
 * Shuffles the minigame's item slots as a chain of 20 swaps between grid neighbours, starting from
 * the constructor. Each swap picks a random cell and a neighbour whose pair hasn't been used in
 * the current round, and tweens the two items into each other's places. It records the exchange in
 * itemIndexesMap, which maps grid cell to item index. Tween A's finish callback starts the next
 * swap, so only one swap moves at a time. After the last swap, ResetBoxPositions sets positions
 * from the map and AnimComplete fires.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

public class MinigameShuffleAnimation
{
    /// <summary>
    /// Cells are row-major in rows of three: cell i is in row i / 3 and column i % 3.
    /// </summary>
    private const int NUM_COLS = 3;
    private const int NUM_ITEMS_TO_SHUFFLE = 20;
    private const float BOX_MOVE_DURATION = 0.065f;

    private MinigameDialog dialog;
    private int shuffleCount;
    private int selectedItemIndexInMap;
    private int otherItemIndexInMap;
    /// <summary>
    /// itemIndexesMap[cell] is the index in Items of the item now in that cell; it starts as the
    /// identity.
    /// </summary>
    private int[] itemIndexesMap;
    private List<int[]> shuffledPair;

    public MinigameShuffleAnimation(MinigameDialog dialog)
    {
        this.dialog = dialog;

        InitMap();
        ResetShuffedPair();

        ShuffleABox();
    }

    public event System.EventHandler AnimComplete;

    private MinigameItem[] Items
    {
        get
        {
            return dialog.ItemSlots;
        }
    }

    private int NumItems
    {
        get
        {
            return Items.Length;
        }
    }

    private void InitMap()
    {
        itemIndexesMap = new int[NumItems];
        for (int index = 0; index < NumItems; index++)
        {
            itemIndexesMap[index] = index;
        }
    }

    /// <summary>
    /// Reads the position of the item in each cell, then gives item k the position read for cell k.
    /// With map {1,0,2}, item 0 takes item 1's position and item 1 takes item 0's.
    /// </summary>
    private void ResetBoxPositions()
    {
        Vector3[] positions = new Vector3[NumItems];

        for (int mapIndex = 0; mapIndex < NumItems; mapIndex++)
        {
            positions[mapIndex] = Items[(itemIndexesMap[mapIndex])].transform.localPosition;
        }

        for (int itemIndex = 0; itemIndex < NumItems; itemIndex++)
        {
            Items[itemIndex].transform.localPosition = positions[itemIndex];
        }
    }

    private void ShuffleABox()
    {
        shuffleCount += 1;
        UpdateShuffledPair();
        PickItemsToSwap();
        CreateItemTweens();
    }

    private void UpdateShuffledPair()
    {
        // The division is done in integers before the cast, so 9 items and 10 items both give 3
        // rows. With 3 rows and 3 columns, maxPairNum is 4 × 3 = 12, and the pair history is
        // cleared once that many have been used.
        int numRows = (int)Mathf.Ceil((float)(NumItems / NUM_COLS));
        int maxPairNum = NUM_COLS >= numRows ? 4 * numRows : (numRows + 1) * NUM_COLS;

        if (shuffledPair.Count >= maxPairNum)
        {
            ResetShuffedPair();
        }
    }

    private void ResetShuffedPair()
    {
        this.shuffledPair = new List<int[]>();
    }

    private void PickItemsToSwap()
    {
        // Direction 0 is left, 1 right, 2 up and 3 down; the checks below turn a move off the grid
        // the other way, so cell 0 with direction 0 becomes direction 1 and swaps with cell 1.
        selectedItemIndexInMap = Random.Range(0, NumItems);

        int swapDirection = Random.Range(0, 4);
        if (selectedItemIndexInMap / NUM_COLS < 1 && swapDirection == 2)
        {
            swapDirection = 3;
        }

        if (selectedItemIndexInMap / NUM_COLS >= NumItems / NUM_COLS - 1 && swapDirection == 3)
        {
            swapDirection = 2;
        }

        if (selectedItemIndexInMap % NUM_COLS == 0 && swapDirection == 0)
        {
            swapDirection = 1;
        }

        if (selectedItemIndexInMap % NUM_COLS == (NUM_COLS - 1) && swapDirection == 1)
        {
            swapDirection = 0;
        }

        switch (swapDirection)
        {
            case 0:
                otherItemIndexInMap = selectedItemIndexInMap - 1;
                break;
            case 1:
                otherItemIndexInMap = selectedItemIndexInMap + 1;
                break;
            case 2:
                otherItemIndexInMap = selectedItemIndexInMap - NUM_COLS;
                break;
            case 3:
                otherItemIndexInMap = selectedItemIndexInMap + NUM_COLS;
                break;
        }

        // Pairs match in either order, so after 3 with 4, the pair 4 with 3 is also blocked until
        // the history resets. A repeat retries by recursion with new random picks.
        bool findPair = shuffledPair.Any((int[] arg) =>
        {
            return ((arg[0] == selectedItemIndexInMap && arg[1] == otherItemIndexInMap) ||
                (arg[1] == selectedItemIndexInMap && arg[0] == otherItemIndexInMap));
        });

        if (!findPair)
        {
            shuffledPair.Add(new int[] { selectedItemIndexInMap, otherItemIndexInMap });
        }
        else
        {
            PickItemsToSwap();
        }
    }

    private void CreateItemTweens()
    {
        GameObject selectedBatchItemGO = Items[(itemIndexesMap[selectedItemIndexInMap])].gameObject;
        GameObject otherItemGO = Items[(itemIndexesMap[otherItemIndexInMap])].gameObject;

        TweenPosition tweenPositionA = null;
        TweenPosition tweenPositionB = null;

        // Attached only to tween A. Both tweens share a duration, so B is snapped to its target
        // and disabled here before the next swap starts.
        UITweener.OnFinished onFinished = (UITweener tween) =>
        {
            tweenPositionB.enabled = false;
            otherItemGO.transform.localPosition = tweenPositionB.to;
            if (shuffleCount < NUM_ITEMS_TO_SHUFFLE)
            {
                ShuffleABox();
            }
            else
            {
                ResetBoxPositions();
                if (AnimComplete != null)
                {
                    AnimComplete(this, System.EventArgs.Empty);
                }                
            }
            return;
        };

        // Both tweens take their targets from the two items' current positions, read before the
        // map is updated below.
        tweenPositionA = TweenPosition.Begin(selectedBatchItemGO, BOX_MOVE_DURATION, otherItemGO.transform.localPosition);
        tweenPositionA.onFinished = onFinished;
        tweenPositionB = TweenPosition.Begin(otherItemGO, BOX_MOVE_DURATION, selectedBatchItemGO.transform.localPosition);

        // Exchanges the item indexes of the two cells, so later swaps and ResetBoxPositions see
        // the new layout.
        int indexInMap = itemIndexesMap[selectedItemIndexInMap];
        itemIndexesMap[selectedItemIndexInMap] = itemIndexesMap[otherItemIndexInMap];
        itemIndexesMap[otherItemIndexInMap] = indexInMap;
    }
}
