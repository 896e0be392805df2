/*
 * Makes a grid-shaped mesh sway sideways with a sine wave, shifting each vertex along x and
 * flipping the direction every row. The Start coroutine copies the original vertices once. After
 * that, each frame it rebuilds every position from that copy, writes them back and recalculates
 * normals.
 */
using UnityEngine;
using System.Collections;

[RequireComponent (typeof (MeshFilter))]

public class MeshSinusModifier : MonoBehaviour
{
	public bool perspective;
	public int verticesInRow=11;
	public int numRows=11;

	public float sineAmplitude = 0.0006f;
	public float sineFrequency = 2;
	
	Mesh m;
	
	IEnumerator Start() {
		
		MeshFilter filter = (MeshFilter)GetComponent(typeof(MeshFilter));
		m = filter.mesh;
		
		Vector3[] baseVertices, vertices;
		
		vertices = new Vector3[m.vertexCount];
		baseVertices = new Vector3[m.vertexCount];
		
		for (int i=0; i < m.vertexCount; i++)
		{
			Vector3 vertex = m.vertices[i];
			vertices[i] = vertex;
			baseVertices[i] = vertex;
		}
		
		while (true)
		{
			bool rightToLeft = false;
			int currentVertexInRow = 0;
			int currentRow = 0;
		
			for (int i=0; i < m.vertexCount; i++)
			{
				// The phase advances with time and with row index, so the rows sway out of step
				// with each other.
				float currentAmplitude = sineAmplitude*Mathf.Sin(Time.time*sineFrequency*Mathf.PI*4 + (float)currentRow/numRows*Mathf.PI*4);
				
				Vector3 v = baseVertices[i]; 
				
				// With perspective on, the shift is scaled by (0.5+0.5·row)/numRows; with 11 rows,
				// row 0 gets 0.5/11 of the amplitude and row 10 gets 5.5/11.
				v.x += (!rightToLeft ? -1 : 1) * currentAmplitude * (!perspective ? 1 : (0.5f + 0.5f*currentRow) / numRows);
				
				vertices[i] = v;

				// Vertices are taken as stored row by row, verticesInRow per row.
				if (++currentVertexInRow >= verticesInRow) {
					currentVertexInRow = 0;
					rightToLeft = !rightToLeft;
					currentRow++;
				}
			}
			
			m.vertices = vertices;
			m.RecalculateNormals();
			
			yield return 0;
		}
	}
}
