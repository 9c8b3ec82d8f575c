/*
 * Builds one Mesh each time the on-screen button is pressed. The mesh holds meshPlaneCount flat
 * rings that share a centre, and each ring lies in its own randomly rotated plane. GenerateRing
 * first draws the rotations. It then fills triangle indices, vertices and UVs using the same
 * per-ring vertex layout, and finally swaps the arrays into a fresh Mesh stored in generatedMesh.
 */
using UnityEngine;

public class CreatMesh : MonoBehaviour {
	// Settings
	public Mesh generatedMesh;
	public int meshSegments = 16;
	public float meshRadius = 188;
	public float meshHeight = 220;
	public int meshPlaneCount = 10;

	void Start ()
	{
	}

	void Update ()
	{
	}

	void OnGUI ()
	{
		if (GUILayout.Button ("regenerate")) {
			GenerateRing ();
		}
	}
	void GenerateRing(){

			// Generate Rotation
			Quaternion[] meshRotations = new Quaternion[meshPlaneCount];
			for (int i = 0; i < meshRotations.Length; i++) {
				meshRotations [i] = Random.rotation;
			}

			// Generate Vertices
			Vector3[] vertices = new Vector3[meshRotations.Length * (meshSegments * 2 + 2)];

			// Each ring has meshSegments+1 inner/outer vertex pairs, and the last pair repeats the
			// first position so u can reach 1. With 10 rings and 16 segments that gives 340
			// vertices and 960 indices, which is two triangles per segment.
			int[] indices = new int[meshRotations.Length * meshSegments * 6];
			Vector2[] uv = new Vector2[meshRotations.Length * (meshSegments * 2 + 2)];

			float v_delta = 1f / meshSegments;
			float angle_step = (Mathf.PI * 2) / meshSegments;

			// For angle step a this returns 1/cos(a/2). The outer polygon's edge midpoints, not
			// its corners, then sit at meshRadius+meshHeight. With 16 segments, 408 becomes about
			// 416.
			float outerEdgeScale = PolygonOuterBoundScale(angle_step);
			float meshOuterRadius = (meshRadius+meshHeight)*outerEdgeScale;

			// Generate Indices
			int currIndex = 0;
			int currVert = 0;
			for (int i = 0; i < meshRotations.Length; i++) {
				for (int v = 0; v < meshSegments; v++) {
					int nextVert = currVert + 2;

					// Vertex currVert is the inner one and currVert+1 the outer one. The two
					// triangles cover the quad between this pair and the next pair.
					indices [currIndex] = currVert;
					indices [currIndex + 1] = currVert + 1;
					indices [currIndex + 2] = nextVert + 1;

					indices [currIndex + 3] = currVert;
					indices [currIndex + 4] = nextVert + 1;
					indices [currIndex + 5] = nextVert;

					currIndex += 6;
					currVert += 2;
				}
				// Skips the ring's closing pair, which starts no segment, so the next ring's
				// indices begin at its own first vertex. With 16 segments a ring spans 34
				// vertices.
				currVert += 2;
			}


			// Loop through each mesh rotation
			int vertIndex = 0;
			for (int i = 0; i < meshRotations.Length; i++) {
				Quaternion rot = meshRotations [i];
				// Create ring segments
				for (int s = 0; s < meshSegments + 1; s++) {

					float rads = angle_step * s;

					Vector3 tangent = new Vector3
					(
						Mathf.Sin (rads),
						Mathf.Cos (rads),
						0
					);

					// Resize the radii based on the polygonScale
					vertices [vertIndex] = rot * (tangent * meshRadius);
					vertices [vertIndex + 1] = rot * (tangent * meshOuterRadius);
					// u runs 0 to 1 around the ring, and v is 0 on the inner edge and 1 on the
					// outer edge.
					uv [vertIndex] = new Vector2(v_delta * s,0f);
					uv [vertIndex+1] = new Vector2(v_delta * s,1f);
					vertIndex += 2;
				}
			}
			// Releases the previous Mesh object before the field is pointed at the new one.
			if (generatedMesh != null) {
				Destroy (generatedMesh);
			}
			generatedMesh = new Mesh ();
			// Vertices are assigned before triangles so every index already refers to an existing
			// vertex.
			generatedMesh.vertices = vertices;
			generatedMesh.triangles = indices;
			generatedMesh.uv = uv;
			generatedMesh.RecalculateBounds ();
			generatedMesh.RecalculateNormals ();
	}


	public float PolygonOuterBoundScale(float angle){
		Vector2 p0 =new Vector2(Mathf.Sin(0), Mathf.Cos(0));
		Vector2 p1 = new Vector2(Mathf.Sin(angle), Mathf.Cos(angle));
		Vector2 center = (p0+p1)*0.5f;
		return 1/center.magnitude;
	}

}
