/*
 * Builds a square grid of nodes on Start, each shown by a test cube whose visibility follows
 * showTestCubes. Setting run makes the next Update call Run. Run resets every node's distances,
 * marks the start and end nodes, and updates the start node's four neighbours through UpdNode.
 * Distances are straight-line, and each neighbour's label shows the rounded values.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class pathFinding : MonoBehaviour {
	[Serializable]
	public class node {
		public nodeType tip;
		public double endDist;
		public double startDist;
		public ncoord prevNode;
		public GameObject show;
	}
	[Serializable]
	public struct ncoord {
		public double x;
		public double y;
		public ncoord(double _x, double _y) {
			x = _x;
			y = _y;
		}
	}
	public int mapSize;
	public float nodeSize;
	/// <summary>
	/// Keys are double coordinates built as a grid index times nodeSize in float; neighbour keys
	/// are built the same way, so lookups land on exactly the same values.
	/// </summary>
	public Dictionary<ncoord, node> nodes = new Dictionary<ncoord, node>();
	public List<ncoord> nodeCoords = new List<ncoord>();
	public bool showTestCubes;
	public GameObject testCubePrefab;
	public Material MdefNode;
	public Material MWallNode;
	public Material MPathNode;
	public enum nodeType {
		none,
		wall,
		start,
		end
	}

	public ncoord startNode;
	public ncoord endNode;

	public bool run;

	// Use this for initialization
	void Start () {
		for(int i = 0; i < mapSize; i++) {
			for(int ii = 0; ii < mapSize; ii++) {
				// The inner loop index gives x, so x = ii * nodeSize and y = i * nodeSize,
				// covering 0 to (mapSize - 1) * nodeSize.
				ncoord _nc = new ncoord(ii * nodeSize, i * nodeSize);
				nodes.Add(_nc, new node());
				nodes[_nc].show = Instantiate(testCubePrefab, transform.position + Vector3.right * (float)_nc.x + Vector3.forward * (float)_nc.y,
					Quaternion.identity, transform);
				nodeCoords.Add(_nc);
			}
		}
		// Starting with the opposite value forces the first ShowTestUpd to apply the cube
		// visibility.
		lastShowTest = !showTestCubes;
		ShowTestUpd();
	}
	
	// Update is called once per frame
	void Update () {
		ShowTestUpd();
		if (run) {
			run = false;
			Run();
		}
	}
	bool lastShowTest;
	public void ShowTestUpd() {
		if (lastShowTest == showTestCubes) {
			return;
		}
		lastShowTest = showTestCubes;
		foreach(var _kvp in nodes) {
			_kvp.Value.show.SetActive(showTestCubes);
		}
	}
	/// <summary>
	/// startNode and endNode must be existing keys, or the dictionary indexer throws.
	/// </summary>
	public void Run() {
		foreach (var _kvp in nodes) {
			_kvp.Value.tip = nodeType.none;
			_kvp.Value.endDist = float.MaxValue;
			_kvp.Value.startDist = float.MaxValue;
		}
		nodes[startNode].tip = nodeType.start;
		nodes[startNode].endDist = float.MaxValue;
		nodes[startNode].startDist = 0;

		nodes[endNode].tip = nodeType.end;
		nodes[endNode].endDist = 0;
		nodes[endNode].startDist = float.MaxValue;

		UpdNode(startNode);
	}
	public void UpdNode(ncoord _c) {
		List<ncoord> _crs = new List<ncoord>();
		// Rounding recovers the grid index; for example, with nodeSize 0.5, x = 1.5 gives index 3.
		int _ix = (int)Math.Round(_c.x / nodeSize);
		int _iy = (int)Math.Round(_c.y / nodeSize);
		ncoord _c2 = new ncoord((_ix - 1) * nodeSize, _c.y);
		// Keys outside the grid are not found, so edge nodes get fewer than four neighbours.
		if (nodes.ContainsKey(_c2)) {
			_crs.Add(_c2);
		}
		_c2 = new ncoord((_ix + 1) * nodeSize, _c.y);
		if (nodes.ContainsKey(_c2)) {
			_crs.Add(_c2);
		}
		_c2 = new ncoord(_c.x, (_iy - 1) * nodeSize);
		if (nodes.ContainsKey(_c2)) {
			_crs.Add(_c2);
		}
		_c2 = new ncoord(_c.x, (_iy + 1) * nodeSize);
		if (nodes.ContainsKey(_c2)) {
			_crs.Add(_c2);
		}
		foreach (var _crs2 in _crs) {
			// Both candidates add the current node's startDist to the neighbour's straight-line
			// distance to start or end. With nodeSize 1, start (0,0), neighbour (1,0) and end
			// (3,0), the results are 1 and 2. The lower value is kept.
			double _dfsk = nodes[_c].startDist + Dist(_crs2, startNode);
			double _dfek = nodes[_c].startDist + Dist(_crs2, endNode);
			if (_dfsk < nodes[_crs2].startDist) {
				nodes[_crs2].startDist = _dfsk;
			}
			if (_dfek < nodes[_crs2].endDist) {
				nodes[_crs2].endDist = _dfek;
			}
			nodes[_crs2].show.GetComponentInChildren<Text>(true).text = "startDist: " + Math.Round(nodes[_crs2].startDist).ToString() + "\nendDist: " + Math.Round(nodes[_crs2].endDist).ToString();
			// prevNode is overwritten on every visit, even when neither distance improved.
			nodes[_crs2].prevNode = _c;
		}
	}
	public double Dist(ncoord _n1, ncoord _n2) {
		return Math.Sqrt(Math.Pow(_n1.x - _n2.x, 2) + Math.Pow(_n1.y - _n2.y, 2));
	}
}
