// Plays the host's part: builds the scene the Unity editor would hold, then plays each line typed (see README).
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

// What a prefab shows in the terminal; a cell shows its shade.
public class Glyph : Component {
    public char c;
}

public static class Program {
    public static Game game;

    public static void Main(string[] args) {
        build(args.Contains("touch"));
        Console.Write(view());
        string line;
        while (!Application.quitCalled && (line = Console.ReadLine()) != null) Console.Write(play(line));
    }

    static GameObject prefab(char c) {
        // Kept out of the scene, so the prefab itself is never drawn or updated; only its
        // Instantiate copies are.
        GameObject p = new GameObject(false);
        p.AddComponent<SpriteRenderer>();
        // A blank prefab has no Glyph, so view() draws its shade digit instead.
        if (c != ' ') p.AddComponent<Glyph>().c = c;
        return p;
    }

    // The scene, then its first frame, which starts it.
    public static void build(bool touch = false) {
        UnityEngine.Object.scene.Clear();
        Input.touchSupported = touch;
        Input.touches.Clear();
        Application.quitCalled = false;
        new GameObject().AddComponent<Camera>();
        GameObject g = new GameObject();
        g.AddComponent<AudioSource>();
        game = g.AddComponent<Game>();
        game.width = 8;
        game.height = 6;
        game.itemScore = 10;
        game.scoreText = new GameObject().AddComponent<Text>();
        new GameObject().AddComponent<SwipeManager>();
        game.cellPrefab = prefab(' ');
        game.monedaPrefab = prefab('$');
        game.playerPrefab = prefab('P');
        UnityEngine.Object.frame();
    }

    // A line's keys in one frame, then a frame with none; or a swipe: the finger down, lifted in the next frame,
    // then two frames for the game to act. What the camera sees after.
    public static string play(string line) {
        string said = "";
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        List<Touch>[] frames = { new(), new() };
        // Only the last three words make a swipe, so "hold swipe -100 0" is one; any other line is
        // read as keys.
        if (words.Length > 2 && words[^3] == "swipe" && float.TryParse(words[^2], out float dx) && float.TryParse(words[^1], out float dy)) {
            frames = new List<Touch>[] { new(), new(), new(), new() };
            // The held finger is down through all four frames, so touchCount is 2 during the
            // swipe.
            if (words[0] == "hold") foreach (List<Touch> f in frames) f.Add(new Touch { phase = TouchPhase.Stationary });
            frames[0].Add(new Touch { phase = TouchPhase.Began, position = new Vector2 { x = 500, y = 500 } });
            // The end point is the start moved by (dx, dy): "swipe 0 -50" lifts at (500, 450).
            frames[1].Add(new Touch { phase = TouchPhase.Ended, position = new Vector2 { x = 500 + dx, y = 500 + dy } });
        } else foreach (string word in words) {
            // IsDefined is needed because TryParse also accepts a number such as "99" that names
            // no KeyCode.
            if (Enum.TryParse(word, out KeyCode key) && Enum.IsDefined(key)) Input.keys.Add(key);
            else said += "no key: " + word + "\n";
        }
        // Counted before the frames, so only a sound from this line is reported.
        int plays = game.GetComponent<AudioSource>().plays;
        foreach (List<Touch> touches in frames) {
            Input.touches = touches;
            UnityEngine.Object.frame();
            // Keys last one frame only, so the next frame has none.
            Input.keys.Clear();
        }
        if (game.GetComponent<AudioSource>().plays > plays) said += "(the coin sound plays)\n";
        return said + view();
    }

    // Nearer the camera (smaller z) is drawn over; the top row first.
    public static string view() {
        // Rows are indexed by y; a spot nothing covers stays '\0'.
        char[][] rows = Enumerable.Range(0, game.height).Select(i => new char[game.width]).ToArray();
        // Descending z, so the smallest z is written last and shows.
        foreach (GameObject o in UnityEngine.Object.scene.Where(o => o.GetComponent<SpriteRenderer>() != null).OrderBy(o => -o.transform.position.z)) {
            Vector3 p = o.transform.position;
            // Truncation puts the player at (4.5, 3.5) in column 4, row 3; a shade of 0.5 shows as
            // '2', 1 as '4'.
            rows[(int) p.y][(int) p.x] = o.GetComponent<Glyph>()?.c ?? (char) ('0' + o.GetComponent<SpriteRenderer>().color.r * 4);
        }
        // Reversed so the highest y prints first.
        return string.Join("\n", rows.Reverse().Select(r => new string(r))) + "\n" + game.scoreText.text + "\n\n";
    }
}
