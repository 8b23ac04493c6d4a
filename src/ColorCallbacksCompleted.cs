/// <summary>
/// Called with the palette index that the player picked.
/// </summary>
public delegate void ColorCallbacksCompleted(int Color);
