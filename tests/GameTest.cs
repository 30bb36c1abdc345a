using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The engine's state is static, as Unity's is: one test at a time, each on a fresh scene.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test plays the example's scene, with its own profiles folder.
/// </summary>
public abstract class GameTest : System.IDisposable
{
    protected readonly string profiles = Directory.CreateTempSubdirectory().FullName;
    protected readonly Scene scene;

    protected GameTest()
    {
        scene = Scene.Build(profiles);
    }

    public void Dispose()
    {
        Directory.Delete(profiles, true);
    }

    /// <summary>
    /// Opens ann's menu and launches the level whose button is at (x, y), by default Garden's first.
    /// </summary>
    protected void Launch(float x = -0.3f, float y = 0.7f)
    {
        scene.Profile("ann");
        scene.Tap(x, y);
        scene.Wait(1.5f);
    }

    protected PuzzlePieceDrag Piece(string name)
    {
        return Object.FindObjectsOfType<PuzzlePieceDrag>().First(piece => piece.name.StartsWith(name));
    }

    protected Vector3 Cell(float x, float y)
    {
        return scene.grid.CoordinateToWorldPosition(new Vector2(x, y));
    }

    protected string PieceAt(int x, int y)
    {
        PuzzlePieceProperty cell = LevelMap.instance.GetBlockAt(x, y);
        return cell == null ? null : cell.transform.parent.name.Replace("(Clone)", "");
    }

    /// <summary>
    /// Drags a piece by its root onto cell (x, y) and waits for it to settle.
    /// </summary>
    protected void DragTo(string piece, float x, float y)
    {
        Vector3 from = Piece(piece).transform.position;
        Vector3 to = Cell(x, y);
        scene.Drag(from.x, from.y, to.x, to.y);
        scene.Wait(1);
    }

    /// <summary>
    /// What the speakers sounded while it ran.
    /// </summary>
    protected static string Sounds(System.Action act)
    {
        StringWriter output = new StringWriter();
        TextWriter console = System.Console.Out;
        System.Console.SetOut(output);
        try
        {
            act();
        }
        finally
        {
            System.Console.SetOut(console);
        }
        return output.ToString();
    }

    protected void SaveProfile(string name, bool easy, string world, params ProfileData.InfosLevel[] levels)
    {
        ProfileData profile = new ProfileData { isEasy = easy };
        profile.difficultyData[easy ? 0 : 1].worldData.Add(new ProfileData.WorldData { worldName = world, infosLevels = levels });
        profile.Save(profiles + "/Profiles/" + name + ".xml");
    }
}
