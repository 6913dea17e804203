/// <summary>
/// Edges for a view transition; None, zero, is the default.
/// </summary>
public enum UniWebViewTransitionEdge { None, Top, Left, Bottom, Right }
