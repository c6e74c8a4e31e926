/*
 * Grows a tower of sloped paths that wind between vertical pillars, placing one path per step.
 * Initialize must run before anything else. FirstStep lays the starting path and pillar and queues
 * a Sequence holding heading, position and turning side. Each NextStep takes a Sequence from the
 * queue and asks PillarChoices which pillars it can reach; it then creates a fresh pillar, heads
 * to the only candidate, or picks one and may split off a second Sequence toward another. Decorate
 * instantiates whatever PillarChoices returns as to-do lists.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;

public class TowerGenerator : MonoBehaviour {
    TowerParameters p;
    PillarChoices pillars;
    SequencePriorityQueue queue;
    float extensionRatio;
    /// <summary>
    /// Queued sequences beyond the first, so a single active sequence reports 0; it is also 0
    /// before Initialize creates the queue.
    /// </summary>
    int splitCount {
        get {
            return queue != null ? queue.Count - 1 : 0;
        }
    }
    /// <summary>
    /// Paths placed so far; drives the every-tenth alternate prefab and the ToString summary.
    /// </summary>
    int currPathCount;


    Util u = new Util();
    
    public void Initialize(TowerParameters towerparameters) {

        p = towerparameters;

        pillars = new PillarChoices(new PillarChoiceParameters(p), p.PillarVisualParameters);
        queue = new SequencePriorityQueue();


        // Equals tan((Angle.Min + Angle.Max) / 4). For example, Angle 20..60 gives 90 - 20 = 70
        // degrees, so the ratio is 1 / tan 70 ≈ 0.364. The Check calls below run only after this
        // value is derived.
        extensionRatio = 1.0f / Mathf.Tan(Mathf.Deg2Rad * (90 - (p.Angle.Max + p.Angle.Min) / 4));

        p.Angle.Check("Angle");
        p.Slope.Check("Slope");
        p.Shadow.Check("Shadow");

    }
    public void FirstStep() {
        generateFirstPath();
    }
    public void NextStep() {
        generateNewPath();
    }
    public void Decorate() {
        handleInstances(pillars.Decorate());
    }

    /// <summary>
    /// Draws a horizontal length (shl) and a rise limited by the slope range, then places a pillar
    /// beside the path's nominal end. Both the pillar's bottom and top are set to the endpoint
    /// height.
    /// </summary>
    void generateFirstPath() {

        float shl = u.ran(p.Shadow.Min, p.Shadow.Max);
        float slope = u.ran(u.slopeToHeight(p.Slope.Min, shl), u.slopeToHeight(p.Slope.Max, shl));
        Vector2 path = u.angleToUnitVector2(p.StartAngle) * shl;

        float thickness = p.PillarThicknessFirst;
        float distance = ThicknessToDistance(thickness);
        bool left = u.chance(0.5f);

        Vector2 pillar = determineFreshPillarCoords(u.v2(p.StartPosition), p.StartAngle, shl, distance, left);
        float extension = DistanceToExtension(distance);

        // Lengthens the path along its own direction so it runs past the pillar; for example, shl
        // 10, distance 2 and ratio 0.364 give a length of about 10.73.
        path += path / path.magnitude * extension;


        Vector3 endpoint = p.StartPosition + u.v3(path, slope);

        AddPathByEndpoints(p.StartPosition, endpoint);
        AddPillar(pillar, thickness, endpoint.y, endpoint.y);

        // The first Sequence starts at the endpoint with StartAngle and the random side used for
        // the pillar.
        queue.Push(new Sequence(p.StartAngle, endpoint, left));

    }
    void generateNewPath() {

        Sequence cur = queue.Pop();
        List<Pillar> valids = pillars.FindValid(cur);


        if (valids.Count == 0) { // Generate fresh Pillar
            BuildPathToNewPillar(cur);


        } else if (valids.Count == 1) {
            buildPathToPillar(valids[0], cur);

        } else {
            // With two or more candidates, picks one at random to continue the current sequence.
            int selectedPillar = (int)(UnityEngine.Random.value * valids.Count);

            // A split happens only when the chance roll succeeds and fewer than SplitLimit extra
            // sequences are queued.
            if (u.chance(p.SplitChance) && splitCount < p.SplitLimit) {

                int selectedPillar2;
                // Draws again until the second index differs; valids has at least two entries
                // here, so the loop can end.
                do selectedPillar2 = (int)(UnityEngine.Random.value * valids.Count);
                while (selectedPillar2 == selectedPillar);


                // The branch copies the current heading, position and side, is queued, and is then
                // routed to the second pillar before cur moves on to the first.
                Sequence speculative = new Sequence(cur.Angle, cur.Pos, cur.GoingLeft);

                queue.Push(speculative);
                buildPathToPillar(valids[selectedPillar2], speculative);
            }

            buildPathToPillar(valids[selectedPillar], cur);
        }
    }
    /// <summary>
    /// Turns the heading by a random amount toward the current side, then may flip the side.
    /// Because of this order, the turn uses the old side and the new pillar is placed on the
    /// possibly flipped side.
    /// </summary>
    void BuildPathToNewPillar(Sequence cur) {
        float turn = u.ran(p.Angle.Min, p.Angle.Max);
        if (cur.GoingLeft) cur.Angle += turn;
        else               cur.Angle -= turn;

        float shl = u.ran(p.Shadow.Min, p.Shadow.Max);
        float slope = u.ran(u.slopeToHeight(p.Slope.Min, shl), u.slopeToHeight(p.Slope.Max, shl));
        Vector2 path = u.angleToUnitVector2(cur.Angle) * shl;

        float thickness = PillarThicknessGen();
        float distance = ThicknessToDistance(thickness);

        if (UnityEngine.Random.value < p.ChangeDirectionChance) cur.GoingLeft = !cur.GoingLeft;


        Vector2 pillar = determineFreshPillarCoords(u.v2(cur.Pos), cur.Angle, shl, distance, cur.GoingLeft);

        float extension = DistanceToExtension(distance);
        path += path / path.magnitude * extension;

        Vector3 endpoint = cur.Pos + u.v3(path, slope);

        AddPathByEndpoints(cur.Pos, endpoint);
        Pillar added = AddPillar(pillar, thickness, endpoint.y, endpoint.y);

        // Advances the sequence to the new endpoint; its angle was already updated by the turn.
        cur.Pos = endpoint;

        added.Visit(cur.GoingLeft);
    }
    /// <summary>
    /// Aims the path at a point beside an existing pillar, at clearance distance, so the pillar
    /// lies on the chosen side. DeviateChance may flip the side first, and SmartTurns then lets the
    /// pillar override the choice.
    /// </summary>
    void buildPathToPillar(Pillar pillar, Sequence cur) {

        // intensionality
        if (u.chance(p.DeviateChance)) cur.GoingLeft = !cur.GoingLeft;

        // extensionality
        if (p.SmartTurns) cur.GoingLeft = pillar.RecommendDirection(cur.GoingLeft);



        float distance = ThicknessToDistance(pillar.Thickness);
        Vector2 relativePillar = pillar.Location - u.v2(cur.Pos);

        float angle = u.vector2ToAngle(relativePillar);
        // With a zero origin, the result is the target point relative to cur; its length is
        // sqrt(d² - distance²), where d is the distance to the pillar centre.
        Vector2 source = nextToPillarCoords(Vector2.zero, angle, relativePillar.magnitude, distance, cur.GoingLeft);

        float shl = source.magnitude;

        // Clamp Heights
        float flatsl = u.slopeToHeight(p.Slope.Min, shl);
        // The rise must be at least the flattest slope and the pillar's bottom, and at most the
        // steepest slope and the pillar's Maxtop. For example, flat 1, steep 4, bottom 2 and top 3
        // leave the range 2..3.
        float steepsl = u.slopeToHeight(p.Slope.Max, shl);
        float newBot = pillar.Bottom - cur.Pos.y;
        float newTop = pillar.Maxtop - cur.Pos.y;

        // Height of Endpoint (min)/(max)
        float flat = u.maxof(flatsl, newBot);
        float steep = u.minof(steepsl, newTop);



        float slope = u.ran(flat, steep);
        float extension = DistanceToExtension(distance);

        source += source / source.magnitude * extension;

        Vector3 endpoint = cur.Pos + u.v3(source, slope);

        AddPathByEndpoints(cur.Pos, endpoint);
        // Passes the endpoint's absolute height, the relative rise plus the current y.
        pillar.NewTop(slope + cur.Pos.y);

        cur.Pos = endpoint;
        // The new heading is the direction of the extended segment, not the pillar bearing.
        cur.Angle = u.vector2ToAngle(source);

        pillar.Visit(cur.GoingLeft);
    }
    /// <summary>
    /// Represents the path as one prefab centred at the midpoint, scaled along x to the full 3D
    /// length, then pitched about z and yawed about y. Endpoint markers are optional.
    /// </summary>
    void AddPathByEndpoints(Vector3 start, Vector3 end) {

        if (p.Endpoints) {
            Instantiate(p.EndpointPrefab, start, Quaternion.identity);
            Instantiate(p.EndpointPrefab, end, Quaternion.identity);
        }

        Vector3 targetVec = start - end;
        Vector2 flatTarget = new Vector2(targetVec.x, targetVec.z);

        float distance = targetVec.magnitude;
        float flatdistance = flatTarget.magnitude;



        Vector3 middle = (start + end) / 2; // Position
        float xrot = targetVec.x != 0 ? Mathf.Rad2Deg * Mathf.Atan(targetVec.z / targetVec.x)
                                      : 90; // z/x rotation

        float yrot = flatdistance != 0 ? Mathf.Rad2Deg * Mathf.Atan(targetVec.y / flatdistance)
                                       : 90; // y rotation

        // Atan maps opposite directions to the same yaw, so the pitch sign is flipped when x is
        // not positive to keep the tilt toward the right end.
        if (targetVec.x <= 0) yrot = -yrot;


        // Pitch is applied first, then yaw. Yaw is negated because a positive Unity y-rotation
        // turns +x toward -z, while the atan angle runs from x toward +z.
        Quaternion rot = Quaternion.Euler(0, -xrot, 0) * Quaternion.Euler(0, 0, yrot);
  

        // x is the length, y the thickness and z the width of the path.
        AddPath(middle, new Vector3(distance, p.PathThickness, p.PathWidth), rot);
    }
    Pillar AddPillar(Vector2 location, float thickness, float bottom, float top) {

        Vector3 location3d = u.v3(location);

        // The count is read before the new pillar is added, so pillars 0, 10, 20 and so on get the
        // alternate prefab.
        GameObject prefab = p.UseAltPrefab && pillars.Count % 10 == 0 ? p.PillarPrefabAlt : p.PillarPrefab;

        GameObject cylinder = AddSegment(prefab, location3d, new Vector3(thickness, 0, thickness), Quaternion.identity, "Pillar");
        Pillar newer = new Pillar(p.PillarParameters, cylinder, location, thickness, bottom, top);

        
        newer.NewTop(top);
        pillars.Add(newer);

        return newer;
    }
    void AddPath(Vector3 position, Vector3 scale, Quaternion rotation) {

        // Uses the same every-tenth rule as pillars, counted over paths.
        GameObject prefab = p.UseAltPrefab && currPathCount % 10 == 0 ? p.PathPrefabAlt : p.PathPrefab;

        AddSegment(prefab, position, scale, rotation, "Path");
        currPathCount++;
    }
    /// <summary>
    /// Every segment is parented under this generator's transform.
    /// </summary>
    GameObject AddSegment(GameObject prefab, Vector3 position, Vector3 scale, Quaternion rotation, string name) {
        GameObject cylinder = Instantiate(prefab, position, rotation);
        cylinder.transform.localScale = scale;
        cylinder.transform.parent = transform;
        cylinder.name = name;
        return cylinder;
    }



    /// <summary>
    /// Drains each list until IsDone and instantiates each item under the parent it names.
    /// </summary>
    void handleInstances(ToDoList[] lists) {
        foreach (ToDoList list in lists) {
            while (!list.IsDone) {
                Instantiator i = list.Next;
                GameObject cylinder = Instantiate(i.Prefab, i.Position, i.Rotation);
                cylinder.transform.parent = i.Parent;
                cylinder.name = i.Name;
            }
        }
    }








    /// <summary>
    /// ran2 multiplies two uniform values, so thin pillars are more likely than thick ones.
    /// </summary>
    float PillarThicknessGen() {
        return u.ran2(p.PillarThicknessMin, p.PillarThicknessMax);
    }
    /// <summary>
    /// Clearance from pillar centre to path centre. For example, thickness 2, width 1 and space 0.5
    /// give 1 + 0.5 + 0.5 = 2.
    /// </summary>
    float ThicknessToDistance(float thickness) {
        return thickness / 2 + p.PathWidth / 2 + p.PillarSpace;
    }
    float DistanceToExtension(float distance) {
        return distance * extensionRatio;
    }
    /// <summary>
    /// Finds the pillar centre that lies at right angles to the heading, distance away from the
    /// point shl along it. For example, shl 4 and distance 3 give a turn of 36.87° and a length of
    /// 5.
    /// </summary>
    Vector2 determineFreshPillarCoords(Vector2 origin, float angle, float shadowLength, float distance, bool isLeft) {
        // perpendicular line connecting across from path start is *shorter* than shadow
        float turn = Mathf.Rad2Deg * Mathf.Atan(distance / shadowLength);

        float newAngle = isLeft ? angle + turn : angle - turn;


        // Pythagorean (path start, fresh pillar, pillar center)
        float newDistance = Mathf.Sqrt(distance * distance + shadowLength * shadowLength);
  

        return origin + u.angleToUnitVector2(newAngle) * newDistance;
    }
    /// <summary>
    /// Inverse of determineFreshPillarCoords: given the pillar at fullShl, returns the point whose
    /// perpendicular gap to the pillar centre is distance. For example, 5 and 3 give a turn of
    /// 36.87° and a length of 4. It requires distance ≤ fullShl, otherwise Asin and Sqrt return
    /// NaN.
    /// </summary>
    Vector2 nextToPillarCoords(Vector2 origin, float fullAngle, float fullShl, float distance, bool isLeft) {
        float turn = Mathf.Rad2Deg * Mathf.Asin(distance / fullShl);

        float newAngle = isLeft ? fullAngle - turn : fullAngle + turn;


        // Pythagorean (path start, point beside pillar, pillar center)
        float newDistance = Mathf.Sqrt(fullShl * fullShl - distance * distance);


        return origin + u.angleToUnitVector2(newAngle) * newDistance;
    }
    /// <summary>
    /// Status text that other components read, for example through the UI info panel.
    /// </summary>
    public override string ToString() {
        return currPathCount + " paths, " + splitCount + " of " + p.SplitLimit + " splits, " + pillars.Count + " pillars\n"
            + "Origin " + transform.position + " " + transform.rotation.eulerAngles + "\n"
            + p + "\n";
    }
}
