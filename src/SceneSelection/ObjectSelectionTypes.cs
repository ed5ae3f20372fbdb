namespace SceneSelection
{
    /// <summary>
    /// Where a selector looks for its component: on the hit object or up its parents.
    /// </summary>
    public enum ObjectSelectionTypes { GetComponent, GetComponentInParent }
}
