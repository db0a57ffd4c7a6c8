/*
 * Shows a string as a row of number-glyph sprite cells taken from TPBase2.SpriteManager2 and
 * attached to this object's transform. SetText removes any previous cells, then lays new ones left
 * to right from x 0, each placed after the widths of the cells before it. SetSpriteColor recolors
 * the live cells and keeps the color for later text, and Destructor removes the cells.
 */
using System.Collections.Generic;
using UnityEngine;

public class TPTextureNumberMeta2 : TPObjectSuper
{
    List<TPSpriteCell2> cells = new List<TPSpriteCell2>();
    /// <summary>
    /// Kept so that cells made by later SetText calls get the color last set.
    /// </summary>
    Color cellColor = new Color(0.5f, 0.5f, 0.5f, 0.5f);

    public bool bTextShown { get; private set; }

    public virtual void Awake()
    {
        if (_bInitialized)
            return;

        _bInitialized = true;

        thisTransform = transform;
        Accessory = GetAccessory(this);
        Accessory.SpriteMode = TPSpriteMode.PLANE;

        TPObjectAwake();
    }

    public void SetText(string text)
    {
        // Old cells are removed before the manager check, so without a manager the text is cleared
        // and bTextShown is false.
        RemoveCells();

        TPSpriteManager2 manager = TPBase2.SpriteManager2;
        if (manager == null)
            return;

        float x = 0f;
        for (int i = 0; i < text.Length; i++)
        {
            TPSpriteCell2 cell = GetCharCell(manager, text[i]);
            if (cell == null)
            {
                // Characters without a cell are dropped, and whitespace also advances x by the
                // manager's space width.
                if (char.IsWhiteSpace(text[i]))
                    x += manager.GetNumberSpaceWidth();
                continue;
            }

            cell.clientTransform = thisTransform;
            cell.Align = TPAlign.X_LEFT;
            cell.Rotation = Quaternion.identity;
            cell.Scale = Vector3.one;
            cell.color = cellColor;
            cell.Pos = new Vector3(x, 0f, 0f);
            // If '1' is 10 wide and '2' is 12 wide, "12" puts them at x 0 and 10, leaving x at 22.
            x += GetCellWidth(cell);
            cells.Add(cell);
        }

        // True even when no cell was placed, as for an empty string.
        bTextShown = true;
    }

    public override void SetSpriteColor(Color c)
    {
        cellColor = c;
        for (int i = 0; i < cells.Count; i++)
        {
            cells[i].color = c;
        }
    }

    public override void Destructor()
    {
        RemoveCells();
        base.Destructor();
    }

    void RemoveCells()
    {
        for (int i = 0; i < cells.Count; i++)
        {
            cells[i].Remove();
        }
        cells.Clear();
        bTextShown = false;
    }

    static float GetCellWidth(TPSpriteCell2 cell)
    {
        // Width is the span of x over the original vertices, so at least one vertex is needed; x
        // values -4, 4 and 6 give 10.
        float min = cell.originalVertices[0].x;
        float max = min;
        for (int i = 1; i < cell.originalVertices.Length; i++)
        {
            float vx = cell.originalVertices[i].x;
            if (vx < min)
                min = vx;
            else if (vx > max)
                max = vx;
        }
        return max - min;
    }

    static TPSpriteCell2 GetCharCell(TPSpriteManager2 manager, char c)
    {
        if (c >= '0' && c <= '9')
            return manager.GetNumberCell(c - '0');

        switch (c)
        {
            case ',': return manager.GetNumberCommaCell();
            case '+': return manager.GetNumberPlusCell();
            case '-': return manager.GetNumberMinusCell();
            case '*': return manager.GetNumberMultipleCell();
            case '/': return manager.GetNumberDivideCell();
            case '.': return manager.GetNumberDotCell();
            case '#': return manager.GetNumberSharpCell();
            case '$': return manager.GetNumberMoneyCell();
            case '%': return manager.GetNumberPercentCell();
            case '=': return manager.GetNumberEqualCell();
            case '<': return manager.GetNumberLessCell();
            case '>': return manager.GetNumberGreaterCell();
            case '(': return manager.GetNumberLBracketCell();
            case ')': return manager.GetNumberRBracketCell();
        }
        return null;
    }
}
