/// <summary>
/// Called when the player finishes a drawing with Done.
/// </summary>
public delegate void DrawCallbacksCompleted();
