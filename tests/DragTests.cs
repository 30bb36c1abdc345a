/*
 * Each test starts from a freshly launched game and feeds it pointer input to check the puzzle
 * pieces Bar2 and Bar3: where a drop leaves them, which cells they take, their state afterwards
 * and the sound a refused drop makes. Positions are compared either with the stub's Vector3 ==,
 * which accepts points less than 1e-5 apart, or rounded to whole units.
 */
using UnityEngine;
using Xunit;

public class DragTests : GameTest
{
    /// <summary>
    /// xUnit builds a new instance for each test, so every test starts from its own Launch.
    /// </summary>
    public DragTests()
    {
        Launch();
    }

    [Fact]
    public void APieceDroppedOnRestingCellsSnapsAndTakesThem()
    {
        DragTo("Bar2", 1, 0);
        Assert.Equal(PuzzlePieceDrag.Estatut.WaitingPuzzleSpace, Piece("Bar2").statu);
        Assert.True(Piece("Bar2").transform.position == Cell(1, 0));
        Assert.Equal("Bar2", PieceAt(1, 0));
        Assert.Equal("Bar2", PieceAt(2, 0));
    }

    [Fact]
    public void AFloatingPieceFallsUntilItRests()
    {
        DragTo("Bar2", 1, 3);
        Assert.True(Piece("Bar2").transform.position == Cell(1, 0));
        Assert.Equal("Bar2", PieceAt(1, 0));
        Assert.Null(PieceAt(1, 3));
        Assert.Equal(GameMode.States.Preparation, GameMode.instance.state);
    }

    [Fact]
    public void APieceOnABlockOrOffTheGridSaysNopNopAndGoesBack()
    {
        Assert.Contains("nop nop", Sounds(() => DragTo("Bar2", 2, 0)));
        Assert.Contains("nop nop", Sounds(() => DragTo("Bar2", 7, 2)));
        Assert.Equal(PuzzlePieceDrag.Estatut.WaitingInGarbage, Piece("Bar2").statu);
        // With precision 0, xUnit rounds both values to whole numbers, so x only has to round to
        // -35.
        Assert.Equal(-35, Piece("Bar2").transform.position.x, 0);
        Assert.Null(PieceAt(7, 2));
    }

    [Fact]
    public void APieceDroppedOverTheInventorySlidesDownThere()
    {
        Vector3 from = Piece("Bar2").transform.position;
        scene.Drag(from.x, from.y, 20, -125);
        scene.Wait(1);
        Assert.Equal(PuzzlePieceDrag.Estatut.WaitingInGarbage, Piece("Bar2").statu);
        Assert.Equal(20, Piece("Bar2").transform.position.x, 0);
        Assert.Equal(-140, Piece("Bar2").transform.position.y, 0);
    }

    [Fact]
    public void ATapOnAPlacedPieceSendsItBackAndWhatRestedOnItFalls()
    {
        DragTo("Bar2", 1, 0);
        DragTo("Bar3", 0, 1);
        Assert.Equal("Bar3", PieceAt(0, 1));
        Vector3 bar2 = Piece("Bar2").transform.position;
        scene.Tap(bar2.x, bar2.y);
        scene.Wait(1.5f);
        Assert.Equal(PuzzlePieceDrag.Estatut.WaitingInGarbage, Piece("Bar2").statu);
        // Bar3 rested on Bar2 at (0,1) and now reads at both (0,0) and (2,0), so it fell one row
        // once Bar2 left.
        Assert.Equal("Bar3", PieceAt(0, 0));
        Assert.Equal("Bar3", PieceAt(2, 0));
        Assert.True(Piece("Bar3").transform.position == Cell(0, 0));
    }

    [Fact]
    public void CheckPositionRefusesTakenCellsAndAnswersInGameOutsidePreparation()
    {
        DragTo("Bar2", 1, 0);
        PuzzlePiecePropertyMain bar3 = Piece("Bar3").GetComponent<PuzzlePiecePropertyMain>();
        // Bar2 holds (1,0) and (2,0), and Bar3 dropped at (0,0) also takes (2,0), as the tap test
        // shows, so the cells overlap.
        Assert.Equal(PuzzlePiecePropertyMain.PiecePlacement.BadPlacement, bar3.CheckPosition(0, 0));
        Assert.Equal(PuzzlePiecePropertyMain.PiecePlacement.Droped, bar3.CheckPosition(0, 1));
        GameMode.instance.ChangeState(GameMode.States.Gravity);
        Assert.Equal(PuzzlePiecePropertyMain.PiecePlacement.InGame, bar3.CheckPosition(4, 0));
    }

    [Fact]
    public void OnlyOnePieceMovesAtATime()
    {
        Vector3 bar2 = Piece("Bar2").transform.position;
        Vector3 bar3 = Piece("Bar3").transform.position;
        // There is no release between the two presses; SetPointer leaves the press flag set until
        // PlayFrame clears it at the end of a frame.
        Input.SetPointer(bar2, true, false);
        scene.Wait(.1f);
        Input.SetPointer(bar3, true, false);
        scene.Wait(.1f);
        Assert.Equal(PuzzlePieceDrag.Estatut.WaitingInGarbage, Piece("Bar3").statu);
        Assert.True(Piece("Bar3").transform.position == bar3);
    }

    [Fact]
    public void APieceGoingBackBlocksTouchesUntilItArrives()
    {
        Vector3 from = Piece("Bar2").transform.position;
        Vector3 onBlock = Cell(2, 0);
        scene.Drag(from.x, from.y, onBlock.x, onBlock.y);
        Vector3 bar3 = Piece("Bar3").transform.position;
        scene.Tap(bar3.x, bar3.y);
        // Checked before any wait: while Bar2 is still travelling back, the tap must leave Bar3 in
        // WaitingInGarbage.
        Assert.Equal(PuzzlePieceDrag.Estatut.WaitingInGarbage, Piece("Bar3").statu);
        scene.Wait(1);
        DragTo("Bar3", 4, 0);
        Assert.Equal("Bar3", PieceAt(4, 0));
    }
}
