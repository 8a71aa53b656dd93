namespace DormeMex.views.tree
{
  /// <summary>
  /// Where a dragged node would go: up or down among its siblings, or nowhere (the drop is
  /// refused).
  /// </summary>
  public enum DropDirection
  {
    None,
    Up,
    Down
  }
}
