/// <summary>
/// Axis along which VertexColor lays its gradient: X for one way across, Y for the other.
/// </summary>
public enum gradientDirection
{
	X,
	Y
}
