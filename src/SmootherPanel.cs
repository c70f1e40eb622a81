/*
 * Builds small blend meshes along a Panel's edge, one for each interior edge vertex. The
 * constructor copies the edge vertices and the two material paths and scales. MakePlane, run as a
 * coroutine, samples a 3×3 grid of ground positions around each vertex. It then picks a rotation,
 * linear or corner mode and inversion from where the previous and next vertices lie, and requests
 * a matching fader material from MaterialManager. The direction helpers compare against _selected,
 * the vertex being processed, so they only give meaningful answers while MakePlane is iterating.
 */
using UnityEngine;
using System.Collections.Generic;

public class SmootherPanel {

    /// <summary>
    /// Copies of the edge vertices in path order; the first and last entries only serve as
    /// neighbours.
    /// </summary>
    private ListX<Cell.Vertex> edge;
    /// <summary>
    /// Vertex currently processed by MakePlane; isLeft, isRight, isTop and isBottom all compare
    /// against it.
    /// </summary>
    private Cell.Vertex _selected;
    private Panel panel;

    string MainMaterialPath;
    Vector2 MainMaterialScale;
    string SubMaterialPath;
    Vector2 SubMaterialScale;

    private SmootherPanel() {
    }

    public SmootherPanel(Panel p, ListX<Vertex> edge, string MainMaterialPath, Vector2 MaterialScale, string SubMaterialPath, Vector2 SubMaterialScale) {
        Vector3 dir_x = new Vector3(0.5f, 0f, 0f) * 137.93103f;
        Vector3 dir_y = new Vector3(0f, 0f, 0.5f) * 137.93103f;

        this.MainMaterialPath = MainMaterialPath;
        this.MainMaterialScale = MaterialScale;
        this.SubMaterialPath = SubMaterialPath;
        this.SubMaterialScale = SubMaterialScale;

        this.panel = p;
        // Each vertex is rebuilt as a new Cell.Vertex from its position, x and y, so the smoother
        // holds its own vertex objects.
        this.edge = edge.Map<Cell.Vertex>((v) => {
            return new Cell.Vertex(v.position, v.x, v.y);
        });
    }

    public System.Collections.IEnumerator MakePlane(Panel p) {
        // Half a grid step along x and z, 0.5 × 137.93103 ≈ 68.97 each, so the 3×3 sample spans
        // one full step centred on the vertex.
        Vector3 dir_x = new Vector3(0.5f, 0f, 0f) * 137.93103f;
        Vector3 dir_y = new Vector3(0f, 0f, 0.5f) * 137.93103f;
        // One parent object per call, placed under p.meshPanel, groups every generated piece;
        // parenting and mesh creation use the p argument, while the side tests use the
        // constructor's panel.
        GameObject root = new GameObject();
        root.name = "Smoother";
        root.transform.parent = p.meshPanel.transform;

        foreach (var v in edge) {
            this._selected = v;
            // Endpoints are skipped because they lack a neighbour on one side.
            int i = edge.IndexOf(v);
            if (i == 0 || i == edge.Count - 1) {
                continue;
            }

            Cell.Vertex prev = edge[i - 1];
            Cell.Vertex next = edge[i + 1];

            Vector3 org = v.position - dir_x - dir_y;
            Vector3[][] vecs = new Vector3[3][];
            bool BreakFrag = false;
            for (int z = 0; z < 3; z++) {
                vecs[z] = new Vector3[3];
                for (int x = 0; x < 3; x++) {
                    // Sample point is org + z·dir_y + x·dir_x, so row 1, column 1 is the vertex
                    // itself; a NaN x from GetMeshPosition abandons this vertex without building a
                    // mesh.
                    Vector3 tmp = MapManager.manager.GetMeshPosition(org + z * dir_y + x * dir_x);
                    if (float.IsNaN(tmp.x)) {
                        BreakFrag = true;
                        break;
                    }
                    // Raised by 0.03 so the overlay sits just above the sampled surface.
                    vecs[z][x] = tmp + Vector3.up * 0.03f;
                }
                if (BreakFrag) {
                    break;
                }
            }
            if (BreakFrag) {
                continue;
            }

            MeshPlane pl = new MeshPlane(vecs);
            bool isInvert = false;
            bool isLinear = true;
            int rotation = 0;

            // checkPos is the midpoint of the two neighbours; the linear check points sit to
            // either side of the prev-next line (see GetLinearCheckPos).
            Vector3 checkPos = (prev.position + next.position) / 2;
            Vector3 checkPos_l = this.GetLinearCheckPos(prev.position, next.position);
            Vector3 checkPos_l_r = this.GetLinearCheckPos(next.position, prev.position);
            // Cases are tested in order, and each helper is true if either neighbour qualifies.
            // Example: prev at x-1 and next at x+1 on the same y give left and right, so the piece
            // is linear with rotation 0, inverted by the side test at whichever check point has
            // the smaller z.
            if (this.isLeft(prev, next) && this.isRight(prev, next)) {
                isLinear = true;
                rotation = 0;
                isInvert = isOnMain((checkPos_l.z < checkPos_l_r.z) ? checkPos_l : checkPos_l_r);
            } else if (this.isTop(prev, next) && this.isBottom(prev, next))
            {
                isLinear = true;
                rotation = 1;
                isInvert = !isOnMain(checkPos_l);
            } else if (this.isTop(prev, next) && this.isRight(prev, next))
            {
                // Corners: top+right gives rotation 1, top+left 2, bottom+right 0 and bottom+left
                // 3, each inverted when the neighbours' midpoint is not on the main surface.
                isLinear = false;
                rotation = 1;
                isInvert = !isOnMain(checkPos);
            } else if (this.isTop(prev, next) && this.isLeft(prev, next))
            {
                isLinear = false;
                rotation = 2;
                isInvert = !isOnMain(checkPos);
            } else if (this.isBottom(prev, next) && this.isRight(prev, next))
            {
                isLinear = false;
                rotation = 0;
                isInvert = !isOnMain(checkPos);
            } else if (this.isBottom(prev, next) && this.isLeft(prev, next))
            {
                isLinear = false;
                rotation = 3;
                isInvert = !isOnMain(checkPos);
            } else {
                // Reached when the neighbours fit no pair, e.g. both lie on the same side; the
                // mesh is still built with the defaults: rotation 0, linear, not inverted.
                Debug.LogWarning("Rotation Error " + v.ToString() + "/" + panel.ToString());
            }

            Material mat = null;
            // Both paths, both scales and the three orientation values all go into one
            // FaderMaterialInfo request.
            mat = MaterialManager.GetMaterial(new FaderMaterialInfo(MainMaterialPath, SubMaterialPath, MainMaterialScale, SubMaterialScale, rotation, isLinear, isInvert));

            GameObject g = CreatePolygon.CreateMesh(pl, p);
            g.transform.parent = root.transform;
            g.name = v.ToString();
            g.renderer.material = mat;
            // Yields after each piece, so under StartCoroutine mesh creation is spread over
            // frames.
            yield return null;
        }
    }

