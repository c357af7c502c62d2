using System.Collections.Generic;

using UnityEngine;

// Class used to manage boundaries for the camera.
public class CameraBoundary : MonoBehaviour
{
	#region Inspector fields
	// This will set a world position for the left boundary
	public float leftBoundary = 0;
	
	// This is the right boundary in relation to the world
	public float rightBoundary = 0;

	// This top and bottom boundary will be dynamic per world position
	//  They will both work the same, we are just tracking multiple boundaries

	// This will allow you turn the boundary on and off
	public bool drawBoundaries = true;

	// This will set the max height for the bottom & up.
	public float drawSideMaxUpDist = 100;
	public float drawSideMaxDownDist = -100;
	
	// This will set the color of the boundary lines
	public Color boundaryColor = new Color(0.0392157f, 0.2666667f, 0.9215686f, 1); // #0A44EB
	#endregion

	#region Top vertices & cache
	// This will have a list of positions that will build your top boundary
	public List<Vector2> topVertices = new List<Vector2>();
	private IndexCache topIndexCache = new IndexCache();
	#endregion

	#region Bottom vertices & cache
	// This will have a list of positions that will build your bottom boundary	
	public List<Vector2> bottomVertices = new List<Vector2>();
	private IndexCache bottomIndexCache = new IndexCache();
	#endregion
	
	/// <summary>
	/// Retrieves the value of the top boundary at the position on the x axis.
	/// </summary>
	/// <returns>The position on the y axis that corresponds to the boundary.</returns>
	/// <param name="xPos">The position on the x axis that the item being tested is at.</param>
	public float GetTopBoundary(float xPos)
	{
		// With no top vertices, 1000 is returned. That is far enough away that the camera is in
		// effect unbounded upward.
		return GetGenericBoundary(xPos, topVertices, topIndexCache, 1000);
	}
	
	/// <summary>
	/// Retrieves the value of the bottom boundary at the position on the x axis.
	/// </summary>
	/// <returns>The position on the y axis that corresponds to the boundary.</returns>
	/// <param name="xPos">The position on the x axis that the item being tested is at.</param>
	public float GetBottomBoundary(float xPos)
	{
		// Likewise, -1000 leaves the camera in effect unbounded downward when no bottom vertices
		// exist.
		return GetGenericBoundary(xPos, bottomVertices, bottomIndexCache, -1000);
	}

	/// <summary>
	/// Vertices must be in ascending x order, because the scan stops at the first vertex to the
	/// right of xPos. Beyond either end, the boundary stays flat at that end vertex's height.
	/// </summary>
	private float GetGenericBoundary(float xPos, List<Vector2> vertices, IndexCache indexCache, float defaultValue)
	{
		// If there are no vertices, just return the default value.
		if(vertices == null || vertices.Count == 0)
		{
			return defaultValue;
		}
		
		// If there is only one vertice, it will be the same all the way through.
		if(vertices.Count == 1)
		{
			return vertices[0].y;
		}
		
		// prev becomes the last vertex at or left of xPos, and next the first vertex right of it.
		// If every vertex is at or left of xPos, next keeps the last vertex and the check below
		// returns its height.
		Vector2 prev = vertices[0];
		Vector2 next = vertices[vertices.Count - 1];

		for(int i = 0; i < vertices.Count; ++i)
		{
			// If the x position of the current boundary is less than or equal to the position, it is
			//  the previous boundary
			if(vertices[i].x <= xPos)
			{
				prev = vertices[i];
			}
			else
			{
				next = vertices[i];
				break;
			}
		}
		
		// If the x position is left of the leftmost boundary, then it is just the height of that
		//  vertice.
		if(prev.x > xPos)
		{
			// Only reached when the first vertex already lies right of xPos, so prev is still
			// vertices[0].
			return prev.y;
		}
		
		// If the x position is at or beyond the rightmost boundary, then it is just the height of that
		//  vertice.
		if(next.x <= xPos)
		{
			return next.y;
		}
		
		// Otherwise, we are in the middle of two boundaries so we must interpolate between the two
		return Vector2.Lerp(prev, next, (xPos - prev.x) / (next.x - prev.x)).y;
	}
	
	/// <summary>
	/// Helper class holding cached indices for a boundary.
	/// </summary>
	private class IndexCache
	{
		public int A = -1;
		public int B = -1;
	}
	
	// Function to visualize boundaries
	void OnDrawGizmos()
	{	
		if(drawBoundaries)
		{
			Gizmos.color = boundaryColor;
		
			// This will draw the side boundaries
			Gizmos.DrawLine(new Vector2(leftBoundary, drawSideMaxDownDist), new Vector2(leftBoundary, drawSideMaxUpDist));
			Gizmos.DrawLine(new Vector2(rightBoundary, drawSideMaxDownDist), new Vector2(rightBoundary, drawSideMaxUpDist));

			// Top Dyanmic
			for(int i = 0; i < topVertices.Count - 1; i++)
			{
				Gizmos.DrawLine(topVertices[i], topVertices[i + 1]);
			}

			// Bottom Dyanmic
			for(int i = 0; i < bottomVertices.Count - 1; i++)
			{
				Gizmos.DrawLine(bottomVertices[i], bottomVertices[i + 1]);
			}					
		}	
	}
}
