/*
 * Runs the Game script on the example's 8 x 6 scene and checks it two ways: through its non-public
 * fields, read by reflection, and through the text that Program.play returns. Most tests rebuild
 * the scene with even, which gives every cell one shade and puts the coin in a corner, so the
 * result does not hang on random shades. They then send keys or swipes through play and assert
 * positions, board order, score and sound. The scene, Input and Application are static and shared,
 * so the tests must not run in parallel.
 */
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;
using static Program;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test builds the example's scene; the player starts on cell (4, 3) of the 8 x 6 board.
public class GameTests {
    /// <summary>
    /// GetField gives null for a name that is not a non-public instance field of Game, and GetValue
    /// then throws.
    /// </summary>
    static object get(string name) => typeof(Game).GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(game);
    static GameObject cell(int x, int y) => ((GameObject[,]) get("board"))[x, y];
    /// <summary>
    /// Cast flattens the 2-D board, so this holds every cell: 48 on the 8 x 6 board.
    /// </summary>
    static GameObject[] cells => ((GameObject[,]) get("board")).Cast<GameObject>().ToArray();
    static Transform player => ((GameObject) get("player")).transform;
    static Transform moneda => ((GameObject) get("moneda")).transform;
    /// <summary>
    /// These are the five shades a cell may take, and the start and R tests check against them.
    /// </summary>
    static float[] shades = { 0, 0.25f, 0.5f, 0.75f, 1 };
    static void shade(GameObject cell, float s) => cell.GetComponent<SpriteRenderer>().color = new Color(s, s, s, 1);
    // Every cell gets one shade, and the coin goes to the corner (0, 0), away from the player.
    static void even(float s, bool touch = false) {
        build(touch);
        foreach (GameObject c in cells) shade(c, s);
        // z 4 keeps the coin one unit nearer the camera than the cells at z 5, as start places it.
        moneda.position = new Vector3(0.5f, 0.5f, 4);
    }

    [Fact]
    public void startFramesTheBoardAndPlacesPlayerAndCoin() {
        build();
        Camera camera = Object.FindObjectOfType<Camera>();
        // A size of 3 is half the board's height of 6, and (4, 3) is the board's centre.
        Assert.Equal((3f, new Vector3(4, 3, -10)), (camera.orthographicSize, camera.transform.position));
        Assert.Equal(48, cells.Count(c => Object.scene.Contains(c) && shades.Contains(c.GetComponent<SpriteRenderer>().color.r)));
        Assert.Equal(new Vector3(4.5f, 3.5f, 0), player.position);
        // The coin must sit at the centre of some cell, one unit nearer the camera than that cell.
        Assert.Contains(moneda.position, cells.Select(c => c.transform.position + new Vector3(0.5f, 0.5f, -1)));
        Assert.Equal("Score: 0", game.scoreText.text);
    }

    [Fact]
    public void arrowWalksOntoAShadeWithinPointThree() {
        even(0.5f);
        // A step is allowed here because 0.75 and 0.5 differ by 0.25, within 0.3.
        shade(cell(4, 4), 0.75f);
        play("UpArrow");
        Assert.Equal(new Vector3(4.5f, 4.5f, 0), player.position);
    }

    [Fact]
    public void walkIsRefusedOffTheBoardAndOntoAFarShade() {
        even(0.5f);
        // Cell (3, 3) differs from the player's 0.5 shade by 0.5, so the step left is refused.
        shade(cell(3, 3), 1);
        play("LeftArrow");
        Assert.Equal(4.5f, player.position.x);
        // The steps go 4.5 to 5.5, 6.5 and 7.5, and the fourth would leave the board, so it is
        // refused.
        for (int i = 0; i < 4; i++) play("RightArrow");
        Assert.Equal(7.5f, player.position.x);
    }

    [Fact]
    public void controlAndArrowSwapTheNextTwoCells() {
        even(0.5f);
        GameObject first = cell(4, 4), second = cell(4, 5);
        // The two cells above the player trade places, and the player does not move.
        play("LeftControl UpArrow");
        Assert.Equal((second, first), (cell(4, 4), cell(4, 5)));
        Assert.Equal((new Vector3(4, 4, 5), new Vector3(4, 5, 5)), (second.transform.position, first.transform.position));
        Assert.Equal(3.5f, player.position.y);
    }

    [Fact]
    public void swapIsRefusedWhenTheFarCellIsOffTheBoard() {
        even(0.5f);
        // After this step the player is on row 4, so the far cell of the swap would be row 6, past
        // the last row, 5.
        play("UpArrow");
        GameObject first = cell(4, 5);
        play("LeftControl UpArrow");
        Assert.Same(first, cell(4, 5));
    }

    [Fact]
    public void walkingOntoTheCoinPlaysTheSoundAndScores() {
        even(0.5f);
        moneda.position = new Vector3(4.5f, 4.5f, 4);
        string shown = play("UpArrow");
        Assert.Equal(1, game.GetComponent<AudioSource>().plays);
        Assert.Contains("coin sound plays", shown);
        Assert.Contains("Score: 10", shown);
    }

    [Fact]
    public void rGivesEveryCellANewShade() {
        even(0.3f);
        play("R");
        Assert.All(cells, c => Assert.Contains(c.GetComponent<SpriteRenderer>().color.r, shades));
    }

    [Fact]
    public void escapeQuitsAndTheExampleStops() {
        StringWriter output = new StringWriter();
        // The first play sets quitCalled, so the loop stops before it reads UpArrow; Score shows
        // once in the first view and once after Escape.
        System.Console.SetIn(new StringReader("Escape\nUpArrow\n"));
        System.Console.SetOut(output);
        Main(new string[0]);
        Assert.True(Application.quitCalled);
        Assert.Equal(2, output.ToString().Split("Score:").Length - 1);
    }

    [Fact]
    public void swipeOfOverFiftyPixelsWalksWhenNoOtherFingerIsDown() {
        even(0.5f, true);
        // A swipe of exactly 50 does not move the player; only one over 50 does, and 100 moves it
        // up one row.
        play("swipe 0 -50");
        Assert.Equal(3.5f, player.position.y);
        play("swipe 0 100");
        Assert.Equal(4.5f, player.position.y);
    }

    [Fact]
    public void swipeSwapsWhileAnotherFingerStaysDown() {
        even(0.5f, true);
        GameObject first = cell(3, 3), second = cell(2, 3);
        // hold puts a stationary touch in every frame, so a second finger stays down while the
        // swipe swaps the two cells left of the player.
        play("hold swipe -100 0");
        Assert.Equal((second, first, 4.5f), (cell(3, 3), cell(2, 3), player.position.x));
    }
}
