/*
 * Builds and reshapes tube meshes that follow a list of points, one ring of vertices per point
 * joined to the next ring by quads. InitMeshGenerator must run first, since building and reshaping
 * both move the shared scratch transform _tmp to place each ring vertex; GameStart.Start calls it.
 * CreateMeshLine builds a new mesh through CreateMeshPipe and CalculateMesh, while ModifyMesh
 * rewrites only the vertex positions of a mesh built earlier.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Interplanetary
{
    /// <summary>
    /// Generates pipe-shaped line meshes along trajectories.
    /// </summary>
    public class MeshGenerator
    {
    	static float _pi2;
    	/// <summary>
    	/// Scratch transform reused for every vertex; its position and rotation are reset before
    	/// each use because Translate and RotateAround act on the current values.
    	/// </summary>
    	static Transform _tmp;

    	public static void InitMeshGenerator()
    	{
    		_pi2 = 2.0F * Mathf.PI;
    		_tmp = new GameObject().transform;
    	}

    	//Creates a line.
    	public static Mesh CreateMeshLine(List<Vector3> _trajectory, int _sides, float _radius, bool _closeEnds = false)
    	{
    		return CreateMeshPipe(_trajectory, _sides, _radius, _closeEnds);
    	}

    	//Changes a line according to the trajectory.
    	public static Mesh ModifyMesh(List<Vector3> _trajectory, int _trajectoryDistance, Mesh _t, int _sides, float _width)
    	{
    		return RecalculateVert(_trajectory, _t, _sides, _width);
    	}

    	//Copy a mesh to another.
    	public static Mesh CopyMesh(Mesh _m)
    	{
    		Mesh m = new Mesh();
    		m.Clear();
    		// Only vertices, triangles, UVs and normals are set on the copy; other mesh data such
    		// as colors or tangents is not carried over.
    		m.vertices = _m.vertices;
    		m.triangles = _m.triangles;
    		m.uv = _m.uv;
    		m.normals = _m.normals;
    		return m;
    	}

    	//Creates a mesh based on a trajectory (used to draw the mesh line).
    	static Mesh CreateMeshPipe(List<Vector3> _trajectory, int _sides, float _size, bool _closeEnds)
    	{
    		// Invalid input logs a warning and returns null instead of a mesh, so callers must
    		// check the result.
    		if (_trajectory.Count < 2) { Debug.LogWarning("Need atleast 2 points in _trajectory to create a pipe."); return null; }
    		if (_sides < 3) { Debug.LogWarning("Need atleast 3 sides in _sides to create a pipe."); return null; }
    		if (_size <= 0) { Debug.LogWarning("_size needs to be greater than 0.0f."); return null; }

    		Mesh mesh = new Mesh();
    		mesh.Clear();
    		// One extra vertex per ring repeats the first one at 360 degrees, giving the seam its
    		// own vertex; with 4 sides each ring has 5 vertices.
    		_sides++;

    		Vector3[] vert = new Vector3[_sides * _trajectory.Count];
    		Vector3[] norm = new Vector3[vert.Length];
    		Vector2[] uv = new Vector2[vert.Length];

    		int[] tri;
    		if (_closeEnds)
    		{
    			tri = new int[(_trajectory.Count - 1) * (_sides * 2) * 3 + (_sides - 3 + 1) * 3 * 2];
    		}
    		else
    		{
    			tri = new int[(_trajectory.Count - 1) * (_sides * 2) * 3];
    		}

    		return CalculateMesh(_trajectory, mesh, vert, norm, tri, uv, _sides, _size, _closeEnds);
    	}

    	//Calculates the mesh based on the mesh line s.t width is accurate and the lines are round.
    	static Mesh CalculateMesh(List<Vector3> _trajectory, Mesh _t, Vector3[] _vert, Vector3[] _norm, int[] _tri, Vector2[] _uv,
    								int _sid, float _siz, bool _closeEnds)
    	{
    		int i = 0;
    		int n = 0;

    		for (i = 0; i < _trajectory.Count; i++)
    		{
    			Vector3 t;

    			// The direction to the next point is the tube's axis here; the last point has no
    			// next one and reuses the direction from the previous point.
    			if (i < _trajectory.Count - 1)
    			{
    				t = _trajectory[i + 1] - _trajectory[i];
    			}
    			else
    			{
    				t = _trajectory[i] - _trajectory[i - 1];
    			}

    			// The ring's offset is perpendicular to both world up and the axis; if the axis is
    			// vertical the cross product is zero and every vertex of that ring lands on the
    			// point.
    			Vector3 u = Vector3.Cross(Vector3.up, t);
    			u.Normalize();

    			for (int j = 0; j < _sid; j++)
    			{
    				_tmp.transform.rotation = Quaternion.identity;
    				_tmp.position = Vector3.zero;
    				// Angle in degrees for RotateAround: with _sid 5 it gives 0, 90, 180, 270 and
    				// 360 for j from 0 to 4.
    				float rad = ((float)j / (float)(_sid - 1)) * _pi2 * Mathf.Rad2Deg;
    				_tmp.name = "_tmpTransform";
    				_tmp.Translate(_trajectory[i] + u * _siz);
    				_tmp.RotateAround(_trajectory[i], -t, rad);

    				_vert[n] = new Vector3(_tmp.position.x, _tmp.position.y, _tmp.position.z);
    				n++;
    			}
    		}

    		i = 0;

    		for (; n <= _vert.Length - 4; n++)
    		{
    			for (int j = 0; j < _sid; j++)
    			{
    				float rad = ((float)j / (float)_sid) * _pi2;
    				float x = Mathf.Cos(rad);
    				float y = Mathf.Sin(rad);

    				_norm[n] = new Vector3(x, 0, y);
    			}
    		}

    		i = 0;

    		for (; i < _uv.Length; i++)
    		{
    			// UVs are a planar projection of each vertex's x and y.
    			_uv[i] = new Vector2(_vert[i].x, _vert[i].y);
    		}

    		int vertCounter = 0;

    		if (_closeEnds)
    		{
    			int num = _sid - 3 + 1;

    			int t1 = 0;
    			int t2 = t1 + 1;
    			for (i = 0; i < num; i++)
    			{
    				_tri[vertCounter++] = t1; _tri[vertCounter++] = t2; _tri[vertCounter++] = t2++;
    			}

    			// The last ring starts at index (Count - 1) * _sid, e.g. 10 for 3 points and _sid
    			// 5.
    			t1 = (_trajectory.Count - 1) * _sid;
   				t2 = t1 + 1;
    			for (i = 0; i < num; i++)
    			{
    				_tri[vertCounter++] = t1; _tri[vertCounter++] = t2; _tri[vertCounter++] = t2++;
    			}
    		}

    		for (int k = 0; k < _trajectory.Count - 1; k++)
    		{
    			int first = k * _sid;

    			for (int l = 0; l < _sid - 1; l++)
    			{
    				// Each quad joins vertex l of ring k to the matching and next vertex of ring k
    				// + 1: with _sid 5, k 0 and l 0 this gives triangles 0, 5, 6 and 0, 6, 1.
    				_tri[vertCounter++] = l + first;
    				_tri[vertCounter++] = l + first + _sid;
    				_tri[vertCounter++] = l + first + _sid + 1;

    				_tri[vertCounter++] = l + first;
    				_tri[vertCounter++] = l + first + _sid + 1;
    				_tri[vertCounter++] = l + first + 1;
    			}
    		}

    		_t.vertices = _vert;
    		_t.triangles = _tri;
    		_t.normals = _norm;
    		_t.uv = _uv;
    		// Normals are recomputed from the triangles, replacing the array assigned just above.
    		_t.RecalculateNormals();

    		return _t;
    	}

    	//Recalculates the vertices of the mesh line according to given values.
    	static Mesh RecalculateVert(List<Vector3> _tra, Mesh _t, int _sid, float _siz)
    	{
    		// _sid must be the side count the mesh was created with, so the vertex count matches
    		// the indices in its existing triangles.
    		int sid1 = _sid + 1;
    		Vector3[] vert = new Vector3[sid1 * _tra.Count];
    		int n = 0;

    		for (int i = 0; i < _tra.Count; i++)
    		{
    			Vector3 t;
    			Vector3 bn;
    			Vector3 ct;

    			if (i < _tra.Count - 1)
    			{
    				t = _tra[i + 1] - _tra[i];
    				bn = Vector3.Cross(_tra[i + 1], _tra[i]);
    				// bn is normal to the plane through the origin and both points, and ct lies in
    				// that plane perpendicular to the segment; points in line with the origin give
    				// a zero offset.
    				ct = Vector3.Cross(bn, _tra[i] - _tra[i + 1]);
    			}
    			else
    			{
    				t = _tra[i] - _tra[i - 1];
    				bn = Vector3.Cross(_tra[i], _tra[i - 1]);
    				ct = Vector3.Cross(bn, _tra[i - 1] - _tra[i]);
    			}
    			ct.Normalize();

    			// With _sid 4, sid1 is 5 and r is 4 / 360, so j / r runs 0, 90, 180, 270 and 360.
    			float r = (sid1 - 1) / (_pi2 * Mathf.Rad2Deg);

    			for (int j = 0; j < sid1; j++)
    			{
    				_tmp.transform.rotation = Quaternion.identity;
    				_tmp.position = Vector3.zero;
    				_tmp.name = "_tmpTransform";
    				_tmp.Translate(_tra[i]);
    				_tmp.Translate(ct * _siz);
    				// j/r steps the angle in degrees so the ring spans a full 360 degrees.
    				_tmp.RotateAround(_tra[i], -t, j / r);

    				vert[n] = new Vector3(_tmp.position.x, _tmp.position.y, _tmp.position.z);
    				n++;
    			}
    		}

    		// Only positions change; triangles, UVs and normals keep their earlier values.
    		_t.vertices = vert;

    		return _t;
    	}
    }
}
