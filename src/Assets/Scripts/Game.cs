/*
 * Runs a grid puzzle on a width-by-height board of gray cells: the player steps between cells
 * whose shades are close enough, or swaps the two cells ahead of it, and collects a coin that then
 * moves somewhere else. Start builds the camera view, the player, the coin and the board. Each
 * frame, Update reads keyboard or swipe input into the shared direction flags, then moves or
 * swaps, then checks the coin. Cells sit at integer corners (i, j), while the player and coin sit
 * at cell centres (+0.5), so casting a position to int gives its board index.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Game : MonoBehaviour {
    public int width;
    public int height;
    public GameObject cellPrefab;
    public GameObject monedaPrefab;
    public int itemScore;
    public Text scoreText;
    public GameObject playerPrefab;
    private Camera camera;
    private GameObject moneda;
    private GameObject player;
    private GameObject[,] board;
    private Vector3 playerPos;
    private float[] colorValues = new float[] {0, 0.25f, 0.5f, 0.75f, 1};
    private int score = 0;
    bool left, right, up, down, swap;
    void Start () {
        camera = FindObjectOfType<Camera>();
        // Orthographic size is half the visible height, so the whole board height fits on screen;
        // the camera is centred on the board.
        camera.orthographicSize = height / 2f;
        camera.transform.position = new Vector3(width / 2f, height / 2f, -10);
        player = Instantiate(playerPrefab, new Vector3(width/2 + 0.5f, height/2 + 0.5f, 0), Quaternion.identity);
        board = new GameObject[width, height];
        // The int overload of Random.Range excludes its upper bound, so the coin lands on a cell
        // centre from 0.5 to width-0.5; z 4 draws it in front of the cells at z 5.
        moneda = Instantiate(monedaPrefab, new Vector3(Random.Range(0, width) + 0.5f, Random.Range(0, height) + 0.5f, 4), Quaternion.identity);
        for (int i = 0; i < width; i++) {
            for (int j = 0; j < height; j++) {
                if (board[i, j] != null) {
                    Destroy(board[i, j]);
                }
                board[i, j] = Instantiate(cellPrefab, new Vector3(i, j, 5), Quaternion.identity);
                // Each cell gets one of five gray levels; the red channel is what validMove later
                // compares.
                float cellColor = colorValues[Random.Range(0, colorValues.Length)];
                board[i, j].GetComponent<SpriteRenderer>().color = new Color(cellColor, cellColor, cellColor, 1);
            }
        }
        scoreText.text = "Score: " + score;
    }
    void Update () {
        if (Input.GetKeyDown(KeyCode.Escape)) {
            Application.Quit();
        }
        if (Input.touchSupported) touchInput(); else keyboardInput();
        // playerPos must be refreshed here, before validMove, validSwap and swapCells read it as
        // the player's current cell.
        playerPos = player.transform.position;
        Vector3 newPos = playerPos;
        // While R is held, the board colours are re-rolled every frame and movement and coin
        // checks are skipped.
        if (Input.GetKey(KeyCode.R)) {
            resetGame();
            return;
        }
        // Only one direction is acted on per frame, in the order up, down, right, left.
        if (swap) {
            if (up) {
                newPos += new Vector3(0, 1, 0);
                if (validSwap(newPos)) swapCells(newPos);
            } else if (down) {
                newPos += new Vector3(0, -1, 0);
                if (validSwap(newPos)) swapCells(newPos);
            } else if (right) {
                newPos += new Vector3(1, 0, 0);
                if (validSwap(newPos)) swapCells(newPos);
            } else if (left) {
                newPos += new Vector3(-1, 0, 0);
                if (validSwap(newPos)) swapCells(newPos);
            }
        } else {
            if (up) {
                newPos += new Vector3(0, 1, 0);
                if (validMove(newPos)) player.transform.position = newPos;
            } else if (down) {
                newPos += new Vector3(0, -1, 0);
                if (validMove(newPos)) player.transform.position = newPos;
            } else if (right) {
                newPos += new Vector3(1, 0, 0);
                if (validMove(newPos)) player.transform.position = newPos;
            } else if (left) {
                newPos += new Vector3(-1, 0, 0);
                if (validMove(newPos)) player.transform.position = newPos;
            }
        }
        Vector3 monedaPos = moneda.transform.position;
        // Both positions are truncated to cell indices, so the coin is collected when it shares a
        // cell with playerPos, the position from before this frame's move.
        if ((int) monedaPos.x == (int) playerPos.x) {
            if ((int) monedaPos.y == (int) playerPos.y) {
                agafarMoneda();
            }
        }
        scoreText.text = "Score: " + score;
    }
    /// <summary>
    /// GetKeyDown gives one step per key press, while swap stays on as long as Left Control is
    /// held.
    /// </summary>
    void keyboardInput() {
        up = Input.GetKeyDown(KeyCode.UpArrow);
        down = Input.GetKeyDown(KeyCode.DownArrow);
        left = Input.GetKeyDown(KeyCode.LeftArrow);
        right = Input.GetKeyDown(KeyCode.RightArrow);
        swap = Input.GetKey(KeyCode.LeftControl);
    }
    void touchInput() {
        left = SwipeManager.Instance.isSwiping(SwipeDirection.Left);
        right = SwipeManager.Instance.isSwiping(SwipeDirection.Right);
        up = SwipeManager.Instance.isSwiping(SwipeDirection.Up);
        down = SwipeManager.Instance.isSwiping(SwipeDirection.Down);
        // Any finger on the screen turns a swipe into a swap.
        swap = Input.touchCount > 0;
    }
    /// <summary>
    /// The colour test allows a step between neighbouring gray levels but not between levels two
    /// apart: 0.25 to 0.5 differs by 0.25 and passes, while 0.25 to 0.75 differs by 0.5 and is
    /// rejected.
    /// </summary>
    bool validMove(Vector3 newPos) {
        if (newPos.x < 0 || newPos.x > width || newPos.y < 0 || newPos.y > height) {
            return false;
        }
        Color a = board[(int) playerPos.x, (int) playerPos.y].GetComponent<SpriteRenderer>().color;
        Color b = board[(int) newPos.x, (int) newPos.y].GetComponent<SpriteRenderer>().color;
        if (Mathf.Abs(a.r - b.r) > 0.3f) {
            return false;
        }
        return true;
    }
    /// <summary>
    /// The swap pair is the adjacent cell and the cell one step beyond it. With the player at (2.5,
    /// 2.5) swapping up, first is (2.5, 3.5) and second is (2.5, 4.5). Only second needs its bounds
    /// checked.
    /// </summary>
    bool validSwap(Vector3 first) {
        Vector3 difference = first - playerPos;
        Vector3 second = first + difference;
        if (second.x < 0 || second.x > width || second.y < 0 || second.y > height) {
            return false;
        }
        return true;
    }
    /// <summary>
    /// Exchanges the two cell objects in the array, then puts each back at the world position of
    /// the slot it now fills, so the cells trade places on screen.
    /// </summary>
    void swapCells(Vector3 first) {
        Vector3 difference = first - playerPos;
        Vector3 second = first + difference;
        Vector3 temp = board[(int) first.x, (int) first.y].transform.position;
        Vector3 temp2 = board[(int) second.x, (int) second.y].transform.position;
        GameObject t = board[(int) first.x, (int) first.y];
        board[(int) first.x, (int) first.y] = board[(int) second.x, (int) second.y];
        board[(int) first.x, (int) first.y].transform.position = temp;
        board[(int) second.x, (int) second.y] = t;
        board[(int) second.x, (int) second.y].transform.position = temp2;
    }
    /// <summary>
    /// Only the colours are re-rolled; the cell objects, the player, the coin and the score stay as
    /// they are.
    /// </summary>
    void resetGame() {
        for (int i = 0; i < width; i++) {
            for (int j = 0; j < height; j++) {
                float cellColor = colorValues[Random.Range(0, colorValues.Length)];
                board[i, j].GetComponent<SpriteRenderer>().color = new Color(cellColor, cellColor, cellColor, 1);
            }
        }
    }
    void agafarMoneda() {
        GetComponent<AudioSource>().Play();
        score = score + itemScore;
        spawnMoneda();
    }
    void spawnMoneda() {
        Vector3 spawnPos = new Vector3(Random.Range(0, width) + 0.5f, Random.Range(0, height) + 0.5f, 4);
        moneda.transform.position = spawnPos;
    }
}
