/*
 * Checks a tap on the goal: on a solved level the character walks there, the level is done, the
 * next opens and the profile saves; unsolved, it says nop nop and sleeps on; outside Preparation
 * nothing happens. TapGoal reads the sounds from console output. Also covers the goal's squash, a
 * path across a gap and the decoration's spin.
 */
using UnityEngine;
using Xunit;

public class WakeTests : GameTest
{
    private string TapGoal()
    {
        Vector3 goal = scene.grid.objectif.transform.position;
        return Sounds(() =>
        {
            scene.Tap(goal.x, goal.y);
            scene.Wait(3);
        });
    }

    [Fact]
    public void OnASolvedLevelTheCharacterWalksToTheGoalAndTheNextLevelOpens()
    {
        // Easy profile with Garden's second level locked, so the win can be seen opening it.
        SaveProfile("ann", true, "Garden", new ProfileData.InfosLevel(), new ProfileData.InfosLevel { isLocked = true });
        Launch();
        DragTo("Bar2", 1, 0);
        // Half a cell above the goal's cell (3, 2).
        Vector3 standing = Cell(3, 2.5f);
        Assert.Contains("goal reached", TapGoal());
        Assert.True(scene.pango.transform.position == standing);
        Assert.Equal(GameMode.States.Menu, GameMode.instance.state);
        Assert.True(scene.worldManager.GetLevelInfo(0, 0).isDone);
        Assert.False(scene.worldManager.GetLevelInfo(0, 1).isLocked);
        Assert.Equal("Open", scene.worldManager.GetLevelInfo(0, 1).transform.GetChild(0).name.Replace("(Clone)", ""));
        ProfileData.InfosLevel[] saved = ProfileData.Load(profiles + "/Profiles/ann.xml").difficultyData[0].worldData[0].infosLevels;
        Assert.False(saved[1].isLocked);
    }

    [Fact]
    public void ASecondSquashDuringTheFirstStillEndsAtTheGoalsScale()
    {
        Launch();
        Objectif goal = scene.grid.objectif.GetComponent<Objectif>();
        Vector3 scale = goal.transform.localScale;
        goal.CallSquash();
        // The second squash starts before the first ends; after half a second the scale must be
        // back.
        goal.CallSquash();
        scene.Wait(.5f);
        Assert.True(goal.transform.localScale == scale);
    }

    [Fact]
    public void OnAnUnsolvedLevelTheCharacterSaysNopNopAndSleepsOn()
    {
        Launch();
        Assert.Contains("nop nop", TapGoal());
        Assert.Equal(GameMode.States.Preparation, GameMode.instance.state);
        Assert.True(scene.pango.asleep);
        DragTo("Bar2", 1, 0);
        Assert.Equal("Bar2", PieceAt(1, 0));
    }

    [Fact]
    public void ATapOnTheGoalOutsidePreparationDoesNothing()
    {
        scene.Profile("ann");
        // Waiting less than Launch's 1.5 s leaves the state at Menu when the goal is tapped.
        scene.Tap(-.3f, .7f);
        scene.Wait(.35f);
        Assert.Equal(GameMode.States.Menu, GameMode.instance.state);
        Assert.DoesNotContain("nop nop", TapGoal());
        Assert.True(scene.pango.asleep);
    }

    [Fact]
    public void ThePathNeedsAPieceToBridgeAGap()
    {
        Launch(-.15f);
        ResolvePath resolve = scene.pango.GetComponent<ResolvePath>();
        Assert.Null(resolve.FindPath());
        DragTo("Bar2", 1, 1);
        // With Bar2 at (1, 1) the gap is bridged, and the path then passes (1, 1) and (2, 1).
        Assert.Equal(new[] { new Vector2(0, 2), new Vector2(1, 1), new Vector2(2, 1), new Vector2(3, 2) }, resolve.FindPath());
    }

    [Fact]
    public void TheDecorationTurnsByItsAnglesEachFrame()
    {
        scene.Wait(5 * Scene.Frame);
        // Twelve degrees after five frames: 2.4 per frame if the turn is even.
        Assert.Equal(12, scene.decoration.transform.rotation.eulerAngles.z, 3);
    }
}
