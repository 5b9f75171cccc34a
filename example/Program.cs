// Plays the host's part: builds the scene the Unity editor would hold, then each line typed is one frame's keys.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

// What a prefab shows in the terminal; a cell shows its shade, 0 (black) to 4 (white).
public class Glyph : Component {
    public char c;
}

public static class Program {
    public static Game game;

    public static void Main(string[] args) {
        build();
        Console.Write(view());
        string line;
        while (!Application.quitCalled && (line = Console.ReadLine()) != null) Console.Write(play(line));
    }

    static GameObject prefab(char c) {
        GameObject p = new GameObject(false);
        p.AddComponent<SpriteRenderer>();
        if (c != ' ') p.AddComponent<Glyph>().c = c;
        return p;
    }

    // The scene, then its first frame, which starts it.
    public static void build() {
        UnityEngine.Object.scene.Clear();
        Input.keys.Clear();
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

    // A line's keys in one frame, then a frame with none; what the camera sees after.
    public static string play(string line) {
        string said = "";
        foreach (string word in line.Split(' ', StringSplitOptions.RemoveEmptyEntries)) {
            if (Enum.TryParse(word, out KeyCode key) && Enum.IsDefined(key)) Input.keys.Add(key);
            else said += "no key: " + word + "\n";
        }
        int plays = game.GetComponent<AudioSource>().plays;
        UnityEngine.Object.frame();
        Input.keys.Clear();
        UnityEngine.Object.frame();
        if (game.GetComponent<AudioSource>().plays > plays) said += "(the coin sound plays)\n";
        return said + view();
    }

    // Nearer the camera (smaller z) is drawn over; the top row first.
    public static string view() {
        char[][] rows = Enumerable.Range(0, game.height).Select(i => new char[game.width]).ToArray();
        foreach (GameObject o in UnityEngine.Object.scene.Where(o => o.GetComponent<SpriteRenderer>() != null).OrderBy(o => -o.transform.position.z)) {
            Glyph glyph = o.GetComponent<Glyph>();
            Vector3 p = o.transform.position;
            rows[(int) p.y][(int) p.x] = glyph != null ? glyph.c : (char) ('0' + (int) (o.GetComponent<SpriteRenderer>().color.r * 4));
        }
        return string.Join("\n", rows.Reverse().Select(r => new string(r))) + "\n" + game.scoreText.text + "\n";
    }
}
