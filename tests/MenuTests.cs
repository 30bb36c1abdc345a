/*
 * Checks the menu a profile builds: saved flags come back on the worlds the profile lists, and
 * other worlds keep prefab defaults. A second profile replaces the open worlds, a swipe scrolls to
 * the next world and swaps the enabled colour correction, and UnlockLevel opens the next level or
 * world and saves.
 */
using System.Linq;
using UnityEngine;
using UnityStandardAssets.ImageEffects;
using Xunit;

public class MenuTests : GameTest
{
    [Fact]
    public void AHardProfileNamesTheLevelsAndRestoresTheFlagsOfTheWorldsItLists()
    {
        // false is hard, so SaveProfile files Garden under difficultyData[1].
        SaveProfile("ann", false, "Garden", new ProfileData.InfosLevel { isDone = true }, new ProfileData.InfosLevel { isLocked = true });
        scene.Profile("ann");
        WorldManager worlds = scene.worldManager;
        Assert.Equal(2, worlds.GetNbOfLevelPerWorld(0));
        // Hard names end in _D; bob, with no saved file, gets _F in the next test.
        Assert.Equal("Garden_1_D", worlds.GetLevelInfo(0, 0).name);
        Assert.True(worlds.GetLevelInfo(0, 0).isDone);
        Assert.True(worlds.GetLevelInfo(0, 1).isLocked);
        // Cave isn't in the profile: the prefab's defaults.
        LevelInfo cave = worlds.GetLevelInfo(1, 0);
        Assert.Equal("Cave_1_D", cave.name);
        Assert.False(cave.isLocked || cave.isDone);
        Assert.Equal("Locked", worlds.GetLevelInfo(0, 1).transform.GetChild(0).name.Replace("(Clone)", ""));
    }

    [Fact]
    public void AnotherProfileReplacesTheOpenWorlds()
    {
        // Loading bob over ann must leave two worlds, not four; the wait lets the replaced ones
        // go.
        scene.Profile("ann");
        scene.Profile("bob");
        scene.Wait(.1f);
        Transform menu = scene.worldManager.transform.parent;
        Assert.Equal(2, menu.Cast<Transform>().Count(child => child.tag == "World"));
        Assert.Equal("Garden_1_F", scene.worldManager.GetLevelInfo(0, 0).name);
    }

    [Fact]
    public void ASwipeShowsTheNextWorldAndItsColourCorrection()
    {
        scene.Profile("ann");
        ColorCorrectionCurves[] corrections = Camera.main.gameObject.GetComponents<ColorCorrectionCurves>();
        // Right to left moves to the next world, whose first button then takes Garden's x of -0.3.
        scene.Drag(.5f, 0, -.5f, 0);
        Assert.Equal(-.3f, scene.worldManager.GetLevelInfo(1, 0).transform.position.x, 3);
        Assert.True(corrections[1].enabled && !corrections[0].enabled);
        scene.Drag(-.5f, 0, .5f, 0);
        Assert.Equal(-.3f, scene.worldManager.GetLevelInfo(0, 0).transform.position.x, 3);
        Assert.True(corrections[0].enabled && !corrections[1].enabled);
    }

    [Fact]
    public void UnlockLevelOpensTheNextLevelThenTheNextWorldAndSaves()
    {
        SaveProfile("ann", true, "Garden", new ProfileData.InfosLevel(), new ProfileData.InfosLevel { isLocked = true });
        scene.Profile("ann");
        WorldManager worlds = scene.worldManager;
        worlds.GetLevelInfo(1, 0).isLocked = true;
        // False when the opened level is in the same world; true when the level was its world's
        // last, as Garden's second is.
        Assert.False(worlds.UnlockLevel(0, 0));
        Assert.False(worlds.GetLevelInfo(0, 1).isLocked);
        ProfileData.InfosLevel[] saved = ProfileData.Load(profiles + "/Profiles/ann.xml").difficultyData[0].worldData[0].infosLevels;
        Assert.True(saved[0].isDone && !saved[1].isLocked);
        Assert.True(worlds.UnlockLevel(0, 1));
        Assert.False(worlds.GetLevelInfo(1, 0).isLocked);
        // The last level of the last world unlocks nothing past the end.
        Assert.True(worlds.UnlockLevel(1, 0));
    }
}
