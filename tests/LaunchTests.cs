/*
 * Checks that launching a level builds its walls, pieces, goal, character and floor from the level
 * data, that going back clears them and the level can be launched again, that each wall's sprite
 * follows its neighbours, and that a ten-piece inventory loads whole.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class LaunchTests : GameTest
{
    /// <summary>
    /// Joins the sprite name and z angle of the block at (x, y), so one string checks both; unlike
    /// PieceAt, it does not check for an empty cell.
    /// </summary>
    private string Block(int x, int y)
    {
        PuzzlePieceProperty block = LevelMap.instance.GetBlockAt(x, y);
        return block.GetComponent<SpriteRenderer>().sprite.name + " " + block.transform.rotation.eulerAngles.z;
    }

    [Fact]
    public void LaunchingBuildsWhatTheFileSaysAndBackRemovesIt()
    {
        Launch();
        Assert.Equal(GameMode.States.Preparation, GameMode.instance.state);
        Assert.Equal("wall3 0", Block(3, 0));
        Assert.Equal("wall3 180", Block(3, 1));
        // Only the first three stored positions are compared; Bar2 and Bar3 then stand at the
        // first two, to zero decimals.
        Assert.Equal(new float[] { -35, -19, 5 }, Piece("Bar2").positions.Take(3));
        Assert.Equal(-35, Piece("Bar2").transform.position.x, 0);
        Assert.Equal(-19, Piece("Bar3").transform.position.x, 0);
        Assert.True(scene.grid.objectif.transform.position == Cell(3, 2));
        Assert.True(scene.pango.transform.position == Cell(-.5f, .5f));
        Assert.True(scene.pango.asleep);
        Assert.Equal(8, scene.grid.transform.Cast<Transform>().Count(child => child.name.StartsWith("Floor")));

        // The wait lets the back step finish before the grid is checked empty.
        scene.Back();
        scene.Wait(1);
        Assert.Equal(GameMode.States.Menu, GameMode.instance.state);
        Assert.Empty(Object.FindObjectsOfType<PuzzlePieceProperty>());
        Assert.True(scene.grid.objectif == null);
        scene.Tap(-.3f, .7f);
        scene.Wait(1.5f);
        Assert.Equal(GameMode.States.Preparation, GameMode.instance.state);
    }

    [Fact]
    public void AddBlocksPicksEachWallSpriteFromItsNeighbours()
    {
        Launch(1.5f);
        Assert.Equal("wall6 0", Block(6, 0));
        Assert.Equal("wall4 0", Block(3, 1));
        Assert.Equal("wall3 90", Block(2, 1));
        Assert.Equal("wall3 270", Block(4, 1));
        Assert.Equal("wall8 0", Block(7, 3));
    }

    [Fact]
    public void AnInventoryOfTenPiecesLoadsWhole()
    {
        Launch();
        // Pointing dataPath at the temp folder lets PrepareLevel find Ten.xml there.
        Application.dataPath = profiles;
        File.WriteAllText(profiles + "/Ten.xml", "<LevelData><blocks /><inventory><PuzzlePiecePropertyData>"
            + "<gameObjectName>Bar2</gameObjectName><quantity>10</quantity></PuzzlePiecePropertyData></inventory></LevelData>");
        scene.pango.currentLevel.PrepareLevel("Ten.xml", () => { });
        scene.Wait(Scene.Frame);
        // Exactly ten means the launched level's own pieces were cleared as well.
        Assert.Equal(10, Object.FindObjectsOfType<PuzzlePieceDrag>().Length);
    }
}
