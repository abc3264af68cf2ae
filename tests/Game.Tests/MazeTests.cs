/*
 * Loads the scene at a given saved level and samples the maze by casting rays straight down on a
 * 5-unit grid. It then compares the cells found with MazeBuilder's spawn position and static size
 * fields. Hit is the single probe, and its layer mask decides whether it sees only ground or the
 * topmost object.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class MazeTests : SceneTest
{
    /// <summary>
    /// Casts down from height 10 for 12 units, so it reaches y = -2. It returns the tag of the
    /// first collider on the mask, or null when nothing is hit.
    /// </summary>
    static string Hit(float x, float z, int mask)
    {
        RaycastHit hit;
        bool found = Physics.Raycast(new Ray(new Vector3(x, 10, z), Vector3.down), out hit, 12f, mask);
        return found ? hit.collider.gameObject.tag : null;
    }

    // Before PelletPlacer's Start, every path cell has ground under it, and exactly the turns and
    // junctions have a placeholder above it; the spawn is a junction and the statics fit the layout.
    [Theory]
    [InlineData(0)]
    [InlineData(1)]
    [InlineData(2)]
    public void MazeOfEachLayoutIsWhatPelletPlacerAndPlayerControllerNeed(int level)
    {
        Start("{\"savedCurrentLevel\":" + level + "}");
        int ground = LayerMask.GetMask("Ground");
        HashSet<(int, int)> cells = new HashSet<(int, int)>();
        // The scan starts at -2, so any cell at a negative index would be found and then fail the
        // check further down.
        for (int c = -2; c < 12; c++)
        {
            for (int r = -2; r < 12; r++)
            {
                if (Hit(c * 5, r * 5, ground) == "Ground")
                {
                    cells.Add((c, r));
                }
            }
        }
        Assert.NotEmpty(cells);
        int maxC = 0, maxR = 0;
        foreach ((int c, int r) in cells)
        {
            bool up = cells.Contains((c, r + 1)), down = cells.Contains((c, r - 1)), left = cells.Contains((c - 1, r)), right = cells.Contains((c + 1, r));
            int exits = (up ? 1 : 0) + (down ? 1 : 0) + (left ? 1 : 0) + (right ? 1 : 0);
            Assert.True(exits >= 2, "dead end at " + c + "," + r);
            // With exactly two exits, up == down holds only for a straight run: both up and down
            // (vertical), or neither (left and right). Any other case is a turn or junction.
            bool straight = exits == 2 && up == down;
            Assert.Equal(straight ? "Ground" : "Waypoint_Placeholder", Hit(c * 5, r * 5, Physics.DefaultRaycastLayers));
            Assert.True(c >= 0 && r >= 0);
            maxC = System.Math.Max(maxC, c);
            maxR = System.Math.Max(maxR, r);
        }

        Vector3 spawn = Find<MazeBuilder>().GetPlayerSpawnPosition();
        (int, int) spawnCell = (Mathf.RoundToInt(spawn.x / 5), Mathf.RoundToInt(spawn.z / 5));
        Assert.Contains(spawnCell, cells);
        Assert.Equal("Waypoint_Placeholder", Hit(spawn.x, spawn.z, Physics.DefaultRaycastLayers));
        // Integer division, so for example a maxR of 8 gives a height of 5.
        Assert.Equal((maxR + 2) / 2, MazeBuilder.mazeHeight);
        Assert.Equal(maxC > maxR, MazeBuilder.mazeIsWide);
        // The reference point is the middle of the cell span. For example, maxC 8 spans x from 0
        // to 40, giving 20.
        Assert.Equal(new Vector3(maxC * 2.5f, 0, maxR * 2.5f), MazeBuilder.camRefPos);
    }
}
