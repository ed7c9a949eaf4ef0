/*
 * Three safe-area object kinds: a border, an inner texture or an inner font object.
 */
namespace TorvoDor.AstroSmash
{
  public enum SafeAreaObjectType
  {
    BorderObject,
    InnerTextureObject,
    InnerFontObject
  }
}
