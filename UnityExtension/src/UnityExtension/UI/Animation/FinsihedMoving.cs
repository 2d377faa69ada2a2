namespace UnityExtension.UI.Animation
{
    using System;

    /// <summary>
    /// Reports the end of the move with the given id.
    /// </summary>
    public delegate void FinsihedMoving(Guid id);
}
