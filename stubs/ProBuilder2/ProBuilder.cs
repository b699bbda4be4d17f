// Stand-in for ProBuilder2.Common (ProBuilder mesh tools): PlaneGenerator builds a real grid of
// quad faces on a new GameObject's pb_Object; face colours and materials are kept, nothing is drawn.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace ProBuilder2.Common
{
    public enum Axis
    {
        Right,
        Left,
        Up,
        Down,
        Forward,
        Backward
    }

    public static class pb_Constant
    {
        private static Material defaultMaterial;

        public static Material DefaultMaterial
        {
            get
            {
                if (defaultMaterial == null)
                {
                    defaultMaterial = NewMaterial();
                    defaultMaterial.name = "Default_Prototype";
                }
                return defaultMaterial;
            }
        }

        private static Material NewMaterial()
        {
            return new Material();
        }
    }

    [Serializable]
    public class pb_Face
    {
        [SerializeField] private int[] m_indices;
        [SerializeField] private int[] m_distinctIndices;
        public Material material;

        private pb_Face()
        {
        }

        // indices: the face's triangles, three vertex indices each.
        public pb_Face(int[] indices)
        {
            m_indices = indices;
            List<int> distinct = new List<int>();
            foreach (int i in indices)
            {
                if (!distinct.Contains(i))
                {
                    distinct.Add(i);
                }
            }
            m_distinctIndices = distinct.ToArray();
        }

        public int[] indices => m_indices;

        public int[] distinctIndices => m_distinctIndices;
    }

    public class pb_Object : MonoBehaviour
    {
        [SerializeField] private Vector3[] m_vertices = new Vector3[0];
        [SerializeField] private Color[] m_colors = new Color[0];
        [SerializeField] private pb_Face[] m_faces = new pb_Face[0];

        public Vector3[] vertices => m_vertices;

        public pb_Face[] faces => m_faces;

        internal void SetGeometry(Vector3[] vertices, pb_Face[] faces)
        {
            m_vertices = vertices;
            m_faces = faces;
            m_colors = new Color[vertices.Length];
            for (int i = 0; i < m_colors.Length; i++)
            {
                m_colors[i] = Color.white;
            }
        }

        // Colours the face's vertices.
        public void SetFaceColor(pb_Face face, Color color)
        {
            foreach (int i in face.distinctIndices)
            {
                m_colors[i] = color;
            }
        }

        // Stand-in: the colour last set on the face (white at first), for tests.
        public Color GetFaceColor(pb_Face face)
        {
            return m_colors[face.distinctIndices[0]];
        }

        public void SetFaceMaterial(pb_Face[] faces, Material material)
        {
            foreach (pb_Face face in faces)
            {
                face.material = material;
            }
        }

        // There is no renderer: no mesh to rebuild or upload.
        public void ToMesh()
        {
        }

        /// <summary>
        /// Empty in this stub; in ProBuilder, Refresh recalculates the mesh's UVs, normals,
        /// tangents and colours from the pb_Object data.
        /// </summary>
        public void Refresh()
        {
        }

        /// <summary>
        /// Empty in this stub; in ProBuilder, RefreshColors copies the pb_Object's vertex colours
        /// onto its Unity mesh.
        /// </summary>
        public void RefreshColors()
        {
        }
    }

    public static class pb_ShapeGenerator
    {
        // A width x height plane centred on the origin, cut into (widthCuts + 1) x (heightCuts + 1)
        // quads with four vertices each. Axis.Up/Down: the XZ plane; Right/Left: YZ; Forward/Backward: XY.
        public static pb_Object PlaneGenerator(float width, float height, int widthCuts, int heightCuts, Axis axis, bool smooth)
        {
            int columns = Math.Max(0, widthCuts) + 1;
            int rows = Math.Max(0, heightCuts) + 1;
            float cellW = width / columns;
            float cellH = height / rows;
            bool flip = axis == Axis.Down || axis == Axis.Left || axis == Axis.Backward;
            Vector3[] vertices = new Vector3[columns * rows * 4];
            pb_Face[] faces = new pb_Face[columns * rows];
            int v = 0;
            for (int row = 0; row < rows; row++)
            {
                for (int col = 0; col < columns; col++)
                {
                    float u0 = -width / 2f + col * cellW;
                    float v0 = -height / 2f + row * cellH;
                    vertices[v] = OnPlane(u0, v0, axis);
                    vertices[v + 1] = OnPlane(u0 + cellW, v0, axis);
                    vertices[v + 2] = OnPlane(u0, v0 + cellH, axis);
                    vertices[v + 3] = OnPlane(u0 + cellW, v0 + cellH, axis);
                    int[] tris = flip
                        ? new[] { v, v + 1, v + 2, v + 1, v + 3, v + 2 }
                        : new[] { v + 2, v + 1, v, v + 2, v + 3, v + 1 };
                    faces[row * columns + col] = new pb_Face(tris);
                    v += 4;
                }
            }
            pb_Object pb = new GameObject("Plane").AddComponent<pb_Object>();
            pb.SetGeometry(vertices, faces);
            return pb;
        }

        private static Vector3 OnPlane(float u, float v, Axis axis)
        {
            switch (axis)
            {
                case Axis.Right:
                case Axis.Left:
                    return new Vector3(0f, v, u);
                case Axis.Forward:
                case Axis.Backward:
                    return new Vector3(u, v, 0f);
                default:
                    return new Vector3(u, 0f, v);
            }
        }
    }
}
