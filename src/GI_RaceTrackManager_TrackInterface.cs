/*
 * A serializable cross-section of a race track. It holds a ground-snapped position, local axes
 * taken from a rotation, and two wall points half the width to either side along the right axis.
 * It also holds up to five race line nodes placed between the walls by a t value. SetPosition and
 * SetRotation recompute both the walls and the nodes, while SetWidth recomputes only the walls.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class GI_RaceTrackManager_TrackInterface
{

    #region "Setup Variables"

    [SerializeField]
    private Vector3 _look;
    [SerializeField]
    private Vector3 _right;
    [SerializeField]
    private Vector3 _up;
    [SerializeField]
    private Vector3 _position = Vector3.zero;
    [SerializeField]
    private Quaternion _rotation = Quaternion.identity;
    [SerializeField]
    private float _width = 1;
    [SerializeField]
    private float _radius = 5;
    [SerializeField]
    private Vector3 _leftWallNode;
    [SerializeField]
    private Vector3 _rightWallNode;
    [SerializeField]
    private List<GI_RaceTrackManager_RaceLineNode> _raceLineNodes = new List<GI_RaceTrackManager_RaceLineNode>();
    [SerializeField]
    private bool _locked;
    [SerializeField]
    private bool _noLaneChange;

    /// <summary>
    /// Lacks SerializeField, so Unity does not save it with the other fields; it holds only what
    /// SetTrackDistance last set.
    /// </summary>
    private float _trackDistance;

    #endregion

    public GI_RaceTrackManager_TrackInterface(Vector3 pos, Quaternion rot, float width, LayerMask castlayers)
    {
        _leftWallNode = new Vector3();
        _rightWallNode = new Vector3();

        _rotation = rot;
        _width = width;

        SetPosition(pos, castlayers);

        // Fills the right, up and look axes from the rotation; CalculateWallNodes offsets along
        // the right axis.
        GI_Math.LocalAxisFromQuaternion(rot, out _right, out _up, out _look);
    }

    #region "Properties"

    public Vector3 look
    {
        get { return _look; }
    }
    public Vector3 up
    {
        get { return _up; }
    }
    public Vector3 right
    {
        get { return _right; }
    }
    public float width
    {
        get { return _width; }
    }
    public Vector3 position
    {
        get { return _position; }
    }
    public Quaternion rotation
    {
        get { return _rotation; }
    }
    public float radius
    {
        get { return _radius; }
    }
    public Vector3 leftWallNode
    {
        get { return _leftWallNode; }
    }
    public Vector3 rightWallNode
    {
        get { return _rightWallNode; }
    }
    public int raceLineNodeCount
    {
        get { return _raceLineNodes.Count; }
    }
    public bool isLocked
    {
        get { return _locked; }
    }
    public bool noLaneChange
    {
        get { return _noLaneChange; }
    }

    #endregion

    #region "Methods"

    public void SetPosition(Vector3 pos, LayerMask castmask)
    {
        _position.x = pos.x;
        _position.y = pos.y;
        _position.z = pos.z;

        RaycastHit info = new RaycastHit();
        // Casts straight down from a height of 99999 against the mask only, so the track point
        // lands on the topmost hit surface below it.
        Ray ray = new Ray(new Vector3(_position.x, 99999, _position.z), -Vector3.up);
        if (Physics.Raycast(ray, out info, Mathf.Infinity, castmask))
        {
            // With no hit, the y passed in is kept.
            _position.y = info.point.y;
        }

        CalculateWallNodes();
        RecalculateRaceLineNodes();
    }

    public void CalculateWallNodes()
    {
        // Wall nodes sit half the width either side of the position along the right axis: position
        // (0,0,0), right (1,0,0), width 4 gives left (-2,0,0) and right (2,0,0).
        _leftWallNode.x = _position.x - (_right.x * (_width * 0.5f));
        _leftWallNode.y = _position.y - (_right.y * (_width * 0.5f));
        _leftWallNode.z = _position.z - (_right.z * (_width * 0.5f));

        _rightWallNode.x = _position.x + (_right.x * (_width * 0.5f));
        _rightWallNode.y = _position.y + (_right.y * (_width * 0.5f));
        _rightWallNode.z = _position.z + (_right.z * (_width * 0.5f));
    }

    public void RecalculateRaceLineNodes()
    {
        GI_RaceTrackManager_RaceLineNode rln;
        int count = _raceLineNodes.Count;
        Vector3 vec = _rightWallNode - _leftWallNode;
        for (int i = 0; i < count; i++)
        {
            rln = _raceLineNodes[i];
            // tValue interpolates from the left wall (0) to the right wall (1); with the walls
            // above, t 0.25 gives (-1,0,0).
            rln.position = _leftWallNode + (vec * rln.tValue);
        }
    }

    public void RecalculateRaceLineNode(int i, float t)
    {
        // Out-of-range indices are ignored rather than throwing.
        if (i < 0 || i > _raceLineNodes.Count - 1) { return; }
        _raceLineNodes[i].tValue = t;
        Vector3 vec = _rightWallNode - _leftWallNode;
        _raceLineNodes[i].position = _leftWallNode + (vec * _raceLineNodes[i].tValue);
    }

    public void SetTrackDistance(float distance)
    {
        // Negative distances are clamped to zero.
        if (distance < 0)
        {
            distance = 0;
        }

        _trackDistance = distance;
    }

    public float GetTrackDistance()
    {
        return _trackDistance;
    }

    public void AddRaceLineNode(GI_RaceTrackManager_TrackInterface pinterface)
    {
        // Refreshes the walls first so the new node is placed against the current width and axes.
        CalculateWallNodes();

        GI_RaceTrackManager_RaceLineNode rln;

        int count = _raceLineNodes.Count;
        // The node list is capped at five entries.
        if (count == 5) { return; }

        rln = new GI_RaceTrackManager_RaceLineNode();
        _raceLineNodes.Add(rln);
        count += 1;

        if (pinterface != null)
        {
            // Copies speed and t from the neighbouring interface's node at the same index, or from
            // its last node if it has fewer. For example, growing from two to three nodes beside
            // an interface with two copies that interface's node 1.
            if (pinterface._raceLineNodes.Count < count)
            {
                rln.speed = pinterface._raceLineNodes[pinterface._raceLineNodes.Count - 1].speed;
                rln.tValue = pinterface._raceLineNodes[pinterface._raceLineNodes.Count - 1].tValue;
            }
            else
            {
                rln.speed = pinterface._raceLineNodes[count - 1].speed;
                rln.tValue = pinterface._raceLineNodes[count - 1].tValue;
            }
        }
        else
        {
            // Without a neighbour, the node starts at speed 100 in the middle of the track.
            rln.speed = 100;
            rln.tValue = 0.5f;
        }

        Vector3 vec = _rightWallNode - _leftWallNode;
        rln.position = _leftWallNode + (vec * rln.tValue);
    }

    public GI_RaceTrackManager_RaceLineNode GetMatchingRaceLineNode(int index)
    {
        // Indices past the end map to the last node, e.g. index 4 with three nodes returns node 2.
        if (index > _raceLineNodes.Count - 1) { return _raceLineNodes[_raceLineNodes.Count - 1]; }

        return _raceLineNodes[index];
    }

    public int GetMatchingRaceLineNodeIndex(int index)
    {
        if (index > _raceLineNodes.Count - 1) { return _raceLineNodes.Count - 1; }
        return index;
    }

    public GI_RaceTrackManager_RaceLineNode GetRaceLineNode(int index)
    {
        if (index < 0 || index > _raceLineNodes.Count - 1)
        {
            return null;
        }

        return _raceLineNodes[index];
    }

    public bool DeleteRaceLineNode(int i)
    {
        // At least one race line node is always kept.
        if (_raceLineNodes.Count <= 1) { return false; }
        if (i >= _raceLineNodes.Count) { return false; }

        _raceLineNodes.RemoveAt(i);

        return true;
    }

    public void SetWidth(float w)
    {
        _width = w;
        // Race line node positions are not moved here; they follow on the next
        // RecalculateRaceLineNodes call.
        CalculateWallNodes();
    }

    public void SetRadius(float r)
    {
        // Only stored; no calculation in this class reads the radius.
        _radius = r;
    }

    public void SetRotation(Quaternion rot)
    {
        GI_Math.LocalAxisFromQuaternion(rot, out _right, out _up, out _look);
        _rotation = rot;
        CalculateWallNodes();
        RecalculateRaceLineNodes();
    }

    #endregion

}
