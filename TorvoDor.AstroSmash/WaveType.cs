/*
 * Two wave kinds, Space and City; Space is the default zero value.
 */
namespace TorvoDor.AstroSmash
{
  public enum WaveType
  {
    Space,
    City
  }
}
