/*
 * Builds a square grid of InputField cells under a GridLayoutGroup. Solve reads the numbers typed
 * by the player into an int grid and fills it by recursive backtracking. Every number from 1 to
 * the side length must be unique in each row, each column and each square box, whose side is the
 * integer square root of the grid side. The solution is revealed cell by cell by a coroutine that
 * counts up to each value. The grid is row-major throughout: cell (row, col) is child row *
 * sizeTable + col.
 */
using UnityEngine;
using UnityEngine.SceneManagement; 
using UnityEngine.UI; 
using System; 
using System.Collections; 
using System.Collections.Generic; 

/// <summary>
/// Start reads the grid side from this component's constraintCount, so the component must be
/// present.
/// </summary>
[RequireComponent(typeof(GridLayoutGroup))]
public class Sudoku : MonoBehaviour
{
    public enum SudokuDifficulty
    {
        Easy = 0,
        Medium = 1,
        Hard = 2
    }

    [Header("Must be a non value of 5 / 7. Size Table is Row*Column")]
    public int sizeTable = 4;
    public SudokuDifficulty sudokuDifficulty;

    [Header("Instance to be duplicated to create the table")]
    [Space(4.0f)]
    public InputField inputField;

    /// <summary>
    /// Seconds spent on each counted step while a solved cell is revealed.
    /// </summary>
    public float lerpTime = 1f;

    [Space(4.0f)]
    private int nbOfText;

    private int[,] grid;

    /// <summary>
    /// filledColor and textColor mark the cells the player typed in. lerpColor is used while a
    /// solved cell counts up, and initialColor once that cell is done.
    /// </summary>
    public Color filledColor;
    public Color textColor;
    public Color initialColor;
    public Color lerpColor;

    void Start()
    {
        // The inspector value of sizeTable is overwritten here, so the layout's constraint count
        // alone sets the grid side.
        sizeTable = GetComponent<GridLayoutGroup>().constraintCount;

        // Only sizeTable * sizeTable - 1 fields are cloned, but the loop below reads sizeTable *
        // sizeTable children. One cell must therefore already exist under this object; for a side
        // of 4 that makes 16 children in all.
        for (int i = 0; i < (sizeTable * sizeTable) - 1; i++)
        {
            Instantiate(inputField, transform);
        }

        grid = new int[sizeTable, sizeTable];

        nbOfText = sizeTable * sizeTable;

        for (int t = 0; t < nbOfText; t++)
        {
            // Rich text is turned off on the first child Text of every cell.
            transform.gameObject.transform.GetChild(t).gameObject.transform.GetChild(0).GetComponent<Text>().supportRichText = false;
        }

        for (int i = 0; i < sizeTable; i++)
        {
            for (int j = 0; j < sizeTable; j++)
            {
                grid[i, j] = 0;
            }
        }
    }

    void RandomizeNbs()
    {
    }

    /// <summary>
    /// Return the sudoku difficulty selected as a number of hidden numbers.
    /// </summary>
    int ReturnSudokuDifficulty()
    {
        // Maps Easy, Medium and Hard to 4, 6 and 12 hidden numbers; any other enum value gives 0.
        int nbOfHiddenNb = 0;

        switch (sudokuDifficulty)
        {
            case SudokuDifficulty.Easy:
                nbOfHiddenNb = 4;
                break;
            case SudokuDifficulty.Medium:
                nbOfHiddenNb = 6;
                break;
            case SudokuDifficulty.Hard:
                nbOfHiddenNb = 12;
                break;
        }

        return nbOfHiddenNb;
    }

    public void ClearSudoku()
    {
        for (int t = 0; t < nbOfText; t++)
        {
            // Empties every cell by resetting the InputField text.
            transform.gameObject.transform.GetChild(t).gameObject.GetComponent<InputField>().text = null;
        }
    }

    public void Solve()
    {
        int t = 0;

        for (int i = 0; i < sizeTable; i++)
        {
            for (int j = 0; j < sizeTable; j++)
            {

                // Reads child 1's Text of cell t, where t = i * sizeTable + j. For example, on a 4
                // by 4 grid, row 2 and column 1 is child 9.
                string newText = transform.gameObject.transform.GetChild(t).gameObject.transform.GetChild(1).gameObject.GetComponent<Text>().text;

                if (newText != string.Empty) //If text has a number
                {
                    ColorBlock cb = transform.gameObject.transform.GetChild(t).gameObject.GetComponent<InputField>().colors;
                    cb.normalColor = filledColor;
                    transform.gameObject.transform.GetChild(t).gameObject.GetComponent<InputField>().colors = cb;
                    transform.gameObject.transform.GetChild(t).gameObject.transform.GetChild(1).gameObject.GetComponent<Text>().color = textColor;
                    // Text that is not a plain integer makes int.Parse throw, which stops the
                    // solve.
                    grid[i, j] = int.Parse(newText);
                }
                else
                {
                    grid[i, j] = 0;
                }

                t++;
            }
        }

        // SolveSudoku fills the grid in place, so on success the grid already holds the full
        // solution.
        if (SolveSudoku(grid))
        {
            PrintGrid(ref grid);
        }
        else
        {
            Debug.Log("!No Solution Exists");
        }
    }



