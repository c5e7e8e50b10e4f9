/*
 * Runs a sliding-block puzzle on a flat, row-major grid in which a piece covering several cells
 * appears at each index it covers. Clicking a piece works out which of the four directions all of
 * its cells can step into. With one option the piece moves at once, and with several an arrow
 * overlay is shown. Clicking an arrow calls Moving, which tweens the piece, rewrites the grid,
 * waits out the tween and then shows arrows again for the new position. Direction codes are 0 up,
 * 1 right, 2 down and 3 left, and Arrows child i stands for direction i.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using DG.Tweening;
using LitJson;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Random = UnityEngine.Random;

public class HuaRongDaoClickAction : NodeClickAction
{
    /// <summary>
    /// Cells indexed as rowIndex * col + column, so the list must hold row * col entries; null
    /// marks an empty cell.
    /// </summary>
    public List<GameObject> GameMap;
    public int col;
    public int row;
    /// <summary>
    /// Local-space distance moved for one cell step.
    /// </summary>
    public float MovingDistance;
    /// <summary>
    /// Milliseconds; divided by 1000 for the tween and used directly as the Task.Delay length.
    /// </summary>
    public int MovingDuration;
    public Transform Arrows;
    /// <summary>
    /// Piece last clicked; Moving always acts on this piece, so arrow clicks apply to it.
    /// </summary>
    GameObject focusGo;

    void Start()
    {
        Arrows.gameObject.SetActive(false);
    }

    public async override Task NodeClick(GameObject clickedGO)
    {
        // Arrow children are matched first, so a click on the overlay is never treated as a piece
        // selection.
        if(clickedGO == Arrows.transform.GetChild(0).gameObject)
        {
            Arrows.gameObject.SetActive(false);
            await Moving(0, false);
        }
        else if(clickedGO == Arrows.transform.GetChild(1).gameObject)
        {
            Arrows.gameObject.SetActive(false);
            await Moving(1, false);
        }
        else if(clickedGO == Arrows.transform.GetChild(2).gameObject)
        {
            Arrows.gameObject.SetActive(false);
            await Moving(2, false);
        }
        else if(clickedGO == Arrows.transform.GetChild(3).gameObject)
        {
            Arrows.gameObject.SetActive(false);
            await Moving(3, false);
        }
        else
        {
            // Switching to another piece hides arrows left over from the previous one; reclicking
            // the same piece keeps them.
            if (clickedGO != focusGo)
            {
                focusGo = clickedGO;
                Arrows.gameObject.SetActive(false);
            }

            List<int> isFocusIndex = new List<int>();
            for (int i = 0; i < GameMap.Count; i++)
            {
                if (GameMap[i] == clickedGO)
                {
                    isFocusIndex.Add(i);
                }
            }
            List<int> availableDirection = new List<int>();
            // A direction is allowed only if every cell of the piece has an in-bounds neighbour
            // that is empty or part of the same piece. For example, with col 4, a 2x2 piece at 5,
            // 6, 9 and 10 can move up only if cells 1 and 2 are null.
            if (isFocusIndex.All(n =>
            {
                return n >= col && (GameMap[n - col] == null || GameMap[n - col] == clickedGO);
            }))
            {
                availableDirection.Add(0);
            }
            if (isFocusIndex.All(n =>
            {
                // The modulo test stops a right step on the last column from wrapping into the
                // next row.
                return n % col < col - 1 && (GameMap[n + 1] == null || GameMap[n + 1] == clickedGO);
            }))
            {
                availableDirection.Add(1);
            }
            if (isFocusIndex.All(n =>
            {
                return n < row * col - col && (GameMap[n + col] == null || GameMap[n + col] == clickedGO);
            }))
            {
                availableDirection.Add(2);
            }
            if (isFocusIndex.All(n =>
            {
                return n % col > 0 && (GameMap[n - 1] == null || GameMap[n - 1] == clickedGO);
            }))
            {
                availableDirection.Add(3);
            }
            // With no allowed direction nothing happens.
            if (availableDirection.Count == 1)
            {
                await Moving(availableDirection[0], false);
            }
            else if (availableDirection.Count > 1)
            {
                // Arrows are placed on the piece, and only the children for allowed directions are
                // shown.
                Arrows.gameObject.SetActive(true);
                Arrows.localPosition = clickedGO.transform.localPosition;
                for (int i = 0; i < Arrows.childCount; i++)
                {
                    Arrows.GetChild(i).gameObject.SetActive(availableDirection.Contains(i));
                }
            }
        }
    }

    public async Task Moving(int dir,bool checkCompletion = true)
    {
        List<int> isFocusIndex = new List<int>();
        for (int i = 0; i < GameMap.Count; i++)
        {
            if (GameMap[i] == focusGo)
            {
                isFocusIndex.Add(i);
            }
        }
        // Snapshot taken so that the 'was the cell behind also this piece' tests read the layout
        // before the move while GameMap is being overwritten.
        List<GameObject> tempMap = GameMap.ToList();
        switch (dir)
        {
            case 0:
                focusGo.transform.DOLocalMoveY(focusGo.transform.localPosition.y + MovingDistance, (float)MovingDuration / 1000).SetEase(Ease.Linear);
                foreach(var item in isFocusIndex)
                {
                    // A cell is vacated only when the cell behind it was not the same piece. For
                    // example, with col 4, a piece at 5 and 9 moving up sets 9 to null because 13
                    // is not the piece, keeps 5 because 9 was the piece, and fills 1 and 5. The
                    // result is cells 1 and 5.
                    if (item >= (row * col) - col || (tempMap[item + col] != focusGo))
                    {
                        GameMap[item] = null;
                    }
                    GameMap[item - col] = focusGo;
                }
                break;
            case 1:
                focusGo.transform.DOLocalMoveX(focusGo.transform.localPosition.x + MovingDistance, (float)MovingDuration / 1000).SetEase(Ease.Linear);
                foreach (var item in isFocusIndex)
                {
                    if (item % col == 0 || (tempMap[item - 1] != focusGo))
                    {
                        GameMap[item] = null;
                    }
                    GameMap[item + 1] = focusGo;
                }
                break;
            case 2:
                focusGo.transform.DOLocalMoveY(focusGo.transform.localPosition.y - MovingDistance, (float)MovingDuration / 1000).SetEase(Ease.Linear);
                foreach (var item in isFocusIndex)
                {
                    if (item < col || (tempMap[item - col] != focusGo))
                    {
                        GameMap[item] = null;
                    }
                    GameMap[item + col] = focusGo;
                }
                break;
            case 3:
                focusGo.transform.DOLocalMoveX(focusGo.transform.localPosition.x - MovingDistance, (float)MovingDuration / 1000).SetEase(Ease.Linear);
                foreach (var item in isFocusIndex)
                {
                    if (item % col == col - 1 || (tempMap[item + 1] != focusGo))
                    {
                        GameMap[item] = null;
                    }
                    GameMap[item - 1] = focusGo;
                }
                break;
            default:
                break;
        }
        
        // The wait lets the tween finish, so the arrows below are placed at the piece's final
        // localPosition.
        await Task.Delay(MovingDuration);

        var clickedGO = focusGo;
        isFocusIndex = new List<int>();
        for (int i = 0; i < GameMap.Count; i++)
        {
            if (GameMap[i] == clickedGO)
            {
                isFocusIndex.Add(i);
            }
        }
        // Same direction test as in NodeClick, rerun on the updated grid.
        List<int> availableDirection = new List<int>();
        if (isFocusIndex.All(n =>
        {
            return n >= col && (GameMap[n - col] == null || GameMap[n - col] == clickedGO);
        }))
        {
            availableDirection.Add(0);
        }
        if (isFocusIndex.All(n =>
        {
            return n % col < col - 1 && (GameMap[n + 1] == null || GameMap[n + 1] == clickedGO);
        }))
        {
            availableDirection.Add(1);
        }
        if (isFocusIndex.All(n =>
        {
            return n < row * col - col && (GameMap[n + col] == null || GameMap[n + col] == clickedGO);
        }))
        {
            availableDirection.Add(2);
        }
        if (isFocusIndex.All(n =>
        {
            return n % col > 0 && (GameMap[n - 1] == null || GameMap[n - 1] == clickedGO);
        }))
        {
            availableDirection.Add(3);
        }
        // Unlike NodeClick, a single allowed direction only shows its arrow and does not move the
        // piece on its own.
        if (availableDirection.Count >= 1)
        {
            Arrows.gameObject.SetActive(true);
            Arrows.localPosition = clickedGO.transform.localPosition;
            for (int i = 0; i < Arrows.childCount; i++)
            {
                Arrows.GetChild(i).gameObject.SetActive(availableDirection.Contains(i));
            }
        }
        // Both calls in NodeClick pass false, so this check runs only for other callers that leave
        // the default.
        if (checkCompletion)
        {
           await controller.CheckCompletion();
        }
    }
}
