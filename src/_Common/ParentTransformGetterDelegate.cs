using UnityEngine;

namespace _Common
{
    /// <summary>
    /// Gives the transform that new objects are placed under.
    /// </summary>
    public delegate Transform ParentTransformGetterDelegate();
}