    /// <summary>
    /// Returns prev, plus a quarter of the way toward next, plus a quarter-length step
    /// perpendicular to it in the xz plane. Example: prev (0,0,0), next (4,0,0) gives
    /// (0,0,-1)+(1,0,0) = (1,0,-1); swapping the arguments gives (3,0,1), on the other side.
    /// </summary>
    public Vector3 GetLinearCheckPos(Vector3 prev, Vector3 next) {
        Vector3 diff = next - prev;
        return new Vector3(diff.z, 0f, -diff.x) / 4 + ((next - prev) / 4) + prev;
    }

    /// <summary>
    /// Asks the constructor's panel, not the panel passed to MakePlane.
    /// </summary>
    public bool isOnMain(Vector3 v) {
        return this.panel.isOnMain(v);
    }

    /// <summary>
    /// With a second vertex, true if either one has a smaller x than _selected; the y helpers
    /// likewise treat a smaller y as top.
    /// </summary>
    public bool isLeft(Cell.Vertex v, Cell.Vertex v2 = null) {
        if (v2 != null) {
            return v2.x < _selected.x || v.x < _selected.x;
        }
        return v.x < _selected.x;
    }

    public bool isRight(Cell.Vertex v, Cell.Vertex v2 = null) {
        if (v2 != null) {
            return v2.x > _selected.x || v.x > _selected.x;
        }
        return v.x > _selected.x;
    }

    public bool isTop(Cell.Vertex v, Cell.Vertex v2 = null) {
        if (v2 != null) {
            return v2.y < _selected.y || v.y < _selected.y;
        }
        return v.y < _selected.y;
    }

    public bool isBottom(Cell.Vertex v, Cell.Vertex v2 = null) {
        if (v2 != null) {
            return v2.y > _selected.y || v.y > _selected.y;
        }
        return v.y > _selected.y;
    }

    /// <summary>
    /// Draws a 30×30 map with rows by y: 'o' where an edge vertex has those x and y, '-' elsewhere;
    /// vertices outside 0–29 don't appear.
    /// </summary>
    public override string ToString() {
        string buf = string.Empty;
        var _edge = edge;
        for (int y = 0; y < 30; y++) {
            for (int x = 0; x < 30; x++) {
                if (_edge.Find((v) => { return v.x == x && v.y == y; }) == null) {
                    buf += "-";
                } else {
                    buf += "o";
                }
            }
            buf += "\n";
        }
        buf += "--SmootherPanel--";
        return buf;
    }
}
