using UnityEngine;

/// <summary>
/// Builds the maze of the current level from a text grid: a ground block under every path cell and
/// a placeholder over every turn or junction, which PelletPlacer turns into a Waypoint. The
/// layouts cycle with the level.
/// </summary>
public class MazeBuilder : MonoBehaviour
{
    public static int mazeHeight;
    public static bool mazeIsWide;
    public static Vector3 camRefPos;
    public static int currentBGSetIndex;
    public static int startChangingBGartAtLv = 10;
    public static bool isBonusStage;

    public GameObject groundBlock;
    public GameObject waypointPlaceholder;
    public float cellSize = 5f;
    public float placeholderHeight = 2f;

    private Vector3 playerSpawnPosition;

    // '#' is a path cell, 'S' the spawn (a junction) and '.' no path. The first line is the far
    // side (highest z); every path cell has at least two neighbours, so there are no dead ends.
    private static readonly string[][] layouts =
    {
        new[]
        {
            "#####",
            "#.#.#",
            "##S##",
            "#.#.#",
            "#####",
        },
        new[]
        {
            "#######",
            "#.#.#.#",
            "##S####",
            "#.#.#.#",
            "#######",
        },
        new[]
        {
            "#######",
            "#.#.#.#",
            "#######",
            "#.#.#.#",
            "##S####",
            "#.#.#.#",
            "#######",
        },
    };

    private void Awake()
    {
        string[] layout = layouts[GameManager.currentLevel % layouts.Length];
        int rows = layout.Length;
        int columns = layout[0].Length;

        for (int row = 0; row < rows; row++)
        {
            for (int column = 0; column < columns; column++)
            {
                if (!IsPath(layout, row, column))
                {
                    continue;
                }

                Vector3 cellPos = CellPosition(rows, row, column);
                Instantiate(groundBlock, cellPos, Quaternion.identity, transform);

                bool up = IsPath(layout, row - 1, column);
                bool down = IsPath(layout, row + 1, column);
                bool left = IsPath(layout, row, column - 1);
                bool right = IsPath(layout, row, column + 1);
                // A straight cell runs on along one axis; every other cell is a turn or a junction.
                bool straight = (up && down && !left && !right) || (left && right && !up && !down);
                if (!straight)
                {
                    Instantiate(waypointPlaceholder, cellPos + new Vector3(0, placeholderHeight, 0), Quaternion.identity, transform);
                }

                if (layout[row][column] == 'S')
                {
                    playerSpawnPosition = cellPos;
                }
            }
        }

        // Lines of turns and junctions across the maze: 5 rows of cells hold 3 of them.
        mazeHeight = (rows + 1) / 2;
        mazeIsWide = columns > rows;
        camRefPos = (CellPosition(rows, 0, 0) + CellPosition(rows, rows - 1, columns - 1)) * 0.5f;
        currentBGSetIndex = GameManager.currentLevel % 3;
        isBonusStage = false;
    }

    private bool IsPath(string[] layout, int row, int column)
    {
        return row >= 0 && row < layout.Length && column >= 0 && column < layout[row].Length && layout[row][column] != '.';
    }

    private Vector3 CellPosition(int rows, int row, int column)
    {
        return transform.position + new Vector3(column * cellSize, 0, (rows - 1 - row) * cellSize);
    }

    public Vector3 GetPlayerSpawnPosition()
    {
        return playerSpawnPosition;
    }
}
