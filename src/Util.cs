/*
 * Stateless helpers for the generator: conversions between ground-plane Vector2 (x, z) and 3D
 * vectors, random values in a range, and angle maths in degrees.
 */
using UnityEngine;
using System;

public class Util {
    public Util() {

    }
    public Vector2 v2(Vector3 v) {
        return new Vector2(v.x, v.z);
    }
    public Vector3 v3(Vector2 v) {
        return new Vector3(v.x, 0, v.y);
    }
    public Vector3 v3(Vector2 v, float y) {
        return new Vector3(v.x, y, v.y);
    }
    public float ran(float min, float max) {
        return UnityEngine.Random.value * (max - min) + min;
    }
    /// <summary>
    /// A product of two uniform values skews toward min; ran3 skews more strongly with three.
    /// </summary>
    public float ran2(float min, float max) {
        return UnityEngine.Random.value * UnityEngine.Random.value * (max - min) + min;
    }
    public float ran3(float min, float max) {
        return UnityEngine.Random.value * UnityEngine.Random.value * UnityEngine.Random.value * (max - min) + min;
    }
    public bool chance(float prob) {
        return UnityEngine.Random.value < prob;
    }
    public float minof(float a, float b) {
        return a < b ? a : b;
    }
    public float maxof(float a, float b) {
        return a > b ? a : b;
    }
    public string shb(bool b) {
        return b ? "1" : "0";
    }
    /// <summary>
    /// Rise over a horizontal run at a slope given in degrees; for example, 45° over 10 gives 10.
    /// </summary>
    public float slopeToHeight(float slope, float shadowLength) {
        return shadowLength * Mathf.Tan(Mathf.Deg2Rad * slope);
    }
    public Vector2 angleToUnitVector2(float angle) {
        return new Vector2(Mathf.Cos(Mathf.Deg2Rad * angle), Mathf.Sin(Mathf.Deg2Rad * angle));
    }
    public float vector2ToAngle(Vector2 v) {
        return vector2ToAngle(v.x, v.y);
    }
    /// <summary>
    /// Returns degrees counterclockwise from +x and corrects atan's quadrant. For example, (-1, 1)
    /// gives -45 + 180 = 135 and (1, -1) gives 360 - 45 = 315; a zero vector gives 0.
    /// </summary>
    public float vector2ToAngle(float x, float y) {
        if (x == 0) {
            if (y < 0) return 270;
            if (y == 0) return 0;
            else return 90;
        } else {
            if (x < 0) return 180 + Mathf.Rad2Deg * Mathf.Atan(y / x);
            if (y < 0) return 360 + Mathf.Rad2Deg * Mathf.Atan(y / x);
            return                  Mathf.Rad2Deg * Mathf.Atan(y / x);
        }
    }
}
