// Stand-in for Unity's UnityEngine.UI mesh modifiers: BaseMeshEffect, VertexHelper and UIVertex.
// No mesh is built here (nothing is drawn), so no graphic fills a VertexHelper or calls
// ModifyMesh; the types are what mesh effects are written against.
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    /// <summary>The base of mesh effects on a graphic's object.</summary>
    public abstract class BaseMeshEffect : UIBehaviour
    {
        /// <summary>Changes the vertices of the graphic's mesh.</summary>
        public abstract void ModifyMesh(VertexHelper vh);
    }

    /// <summary>One vertex of a UI mesh.</summary>
    public struct UIVertex
    {
        /// <summary>The vertex position.</summary>
        public Vector3 position;
    }

    /// <summary>A UI mesh under construction: vertices and the triangles over them.</summary>
    public class VertexHelper
    {
        private readonly List<UIVertex> vertices = new List<UIVertex>();

        private readonly List<int> indices = new List<int>();

        /// <summary>The number of vertices.</summary>
        public int currentVertCount
        {
            get { return vertices.Count; }
        }

        /// <summary>Fills stream with the vertices of each triangle, three a triangle.</summary>
        public void GetUIVertexStream(List<UIVertex> stream)
        {
            stream.Clear();
            foreach (int i in indices)
            {
                stream.Add(vertices[i]);
            }
        }

        /// <summary>Replaces vertex i.</summary>
        public void SetUIVertex(UIVertex vertex, int i)
        {
            vertices[i] = vertex;
        }
    }
}
