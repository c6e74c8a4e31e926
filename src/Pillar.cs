using UnityEngine;
using System.Collections.Generic;

public class Pillar {
    public Vector2 Location;
    public float Thickness;
    public float Bottom;
    public float Top;
    /// <summary>
    /// Height ceiling that FindValid allows, set once as bottom plus PillarParameters.MaxHeight, so
    /// bottom 3 with the default 20 gives 23.
    /// </summary>
    public float Maxtop;
    public GameObject Cylinder;
    int leftVisits;
    int rightVisits;

    Util u = new Util();

    public Pillar(PillarParameters p, GameObject cylinder, Vector2 location, float thickness, float bottom, float top) {
        Cylinder = cylinder;
        Location = location;
        Thickness = thickness;
        Bottom = bottom;
        Top = top;
        Maxtop = bottom + p.MaxHeight;
    }
    /// <summary>
    /// Needs a non-null Cylinder. A lower h leaves Top unchanged but still refits the cylinder:
    /// with Bottom 3 and h 7, the centre goes to y 5 and the y scale to 2.
    /// </summary>
    public void NewTop(float h) {
        if (h > Top) Top = h;
        // Unity's cylinder is 2 units tall
        Cylinder.transform.position = u.v3(Location, (Bottom + Top) / 2);
        Cylinder.transform.localScale = new Vector3(Thickness, (Top - Bottom) / 2, Thickness);
    }
    public void Visit(bool left) {
        if (left) leftVisits++;
        else      rightVisits++;
    }
    // Paths wind the same way round a pillar, so that they don't cross.
    public bool RecommendDirection(bool left) {
        // Equal counts keep the caller's choice; otherwise the side with more visits wins, so
        // after one right visit and none on the left the answer is false whatever is passed.
        return leftVisits == rightVisits ? left : leftVisits > rightVisits;
    }
}

public class PillarChoiceParameters {
    public FloatRange Angle;
    public FloatRange Slope;
    public FloatRange Shadow;
    public float PathWidth;
    public float PillarSpace;

    /// <summary>
    /// FloatRange is a class, so the three ranges are shared with the TowerParameters rather than
    /// copied.
    /// </summary>
    public PillarChoiceParameters(TowerParameters p) {
        Angle = p.Angle;
        Slope = p.Slope;
        Shadow = p.Shadow;
        PathWidth = p.PathWidth;
        PillarSpace = p.PillarSpace;
    }
}

public class PillarChoices {
    PillarChoiceParameters p;
    PillarVisualParameters visual;
    List<Pillar> pillars = new List<Pillar>();

    Util u = new Util();

    public PillarChoices(PillarChoiceParameters choiceParameters, PillarVisualParameters visualParameters) {
        p = choiceParameters;
        visual = visualParameters;
    }
    public int Count {
        get {
            return pillars.Count;
        }
    }
    public void Add(Pillar pillar) {
        pillars.Add(pillar);
    }
    // The pillars that a path from cur can reach, as TowerGenerator.buildPathToPillar builds it.
    public List<Pillar> FindValid(Sequence cur) {
        List<Pillar> valids = new List<Pillar>();
        foreach (Pillar pillar in pillars) {
            float distance = pillar.Thickness / 2 + p.PathWidth / 2 + p.PillarSpace;
            Vector2 relativePillar = pillar.Location - u.v2(cur.Pos);
            float d = relativePillar.magnitude;
            if (d <= distance) continue;

            // Length of the tangent from the branch to the clearance circle. With default sizes
            // the radius is 0.5 + 0.5 + 0.2 = 1.2, so a pillar 5 away gives about 4.85; the check
            // above keeps the square root's argument positive.
            float shl = Mathf.Sqrt(d * d - distance * distance);
            // Wraps the bearing difference into [-180, 180): bearing 300 from angle 360 gives -60.
            // It is negated for a right-going branch so that one Angle range serves both sides.
            float turn = ((u.vector2ToAngle(relativePillar) - cur.Angle) % 360 + 540) % 360 - 180;
            if (!cur.GoingLeft) turn = -turn;

            // The rise must lie between flat and steep. It must be at least the minimum slope's
            // rise and enough to reach Bottom, and at most the maximum slope's rise and no higher
            // than Maxtop; if that interval is empty, the pillar is dropped.
            float flat = u.maxof(u.slopeToHeight(p.Slope.Min, shl), pillar.Bottom - cur.Pos.y);
            float steep = u.minof(u.slopeToHeight(p.Slope.Max, shl), pillar.Maxtop - cur.Pos.y);

            if (shl >= p.Shadow.Min && shl <= p.Shadow.Max && turn >= p.Angle.Min && turn <= p.Angle.Max && flat <= steep) {
                valids.Add(pillar);
            }
        }
        return valids;
    }
    public ToDoList[] Decorate() {
        // Lists come in pillar order. Each cap takes Location and Top as they are now, so a later
        // NewTop leaves that cap at the old height.
        ToDoList[] lists = new ToDoList[pillars.Count];
        for (int i = 0; i < lists.Length; i++) {
            Pillar pillar = pillars[i];
            lists[i] = new ToDoList(new Instantiator {
                Prefab = visual.CapPrefab, Position = u.v3(pillar.Location, pillar.Top), Rotation = Quaternion.identity,
                Parent = pillar.Cylinder.transform, Name = "Cap"
            });
        }
        return lists;
    }
}

public class ToDoList {
    Instantiator[] todo;
    int done;

    public ToDoList(params Instantiator[] instantiators) {
        todo = instantiators;
    }
    public bool IsDone {
        get {
            return done >= todo.Length;
        }
    }
    /// <summary>
    /// Each read advances the list, so IsDone must be checked first; reading past the end throws
    /// IndexOutOfRangeException, and an empty list is done at once.
    /// </summary>
    public Instantiator Next {
        get {
            return todo[done++];
        }
    }
}

public class Instantiator {
    public GameObject Prefab;
    public Vector3 Position;
    public Quaternion Rotation;
    public Transform Parent;
    public string Name;
}
