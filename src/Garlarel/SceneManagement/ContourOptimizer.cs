/*
 * Holds one public Epsilon value and has no behavior of its own.
 */
namespace Garlarel.SceneManagement
{
  public class ContourOptimizer
  {
    public float Epsilon;
  }
}
