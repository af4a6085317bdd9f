/*
 * Draws a line that joins a series of points in the order the player touches them, then plays a
 * short finishing animation. Each child object holds a ConnectionPoint; only the first is
 * activated at start, and each connection activates the next unconnected child in hierarchy order.
 * Every frame the line runs through the connected points and, while the mouse button is held, ends
 * at the cursor. Once every child is connected the points are hidden, the final object scales in
 * and the line fades, after which OnAllConnected fires.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UnityEngine;

public class ConnectionObject : MonoBehaviour
{
    public event Action OnAllConnected;

    public bool isActive;
    
    [SerializeField] private RectTransform _finalObject;

    private LineRenderer _lineRenderer;
    /// <summary>
    /// Every child ConnectionPoint, in hierarchy order; filled in Start and never changed
    /// afterwards.
    /// </summary>
    private List<ConnectionPoint> _pointsList;
    /// <summary>
    /// Points in the order they were connected; this order is the vertex order of the line.
    /// </summary>
    private List<ConnectionPoint> _connectedPoints;

    private void Awake()
    {
        _lineRenderer = GetComponent<LineRenderer>();
        _pointsList = new List<ConnectionPoint>();
        _connectedPoints = new List<ConnectionPoint>();
    }

    private void Start()
    {
        FillPointsList();
        Activate();

        SetLayer("UI", 50);
    }

    private void Update()
    {
        Process();
    }

    public void Process()
    {
        if (!isActive)
        {
            return;
        }

        // Rebuilt every frame, so the line always reflects the current list and never keeps stale
        // vertices while active.
        var positions = _connectedPoints.Where(point => point.isConnected)
                                        .Select(point => point.transform.position).ToList();

        if (Input.GetMouseButton(0))
        {
            // The extra cursor vertex makes the line trail the pointer while dragging; it
            // disappears as soon as the button is released.
            var secondPosition = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            positions.Add(secondPosition);
        }

        RenderLine(positions);
    }

    private void RenderLine(List<Vector3> positions)
    {
        // The vertex count is set before any SetPosition call so that every index from 0 to
        // Count-1 is in range.
        _lineRenderer.SetVertexCount(positions.Count);

        for (int i = 0; i < positions.Count; i++)
        {
            var position = positions[i];
            // ScreenToWorldPoint keeps the camera's depth, so every vertex is flattened to z = 0
            // to keep the line on one plane.
            position.z = 0.0f;
            _lineRenderer.SetPosition(i, position);
        }
    }

    private void FillPointsList()
    {
        foreach (Transform point in transform)
        {
            var connectionPoint = point.GetComponent<ConnectionPoint>();
            connectionPoint.OnConnected += OnPointConnected;
            _pointsList.Add(connectionPoint);
        }
    }

    private void OnPointConnected(ConnectionPoint connectedPoint)
    {
        _connectedPoints.Add(connectedPoint);

        // With 3 children, the second connection gives 2 != 3, so the remaining child is
        // activated; the third gives 3 == 3 and starts the finale.
        var allPointsConnected = (_connectedPoints.Count == _pointsList.Count);
        if (!allPointsConnected)
        {
            // Except keeps the order of _pointsList, so First picks the earliest child in the
            // hierarchy that is not yet connected.
            var nextPointsList = _pointsList.Except(_connectedPoints);
            var nextPoint = nextPointsList.First();
            nextPoint.Activate();
        }
        else
        {
            foreach (var point in _connectedPoints)
            {
                point.gameObject.SetActive(false);
            }

            // The steps run one after another: scale in over 0.25 s, an inward punch of one fifth
            // over 0.25 s, then a 0.5 s fade from opaque white to transparent, about 1 s in all.
            var sequence = DOTween.Sequence();
            sequence.Append(_finalObject.DOScale(Vector3.one, 0.25f));
            sequence.Append(_finalObject.DOPunchScale(-Vector3.one / 5, 0.25f, 3, 1));
            sequence.Append(_lineRenderer.DOColor(new Color2(new Color(1, 1, 1, 1), new Color(1, 1, 1, 1)),
                                                  new Color2(new Color(0, 0, 0, 0), new Color(0, 0, 0, 0)), 0.5f));
            sequence.OnComplete(() =>
            {
                OnAllConnected();
            });

            // Process stops right away, so the line keeps its last vertices while it fades out.
            isActive = false;
        }
    }

    private void Activate()
    {
        isActive = true;
        var firstPoint = _pointsList.First();
        firstPoint.Activate();
    }

    public void SetLayer(string name, int order)
    {
        _lineRenderer.sortingLayerName = name;
        _lineRenderer.sortingOrder = order;
    }
}
