/*
 * Start makes one child object named "Tower i" for each TowerParameters entry and gives each a
 * TowerGenerator that is initialized and takes its first step. Update then drives every generator
 * together, and ToString lists them one per line.
 */
using UnityEngine;
using System.Collections.Generic;

// The scene object that Unity starts: grows its towers a path a frame, then decorates them.
public class RandomTerrainGen : MonoBehaviour {
    [SerializeField]
    TowerParameters[] Towers;
    [SerializeField]
    int Steps = 40;

    List<TowerGenerator> generators = new List<TowerGenerator>();
    int step;

    void Start() {
        for (int i = 0; i < Towers.Length; i++) {
            GameObject tower = new GameObject("Tower " + i);
            tower.transform.parent = transform;
            TowerGenerator generator = tower.AddComponent<TowerGenerator>();
            generator.Initialize(Towers[i]);
            generator.FirstStep();
            generators.Add(generator);
        }
    }
    void Update() {
        // With Steps 40, frames at step 0 to 39 grow, step 40 decorates, and every later frame
        // does nothing.
        if (step > Steps) return;
        foreach (TowerGenerator generator in generators) {
            if (step < Steps) generator.NextStep();
            else              generator.Decorate();
        }
        step++;
    }
    public override string ToString() {
        return string.Join("\n", generators);
    }
}
