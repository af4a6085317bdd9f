/*
 * Draws a rope through scene RopeNodes in id order with a LineRenderer, and shortens or lengthens
 * it on request. Removing hides the next dynamic node, shows one hidden tail node and re-chains
 * the hinge joints. Adding restores the earliest removed node, hides the last shown tail node,
 * re-sorts and re-chains. Drawing happens only while isActive.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class RopeController : MonoBehaviour
{
    [SerializeField]
    private List<RopeNode> _nodes;
    private List<RopeNode> _removedNodes;

    private List<RopeNode> _dynamicNodes;

    private List<RopeNode> _tailNodes;

    private LineRenderer _lr;
    public bool isActive;

    void Awake()
    {
        // Replaces the inspector list with the active RopeNodes found in the scene.
        _nodes = FindObjectsOfType<RopeNode>().ToList();
        _removedNodes = new List<RopeNode>();
        _lr = GetComponent<LineRenderer>();
    }

    void Start()
    {
        SortNodes();
        // Dynamic and tail lists keep the id order set by SortNodes; all tail nodes start hidden.
        _dynamicNodes = _nodes.Where(n => n.isDymanicLink).ToList();
        _tailNodes = _nodes.Where(n => n.isTile).ToList();
        foreach (var node in _tailNodes)
        {
            node.gameObject.SetActive(false);
        }
        
    }

    private void SortNodes()
    {
        _nodes = _nodes.OrderBy(node => node.id).ToList();
    }

    void Update()
    {
        _lr.enabled = isActive;
        if(isActive)
        {
            RenderLine();
        }        
    }

    private void RenderLine()
    {
        // Only active nodes get vertices, so tail nodes join the line once shown.
        List<RopeNode> activeNodes = _nodes.Where(node => node.gameObject.activeSelf).ToList();

        _lr.SetVertexCount(activeNodes.Count);

        for (int i = 0; i < activeNodes.Count; i++)
        {
            _lr.SetPosition(i, activeNodes[i].transform.position);
        }
    }

    public void SetLayer(string name, int order)
    {
        _lr.sortingLayerName = name;
        _lr.sortingOrder = order;
    }

    public void RemoveNode()
    {
        // Dynamic nodes are removed in id order. First throws once all are removed, and IsOneLast
        // reports when only one remains.
        RopeNode needRemove_node = _dynamicNodes.Except(_removedNodes).First();
        _nodes.Remove(needRemove_node);
        _removedNodes.Add(needRemove_node);
        needRemove_node.gameObject.SetActive(false);
        AddTail();
        LinksUpdate();
    }

    public void AddNode()
    {
        if(_removedNodes.Count == 0)
        {
            return;
        }
        // The earliest removed node comes back first, and SortNodes moves it to its id position
        // before relinking.
        RopeNode needAdd_node = _removedNodes.First();
        _removedNodes.Remove(needAdd_node);
        _nodes.Add(needAdd_node);
        needAdd_node.gameObject.SetActive(true);
        RemoveTail();
        SortNodes();
        LinksUpdate();
    }

    private void LinksUpdate()
    {
        // Each node's hinge connects to the next node's body; the last node's hinge is left
        // unchanged.
        for (int i = 0; i < _nodes.Count - 1; i++)
        {
            var node = _nodes.ElementAt(i);
            var nextNode = _nodes.ElementAt(i + 1);
            node.HingeJoint2D.connectedBody = nextNode.Rigidbody2D;
        }
    }

    private void AddTail()
    {
        // Throws when no hidden tail node is left.
        var tile = _tailNodes
                            .Where(n => !n.gameObject.activeSelf)
                            .ToList()
                            .First();
        tile.gameObject.SetActive(true);
    }

    private void RemoveTail()
    {
        var tile = _tailNodes
                            .Where(n => n.gameObject.activeSelf)
                            .ToList()
                            .Last();
        tile.gameObject.SetActive(false);
    }

    public bool IsOneLast()
    {
        return _removedNodes.Count == _dynamicNodes.Count() - 1;
    }

    public Transform GetFirstNode()
    {
        return _nodes.First().transform;
    }

    void OnDrawGizmos()
    {
        foreach (RopeNode node in _nodes)
        {
            Gizmos.DrawSphere(node.gameObject.transform.position, 0.1f);
        }
    }
}
