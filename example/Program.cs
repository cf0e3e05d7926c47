// The start: does the part of Unity's editor and player. It builds the scene in code, runs one frame
// so that every Start runs, then reads commands, one a line, and prints the screen after each.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

// A frame is 1/60 s before Time.timeScale, so "wait 0.4" runs Math.Round(0.4 * 60) = 24 frames and
// "wait 1" runs 60.
const float Frame = 1 / 60f;
var labels = new List<Text>();
// Filled in pairs by EnemyPair, mover first, so index 1 is the MirrorEnemy that Movement follows.
var enemies = new List<Transform>();
var pickupsHit = new List<GameObject>();

// The world position is set before parenting, and SetParent keeps the world position, so x, y and
// z are world coordinates even under a parent that has moved; an inactive object gets no Start or
// Update from Host.RunFrame.
GameObject Make(string name, GameObject parent, float x = 0, float y = 0, float z = 0, bool active = true)
{
    var made = new GameObject(name);
    made.transform.position = new Vector3(x, y, z);
    made.transform.SetParent(parent?.transform);
    made.SetActive(active);
    return made;
}

var path = Make("Path", null);
// The tween runs from the Path's current (0, 0, 0) to z 1000 over 100 s, which is 10 units a
// second, the pace the tests check after "wait 1".
path.transform.DOMove(new Vector3(0, 0, 1000), 100).SetId("PlayerPath");
// Paused by its id at once, so nothing moves until some code plays "PlayerPath" again.
DOTween.Pause("PlayerPath");
var laneMover = Make("MovementCube", path);
laneMover.AddComponent<MovementCube>();
var armature = Make("Armature", laneMover);
var playerCollider = armature.AddComponent<Collider>();
var player = armature.AddComponent<PlayerMain>();
player.playerRigidbody = armature.AddComponent<Rigidbody>();
var mesh = Make("Mesh", armature);
var meshRenderer = mesh.AddComponent<SkinnedMeshRenderer>();
mesh.AddComponent<PlayerMeshHandler>();
// Made at world (0, 3, -6) while the player is at the origin, so it sits 3 up and 6 behind;
// PrintScreen reports whether it is still the player's child.
var camera = Make("Camera", armature, 0, 3, -6);
camera.AddComponent<PlayerCameraScript>().player = armature;
player.jetPack = Make("Jetpack", armature, active: false);
player.frozenCube = Make("FrozenCube", armature, active: false);

// The enemy's fields are set through dynamic because the constraints only promise a MonoBehaviour,
// and a TEnemy without source, target or fract fails with a runtime binder error; the mover and
// the enemy both start at (x, 0, 8) under Path.
void EnemyPair<TMoverComponent, TEnemy>(string name, float x)
    where TMoverComponent : MonoBehaviour, new() where TEnemy : MonoBehaviour, new()
{
    var mover = Make(name + "MC", path, x, 0, 8);
    mover.AddComponent<TMoverComponent>();
    dynamic enemy = Make(name, path, x, 0, 8).AddComponent<TEnemy>();
    enemy.source = enemy.transform;
    enemy.target = mover.transform;
    enemy.fract = 0.1f;
    enemies.Add(mover.transform);
    enemies.Add(enemy.transform);
}
EnemyPair<MirrorEnemyMC, MirrorEnemy>("MirrorEnemy", 4);
EnemyPair<RevertedMirrorEnemyMC, RevertedMirrorEnemy>("RevertedMirrorEnemy", -4);
EnemyPair<SlowMirrorEnemyMC, SlowMirrorEnemy>("SlowMirrorEnemy", 8);

// A root object, so the path tween does not carry it; the tests expect it midway between the
// player and MirrorEnemy.
var movement = Make("Movement", null).AddComponent<Movement>();
movement.target01 = armature.transform;
movement.target02 = enemies[1];
movement.fract = 0.5f;

player.lane1 = Make("lane1", null);
player.lane2 = Make("lane2", null, active: false);
player.lane3 = Make("lane3", null, active: false);
var pickups = Make("Pickups", null);
pickups.AddComponent<SetActiveRecScript>();

var canvas = Make("Canvas", null);
// Every label is recorded for PrintScreen; one made with enabled false, such as DoublePoints,
// stays off the "texts:" line until something enables it.
Text Label(string name, GameObject parent, string text = "", bool enabled = true)
{
    var label = Make(name, parent).AddComponent<Text>();
    label.text = text;
    label.enabled = enabled;
    labels.Add(label);
    return label;
}
player.scoreText = Label("Score", canvas);
player.highscoreText = Label("Highscore", canvas);
player.healthText = Label("Health", canvas);
player.DoublePointsText = Label("DoublePoints", canvas, "Double Points!", false);
player.winMenu = Make("WinMenu", canvas, active: false);
player.youWinText = Label("YouWin", player.winMenu);
player.newRecordText = Label("NewRecord", player.winMenu, "New Record!", false);
player.PauseMenu = Make("PauseMenu", canvas, active: false);
player.PauseText = Label("Pause", player.PauseMenu, "Paused");
player.iceRushSlider = Make("IceRushSlider", canvas).AddComponent<Slider>();
player.iceRushImage = Make("IceRushImage", canvas).AddComponent<Image>();
player.iceRushFlashColor = new Color(0, 1, 1);
player.iceRushFlashSpeed = 10;

