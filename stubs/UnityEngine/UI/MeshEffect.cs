// Stand-in for the Unity engine's UI mesh effects (UnityEngine.UI.BaseMeshEffect, VertexHelper) and
// UnityEngine.UIVertex. Nothing is drawn, so no mesh is built: an effect only changes the vertices
// of a VertexHelper that is handed to it.
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public abstract class BaseMeshEffect : UIBehaviour
	{
		public abstract void ModifyMesh(VertexHelper vh);
	}

	public class VertexHelper
	{
		readonly List<UIVertex> vertices = new List<UIVertex>();

		public int currentVertCount
		{
			get { return vertices.Count; }
		}

		public void AddVert(UIVertex v)
		{
			vertices.Add(v);
		}

		public void PopulateUIVertex(ref UIVertex vertex, int i)
		{
			vertex = vertices[i];
		}

		public void SetUIVertex(UIVertex vertex, int i)
		{
			vertices[i] = vertex;
		}
	}

	// Unity declares UIVertex in UnityEngine; its only user (TextGradation.cs) imports UnityEngine.UI
	// alone, so the stand-in declares it here.
	public struct UIVertex
	{
		public Vector3 position;
		public Color32 color;
	}
}
