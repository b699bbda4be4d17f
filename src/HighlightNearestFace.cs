using UnityEngine;
using ProBuilder2.Common;

/// <summary>
/// Demo: builds a 25 x 25 ProBuilder plane, then each frame colors blue the face whose center is
/// nearest this object and resets the previous face to white.
/// </summary>
public class HighlightNearestFace : MonoBehaviour
{
	// This object moves within the bounds of (travel, 2, travel)
	public float travel = 50f;
	// How quickly the object should move
	public float speed = 0.2f;

	// ProBuilder mesh that we'll be adjusting.
	private pb_Object target;
	// Face that we'll be adjusting
	private pb_Face nearest;

	void Start()
	{
		// Create a Plane for us to work on
		target = pb_ShapeGenerator.PlaneGenerator(travel, travel, 25/*x divisions*/, 25/*y divisions*/, Axis.Up,  false);

		// Assign the material
		target.SetFaceMaterial(target.faces, pb_Constant.DefaultMaterial);

		// Set the position so it matches our stated goal
		target.transform.position = new Vector3(travel * .5f, 0, travel * .5f);

		// Set back to an editable Mesh, because our GeneratePlane function returns a pb_Object (that is optimized to build a Mesh)
		target.ToMesh();

		// Finalize the actions and apply changes
		target.Refresh();

		// We want to be able to see everything
		Camera cam = Camera.main;
		// Fixed camera pose; x = 25 matches the plane's middle only for the default travel of 50.
		cam.transform.position = new Vector3(25, 40, 0);
		cam.transform.localRotation = Quaternion.Euler(new Vector3(65, 0, 0));
	}

	void Update()
	{
		// Provides more movement to the object
		float t = Time.time * speed;

		// Provides some Perlin Noise to create movement in realtime
		Vector3 p = new Vector3(Mathf.PerlinNoise(t, t) * travel, 2f, Mathf.PerlinNoise(t + 1f, t + 1f) * travel);
		// Perlin noise gives roughly 0 to 1, so x and z stay near 0 to travel, the area the offset
		// plane covers.
		transform.position = p;

		if (target == null)
		{
			Debug.LogWarning("Missing the ProBuilder Mesh target!");
			return;
		}

		// Get the point in local space
		Vector3 local = target.transform.InverseTransformPoint(transform.position);

		// Unhighlight previous nearest face
		if (nearest != null)
			target.SetFaceColor(nearest, Color.white);

		int count = target.faces.Length;
		float distance = Mathf.Infinity;
		// Starting from face 0 means nearest is always set after the loop, even if no face beats
		// the infinite starting distance.
		nearest = target.faces[0];

		// Sort through all faces
		for (int i = 0; i < count; i++)
		{
			// Determine the distance between the point in space and the face
			float d = Vector3.Distance(local, FaceCenter(target, target.faces[i]));

			// If the distance to our point is less than other distances in our loop than we
			// know we've found a closer point, meaning that we can keep on selecting the
			// closer points until we've found the one that is nearest (out of all of them)
			if (d < distance)
			{
				distance = d;
				nearest = target.faces[i];
			}
		}

		// Also color it blue, for effect.
		target.SetFaceColor(nearest, Color.blue);

		// Do visual refresh
		target.RefreshColors();
	}

	/// <summary>
	/// Plain average of the face's distinct vertices in the mesh's local space, e.g. a quad with
	/// corners at x 0 and x 2 gives center x 1.
	/// </summary>
	private Vector3 FaceCenter(pb_Object pb, pb_Face face)
	{
		Vector3[] verts = pb.vertices;
		Vector3 center = Vector3.zero;
		foreach (int i in face.distinctIndices)
		{
			center.x += verts[i].x;
			center.y += verts[i].y;
			center.z += verts[i].z;
		}

		float div = face.distinctIndices.Length;
		center.x = center.x / div;
		center.y = center.y / div;
		center.z = center.z / div;
		return center;
	}
}
