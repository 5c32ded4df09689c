using UnityEngine;

/// <summary>
/// Rebuilds a 3×3 grid of far terrain tiles around the player on a background thread, then applies
/// one finished tile mesh per frame on the main thread.
/// </summary>
public class newFarTerrainScript : MonoBehaviour
{
    public float fromPlayerDist;
    public float nearDownPush;
    public Transform parent;
    public newNewRandomMapGen nrmg;
    public GameObject prefab;
    public Transform[] T;
    public bool[] g;
    public bool[] g2;

    public newNewRandomMapGen.MeshToGenerate[] m;
    public Vector3[] V;
    public Vector3[] V2;
    public MeshFilter[] mf;
    public float farViewDistance;
    public int resolution;
    float gridSize;
    float halfGridSize;
    float Rresolution;
    float vertexDist;
    System.Threading.Thread thread;
    volatile bool stopThread;
    public int szam;
    public bool moved;

    bool inited;
    // Start is called before the first frame update
    void Start()
    {
        if (!inited) {
            InitTerrains();
        }
    }

    public void Init() {
        // Divides the inspector resolution by three, so it must run only once; the inited flag
        // guards that.
        resolution /= 3;
        // Three tiles span two view distances, e.g. farViewDistance 3000 gives 2000-unit tiles,
        // reaching 3000 from the centre.
        gridSize = farViewDistance/3*2;
        halfGridSize = gridSize * 0.5f;
        // The last vertex index is resolution - 1, so the UVs reach 1 at the far edge.
        Rresolution = 1f / (resolution - 1);
        // With resolution 100 and tile size 2000, vertices sit about 20.2 units apart, so the edge
        // vertices land on the tile border.
        vertexDist = gridSize / ((float)resolution - 1);
        // Squared once here because the thread compares it with squared distances.
        fromPlayerDist *= fromPlayerDist;
    }
    public void InitThreads() {
        thread = new System.Threading.Thread(MasikMag);
        thread.Start();
    }
    void OnDestroy() {
        // Ends MasikMag's loop, so the thread does not outlive the component.
        stopThread = true;
    }
    /// <summary>
    /// Loop until OnDestroy: g[i] set by upd requests a rebuild of tile i, and clearing it hands the
    /// result to Update.
    /// </summary>
    public void MasikMag() {
        while (!stopThread) {
            for (int i = 0; i < 9; i++) {
                if (g[i]) {
                    szam++;
                    Vector3 centre;
                    lock (g) {
                        centre = V2[i];
                    }
                    m[i] = nrmg.GenerateOne(resolution, vertexDist, halfGridSize, Rresolution, centre);
                    for (int vi = 0; vi < m[i].v.Length; vi++) {
                        // Distance is measured on the horizontal plane only, so height does not
                        // affect the sink.
                        Vector3 PV = Vector3.ProjectOnPlane(m[i].p + m[i].v[vi] - nrmg.playerPos, Vector3.up);
                        float dis = PV.sqrMagnitude;
                        if (dis < fromPlayerDist) {
                            // Sinks vertices by up to nearDownPush at the player, fading linearly
                            // to zero at fromPlayerDist.
                            m[i].v[vi] += Vector3.down * nearDownPush * Mathf.InverseLerp(fromPlayerDist, 0, dis);
                        }
                    }
                    // Cleared only after the mesh and its sinking are complete, so Update never
                    // applies a half-built tile; a request for a new centre made meanwhile stays set.
                    lock (g) {
                        if (V2[i] == centre) {
                            g[i] = false;
                        }
                    }
                }
            }
        }
    }
    private void Update()
    {
        if (moved) {
            lock (g) {
                for (int i = 0; i < 9; i++) {
                    // Applies at most one finished tile per frame to spread the mesh upload cost.
                    if (!g[i] && !g2[i])
                    {
                        nrmg.UpdMesh(mf[i], m[i]);
                        g2[i] = true;
                        break;
                    }
                }
            }
            // Tiles finish in any order when upd comes mid-pass, so the grid is done only once
            // every tile is applied.
            if (System.Array.TrueForAll(g2, applied => applied)) {
                moved = false;
            }
        }
    }

    public void upd() {
        if (!enabled)
            return;
        if (!inited) {
            InitTerrains();
        }
        moved = true;
        lock (g) {
            for (int i = 0; i < 9; i++) {
                // Tile centres are snapshotted here so the thread uses the position at request time.
                V2[i] = nrmg.playerPos + V[i];
                g[i] = true;
                g2[i] = false;
            }
        }
    }
    public void InitTerrains() {
        inited = true;
        Init();
        V = new Vector3[9];
        V2 = new Vector3[9];
        g = new bool[9];
        g2 = new bool[9];
        m = new newNewRandomMapGen.MeshToGenerate[9];
        V[0] = new Vector3(-gridSize, 0, +gridSize);
        V[1] = new Vector3(0, 0, +gridSize);
        V[2] = new Vector3(gridSize, 0, +gridSize);
        V[3] = new Vector3(-gridSize, 0, 0);
        V[4] = new Vector3(0, 0, 0);
        V[5] = new Vector3(gridSize, 0, 0);
        V[6] = new Vector3(-gridSize, 0, -gridSize);
        V[7] = new Vector3(0, 0, -gridSize);
        V[8] = new Vector3(gridSize, 0, -gridSize);
        for (int i = 0; i < 9; i++) {
            // Tile i is placed in row-major order, top-left to bottom-right; T must hold at least
            // nine transforms.
            T[i].localPosition = V[i];
        }
        // The thread is started before the first upd so the first request is picked up.
        InitThreads();
        upd();
        
    }
}
