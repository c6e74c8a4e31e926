using UnityEngine;
using System.Collections.Generic;

public class Sequence {
    public float Angle;
    public Vector3 Pos;
    public bool GoingLeft;

    public Sequence(float angle, Vector3 pos, bool left) {
        Angle = angle;
        Pos = pos;
        GoingLeft = left;
    }
}

// Holds every open branch of a tower; Pop hands out the lowest to grow next and keeps it.
public class SequencePriorityQueue {
    List<Sequence> sequences = new List<Sequence>();

    public int Count {
        get {
            return sequences.Count;
        }
    }
    public void Push(Sequence s) {
        sequences.Add(s);
    }
    public Sequence Pop() {
        // An empty queue throws here. Only a strictly lower y replaces the pick, so among equal
        // heights the earliest pushed wins.
        Sequence lowest = sequences[0];
        foreach (Sequence s in sequences) {
            if (s.Pos.y < lowest.Pos.y) lowest = s;
        }
        return lowest;
    }
}
