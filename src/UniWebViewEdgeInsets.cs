using System;
using UnityEngine;

/// <summary>
/// This class represents that insets for the four edges of a rectangle.
/// </summary>
[Serializable]
public class UniWebViewEdgeInsets
{
    /// <summary>
    /// The inset distance for the top edge.
    /// </summary>
    public int top;
    /// <summary>
    /// The inset distance for the left edge.
    /// </summary>
    public int left;
    /// <summary>
    /// The inset distance for the bottom edge.
    /// </summary>
    public int bottom;
    /// <summary>
    /// The inset distance for the right edge.
    /// </summary>
    public int right;

    public UniWebViewEdgeInsets(int aTop, int aLeft, int aBottom, int aRight)
    {
        top = aTop;
        left = aLeft;
        bottom = aBottom;
        right = aRight;
    }

    public static bool operator == (UniWebViewEdgeInsets inset1, UniWebViewEdgeInsets inset2)
    {
        // The left operand must not be null, since Equals is called on it directly.
        return inset1.Equals(inset2);
    }

    public static bool operator != (UniWebViewEdgeInsets inset1, UniWebViewEdgeInsets inset2)
    {
        return  !inset1.Equals(inset2);
    }

    public override int GetHashCode ()
    {
        // Equal insets always hash alike, but different insets with the same sum, such as 1,2,3,4
        // and 4,3,2,1, share a hash of 10.
        return (top + left + bottom + right).GetHashCode();
    }

    public override bool Equals (object obj)
    {
        // An exact type check, so an instance of a subclass never equals a base instance.
        if (obj == null || GetType() != obj.GetType()) {
            return false;
        }

        UniWebViewEdgeInsets inset = (UniWebViewEdgeInsets)obj;
        return (top == inset.top
                && left == inset.left
                && bottom == inset.bottom
                && right == inset.right);
    }
}
