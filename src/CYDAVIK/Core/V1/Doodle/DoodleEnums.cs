namespace CYDAVIK.Core.V1.Doodle
{
	/// <summary>How a layer is combined with the layers below it.</summary>
	public enum BlendMode
	{
		NORMAL,
		MULTIPLY,
		ADD
	}

	/// <summary>How a stroke on a layer is limited: free, clipped to the mask region under the start point, or a texture fill of that region.</summary>
	public enum DrawingMode
	{
		NORMAL,
		MASKED_FILLING,
		MASKED_DRAWING
	}

	/// <summary>How a filling texture is laid over the region it fills.</summary>
	public enum FillingTextureRotation
	{
		NO_ROTATION,
		FLIP_HORIZONTALLY,
		FLIP_VERTICALLY,
		ROTATE_90,
		ROTATE_180,
		ROTATE_270
	}
}