    void PrintGrid(ref int[,] grid)
    {
        // Flattening row by row gives index row * sizeTable + col, which matches the child order
        // used in Solve.
        int[] flatGrid = new int[nbOfText];
        int counter = 0;

        for (int row = 0; row < sizeTable; row++)
        {
            for (int col = 0; col < sizeTable; col++)
            {

                flatGrid[counter] = grid[row, col];
                counter++;
            }
        }

        StartCoroutine(LerpedOutput(flatGrid));
    }

    /// <summary>
    /// Scans row by row and returns true at the first cell holding 0, leaving its coordinates in
    /// row and col. When no empty cell remains it returns false.
    /// </summary>
    bool FindUnassignedLocation(int[,] grid, ref int row, ref int col)
    {
        for (row = 0; row < sizeTable; row++)
        {
            for (col = 0; col < sizeTable; col++)
            { //checking for an unallocated cell
                if (grid[row, col] == 0)
                {
                    return true;
                }

            }
        }
        return false;
    }

    bool UsedInRow(int[,] grid, int row, int num)
    {
        for (int col = 0; col < sizeTable; col++)
        {
            if (grid[row, col] == num)
            {
                return true;
            }
        }
        return false;
    }

    //to check if the number is present in the column or not    
    bool UsedInCol(int[,] grid, int col, int num)
    {
        for (int row = 0; row < sizeTable; row++)
        {
            if (grid[row, col] == num)
            {
                return true;
            }
        }

        return false;
    }

    //We are finding the square root of the sizeTable, which helps in getting the box size.
    bool UsedInBox(int[,] grid, int BoxStartRow, int BoxStartCol, int num)
    {
        // The box side is the integer square root of the grid side: 2 for a 4 by 4 grid and 3 for
        // a 9 by 9 grid.
        var boxSize = (int)Math.Sqrt(sizeTable);

        for (int row = 0; row < boxSize; row++)
        {
            for (int col = 0; col < boxSize; col++)
            {
                if (grid[row + BoxStartRow, col + BoxStartCol] == num)
                {
                    return true;
                }
            }
        }
        return false;
    }

    //to check whether the number is safe to place
    bool IsSafe(int[,] grid, int row, int col, int num)
    {
        int boxSize = (int)Math.Sqrt(sizeTable);
        // Box start coordinates round down to a multiple of the box side. For example, on a 9 by 9
        // grid row 7 gives 7 - 7 % 3 = 6.
        return !UsedInRow(grid, row, num) && !UsedInCol(grid, col, num) &&
               !UsedInBox(grid, row - row % boxSize, col - col % boxSize, num);
    }

    /// <summary>
    /// Depth-first backtracking. It fills the first empty cell with the lowest number that keeps
    /// the grid valid and then recurses. If no number fits further down, that cell is reset to 0
    /// and false returns to the previous cell, which tries its next number.
    /// </summary>
    bool SolveSudoku(int[,] grid)
    {
        int row = 0;
        int col = 0;

        // If there is no unassigned location, we are done
        if (!FindUnassignedLocation(grid, ref row, ref col))
        {
            return true;
        } // success!


        // consider digits 1 to sizeTable
        for (int num = 1; num <= sizeTable; num++)
        {
            // trying for all numbers until it's safe to proceed
            if (IsSafe(grid, row, col, num))
            {
                grid[row, col] = num;  // constructs the result and after solving the sudoku prints it
                
                
                if (SolveSudoku(grid))
                {
                    return true;
                }

                grid[row, col] = 0;  // replace it
            }
        }

        return false;
    }

    public IEnumerator LerpedOutput(int[] grid)
    {
        for (int x = 0; x < nbOfText; x++)
        {
            // Only cells the player left empty are animated; the typed cells keep their values.
            if (gameObject.transform.GetChild(x).gameObject.GetComponent<InputField>().text == string.Empty)
            {
                gameObject.transform.GetChild(x).gameObject.transform.GetChild(1).gameObject.GetComponent<Text>().color = lerpColor;
                // Counts from 0 up to the solved value, waiting lerpTime after each step. A value
                // of 3 therefore shows 0, 1, 2 and 3 over four waits.
                for (int i = 0; i <= grid[x]; i++)
                {
                    gameObject.transform.GetChild(x).gameObject.GetComponent<InputField>().text = i.ToString();
                    yield return new WaitForSeconds(lerpTime);


                }
                gameObject.transform.GetChild(x).gameObject.transform.GetChild(1).gameObject.GetComponent<Text>().color = initialColor;
            }
        }
    }

}
