/*
 * Paints a mesh's vertex colours once at start, either in one colour or as a two-colour blend
 * along an angled line. VertexColorMesh takes the mesh from a MeshFilter or from a copy of a
 * SkinnedMeshRenderer mesh. It asks ColorVertices for one colour per vertex and writes them back
 * to that mesh.
 */
using UnityEngine;

public class VertexColor : MonoBehaviour
{
	public GameObject colorObject;					//gameobject that is being colored
	public gradientDirection direction;				
	public Color color1, color2;					//two colors with which to color mesh

	public bool isGradient;							//if set to false, it will be just one color across the whole mesh.

	public float colorPercentage;					//how much percentage of the mesh has been colored. Anything from 0 - 1
	public float colorAngle;						//angle at which the coloring is done. Only works with percentage

	/// <summary>
	/// Defaults to true, which makes VertexColorMesh do nothing; it must be cleared for any
	/// colouring to happen.
	/// </summary>
	public bool dontOverrideVertexColor = true;

	private Mesh m_meshObject;
	private Mesh m_oldMeshSkinnedMeshRenderer;

	private float m_lerpAmount;

	void Start()
	{
		VertexColorMesh(color1, color2);
	}

	/// <summary>
	/// Used by an outside source to color the mesh.
	/// </summary>
	/// <param name="color1">The color that takes the percent specified.</param>
	/// <param name="color2">The background color.</param>
	public void VertexColorMesh (Color color1, Color color2) 
	{
		if(!dontOverrideVertexColor)
		{
			if(colorObject == null)
			{
				colorObject = gameObject;
			}

			if(colorObject.GetComponent<MeshFilter>() == null)
			{
				if(colorObject.GetComponent<SkinnedMeshRenderer>() == null)
				{
					Debug.LogError("No renderer on this object");
					return;
				}
				else
				{
					// The shared mesh is cloned and the clone assigned back, so only this
					// renderer's colours change.
					m_oldMeshSkinnedMeshRenderer = colorObject.GetComponent<SkinnedMeshRenderer>().sharedMesh;
					m_meshObject = Instantiate(m_oldMeshSkinnedMeshRenderer);
					colorObject.GetComponent<SkinnedMeshRenderer>().sharedMesh = m_meshObject;
				}
			}
			else
			{
				// MeshFilter.mesh gives this object its own mesh instance, so the shared asset is
				// not recoloured.
				m_meshObject = colorObject.GetComponent<MeshFilter>().mesh;
			}

			Vector3[] vertices = m_meshObject.vertices;						// Get the vertices of the mesh
			Color[] colors = new Color[vertices.Length];					// Create a new array of colors the same size as the vertices array

			if(isGradient)													// If we are coloring it as a gradient...
			{																// Color each vertex based on it's distance from the color line.
				colors = ColorVertices(vertices, colors, color1, color2);
			}
			else															// If it is just one colour then just assign colour1 to all vertices
			{
				// Passing color1 twice makes every blend result color1.
				colors = ColorVertices(vertices, colors, color1, color1);
			}

			m_meshObject.colors = colors;										// Assign the array of colors to the Mesh.

		}
	}

	/// <summary>
	/// This does the actual coloring of the mesh. 
	/// </summary>
	/// <returns>The colored vertices.</returns>
	/// <param name="vertices">Our object's vertices that need to be colored.</param>
	/// <param name="colors">Colors.</param>
	/// <param name="firstColor">First color.</param>
	/// <param name="secondColor">Second color.</param>
	public Color[] ColorVertices (Vector3[] vertices, Color[] colors, Color firstColor, Color secondColor)
	{
		// X blends by x·sin(angle) + y·cos(angle), and the other direction swaps x and y. The
		// result is shifted by 2·colorPercentage − 1 and clamped to 0..1. With angle 0 and
		// percentage 0.5, a vertex at y 0.4 gets 40% of the second colour, y 0 or below gets the
		// first, and y 1 or above gets the second.
		if(direction.ToString() == gradientDirection.X.ToString() )				// Is this vertical or horizontal
		{
			for (int i = 0; i < vertices.Length; i ++)							// Cycle through each vertex in the vertices array
			{
				m_lerpAmount = vertices[i].x * Mathf.Sin(colorAngle * Mathf.Deg2Rad) + vertices[i].y * Mathf.Cos(colorAngle * Mathf.Deg2Rad);
				m_lerpAmount = Mathf.Clamp01(m_lerpAmount - 1 + 2 * colorPercentage);

				colors [i] = Color.Lerp(firstColor, secondColor, m_lerpAmount);
			}
		}
		else
		{																		// Cycle through each  vertex in the vertices array
			for (int i = 0; i < vertices.Length; i ++)
			{
				m_lerpAmount = vertices[i].y * Mathf.Sin(colorAngle * Mathf.Deg2Rad) + vertices[i].x * Mathf.Cos(colorAngle * Mathf.Deg2Rad);
				m_lerpAmount = Mathf.Clamp01(m_lerpAmount - 1 + 2 * colorPercentage);
				colors [i] = Color.Lerp(firstColor, secondColor, m_lerpAmount);
			}
		}

		return colors;															// Return the controlling array of colors
	}
}