// The object names are what the "music:" line prints for each source that is playing.
var sounds = new[] { "main", "pause", "collect" }.Select(name => Make(name, null).AddComponent<AudioSource>()).ToArray();
player.mainLevelMusic = sounds[0];
player.pauseMusic = sounds[1];
player.iceCubeCollect = sounds[2];

player.iceCubePoints = 10;
player.bottleInIcePoints = 25;
player.iceCubeRushPoints = 20;
player.bottleInIceRushPoints = 30;
player.damageCubeRushPoints = -20;
player.rushPointsCap = 100;

// Uses activeInHierarchy, so a label or lane under an inactive parent, such as a hidden menu,
// counts as hidden.
string Shown(IEnumerable<GameObject> objects) => string.Join(" ", objects.Where(o => o.activeInHierarchy).Select(o => o.name));

void PrintScreen()
{
    // Labels print with their newlines removed and their ends trimmed, joined by " | ".
    Console.WriteLine("texts: " + string.Join(" | ", labels.Where(l => l.enabled && l.gameObject.activeInHierarchy && l.text != "")
        .Select(l => l.text.Replace("\n", "").Trim())));
    Console.WriteLine("rush: " + player.iceRushSlider.value + " image: " + player.iceRushImage.color);
    Console.WriteLine("shown: " + Shown(new[] { player.winMenu, player.PauseMenu, player.lane1, player.lane2, player.lane3,
        player.jetPack, player.frozenCube }) + (meshRenderer.enabled ? " Mesh" : ""));
    Console.WriteLine("pickups: " + Shown(pickupsHit));
    Console.WriteLine("music: " + string.Join(" ", sounds.Where(s => s.isPlaying).Select(s => s.gameObject.name)));
    Console.WriteLine("path: " + (DOTween.IsTweenPlaying("PlayerPath") ? "playing" : "paused"));
    Console.WriteLine("player: " + armature.transform.position + " camera: " + camera.transform.position
        + (camera.transform.parent == armature.transform ? " on player" : "") + " movement: " + movement.transform.position);
    Console.WriteLine("enemies: " + string.Join(" ", enemies.Select(e => e.gameObject.name + " " + e.position)));
}

Console.WriteLine("== start");
// One frame before any command, so every active, enabled behaviour has run Start before the first
// screen.
Host.RunFrame(Frame);
PrintScreen();
string line;
while ((line = Console.ReadLine()) != null)
{
    var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
    if (words.Length == 0)
        continue;
    Console.WriteLine("== " + line);
    switch (words[0])
    {
        // A pressed key is down only in the next frame, so each key command runs exactly one frame
        // to deliver it.
        case "e" or "a" or "d" or "escape" when words.Length == 1:
            Host.Press(words[0]);
            Host.RunFrame(Frame);
            break;
        // Seconds are parsed with the invariant culture, and the frame count is rounded, so a wait
        // under half a frame runs no frame yet still prints a screen.
        case "wait" when words.Length == 2 && float.TryParse(words[1], CultureInfo.InvariantCulture, out var seconds):
            for (var frame = 0; frame < Math.Round(seconds / Frame); frame++)
                Host.RunFrame(Frame);
            break;
        case "hit" when words.Length == 2:
            // What Unity's physics does when the player runs into a trigger: both sides hear of it.
            var hit = Make(words[1], pickups);
            hit.tag = words[1];
            var hitCollider = hit.AddComponent<Collider>();
            if (words[1] == "IceCube")
                hit.AddComponent<IceCube>();
            pickupsHit.Add(hit);
            // The player is told first, with the pickup's collider, then the pickup, with the
            // player's; no frame runs, so the next screen shows only what these two calls changed.
            armature.SendMessage("OnTriggerEnter", hitCollider);
            hit.SendMessage("OnTriggerEnter", playerCollider);
            break;
        case "click" when words.Length == 2 && words[1] is "RestartFromMenu" or "ExitGame" or "ResetHighscore":
            // The handler is called on the armature directly, with no frame run; any other name
            // falls to default.
            armature.SendMessage(words[1]);
            break;
        default:
            // continue skips PrintScreen, so an unknown command prints its echo and this line but
            // no screen.
            Console.WriteLine("unknown command: " + line);
            continue;
    }
    PrintScreen();
}
