// Does the Unity player's part for one scene: builds the objects that the scene would hold, then runs its frames.
using System;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

// A seed argument makes the run repeat exactly. Without one, UnityEngine.Random is unseeded, and a
// non-integer argument makes int.Parse throw.
if (args.Length > 0) UnityEngine.Random.InitState(int.Parse(args[0]));

// The art is missing: blank placeholder prefabs.
TowerParameters Tower(float x, bool alt) {
    return new TowerParameters {
        StartPosition = new Vector3(x, 0, 0), StartAngle = x, UseAltPrefab = alt, Endpoints = alt,
        PathPrefab = new GameObject("Path"), PathPrefabAlt = new GameObject("PathAlt"),
        PillarPrefab = new GameObject("Pillar"), PillarPrefabAlt = new GameObject("PillarAlt"),
        EndpointPrefab = new GameObject("Endpoint"),
        PillarVisualParameters = new PillarVisualParameters { CapPrefab = new GameObject("Cap") }
    };
}
// Scene loading sets the private [SerializeField] fields.
void Set(object target, string field, object value) {
    // Only non-public instance fields declared on the target's own type are found; any other name
    // gives a null FieldInfo, and SetValue then throws.
    target.GetType().GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(target, value);
}

GameObject terrain = new GameObject("Terrain");
RandomTerrainGen towers = terrain.AddComponent<RandomTerrainGen>();
const int Steps = 40;
Set(towers, "Towers", new[] { Tower(0, false), Tower(40, true) });
Set(towers, "Steps", Steps);

GameObject player = new GameObject("Player");
player.transform.position = new Vector3(5, 2, -10);
player.transform.rotation = Quaternion.Euler(10, 30, 0);
PlayerObserver observer = player.AddComponent<PlayerObserver>();

GameObject ui = new GameObject("UI");
Text text = ui.AddComponent<Text>();
UI panel = ui.AddComponent<UI>();
Set(panel, "Info", text);
Set(panel, "Player", observer);
Set(panel, "Towers", towers);

GameObject[] scene = { terrain, player, ui };
// Start reaches every object before any Update, terrain first. SendMessage skips objects with no
// Start method, such as the player.
foreach (GameObject o in scene) o.SendMessage("Start");
// Frames 0 to Steps make 41 Update calls: with Steps 40, RandomTerrainGen grows on the first 40
// and decorates on the last.
for (int frame = 0; frame <= Steps; frame++) {
    foreach (GameObject o in scene) o.SendMessage("Update");
}
// OnGUI is sent only once, after decoration, and the text printed below is what that call leaves
// in Text.
ui.SendMessage("OnGUI");

Console.WriteLine(text.text);
// Each terrain child is one tower, and its own children are listed with world position, scale and
// child count.
for (int i = 0; i < terrain.transform.childCount; i++) {
    Transform tower = terrain.transform.GetChild(i);
    for (int j = 0; j < tower.childCount; j++) {
        Transform built = tower.GetChild(j);
        Console.WriteLine(tower.gameObject.name + ": " + built.gameObject.name + " at " + built.position
            + ", scale " + built.localScale + ", " + built.childCount + " children");
    }
}
