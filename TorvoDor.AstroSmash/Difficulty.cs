/*
 * Difficulty levels whose explicit values step by two, from zero to six.
 */
namespace TorvoDor.AstroSmash
{
  public enum Difficulty
  {
    Easy = 0,
    Medium = 2,
    Hard = 4,
    Insanse = 6,
  }
}
