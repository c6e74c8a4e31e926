/*
 * Serializable settings for growing one tower, with the defaults that a newly built object gets.
 * FloatRange holds a min–max pair, and Check throws ArgumentException when Min exceeds Max, with a
 * message such as "Slope range 25-5 has its Min above its Max"; equal ends pass. Angle, Slope,
 * Shadow, PathWidth and PillarSpace are the values PillarChoiceParameters takes for FindValid.
 */
using UnityEngine;
using System;

[Serializable]
public class FloatRange {
    public float Min;
    public float Max;

    public FloatRange(float min, float max) {
        Min = min;
        Max = max;
    }
    public void Check(string name) {
        if (Min > Max) throw new ArgumentException(name + " range " + this + " has its Min above its Max");
    }
    public override string ToString() {
        return Min + "-" + Max;
    }
}

[Serializable]
public class TowerParameters {
    public Vector3 StartPosition;
    public float StartAngle;
    public FloatRange Angle = new FloatRange(30, 90);
    public FloatRange Slope = new FloatRange(5, 25);
    public FloatRange Shadow = new FloatRange(3, 8);
    public float PathWidth = 1;
    public float PathThickness = 0.2f;
    public float PillarSpace = 0.2f;
    public float PillarThicknessFirst = 1;
    public float PillarThicknessMin = 0.5f;
    public float PillarThicknessMax = 2;
    public float SplitChance = 0.2f;
    public int SplitLimit = 3;
    public float ChangeDirectionChance = 0.05f;
    public float DeviateChance = 0.1f;
    public bool SmartTurns = true;
    public bool Endpoints;
    public bool UseAltPrefab;
    public GameObject EndpointPrefab, PathPrefab, PathPrefabAlt, PillarPrefab, PillarPrefabAlt;
    public PillarParameters PillarParameters = new PillarParameters();
    public PillarVisualParameters PillarVisualParameters = new PillarVisualParameters();

    /// <summary>
    /// The defaults print as "Angle 30-90, Slope 5-25, Shadow 3-8".
    /// </summary>
    public override string ToString() {
        return "Angle " + Angle + ", Slope " + Slope + ", Shadow " + Shadow;
    }
}

[Serializable]
public class PillarParameters {
    /// <summary>
    /// Added to a pillar's bottom to give its Maxtop.
    /// </summary>
    public float MaxHeight = 20;
}

[Serializable]
public class PillarVisualParameters {
    public GameObject CapPrefab;
}
