/*
 * Hands out random unoccupied cells and reports when none are left.
 */
using System.Collections.Generic;
using System.Linq;
using OBTAVEL;
using UnityEngine;

public class DressCupboard : MonoBehaviour
{
    [SerializeField] private List<DressCupboardCell> _cupboardCells;

    public Transform GetFreeCell()
    {
        // Shuffling and then taking the first gives a random free cell. On an empty list First
        // throws, so callers must check IsFull first.
        var notBusyCells = _cupboardCells.Where(cell => !cell.isBusy).ToList().Shuffle();
        var freeCell = notBusyCells.First();
        freeCell.isBusy = true;

        return freeCell.cell;
    }

    public bool IsFull()
    {
        return _cupboardCells.All(cell => cell.isBusy);
    }
}
